using KWCore.UI;
using UnityEngine;

/// <summary>
/// A tutorial popup, closed by a tap. It also runs while time is stopped.
/// </summary>
public class FTUE : PopUpBase
{
    public enum FtueType
    {
        RUN,
        BOOST
    }

    // Shown for the RUN tutorial
    [SerializeField] private GameObject m_runTutorial;
    // Shown for the BOOST tutorial
    [SerializeField] private GameObject m_boostTutorial;

    public void Initialise(FtueType type)
    {
        m_runTutorial.SetActive(type == FtueType.RUN);
        m_boostTutorial.SetActive(type == FtueType.BOOST);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Close();
        }
    }
}
