/*
 * Gives access to the scene's DistanceMarker: it is found by searching the scene on the first
 * request, then cached and returned on later calls.
 */
using KWCore.Utils;

public class DistanceManager : MonoSingleton<DistanceManager>
{
    private DistanceMarker m_distanceMarker;

    /// <summary>
    /// The scene's DistanceMarker.
    /// </summary>
    public DistanceMarker GetDistanceMarker()
    {
        if (!m_distanceMarker)
        {
            m_distanceMarker = FindObjectOfType<DistanceMarker>();
        }
        return m_distanceMarker;
    }
}
