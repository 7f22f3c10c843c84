/*
 * Pausing and resuming mid run, on the ground or in free fall, shows a pause popup that freezes
 * the player until a tap. After that the player covers over 5 units in half a second. Back and the
 * backdrop click leave the screen unchanged.
 */
using UnityEngine;
using Xunit;

public class PauseAndBackTests : SceneTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ComingBackMidRunShowsThePausePopupWhichHaltsTheRunUntilATap(bool inFreeFall)
    {
        StartRun();
        if (inFreeFall)
        {
            JumpToFreeFall();
        }
        Until(() => Player.transform.position.z > 5f);
        Assert.Contains("popup: PausePopUp [Paused: tap to go on]", Play("pause", "resume"));
        Vector3 position = Player.transform.position;
        Play("wait 2");
        Assert.Equal(position, Player.transform.position);

        Assert.DoesNotContain("PausePopUp", Play("tap"));
        // The tap only closes the popup; the player moves only in the frames after it.
        Assert.Equal(position, Player.transform.position);
        Play("wait 0.5");
        Assert.True(Player.transform.position.z > position.z + 5f);
    }

    [Fact]
    public void BackKeyAndBackdropLeaveTheLastScreenAsItIs()
    {
        Assert.StartsWith("screen: StartScreen", Play("back"));
        StartRun();
        Assert.StartsWith("screen: GameScreen", Play("press GameScreen.OnBlackClicked"));
    }
}
