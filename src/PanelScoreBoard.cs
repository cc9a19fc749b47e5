/*
 * The score board shown when a game is over: the game's score and the best score. A score above the
 * best becomes the best and is saved under "bestScore"; the button goes back to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelScoreBoard : MonoBehaviour
{
	public Text lbScore;
	public Text lbBestScore;

	public void refreshView()
	{
		GameData data = GameData.getInstance();
		if (data.cScore > data.bestScore)
		{
			data.bestScore = data.cScore;
			PlayerPrefs.SetString("bestScore", data.bestScore.ToString());
		}
		lbScore.text = "Score:" + data.cScore;
		lbBestScore.text = "Best Score:" + data.bestScore;
	}

	public void backToMenu()
	{
		Application.LoadLevel("MainMenu");
	}
}
