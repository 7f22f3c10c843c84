using KWCore;
using KWGameSettings.GameSettings;
using KWRating.Interface;
using KWRating.Rating;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results of a run: the coins earned, and the best distance or a tip.
/// </summary>
public class PopUpResults : PopUpEarnings
{
    private const string COINS_KEY = "COINS";

    [SerializeField] private Text m_coinsText;
    // Hidden until ShowBestDistance
    [SerializeField] private Text m_bestDistanceText;
    // Hidden until DisplayCollectButton
    [SerializeField] private GameObject m_collectButton;

    private int m_coins;

    protected override void Awake()
    {
        base.Awake();
        GameplayEvents.SendResultsOpenedEvent();
    }

    /// <summary>
    /// Shows an interstitial before the money is earned, unless no-ads is owned or the Android ad
    /// settings do not let that location show.
    /// </summary>
    public static void TryShowIntersitial()
    {
        if (Umbrella.Instance.Market.HasPurchasedNoAds())
        {
            return;
        }
        GameSettings.AdSettings adSettings = Umbrella.Instance.GameSettings.GetGameSettings().adSettingsAndroid;
        foreach (GameSettings.InterstitialLocation location in adSettings.interstitialLocationSettings)
        {
            if (location.location == IntersitialLocations.BEFORE_MONEY_EARNED && location.canShow)
            {
                Stubs.AdService.ShowInterstitial(location.location);
                return;
            }
        }
    }

    public void Configure(int coins)
    {
        m_coins = coins;
        m_coinsText.text = coins.ToString();
    }

    /// <summary>
    /// Shows the best distance, this one included, and keeps it.
    /// </summary>
    public void ShowBestDistance(int distance)
    {
        int best = System.Math.Max(Umbrella.Instance.Core.GetInt(DistanceMarker.BEST_DISTANCE_KEY), distance);
        Umbrella.Instance.Core.SetInt(DistanceMarker.BEST_DISTANCE_KEY, best);
        m_bestDistanceText.text = best.ToString();
        m_bestDistanceText.gameObject.SetActive(true);
    }

    public void DisplayCollectButton()
    {
        m_collectButton.SetActive(true);
    }

    /// <summary>
    /// Adds the coins to the player's, then goes to the game over screen and tries the rating
    /// popup.
    /// </summary>
    public void OnCollectPressed()
    {
        Umbrella.Instance.Core.SetInt(COINS_KEY, Umbrella.Instance.Core.GetInt(COINS_KEY) + m_coins);
        Close();
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAME_OVER_SCREEN, false);
        RatingsManager ratingsManager = new RatingsManager();
        ratingsManager.Initialise(FindObjectOfType<RatingInterface>());
        ratingsManager.TryShowRatingsPopUp();
    }
}
