using KWCore;
using KWCore.Utils;
using UnityEngine;

/// <summary>
/// Places a chest where the player will land once every numRoundsBetweenChest tries. A chest that
/// has been opened is collected by the GameOver that follows the opening.
/// </summary>
public class ChestManager : MonoSingleton<ChestManager>
{
    [SerializeField] private GameObject m_chestPrefab;

    private int m_tries;
    private Chest m_chest;
    private bool m_opened;
    private bool m_collected;

    private void Awake()
    {
        GameplayEvents.GameOver += HandleGameOver;
        GameplayEvents.RestartedGame += HandleRestartedGame;
    }

    private void OnDestroy()
    {
        GameplayEvents.GameOver -= HandleGameOver;
        GameplayEvents.RestartedGame -= HandleRestartedGame;
    }

    public void TrySpawnChest(Vector3 pos)
    {
        m_tries++;
        if (m_tries % Umbrella.Instance.GameSettings.GetGameSettings().chestSettings.numRoundsBetweenChest == 0)
        {
            m_chest = Instantiate(m_chestPrefab).GetComponent<Chest>();
            m_chest.transform.position = pos;
        }
    }

    /// <summary>
    /// A chest is placed.
    /// </summary>
    public bool ChestActive()
    {
        return m_chest;
    }

    /// <summary>
    /// NONE when there is no chest to collect.
    /// </summary>
    public Chest.ChestType GetCurrentChestType()
    {
        return m_chest && !m_collected ? m_chest.GetChestType() : Chest.ChestType.NONE;
    }

    public void OpenCurrentChest()
    {
        m_chest.Open();
        m_opened = true;
    }

    private void HandleGameOver()
    {
        m_collected = m_opened;
    }

    private void HandleRestartedGame()
    {
        if (m_chest)
        {
            Destroy(m_chest.gameObject);
        }
        m_chest = null;
        m_opened = false;
        m_collected = false;
    }
}
