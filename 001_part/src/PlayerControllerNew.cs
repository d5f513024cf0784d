using UnityEngine;

/// <summary>
/// The mole stage's player, on "Avatar". The stage scrolls (scrollOn 1) while time runs and stands still
/// (scrollOn 0) while the HUD has play paused.
/// </summary>
public class PlayerControllerNew : MonoBehaviour {
	public int scrollOn = 1;

	void Start () {
		GameMenuManager.PlayerRef = gameObject;
	}

	void Update () {
		scrollOn = Time.timeScale > 0 ? 1 : 0;
	}

	// The HUD sends this as it opens a dialog over the game (coins, power-up purchase, power band), and
	// UnPause or GUI_UnPause as some of them close; the others set the time scale back themselves.
	void ClosePausePanel () {
		Time.timeScale = 0;
	}

	void UnPause () {
		Time.timeScale = 1;
	}

	void GUI_UnPause () {
		UnPause();
	}
}
