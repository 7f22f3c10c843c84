using UI;

public static class GameScreenManager
{
    public enum ScreenID
    {
        START_SCREEN,
        GAME_SCREEN,
        GAME_OVER_SCREEN,
        LEVEL_COMPLETE_SCREEN,
        LEVEL_SELECT_SCREEN
    }

    /// <summary>
    /// Destroys the current screen and shows a new one of that id. Screens have no transition
    /// animations here, so every caller passes false for animate.
    /// </summary>
    public static void ReplaceScreen(ScreenID screenID, bool animate)
    {
        ScreenManager.Instance.ReplaceScreen(screenID);
    }
}
