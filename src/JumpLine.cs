using KWCore;
using KWGameSettings.GameSettings;
using KWGameplay;
using UnityEngine;

/// <summary>
/// The line the first tap is timed against, at a z ahead of the player. It judges only between
/// GameStarted and GameOver.
/// </summary>
public class JumpLine : MonoBehaviour
{
    /// <summary>
    /// NONE: nothing judged.
    /// </summary>
    public enum Quality
    {
        NONE,
        OKAY,
        GOOD,
        PERFECT
    }

    private PlayerCharacter m_player;
    private CameraTracker m_camera;
    private Quality m_quality;
    private bool m_jumped;
    private bool m_armed;
    private bool m_failed;

    private void Awake()
    {
        GameplayEvents.GameStarted += HandleGameStarted;
        GameplayEvents.GameOver += HandleGameOver;
    }

    private void OnDestroy()
    {
        GameplayEvents.GameStarted -= HandleGameStarted;
        GameplayEvents.GameOver -= HandleGameOver;
    }

    private void Start()
    {
        m_player = FindObjectOfType<PlayerCharacter>();
    }

    public void SetCamera(CameraTracker camera)
    {
        m_camera = camera;
    }

    /// <summary>
    /// During a run and before Jump, the quality a tap would get now; otherwise the one locked by
    /// Jump (NONE if none).
    /// </summary>
    public Quality GetJumpQuality()
    {
        if (m_armed && !m_jumped)
        {
            GameSettings.GameplaySettings settings = Umbrella.Instance.GameSettings.GetGameSettings().gameplaySettings;
            float distance = System.Math.Abs(m_player.transform.position.z - transform.position.z);
            return Judge(distance, settings.jumpLinePerfectDistance, settings.jumpLineGoodDistance);
        }
        return m_quality;
    }

    public void Jump()
    {
        m_quality = GetJumpQuality();
        m_jumped = true;
        GameplayEvents.SendPlayerJumpedEvent(m_quality);
    }

    public bool DidFail()
    {
        return m_failed;
    }

    /// <summary>
    /// The quality of a tap at this z distance from its mark (also used by JumpRings).
    /// </summary>
    internal static Quality Judge(float distance, float perfectDistance, float goodDistance)
    {
        if (distance <= perfectDistance)
        {
            return Quality.PERFECT;
        }
        return distance <= goodDistance ? Quality.GOOD : Quality.OKAY;
    }

    private void Update()
    {
        // Passing the line unjumped fails the run; HandleGameOver then disarms the line.
        if (m_armed && !m_jumped && m_player.transform.position.z - transform.position.z >
            Umbrella.Instance.GameSettings.GetGameSettings().gameplaySettings.jumpLineGoodDistance)
        {
            m_failed = true;
            GameplayEvents.SendGameOverEvent();
        }
    }

    private void HandleGameStarted()
    {
        m_quality = Quality.NONE;
        m_jumped = false;
        m_failed = false;
        m_armed = true;
    }

    private void HandleGameOver()
    {
        m_armed = false;
    }
}
