/*
 * Walks a first run from the start screen. The run tutorial holds until a tap, and taps at the
 * line and both rings lead to the boost tutorial, which stops time. Its tap marks the tutorial
 * done and logs analytics. Holding 30 burns exactly 30 fuel, and after death the results popup
 * shows the distance with one play counted.
 */
using KWCore;
using KWCore.Utils;
using Xunit;

public class FirstRunTests : SceneTest
{
    [Fact]
    public void FirstRunGoesThroughBothTutorialsToTheResults()
    {
        Play("press StartScreen.OnPlayPressed");
        Until(() => Player.GetCharacterState() == PlayerCharacter.State.RUN_FTUE);
        string runTutorial = Program.Describe();
        Assert.StartsWith("screen: GameScreen [Tutorial]\n", runTutorial);
        Assert.Contains("popup: FTUE [Tap at the line", runTutorial);
        Play("tap");
        Assert.Equal(PlayerCharacter.State.RUN, Player.GetCharacterState());

        TapAt(GameScene.LINE_Z);
        TapAt(GameScene.RING_Z[0]);
        TapAt(GameScene.RING_Z[1]);
        Until(() => Player.GetCharacterState() == PlayerCharacter.State.BOOST_FTUE);
        string boostTutorial = Play("wait 1");
        Assert.Contains("popup: FTUE [Hold to fly", boostTutorial);
        Assert.Contains("(time stopped)", boostTutorial);
        Play("tap");
        Assert.True(Umbrella.Instance.Core.GetBool("COMPLETED_FTUE"));
        Assert.Contains("analytics: tutorial_played", m_output.ToString());

        float fuel = Player.GetCurrentFuel();
        Play("hold 30");
        Assert.Equal(fuel - 30, Player.GetCurrentFuel());

        Until(() => Player.GetCharacterState() == PlayerCharacter.State.DEATH);
        Until(() => KWCore.UI.PopUpBase.IsTherePopupActive());
        int distance = MonoSingleton<DistanceManager>.Instance.GetDistanceMarker().GetDistance();
        // The coins shown are the larger of distance and MIN_COINS_GIVEN, so a distance below that
        // minimum shows the minimum instead.
        Assert.Contains("popup: PopUpResults [" + System.Math.Max(distance, PlayerCharacter.MIN_COINS_GIVEN) + "]", Program.Describe());
        Assert.Equal(1, Umbrella.Instance.Core.GetUseStats().GetTotalNumberOfPlays());
    }
}
