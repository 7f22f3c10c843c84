/*
 * Taps only the first few of the line and two rings, then checks the player dies 2.5 to 3.5 units
 * past the first mark skipped. The results must show that mark's tip and not the other one, plus
 * the coins, and no best distance is stored.
 */
using KWCore;
using KWCore.Utils;
using UnityEngine;
using Xunit;

public class MissedJumpTests : SceneTest
{
    private const string PRE_JUMP_TIP = "Tap when you reach the line";
    private const string JUMP_TIP = "Tap at each ring";

    [Theory]
    [InlineData(0, PRE_JUMP_TIP, JUMP_TIP)]
    [InlineData(1, JUMP_TIP, PRE_JUMP_TIP)]
    [InlineData(2, JUMP_TIP, PRE_JUMP_TIP)]
    public void PassingAMarkUnjumpedEndsTheRunWithItsTip(int taps, string tip, string otherTip)
    {
        float[] marks = { GameScene.LINE_Z, GameScene.RING_Z[0], GameScene.RING_Z[1] };
        StartRun();
        for (int i = 0; i < taps; i++)
        {
            TapAt(marks[i]);
        }
        Until(() => Player.GetCharacterState() == PlayerCharacter.State.DEATH);
        // marks[taps] is the first mark not tapped: with one tap it is the first ring.
        Assert.InRange(Player.transform.position.z - marks[taps], 2.5f, 3.5f);

        Until(() => Object.FindObjectOfType<PopUpResults>());
        int coins = System.Math.Max(MonoSingleton<DistanceManager>.Instance.GetDistanceMarker().GetDistance(), PlayerCharacter.MIN_COINS_GIVEN);
        string results = Program.Describe();
        Assert.Contains("popup: PopUpResults [" + tip + "] [" + coins + "] [Collect]", results);
        Assert.DoesNotContain(otherTip, results);
        Assert.Equal(0, Umbrella.Instance.Core.GetInt(DistanceMarker.BEST_DISTANCE_KEY));
    }
}
