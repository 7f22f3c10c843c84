/*
 * Plays runs with the tutorial already marked complete. Checks the jump feedback animations, the
 * new-best banner and which best distance is shown and stored.
 */
using KWCore;
using KWCore.Utils;
using UnityEngine;
using Xunit;

public class LaterRunTests : SceneTest
{
    /// <summary>
    /// Current Animator state of the FeedbackManager object, read anew on each use.
    /// </summary>
    private static string Feedback
    {
        get { return Object.FindObjectOfType<FeedbackManager>().GetComponent<Animator>().CurrentState; }
    }

    [Theory]
    [InlineData(100)]
    [InlineData(100000)]
    public void LaterRunHasNoTutorialsAndShowsTheBestDistance(int best)
    {
        Umbrella.Instance.Core.SetBool("COMPLETED_FTUE", true);
        Umbrella.Instance.Core.SetInt(DistanceMarker.BEST_DISTANCE_KEY, best);
        Play("press StartScreen.OnPlayPressed");
        Until(() => Player.GetCharacterState() == PlayerCharacter.State.RUN);
        Assert.False(KWCore.UI.PopUpBase.IsTherePopupActive());
        Assert.DoesNotContain("[Tutorial]", Program.Describe());

        TapAt(GameScene.LINE_Z);
        Assert.Equal("FeedbackPerfect", Feedback);
        TapAt(GameScene.RING_Z[0]);
        TapAt(GameScene.RING_Z[1]);
        Play("wait 1.1");
        Assert.Equal("FeedbackIdle", Feedback);

        DistanceMarker marker = MonoSingleton<DistanceManager>.Instance.GetDistanceMarker();
        Animator banner = Object.FindObjectOfType<NewBest>().GetComponent<Animator>();
        int bannerDistance = 0;
        Until(() =>
        {
            // Records the distance on the first frame the banner's animator has any state; later
            // frames keep that first value.
            bannerDistance = bannerDistance == 0 && banner.CurrentState != null ? marker.GetDistance() : bannerDistance;
            return Object.FindObjectOfType<PopUpResults>();
        });
        int distance = marker.GetDistance();
        // The best kept is the larger value: with best 100000 and a shorter run it stays 100000,
        // which the results show and store.
        int kept = System.Math.Max(best, distance);
        Assert.Contains("popup: PopUpResults [" + distance + "] [" + kept + "] [Collect]", Program.Describe());
        Assert.Equal(kept, Umbrella.Instance.Core.GetInt(DistanceMarker.BEST_DISTANCE_KEY));
        if (distance > best)
        {
            // With best 100, a longer run must raise the banner when the distance reaches 101 or
            // 102.
            Assert.InRange(bannerDistance, best + 1, best + 2);
        }
        else
        {
            Assert.Null(banner.CurrentState);
        }
        Assert.False(banner.gameObject.activeInHierarchy);
    }

    [Theory]
    [InlineData(-4f, "FeedbackOK")]
    [InlineData(-0.7f, "FeedbackPerfect")]
    [InlineData(1.6f, "FeedbackGood")]
    public void JumpQualityFollowsTheDistanceFromTheLineAndTheRing(float offset, string feedback)
    {
        // The same offset shifts both taps from the line and from the first ring. An offset of
        // -0.7 counts as perfect, 1.6 as good and -4 only as OK, and each still reaches JUMP_2.
        StartRun();
        TapAt(GameScene.LINE_Z + offset);
        Assert.Equal(feedback, Feedback);
        TapAt(GameScene.RING_Z[0] + offset);
        Assert.Equal(PlayerCharacter.State.JUMP_2, Player.GetCharacterState());
        Assert.Equal(feedback, Feedback);
    }
}
