/*
 * Tests the special offer popup built from an offer read from JSON. It checks the texts, the
 * prices and the show analytics, then the buy button: offline, online but not paid, and paid. A
 * second test counts shows per offer and covers an offer with no old product and one whose product
 * the store does not know. Open reads the JSON into a ProductSpecialOffer before showing and
 * initialising the popup, so each call opens a separate popup.
 */
using KWCore;
using KWCore.UI;
using KWMarket.Market;
using KWMarket.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SpecialOfferTests : SceneTest
{
    /// <summary>
    /// The single-quoted JSON names the offer and an old product; the old product gives the struck
    /// price beside "Was", while the offer's own price follows "Now".
    /// </summary>
    private const string OFFER = "{ 'objectID': 'starter', 'productCode': 'program.starter_pack_offer', 'oldProductCode': 'program.starter_pack', 'title': 'Starter pack', 'subtitle': 'Today only', 'body': 'Coins and more', 'previousPricingDescriptor': 'Was', 'currentPricingDescriptor': 'Now' }";

    private static SpecialOfferPopup Open(string json)
    {
        ProductSpecialOffer offer = new ProductSpecialOffer();
        offer.FromJson(json);
        SpecialOfferPopup popup = PopUpBase.ShowPopup<SpecialOfferPopup>(SpecialOfferPopup.PREFAB_NAME);
        popup.Initialise(offer, null);
        return popup;
    }

    [Fact]
    public void OfferShowsItsTextsAndPricesAndClosesOnlyWhenBought()
    {
        Open(OFFER);
        Assert.Contains("popup: SpecialOfferPopup [Starter pack] [Today only] [Coins and more] [$4.99] [Was] [Now $1.99]", Program.Describe());
        Assert.Contains("analytics: special_offer_popup product_id=program.starter_pack_offer", m_output.ToString());

        Assert.Contains("popup: PopUpInfo", Play("offline", "press SpecialOfferPopup.OnCTAPressed"));
        Assert.DoesNotContain("store:", m_output.ToString());
        Play("press PopUpInfo.Close", "online", "press SpecialOfferPopup.OnCTAPressed");
        // Online, the purchase reaches the store but is not paid, so the popup stays open.
        Assert.Contains("store: purchase program.starter_pack_offer not paid", m_output.ToString());
        Assert.True(PopUpBase.IsTherePopupActive());

        // Granting the product lets the next press pay, and only then does the popup close.
        Stubs.AppStore.Grant("program.starter_pack_offer");
        Play("press SpecialOfferPopup.OnCTAPressed");
        Assert.False(PopUpBase.IsTherePopupActive());
    }

    [Fact]
    public void ShowsAreCountedPerOfferAndAnUnknownProductKeepsThePopupOpen()
    {
        Open(OFFER).Close();
        Open(OFFER).Close();
        Open("{ 'objectID': 'gone', 'productCode': 'program.gone', 'title': 'Gone' }");
        // Show counts are keyed by objectID, so the two starter shows and the single one of the
        // other offer are counted apart.
        Assert.Equal(2, Umbrella.Instance.Core.GetInt("repeat_shown_count", 0, "starter"));
        Assert.Equal(1, Umbrella.Instance.Core.GetInt("repeat_shown_count", 0, "gone"));
        // No old product: no old price; unknown product: the prefab's button text
        Assert.DoesNotContain(EngineHost.FindAll<Text>(), t => t.name == "OldPrice");
        Assert.Contains("[Gone] [Buy]", Program.Describe());

        // Pressing buy on an unknown product reaches no store and leaves the popup open.
        Play("press SpecialOfferPopup.OnCTAPressed");
        Assert.DoesNotContain("store:", m_output.ToString());
        Assert.True(PopUpBase.IsTherePopupActive());
    }
}
