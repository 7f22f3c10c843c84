using KWCore.UI;
using UnityEngine;

/// <summary>
/// A popup of earnings, with a tip for what went wrong in the run.
/// </summary>
public class PopUpEarnings : PopUpBase
{
    public enum ToolTipType
    {
        PRE_JUMP,
        JUMP
    }

    // Tip shown when the jump line was missed
    [SerializeField] private GameObject m_preJumpToolTip;
    // Tip shown when a ring was missed
    [SerializeField] private GameObject m_jumpToolTip;

    /// <summary>
    /// Shows the tip of that type. data is not used (the caller passes null).
    /// </summary>
    public void ShowToolTip(ToolTipType type, object data)
    {
        m_preJumpToolTip.SetActive(type == ToolTipType.PRE_JUMP);
        m_jumpToolTip.SetActive(type == ToolTipType.JUMP);
    }
}
