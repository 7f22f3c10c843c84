public class StartScreen : UI.Screen
{
    /// <summary>
    /// The game starts before the game screen is made, since GameScreen reads the starting fuel in
    /// its Start.
    /// </summary>
    public void OnPlayPressed()
    {
        GameplayEvents.SendGameStartedEvent();
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAME_SCREEN, false);
    }
}
