/*
 * Offline, the no-ads button only shows the no-connection info and logs nothing. Online, it logs
 * the press and an unpaid purchase, and the button stays shown. Once the product is granted the
 * button is gone, also in a scene built after the grant.
 */
using UnityEngine;
using Xunit;

public class NoAdsTests : SceneTest
{
    [Fact]
    public void NoAdsButtonShowsInfoOfflineBuysOnlineAndHidesOnceOwned()
    {
        Assert.Contains("popup: PopUpInfo [No connection]", Play("offline", "press NoAdsButton.OnNoAdsPurchasePress"));
        Assert.Equal("", m_output.ToString());

        string shown = Play("press PopUpInfo.Close", "online", "press NoAdsButton.OnNoAdsPurchasePress");
        Assert.Contains("analytics: no_ads_pressed location=start_screen", m_output.ToString());
        Assert.Contains("store: purchase program.no_ads not paid", m_output.ToString());
        Assert.Contains("[No ads]", shown);

        Stubs.AppStore.Grant("program.no_ads");
        Assert.DoesNotContain("[No ads]", Play("press NoAdsButton.OnNoAdsPurchasePress"));
    }

    [Fact]
    public void ButtonIsHiddenAtStartWhenNoAdsIsOwned()
    {
        // Resetting before Build puts the grant in place before the scene and its button exist.
        EngineHost.Reset();
        Stubs.AppStore.Grant("program.no_ads");
        GameScene.Build();
        EngineHost.Frame();
        Assert.DoesNotContain("[No ads]", Program.Describe());
    }
}
