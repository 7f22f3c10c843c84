using UnityEngine;

/// <summary>
/// The chest a run can end on (tag "Chest"), opened by the player's hit.
/// </summary>
public class Chest : MonoBehaviour
{
    public enum ChestType
    {
        NONE,
        COMMON
    }

    private const string ANIM_OPEN = "Open";

    [SerializeField] private ChestType m_chestType = ChestType.COMMON;

    public ChestType GetChestType()
    {
        return m_chestType;
    }

    /// <summary>
    /// Plays the open animation and turns the collider off.
    /// </summary>
    public void Open()
    {
        GetComponentInChildren<Animator>().Play(ANIM_OPEN);
        GetComponent<Collider>().enabled = false;
    }
}
