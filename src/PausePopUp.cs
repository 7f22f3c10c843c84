using KWCore.UI;
using UnityEngine;

/// <summary>
/// Shown on return to the app mid-run; a tap closes it.
/// </summary>
public class PausePopUp : PopUpBase
{
    /// <summary>
    /// A pause popup is open.
    /// </summary>
    public static bool Showing()
    {
        return FindObjectOfType<PausePopUp>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Close();
        }
    }
}
