/*
 * Plays as many runs as numRoundsBetweenChest names, clearing the popups between runs, and checks
 * that only the last death leaves a chest active. That chest must lie ahead of the player, open
 * with its collider off, and hold back the results for over five seconds. After three more seconds
 * there is still just one results popup and no chest type.
 */
using KWCore;
using UnityEngine;
using Xunit;

public class ChestTests : SceneTest
{
    [Fact]
    public void EveryFewRunsAChestOpensAndTheRunEndsInOneResultsPopup()
    {
        int rounds = Umbrella.Instance.GameSettings.GetGameSettings().chestSettings.numRoundsBetweenChest;
        for (int run = 1; run <= rounds; run++)
        {
            StartRun();
            JumpToFreeFall();
            Until(() => Player.GetCharacterState() == PlayerCharacter.State.DEATH);
            Assert.Equal(run == rounds, ChestManager.Instance.ChestActive());
            if (run < rounds)
            {
                Until(() => Object.FindObjectOfType<PopUpResults>());
                Play("press PopUpResults.OnCollectPressed");
                Program.Run("press RatePopUp.OnNotNowPressed");
                Play("press GameOverScreen.ResetGame");
            }
        }

        Chest chest = Object.FindObjectOfType<Chest>();
        Assert.True(chest.transform.position.z > Player.transform.position.z);
        Until(() => chest.GetComponent<Animator>().CurrentState == "Open");
        Assert.False(chest.GetComponent<Collider>().enabled);
        int frames = 0;
        // The ++frames > 0 part is always true; it only counts how many checks Until makes before
        // the popup exists.
        Until(() => ++frames > 0 && Object.FindObjectOfType<PopUpResults>());
        Assert.True(frames * EngineHost.FRAME_TIME > 5f);
        Play("wait 3");
        Assert.Single(EngineHost.FindAll<PopUpResults>());
        Assert.Equal(Chest.ChestType.NONE, ChestManager.Instance.GetCurrentChestType());
    }
}
