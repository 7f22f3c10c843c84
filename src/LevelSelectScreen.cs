/*
 * Screen type that adds nothing to the base UI.Screen behaviour.
 */
using UI;

public class LevelSelectScreen : Screen
{
}
