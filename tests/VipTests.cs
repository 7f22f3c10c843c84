/*
 * Tests the VIP subscription and the gold jetpack. LaunchSubscribed resets the engine and grants
 * the subscription before the scene is built, so startup already sees it. With a subscription the
 * tests check the gold jetpack, the VIP fuel gauge, the pet's path through a run and its kick, and
 * where the pet ends after a failed run and a reset. A theory checks that each gold jetpack
 * product turns on the jetpack, whether bought or only fetched.
 */
using KWCore;
using KWCore.UI;
using KWMarket.Events;
using UnityEngine;
using Xunit;
using State = PlayerCharacter.State;

public class VipTests : SceneTest
{
    private static PetSidekick Pet
    {
        get { return PetManager.Instance.GetActivePet(); }
    }

    private static void LaunchSubscribed(string code)
    {
        EngineHost.Reset();
        Stubs.AppStore.Grant(code);
        GameScene.Build();
        EngineHost.Frame();
    }

    private static bool GoldJetpackOn()
    {
        // The jetpack counts as on when any Animator named GoldJetpack exists in the scene.
        return EngineHost.FindAll<Animator>().Exists(a => a.name == "GoldJetpack");
    }

    [Fact]
    public void SubscriberGetsTheGoldJetpackTheVipGaugeAndOnePetKick()
    {
        LaunchSubscribed("program.vip_weekly");
        Assert.True(GoldJetpackOn());
        // The pet starts three units behind the origin on z.
        Assert.Contains("pet: z -3.0", Program.Describe());

        StartRun();
        JumpToFreeFall();
        // It turned with the player, ran along, then slowed when the jetpack started
        Assert.True((Pet.transform.rotation * Vector3.forward).z > 0.99f);
        // The pet must be at least 30 along z and at least 20 behind the player.
        Assert.InRange(Pet.transform.position.z, 30f, Player.transform.position.z - 20f);
        // and stays where it stopped
        float stopped = Pet.transform.position.z;
        string shown = Play("wait 0.5");
        Assert.Equal(stopped, Pet.transform.position.z);
        // The VIP gauge shows full and replaces the ordinary fuel gauge.
        Assert.Contains("\nVipFuelGauge: 1.00", shown);
        Assert.DoesNotContain("\nFuelGauge", shown);

        Until(() => Player.HasBeenHitByPet());
        Assert.Equal(State.FREE_FALL, Player.GetCharacterState());
        Until(() => Player.transform.position.y > 5f);
        // Waiting for either death or a pet kick and then requiring death shows that the single
        // kick ends the run and no second kick follows.
        Until(() => Player.GetCharacterState() == State.DEATH || Player.GetCharacterState() == State.PET_KICK);
        Assert.Equal(State.DEATH, Player.GetCharacterState());
    }

    [Fact]
    public void PetIsUpsetAfterAFailedRunAndBackAtItsStartOnRestart()
    {
        LaunchSubscribed("program.vip_monthly");
        StartRun();
        // No jumps are made, so the run fails on its own and the results popup appears.
        Until(() => PopUpBase.IsTherePopupActive());
        // Upset: it stopped where the run failed, behind the sliding player
        Assert.True(Pet.transform.position.z < Player.transform.position.z - 1f);

        Play("press PopUpResults.OnCollectPressed", "press GameOverScreen.ResetGame");
        // After reset the pet is back at its start and faces along negative z.
        Assert.Equal(new Vector3(2f, 0.5f, -3f), Pet.transform.position);
        Assert.True((Pet.transform.rotation * Vector3.forward).z < -0.99f);
    }

    [Theory]
    [InlineData("program.gold_jetpack_1", true)]
    [InlineData("program.gold_jetpack_2", false)]
    public void EitherGoldJetpackIsEquippedWhenBoughtOrFetched(string code, bool buy)
    {
        // A fresh scene without the product has no gold jetpack.
        Assert.False(GoldJetpackOn());
        Stubs.AppStore.Grant(code);
        if (buy)
        {
            Umbrella.Instance.Market.BuyProduct(Umbrella.Instance.Market.GetProductWithCode(code), null);
        }
        else
        {
            // Fetching products alone, without buying, must also equip a granted jetpack.
            MarketEvents.SendProductsFetchedEvent();
        }
        Assert.True(GoldJetpackOn());
    }
}
