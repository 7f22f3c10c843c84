/*
 * Parses settings JSON with FromJson and checks where keys land and how versions compare. Several
 * keys feed fields with other names, such as imageBackupDisplayTime into
 * ambientImageBackupDisplayTime and adsPlacementProviders into adsPlacementProvider. An absent
 * section such as jump stays null, and fields with no key keep their defaults. IsNewer is false
 * for a gameID that differs only in case.
 */
using KWGameSettings.GameSettings;
using Xunit;

public class GameSettingsTests
{
    /// <summary>
    /// Holds only some sections, so abGroup, ratingsSettings and gdpr are left to show their
    /// defaults.
    /// </summary>
    private const string JSON = @"{
        ""gameID"": ""jetpack"", ""version"": 3,
        ""crossPromotionGlobalSettings"": { ""imageBackupDisplayTime"": 2500 },
        ""analyticsSampling"": { ""samplingLists"": [ { ""isWhiteList"": true, ""events"": [ ""a"" ] } ] },
        ""adsPlacementProviders"": { ""interstitial"": ""net"" },
        ""upgradeSettings"": { ""jetpack"": { ""startingFuel"": 80, ""jetpackBoostTime"": 1500 } }
    }";

    /// <summary>
    /// Each call builds a fresh GameSettings, so no parsed state is shared between reads.
    /// </summary>
    private static GameSettings Read(string json)
    {
        GameSettings settings = new GameSettings();
        settings.FromJson(json);
        return settings;
    }

    [Fact]
    public void KeysAreReadIntoTheirFieldsAndMissingKeysKeepDefaults()
    {
        GameSettings settings = Read(JSON);

        Assert.Equal(2500, settings.crossPromotionSettings.ambientImageBackupDisplayTime);
        Assert.True(settings.analitycsSamplingSettings.samplingLists[0].isWhiteList);
        Assert.Equal(new[] { "a" }, settings.analitycsSamplingSettings.samplingLists[0].events);
        Assert.Equal("net", settings.adsPlacementProvider.interstitial);
        Assert.Equal(80f, settings.upgradeSettings.jetpack.startingFuel);
        Assert.Equal(1500L, settings.upgradeSettings.jetpack.jetpackBoostTime);
        Assert.Null(settings.upgradeSettings.jump);
        Assert.Equal("default", settings.abGroup);
        Assert.Equal(2, settings.ratingsSettings.showAfterXGames);
        Assert.Equal(2, settings.gdpr.showGDPRReminderEveryX);
    }

    [Fact]
    public void IsNewerOnlyForJetpackWithANewerVersion()
    {
        GameSettings older = Read(@"{ ""gameID"": ""jetpack"", ""version"": 2 }");

        Assert.True(Read(JSON).IsNewer(older));
        Assert.False(older.IsNewer(Read(JSON)));
        // The version 3 beats 2, yet gameID "Jetpack" differs from "jetpack" only by case and
        // still gives false.
        Assert.False(Read(@"{ ""gameID"": ""Jetpack"", ""version"": 3 }").IsNewer(older));
    }
}
