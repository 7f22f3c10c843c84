/*
 * Checks that collecting a finished run and resetting puts the game back at its start. The test
 * plays a full run to the results popup, collects it and resets. It then compares the player's
 * state, position and facing, the distance marker and the chest with their starting values, and
 * plays a second run to check that jumps still judge as perfect. A second test resets from the
 * level-complete screen.
 */
using KWCore;
using KWCore.Utils;
using UnityEngine;
using Xunit;

public class RestartTests : SceneTest
{
    [Fact]
    public void CollectThenResetPutsEveryPartBackAtTheStart()
    {
        // One round between chests makes the chest active after this single run, so the reset has
        // a chest to clear.
        Umbrella.Instance.GameSettings.GetGameSettings().chestSettings.numRoundsBetweenChest = 1;
        Vector3 start = Player.transform.position;
        StartRun();
        JumpToFreeFall();
        Until(() => Object.FindObjectOfType<PopUpResults>());
        DistanceMarker marker = MonoSingleton<DistanceManager>.Instance.GetDistanceMarker();
        int distance = marker.GetDistance();
        Assert.True(ChestManager.Instance.ChestActive());

        Assert.StartsWith("screen: GameOverScreen [$" + distance + "]", Play("press PopUpResults.OnCollectPressed"));
        // The coin balance equals the run's distance, so collecting on a fresh scene pays the
        // distance as coins.
        Assert.Equal(distance, Umbrella.Instance.Core.GetInt("COINS"));

        Assert.StartsWith("screen: StartScreen", Play("press GameOverScreen.ResetGame"));
        Assert.Equal(PlayerCharacter.State.IDLE, Player.GetCharacterState());
        Assert.Equal(start, Player.transform.position);
        // Facing is checked by the forward vector's z component being -1 to three decimals.
        Assert.Equal(-1f, (Player.transform.rotation * Vector3.forward).z, 3);
        Assert.Equal(0, marker.GetDistance());
        Assert.False(ChestManager.Instance.ChestActive());

        // The line and both rings judge the next run from the start
        StartRun();
        JumpToFreeFall();
        Assert.Equal(JumpLine.Quality.PERFECT, Object.FindObjectOfType<JumpLine>().GetJumpQuality());
    }

    [Fact]
    public void LevelCompleteResetShowsTheStartScreen()
    {
        // The level-complete screen is put up directly, without playing a run.
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.LEVEL_COMPLETE_SCREEN, false);
        Assert.StartsWith("screen: StartScreen", Play("press LevelCompleteScreen.ResetGame"));
    }
}
