using KWCore;
using KWCore.Utils;

/// <summary>
/// Upgraded values: starting value x multiplier ^ level, the level kept in Core storage (0 until
/// bought) and at most the upgrade's maxLevel.
/// </summary>
public class UpgradeManager : MonoSingleton<UpgradeManager>
{
    private const string JUMP_LEVEL_KEY = "UPGRADE_JUMP_LEVEL";
    private const string JETPACK_LEVEL_KEY = "UPGRADE_JETPACK_LEVEL";

    public float GetJumpForce()
    {
        UpgradeGameSettings.JumpUpgrade jump = GetUpgradeSettings().jump;
        return Upgrade(jump.jumpForceStartingValue, jump.jumpForceMultiplier, JUMP_LEVEL_KEY, jump.maxLevel);
    }

    public float GetFuel()
    {
        UpgradeGameSettings.Jetpack jetpack = GetUpgradeSettings().jetpack;
        return Upgrade(jetpack.startingFuel, jetpack.fuelMultiplier, JETPACK_LEVEL_KEY, jetpack.maxLevel);
    }

    public float GetJetpackBoostUpForce()
    {
        UpgradeGameSettings.Jetpack jetpack = GetUpgradeSettings().jetpack;
        return Upgrade(jetpack.jetpackBoostForceStartingValue, jetpack.jetpackBoostForceMultiplier, JETPACK_LEVEL_KEY, jetpack.maxLevel);
    }

    /// <summary>
    /// How much of the boost's up force also pushes forward.
    /// </summary>
    public float GetJetpackBoostUpForceMultiplier()
    {
        return GetUpgradeSettings().jetpack.jetpackBoostForceForwardMultiplier;
    }

    private UpgradeGameSettings GetUpgradeSettings()
    {
        return Umbrella.Instance.GameSettings.GetGameSettings().upgradeSettings;
    }

    private float Upgrade(float startingValue, float multiplier, string levelKey, int maxLevel)
    {
        int level = System.Math.Min(Umbrella.Instance.Core.GetInt(levelKey), maxLevel);
        return startingValue * (float)System.Math.Pow(multiplier, level);
    }
}
