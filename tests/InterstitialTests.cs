/*
 * A plain run logs an interstitial at before_money_earned and then shows PopUpResults. Calling
 * TryShowIntersitial directly logs nothing while the first Android location names another place,
 * has canShow off, or no-ads is granted. It logs once all three are undone.
 */
using KWCore;
using KWCore.UI;
using KWGameSettings.GameSettings;
using Xunit;

public class InterstitialTests : SceneTest
{
    [Fact]
    public void InterstitialShowsBeforeTheResults()
    {
        StartRun();
        Until(() => PopUpBase.IsTherePopupActive());
        Assert.Contains("ad: interstitial at before_money_earned", m_output.ToString());
        Assert.Contains("popup: PopUpResults", Program.Describe());
    }

    [Fact]
    public void NoInterstitialForAnotherLocationOrOneThatMayNotShowOrWhenNoAdsIsOwned()
    {
        GameSettings.InterstitialLocation location = Umbrella.Instance.GameSettings.GetGameSettings().adSettingsAndroid.interstitialLocationSettings[0];
        location.location = IntersitialLocations.AFTER_CHEST_COLLECTED;
        PopUpResults.TryShowIntersitial();
        location.location = IntersitialLocations.BEFORE_MONEY_EARNED;
        location.canShow = false;
        PopUpResults.TryShowIntersitial();
        location.canShow = true;
        Stubs.AppStore.Grant("program.no_ads");
        PopUpResults.TryShowIntersitial();
        Assert.DoesNotContain("ad:", m_output.ToString());

        // Location and canShow were already restored above, so resetting the store is the last
        // change that lets this call log.
        Stubs.AppStore.Reset();
        PopUpResults.TryShowIntersitial();
        Assert.Contains("ad: interstitial at before_money_earned", m_output.ToString());
    }
}
