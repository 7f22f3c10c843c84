/// <summary>
/// Static events of a run. Subscribers must unsubscribe themselves, or this class keeps them alive.
/// </summary>
public class GameplayEvents
{
    public delegate void BasicEvent();
    /// <summary>
    /// Carries the quality that JumpLine or JumpRings judged for the jump.
    /// </summary>
    public delegate void JumpEvent(JumpLine.Quality quality);

    public static event BasicEvent GameStarted;
    public static void SendGameStartedEvent()
    {
        // Raising an event with no subscribers would throw, so each Send method checks for null
        // first.
        if (GameStarted != null)
            GameStarted();
    }

    public static event BasicEvent PlayerReady;
    public static void SendPlayerReady()
    {
        if (PlayerReady != null)
            PlayerReady();
    }

    public static event JumpEvent PlayerJumped;
    public static void SendPlayerJumpedEvent(JumpLine.Quality quality)
    {
        if (PlayerJumped != null)
            PlayerJumped(quality);
    }

    public static event BasicEvent JetpackStarted;
    public static void SendJetpackStarted()
    {
        if (JetpackStarted != null)
            JetpackStarted();
    }

    public static event BasicEvent NewHighscore;
    public static void SendNewHighscoreEvent()
    {
        if (NewHighscore != null)
            NewHighscore();
    }

    /// <summary>
    /// Raised by JumpLine and JumpRings when a mark is passed unjumped; on it, ChestManager marks
    /// an opened chest as collected, and the line and rings disarm.
    /// </summary>
    public static event BasicEvent GameOver;
    public static void SendGameOverEvent()
    {
        if (GameOver != null)
            GameOver();
    }

    public static event BasicEvent ResultsOpened;
    public static void SendResultsOpenedEvent()
    {
        if (ResultsOpened != null)
            ResultsOpened();
    }

    /// <summary>
    /// Resets ChestManager's chest and DistanceMarker's position and flags for a new run.
    /// </summary>
    public static event BasicEvent RestartedGame;
    public static void SendRestartGameEvent()
    {
        if (RestartedGame != null)
            RestartedGame();
    }
}
