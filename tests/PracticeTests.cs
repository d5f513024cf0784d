/*
 * Plays the Practice scene with keys, swipes and direct field sets, then reads the ball's
 * velocity, the PlayerController state on the ball and the GUI log. Each test restarts the scene,
 * so no charge, message or position carries over between checks.
 */
using UnityEngine;
using Xunit;

public class PracticeTests : SceneTest
{
	[Fact]
	public void HoldingUpPowersAForwardKickWithLoft()
	{
		Start("Practice");
		Run("frames 1\nkey up\nframes 60\nrelease up\nframes 1");
		PlayerController p = Get<PlayerController>("Ball");
		// Sixty frames of holding up charge bruteForce to 1.5 + 11 = 12.5.
		Assert.Equal(1.5f + 11f, p.bruteForce, 1);
		Run("key w\nframes 1\nrelease w\nframes 2");
		Vector3 v = Get<Rigidbody>("Ball").velocity;
		// The w kick then gives 12.5 * 100 / 60 ≈ 20.8 forward and 1.5 * 100 / 60 = 2.5 upward,
		// and the charge drops back to 1.
		Assert.Equal(12.5f * 100 / 60, v.z, 1);
		Assert.Equal(1.5f * 100 / 60, v.y, 1);
		Assert.Equal(1f, p.bruteForce);
		Assert.Contains("[gui] TextArea \"Kick Power\"", Screen.ToString());
	}

	[Fact]
	public void SideKeysKickFromThePlayersFacing()
	{
		Start("Practice");
		Engine.Find("SoccerPlayer").transform.rotation = Quaternion.Euler(0, 90, 0);
		Run("frames 1\nkey q\nframes 2");
		Vector3 v = Get<Rigidbody>("Ball").velocity;
		// Facing +x, forward-left is +x and +z.
		Assert.True(v.x > 2 && v.z > 2, v.ToString());
		// A side key kicks once, or in rotate mode only turns the player.
		Start("Practice");
		Run("frames 1\nkey a\nframes 2\nrelease a");
		Assert.Equal(-1.5f * 100 / 60, Get<Rigidbody>("Ball").velocity.x, 2);
		// In kick mode 1 the d key only turns the player, 10 degrees in 2 frames, and the ball
		// keeps the a kick's -2.5 on x.
		Get<PlayerController>("Ball").kickMode = 1;
		Run("key d\nframes 2");
		Assert.Equal(-1.5f * 100 / 60, Get<Rigidbody>("Ball").velocity.x, 2);
		Assert.Equal(10f, Engine.Find("SoccerPlayer").transform.eulerAngles.y, 1);
	}

	[Fact]
	public void SwipeUpShowsSwipedAndKicks()
	{
		Start("Practice");
		Run("frames 1\nswipe up\nframes 2");
		Assert.Equal("Swiped!", Get<PlayerController>("Ball").message);
		Assert.Equal(0, Get<SwipeDetector>("Ball").direction);
		Assert.True(Get<Rigidbody>("Ball").velocity.z > 0);
		Assert.Equal(4f, Get<PlayerController>("Ball").bruteForce);
	}

	[Fact]
	public void KickFromTooFarOnlyLogsTheDistance()
	{
		Start("Practice");
		// Thirty units behind the ball is too far: the kick logs the distance and leaves the ball
		// still.
		Engine.Find("SoccerPlayer").transform.position = new Vector3(0, 0, -30);
		Run("frames 1\nkey e\nframes 2");
		Assert.Contains("Distance30", Screen.ToString());
		Assert.Equal(Vector3.zero, Get<Rigidbody>("Ball").velocity);
	}

	[Fact]
	public void OutOfBoundsPutsTheBallBackAtRestAndFlagsShowTheirMessage()
	{
		Start("Practice");
		Run("frames 1\nkey d\nframes 20\nset Ball PlayerController.outofbounds 1\nframes 1");
		Assert.Equal(new Vector3(0, 0.5f, 0), Engine.Find("Ball").transform.position);
		Assert.Equal(Vector3.zero, Get<Rigidbody>("Ball").velocity);
		// With scored and blocked set in one frame the goal message wins; blocked alone on the
		// next frame shows its own text.
		Run("set Ball PlayerController.scored 1\nset Ball PlayerController.blocked 1\nframes 1");
		Assert.Equal("You scored a GOAL!", Get<PlayerController>("Ball").message);
		Run("set Ball PlayerController.blocked 1\nframes 1");
		Assert.Contains("[gui] TextArea \"Your ball was blocked!\"", Screen.ToString());
	}

	[Fact]
	public void BallPingsBetweenRedAndGreenAndSpins()
	{
		Start("Practice");
		Run("frames 30");
		Color c = Engine.Find("Ball").renderer.material.color;
		Assert.Equal(0.5f, c.r, 1);
		Assert.Equal(0.5f, c.g, 1);
		// 540 degrees a second about y: three quarters of a turn in half a second.
		Assert.InRange(Engine.Find("Ball").transform.eulerAngles.y, 250f, 280f);
	}

	[Fact]
	public void TeammateTurnsToTheBallAndClosesIn()
	{
		Start("Practice");
		Transform mate = Engine.Find("Teammate").transform;
		float before = Vector3.Distance(mate.position, Engine.Find("Ball").transform.position);
		Run("frames 300");
		float after = Vector3.Distance(mate.position, Engine.Find("Ball").transform.position);
		// Over 300 frames the teammate closes in but stops more than 3.5 units from the ball; out
		// of bounds sends it to (10, 0, 10).
		Assert.True(after < before && after > 3.5f, before + " -> " + after);
		Run("set Teammate AvatarFollower.outofbounds 1\nframes 1");
		Assert.Equal(new Vector3(10, 0, 10), mate.position);
	}
}
