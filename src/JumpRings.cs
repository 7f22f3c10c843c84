using KWCore;
using KWGameSettings.GameSettings;
using KWGameplay;
using UnityEngine;

/// <summary>
/// The rings the second and third taps are timed against, judged like the JumpLine, one ring after
/// the other, only between GameStarted and GameOver.
/// </summary>
public class JumpRings : MonoBehaviour
{
    // The rings in the order they are met, by their z
    [SerializeField] private Transform[] m_rings;

    private PlayerCharacter m_player;
    private CameraTracker m_camera;
    private JumpLine.Quality m_quality;
    private int m_nextRing;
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
    /// While a ring is left and the player has not passed it by more than the good distance.
    /// </summary>
    public bool CanJump()
    {
        return m_nextRing < m_rings.Length && GetPassedBy() <= GetGameplaySettings().jumpRingsGoodDistance;
    }

    /// <summary>
    /// During a run and before the first ring is jumped, the quality a tap would get now at the
    /// first ring; after that the one last locked by Jump (NONE if none).
    /// </summary>
    public JumpLine.Quality GetJumpQuality()
    {
        return m_armed && m_nextRing == 0 ? GetLiveQuality() : m_quality;
    }

    /// <summary>
    /// Locks the quality of the next ring and moves on to the ring after it.
    /// </summary>
    public void Jump()
    {
        m_quality = GetLiveQuality();
        m_nextRing++;
        GameplayEvents.SendPlayerJumpedEvent(m_quality);
    }

    public bool DidFail()
    {
        return m_failed;
    }

    private void Update()
    {
        // Passing a ring unjumped fails the run; HandleGameOver then disarms the rings.
        if (m_armed && m_nextRing < m_rings.Length && GetPassedBy() > GetGameplaySettings().jumpRingsGoodDistance)
        {
            m_failed = true;
            GameplayEvents.SendGameOverEvent();
        }
    }

    private JumpLine.Quality GetLiveQuality()
    {
        GameSettings.GameplaySettings settings = GetGameplaySettings();
        return JumpLine.Judge(System.Math.Abs(GetPassedBy()), settings.jumpRingsPerfectDistance, settings.jumpRingsGoodDistance);
    }

    /// <summary>
    /// How far the player is past the next ring on z (negative before it).
    /// </summary>
    private float GetPassedBy()
    {
        return m_player.transform.position.z - m_rings[m_nextRing].position.z;
    }

    private GameSettings.GameplaySettings GetGameplaySettings()
    {
        return Umbrella.Instance.GameSettings.GetGameSettings().gameplaySettings;
    }

    private void HandleGameStarted()
    {
        m_quality = JumpLine.Quality.NONE;
        m_nextRing = 0;
        m_failed = false;
        m_armed = true;
    }

    private void HandleGameOver()
    {
        m_armed = false;
    }
}
