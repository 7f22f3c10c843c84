/*
 * Level-complete screen whose reset only swaps back to the start screen.
 */
using KWCore.UI;
using UnityEngine;
using UI;
using KWCore.Utils;

public class LevelCompleteScreen : UI.Screen
{
	public void ResetGame()
	{
		GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.START_SCREEN, false);
	}
}
