/*
 * Game-over screen that shows the run's distance with a dollar sign in front as earnings. On reset
 * it raises the restart event and then returns to the start screen.
 */
using KWCore.Utils;
using UnityEngine;
using UnityEngine.UI;
using UI;

public class GameOverScreen : UI.Screen
{
	[SerializeField] private Text m_earnings;

	private void Start()
	{
		DistanceMarker distanceMarker = MonoSingleton<DistanceManager>.Instance.GetDistanceMarker();
		m_earnings.text = "$" + distanceMarker.GetDistance();
	}

	public void ResetGame()
	{
		GameplayEvents.SendRestartGameEvent();
		GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.START_SCREEN, false);
	}

	public void OnDoublePressed()
	{
	}
}
