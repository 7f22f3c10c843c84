using KWCore.UI;
using UnityEngine;

/// <summary>
/// Shown on return to the app mid-run; time stops until a tap closes it.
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

    protected override void Awake()
    {
        base.Awake();
        Time.timeScale = 0f;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Time.timeScale = 1f;
            Close();
        }
    }
}
