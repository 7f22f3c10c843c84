using KWCore;
using UnityEngine;

/// <summary>
/// Marks the furthest z the player has reached in this run; the run's distance is how far it has
/// moved from where it started.
/// </summary>
public class DistanceMarker : MonoBehaviour
{
    public const string BEST_DISTANCE_KEY = "BEST_DISTANCE";

    private Transform m_player;
    private Vector3 m_startPos;
    private bool m_following = true;
    private bool m_newHighscoreSent;

    private void Awake()
    {
        m_startPos = transform.position;
        GameplayEvents.RestartedGame += HandleRestartedGame;
    }

    private void OnDestroy()
    {
        GameplayEvents.RestartedGame -= HandleRestartedGame;
    }

    private void Start()
    {
        m_player = FindObjectOfType<PlayerCharacter>().transform;
    }

    /// <summary>
    /// Whole units from the start.
    /// </summary>
    public int GetDistance()
    {
        return (int)(transform.position.z - m_startPos.z);
    }

    public void StopMarkerFollowing()
    {
        m_following = false;
    }

    private void Update()
    {
        if (m_following && m_player.position.z > transform.position.z)
        {
            Vector3 pos = transform.position;
            pos.z = m_player.position.z;
            transform.position = pos;
        }

        if (!m_newHighscoreSent && GetDistance() > Umbrella.Instance.Core.GetInt(BEST_DISTANCE_KEY))
        {
            m_newHighscoreSent = true;
            GameplayEvents.SendNewHighscoreEvent();
        }
    }

    private void HandleRestartedGame()
    {
        transform.position = m_startPos;
        m_following = true;
        m_newHighscoreSent = false;
    }
}
