/*
 * Tests when the in-game rating popup appears and what each star rating leads to, playing the
 * scene through typed commands. Runs are collected to count toward the popup. Relaunches, platform
 * switches and the per-platform settings act as gates, and the RATING_SHOWN flag records a shown
 * popup. TryShow builds a fresh RatingsManager bound to the scene's RatingInterface each time, so
 * every call is a new check against the stored state. A high rating leads to the store link; a low
 * rating leads to a delayed feedback mail.
 */
using KWCore;
using KWCore.UI;
using KWRating.Interface;
using KWRating.Rating;
using KWRating.UI;
using UnityEngine;
using Xunit;

public class RatingTests : SceneTest
{
    private static string CollectRun()
    {
        // The results popup appears only once the run has ended, so this waits for any popup
        // before pressing collect.
        StartRun();
        Until(() => PopUpBase.IsTherePopupActive());
        return Play("press PopUpResults.OnCollectPressed");
    }

    private static bool TryShow()
    {
        RatingsManager ratings = new RatingsManager();
        ratings.Initialise(Object.FindObjectOfType<RatingInterface>());
        ratings.TryShowRatingsPopUp();
        // This checks for a RatePopUp in the scene, not the return of TryShowRatingsPopUp, so it
        // shows whether the popup really opened.
        return Object.FindObjectOfType<RatePopUp>();
    }

    // A launch of a new framework, keeping what is stored
    private static void Relaunch(string version)
    {
        // The version is set before Umbrella is destroyed, so the framework that starts next reads
        // the new version.
        Application.version = version;
        Object.Destroy(Umbrella.Instance.gameObject);
    }

    [Fact]
    public void SecondCollectedRunOpensTheStarPopupAndAHighRatingOpensTheStore()
    {
        // A first collected run is not enough; only the second collected run, after a reset, opens
        // the star popup.
        Assert.DoesNotContain("RatePopUp", CollectRun());
        Play("press GameOverScreen.ResetGame");
        Assert.Contains("popup: RatePopUp [Enjoying Program?] [How would you rate it?]", CollectRun());

        // Four stars is treated as high: the popup switches to the store prompt and logs the
        // rating.
        Assert.Contains("[Thank you! Would you rate us on the store?] [Rate]", Play("press RatePopUp.OnStarPressed 4"));
        Assert.Contains("analytics: rate_us_pressed rating=4", m_output.ToString());
        Play("press RatePopUp.OnConfirmPressed");
        Assert.Contains("open url: https://play.example.com/store/apps/program", m_output.ToString());
        // Opening the store leaves the popup open; it closes only when the game is paused.
        Assert.True(PopUpBase.IsTherePopupActive());
        Play("pause");
        Assert.False(PopUpBase.IsTherePopupActive());
    }

    [Fact]
    public void StarPopupWaitsForItsPlaysAndNotWhenOffForThePlatformJustUpdatedOrShown()
    {
        KWGameSettings.GameSettings.GameSettings.RatingsSettings settings = Umbrella.Instance.GameSettings.GetGameSettings().ratingsSettings;
        Umbrella.Instance.Core.GetUseStats().RecordANewPlay();
        // One recorded play is too few, so nothing shows yet.
        Assert.False(TryShow());
        Umbrella.Instance.Core.GetUseStats().RecordANewPlay();
        settings.androidEnabled = false;
        // With two plays the count is met, so the false result here comes from Android being
        // switched off.
        Assert.False(TryShow());
        Application.platform = RuntimePlatform.IPhonePlayer;
        settings.androidEnabled = true;
        settings.iosEnabled = false;
        Assert.False(TryShow());
        Application.platform = RuntimePlatform.Android;

        // Relaunching on a new version holds the popup back and leaves RATING_SHOWN unset; a
        // second launch on the same version lets it show and sets the flag.
        Relaunch("1.1");
        Assert.False(TryShow());
        Assert.False(Umbrella.Instance.Core.GetBool("RATING_SHOWN"));
        Relaunch("1.1");
        Assert.True(TryShow());
        Assert.True(Umbrella.Instance.Core.GetBool("RATING_SHOWN"));

        Play("press RatePopUp.OnNotNowPressed");
        Assert.False(PopUpBase.IsTherePopupActive());
        // Once shown and dismissed with Not Now, a later check does not show it again.
        Assert.False(TryShow());
    }

    [Fact]
    public void LowRatingShowsFeedbackAfterTheDelayAndMailsTheGameAndPlayer()
    {
        // Opens the popup directly from the interface's prefab, so no play count or platform gate
        // applies.
        PopUpBase.ShowPopup<RatePopUp>(Object.FindObjectOfType<RatingInterface>().GetRatingPrefabObject());
        EngineHost.Frame();
        // Three stars takes the feedback branch: after one second the apology is shown but the
        // send button is not; half a second later it is, so the button appears between 1 and 1.5
        // seconds.
        string shown = Play("press RatePopUp.OnStarPressed 3", "wait 1");
        Assert.Contains("[Sorry! Tell us how we can do better.]", shown);
        Assert.DoesNotContain("[Send feedback]", shown);
        Assert.Contains("[Send feedback]", Play("wait 0.5"));
        Assert.Contains("analytics: rate_us_pressed rating=3", m_output.ToString());

        // Offline, confirming opens an info popup instead of mailing.
        Assert.Contains("popup: PopUpInfo", Play("offline", "press RatePopUp.OnConfirmPressed"));
        Play("press PopUpInfo.Close", "online", "press RatePopUp.OnConfirmPressed");
        // The mail link carries the player ID from the server in its body.
        Assert.Contains("open url: mailto:Program.feedback@example.com?subject=Program%20feedback&body=Player%20ID%3A%20" + Umbrella.Instance.Server.GetPlayerID() + "\n", m_output.ToString());
        Assert.False(PopUpBase.IsTherePopupActive());
    }

    [Fact]
    public void RatingPopUpRatesWithTheAndroidLinkAndNotNowCloses()
    {
        // Even on an iPhone platform, this popup opens the same Android store link.
        Application.platform = RuntimePlatform.IPhonePlayer;
        PopUpBase.ShowPopup<RatingPopUp>(GameScene.RATING_POPUP_PATH);
        Play("press RatingPopUp.OnRatePressed");
        Assert.Contains("open url: https://play.example.com/store/apps/program", m_output.ToString());
        Assert.False(PopUpBase.IsTherePopupActive());

        PopUpBase.ShowPopup<RatingPopUp>(GameScene.RATING_POPUP_PATH);
        Play("press RatingPopUp.OnNotNowPressed");
        Assert.False(PopUpBase.IsTherePopupActive());
    }
}
