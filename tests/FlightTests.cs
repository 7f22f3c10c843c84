/*
 * Checks that the fuel gauge shows only in free fall: it reads 0.50 after holding 60, then 0.00
 * with an out-of-fuel tag after 65 more, and it is gone after death. Also checks how much of a
 * 20-unit rise one frame keeps at each height.
 */
using UnityEngine;
using Xunit;

public class FlightTests : SceneTest
{
    [Fact]
    public void FuelGaugeShowsTheFuelLeftOnlyInFreeFall()
    {
        StartRun();
        Assert.DoesNotContain("FuelGauge", Program.Describe());
        JumpToFreeFall();
        string half = Play("hold 60");
        Assert.Contains("FuelGauge: 0.50", half);
        Assert.DoesNotContain("Out of fuel", half);
        string empty = Play("hold 65");
        Assert.Equal(0f, Player.GetCurrentFuel());
        Assert.Contains("FuelGauge: 0.00", empty);
        Assert.Contains("[Out of fuel]", empty);
        Until(() => Player.GetCharacterState() == PlayerCharacter.State.DEATH);
        Assert.DoesNotContain("FuelGauge", Play("tap"));
    }

    /// <summary>
    /// With minHeight 60, maxHeight 200 and maxHeightFraction 0.9, a 1/60 s frame keeps
    /// 0.95 ^ (1/60 / 0.016) of the rise at 130, and 0.9 ^ (1/60 / 0.016) at 200 and above.
    /// </summary>
    [Theory]
    [InlineData(40f, 1f)]
    [InlineData(130f, 0.94797f)]
    [InlineData(200f, 0.89606f)]
    [InlineData(300f, 0.89606f)]
    public void HeightCapDampsTheRiseAboveMinHeight(float height, float kept)
    {
        StartRun();
        JumpToFreeFall();
        Rigidbody body = Player.GetComponent<Rigidbody>();
        body.position = new Vector3(0f, height, body.position.z);
        body.velocity = new Vector3(0f, 20f, 0f);
        EngineHost.Frame();
        // For height 130 the rise keeps 20 × 0.94797 = 18.959, and one frame of gravity, 9.81 ×
        // FRAME_TIME, is then taken off; the check holds to three decimal places.
        Assert.Equal(20f * kept - 9.81f * EngineHost.FRAME_TIME, body.velocity.y, 3);
    }
}
