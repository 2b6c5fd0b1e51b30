/*
 * Drives the main menu: on start it caches the score Text components and shows the score boxes
 * only if a stored highest level above zero exists. Each physics step it rocks the play button
 * back and forth. Its public methods serve as button callbacks for loading scene 1, toggling the
 * help canvas and a two-step data reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

    public int amplitude = 20;

	public GameStatus gs;

	public GameObject playButton, scoreObject, scoreObjectText, highScoreObject, highLevelObject,
		menuHelpCanvas, resetButton, resetConfirmation;

	private Text score, highScore, highLevel;

	private int rotTot;
	float rot = 1;
	private bool showingMenuHelp;

    // Start is called before the first frame update
    void Start() {
		gs = GetComponent<GameStatus> ();
		score = scoreObject.GetComponent<Text> ();
		highScore = highScoreObject.GetComponent<Text> ();
		highLevel = highLevelObject.GetComponent<Text> ();
		// Starting the counter halfway makes the first swing about half as long, so the button
		// rocks evenly around its resting angle.
		rotTot = amplitude / 2;
		if (gs.GetVal ("highLevel") > 0) {
			SetScores ();
			SetScoreBoxes (true);
		} else {
			SetScoreBoxes (false);
		}
    }

	private void SetScores() {
		Debug.Log ("Highest Level: " + gs.GetVal ("highLevel"));
		score.text = gs.GetVal ("score").ToString();
		highScore.text = "Highscore: " + gs.GetVal ("highScore").ToString ();
		highLevel.text = "Level reached: " + gs.GetVal ("highLevel").ToString ();
	}

	private void SetScoreBoxes(bool status) {
		scoreObject.SetActive (status);
		scoreObjectText.SetActive (status);
		highLevelObject.SetActive (status);
		highScoreObject.SetActive (status);
	}

	void FixedUpdate() {
		playButton.transform.Rotate (0, 0, rot);
		rotTot++;
		// With amplitude 20, a full swing lasts 21 steps of one degree before the direction flips.
		if (rotTot > amplitude) {
			rot = -rot;
			rotTot = 0;
		}
	}

	public void Play() {
		SceneManager.LoadScene (1);
	}

	public void MenuHelp() {
		if (showingMenuHelp == true) {
			menuHelpCanvas.SetActive (false);
			showingMenuHelp = false;
			Debug.Log ("Hiding the instructions.");
		} else {
			menuHelpCanvas.SetActive (true);
			showingMenuHelp = true;
			Debug.Log ("Showing the instructions.");
		}
	}

	/// <summary>
	/// Only swaps the reset button for its confirmation; ResetSure or ResetOops completes the
	/// choice.
	/// </summary>
	public void Reset() {
		resetButton.SetActive (false);
		resetConfirmation.SetActive (true);
	}

	public void ResetSure() {
		PlayerPrefs.DeleteAll ();
		resetButton.SetActive (true);
		resetConfirmation.SetActive (false);
		SetScores ();
	}

	public void ResetOops() {
		resetButton.SetActive (true);
		resetConfirmation.SetActive (false);
	}
}
