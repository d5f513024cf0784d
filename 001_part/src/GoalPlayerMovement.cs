using UnityEngine;

/// <summary>
/// The goal-keeper game's player, on "AvatarGoal" facing the keeper's goal. Held left/right keys cue the
/// avatar's dribbles (its Avatar3DAnimController slides it along the goal line); up or a swipe up kicks.
/// The keeper is told the shot's side during the kick's wind-up, while canKick is still 1 (the keeper only
/// blocks then); the ball then flies straight ahead until the keeper's blocker stops it or it reaches the
/// goal, and after returnTime it comes back for the next shot. Space throws an iceball while any are left.
/// </summary>
public class GoalPlayerMovement : MonoBehaviour {
	public int canKick = 1;		// 1 while the player may kick; 0 from the ball leaving until it is back
	public int scored;			// 1 from a goal until the ball is back
	public int shots = 5;		// shots left; once the last one is back the game is over
	public int score;
	public float dribbleSpeed = 1;
	public float kickTime = 0.5f;	// the wind-up: from the kick cue to the ball leaving
	public float kickSpeed = 12;
	public float shotTime = 3;		// a shot that meets neither the blocker nor the goal by then is over
	public float returnTime = 2;
	public float iceballSpeed = 10;

	public MonsterGoalAI keeper;
	public GameObject ball;		// carried at the player's feet, a child of it
	public GameObject goal;		// the goal mouth, a box collider behind the keeper's blocker
	public GameObject iceball;	// the prefab "SoccerGoalIceball"

	private Avatar3DAnimController anim;
	private SwipeDetector swipe;
	private Vector3 ballHome;
	private float flight = -1;	// seconds the ball has flown; below 0 while it is not flying
	private bool endShown;

	void Start () {
		GameMenuManager.PlayerRef = gameObject;
		// The goal stage's power-up is the iceball.
		GameMenuManager.SetGameMode("phase2");
		anim = GetComponent<Avatar3DAnimController>();
		swipe = GetComponent<SwipeDetector>();
		ballHome = ball.transform.localPosition;
	}

	void Update () {
		// Nothing moves while the HUD has time stopped, nor after the end.
		if (Time.timeScale == 0 || endShown)
			return;

		if (Input.GetKey("left"))
			anim.Cue("dribbleLeft", dribbleSpeed);
		else if (Input.GetKey("right"))
			anim.Cue("dribbleRight", dribbleSpeed);
		else if (Input.GetKeyUp("left") || Input.GetKeyUp("right"))
			anim.Cue("idleShort", anim.defIdle);

		// A swipe up kicks; the detector keeps its direction until read.
		bool swipedUp = swipe.direction == 1;
		swipe.direction = 0;
		if (canKick == 1 && !IsInvoking("Shoot") && (Input.GetKeyDown("up") || swipedUp))
			Kick();

		if (Input.GetKeyDown("space") && PlayerPrefs.GetInt("Item_Iceball", 0) > 0)
			ThrowIceball();

		if (flight >= 0)
			Fly();
	}

	void Kick () {
		anim.Cue("kick", 1);
		shots--;
		// The keeper faces the player, so a ball passing it at larger x goes by its left; one within its
		// 0.35 dead zone comes straight at it and has no side. A new shot opens its block latch.
		float side = transform.position.x - keeper.transform.position.x;
		keeper.blockCheck = 0;
		if (side > 0.35f)
			keeper.blockLeft = 1;
		else if (side < -0.35f)
			keeper.blockRight = 1;
		Invoke("Shoot", kickTime);
	}

	void Shoot () {
		canKick = 0;
		ball.transform.parent = null;
		ball.rigidbody.velocity = transform.TransformDirection(Vector3.forward * kickSpeed);
		flight = 0;
	}

	void Fly () {
		flight += Time.deltaTime;
		Vector3 at = ball.transform.position;
		if (keeper.blocker.collider.bounds.Contains(at)) {
			keeper.won = 1;
			EndShot();
		} else if (goal.collider.bounds.Contains(at)) {
			scored = 1;
			keeper.lost = 1;
			score++;
			GameMenuManager.SetScore(score);
			EndShot();
		} else if (flight > shotTime) {
			EndShot();
		}
	}

	void EndShot () {
		flight = -1;
		ball.rigidbody.velocity = Vector3.zero;
		Invoke("BallBack", returnTime);
	}

	void BallBack () {
		ball.transform.parent = transform;
		ball.transform.localPosition = ballHome;
		// The keeper's idle branch resets it, after a goal as after a save; then it guards again. The branch
		// centres the blocker before taking the keeper (the blocker's parent) back to its start, so it runs twice.
		keeper.idle = 1;
		keeper.GuardGoal();
		keeper.GuardGoal();
		keeper.idle = 0;
		canKick = 1;
		scored = 0;
		if (shots <= 0) {
			GameMenuManager.BringOutGameHUD();
			GameMenuManager.BringIn("Scoreboard 3 Panel");
			endShown = true;
		}
	}

	void ThrowIceball () {
		Vector3 from = transform.position + Vector3.up;
		GameObject ice = (GameObject)Instantiate(iceball, from, Quaternion.identity);
		ice.rigidbody.velocity = (keeper.blocker.transform.position - from).normalized * iceballSpeed;
		Destroy(ice, 3);
		PlayerPrefs.SetInt("Item_Iceball", PlayerPrefs.GetInt("Item_Iceball", 0) - 1);
		GameMenuManager.UpdateIceBallCount();
	}

	public bool ShownEndGameCall () {
		return endShown;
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
