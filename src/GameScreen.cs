/*
 * In-game HUD that each frame fills a fuel gauge with the player's fuel as a fraction of the fuel
 * read at Start. It shows out-of-fuel markers at zero fuel, and shows the gauge only while the
 * player is in free fall and has not been hit by a pet. There are two gauge sets, a standard one
 * and a VIP one; CheckSubScription picks the active set from the market's subscription flag, at
 * Start and again whenever products are fetched.
 */
using KWMarket.Events;
using KWCore;
using KWCore.Utils;
using UnityEngine;
using UnityEngine.UI;
using UI;

public class GameScreen : UI.Screen
{
    [SerializeField] private Image m_fuelGauge;
    [SerializeField] private GameObject m_fuelGaugeParentObj;
    [SerializeField] private GameObject m_outOfFuel;
    [SerializeField] private Image m_vipFuelGauge;
    [SerializeField] private GameObject m_vipFuelGaugeParentObj;
    [SerializeField] private GameObject m_vipOutOfFuel;
    [SerializeField] private GameObject m_ftue;

    private PlayerCharacter m_playerCharacter;
    private float m_playerFuel;
    private float m_playerStartingFuel;
    private bool m_hasSubsciption;
    private GameObject m_activeFuelGaugeParent;
    private Image m_activeFuelGauge;

    private void Awake()
    {
        MarketEvents.ProductsFetched += MarketEvents_ProductsFetched;
    }

    private void Start()
    {
        m_playerCharacter = FindObjectOfType<PlayerCharacter>();
        // The fuel read here is the denominator for every later gauge fill, so the gauge shows
        // fuel relative to the amount held when this screen started.
        m_playerStartingFuel = m_playerCharacter.GetCurrentFuel();

		bool completedFtue = Umbrella.Instance.Core.GetBool("COMPLETED_FTUE", false);
        if (m_ftue && !completedFtue)
        {
            m_ftue.SetActive(true);
        }

        // This must run before the first Update, which uses m_activeFuelGauge and
        // m_activeFuelGaugeParent with no null check; Unity calls Start before the first Update.
        CheckSubScription();
    }

    private void Update()
    {
        m_playerFuel = m_playerCharacter.GetCurrentFuel();

        // Example: 30 fuel left of a starting 60 gives a fill of 0.5.
        m_activeFuelGauge.fillAmount = m_playerFuel / m_playerStartingFuel;

        bool playerHitByPet = m_playerCharacter.HasBeenHitByPet();

        if (m_playerFuel <= 0)
        {
            // Both out-of-fuel markers are toggled together, whichever gauge set is active.
            m_outOfFuel.SetActive(true);
            m_vipOutOfFuel.SetActive(true);
        }
        else
        {
            m_outOfFuel.SetActive(false);
            m_vipOutOfFuel.SetActive(false);
        }

        PlayerCharacter.State state = m_playerCharacter.GetCharacterState();
        // Only the active gauge parent is toggled here; the other set's parent is left in whatever
        // state it already had.
        if (state == PlayerCharacter.State.FREE_FALL && !playerHitByPet)
        {
            m_activeFuelGaugeParent.SetActive(true);
        }
        else
        {
            m_activeFuelGaugeParent.SetActive(false);
        }     
    }

    private void CheckSubScription()
    {
        if (Umbrella.Instance.Market.GetSubscribed())
        {
            m_hasSubsciption = true;
        }
        else
        {
            m_hasSubsciption = false;
        }

        if (!m_hasSubsciption)
        {
            m_activeFuelGauge = m_fuelGauge;
            m_activeFuelGaugeParent = m_fuelGaugeParentObj;
        }
        else
        {
            m_activeFuelGauge = m_vipFuelGauge;
            m_activeFuelGaugeParent = m_vipFuelGaugeParentObj;
        }
    }

    private void MarketEvents_ProductsFetched()
    {
        CheckSubScription();
    }

    private void OnDestroy()
    {
        MarketEvents.ProductsFetched -= MarketEvents_ProductsFetched;
    }
}
