/*
 * Gameplay tests for leg and jump controls, bot behaviour, goals, ad requests, round restarts and
 * deaths. Small helpers read the front leg's hinge motor speed, put the ball at a bot's foot, and
 * count how many frames in a row that leg stays raised. Each frame is taken as 0.02 s.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : Play {
	/// <summary>
	/// The sign of the hinge motor speed shows which way the leg swings: -270 while the key is held
	/// and 270 after release.
	/// </summary>
	static float FrontLeg(int player) { return Game.bodies[player].legFront.GetComponent<HingeJoint2D>().motor.motorSpeed; }

	// Puts the ball at the bot's kicking foot.
	static void BallAtLeg(int player) {
		// TransformPoint turns the foot offset into world space, so it follows the body's facing
		// and rotation.
		Vector3 leg = Game.bodies[player].transform.TransformPoint(new Vector3(-1.34f, -1.05f, 0));
		// InvariantCulture keeps a dot as the decimal separator in the command, whatever the
		// current culture is.
		Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "move Ball(Clone) {0} {1}", leg.x, leg.y));
	}

	// The most frames in a row that the player's front leg stays raised: a hop raises it for one,
	// a kick for 0.3 s.
	static int LongestKick(int player, float seconds) {
		int longest = 0, run = 0;
		// Two seconds give about 100 frames.
		for (int i = 0; i < seconds / 0.02f; i++) {
			Player.Frame();
			// The team flag flips the sign, so a positive value means raised for either facing.
			// Any lowered frame resets the run, so a threshold of 10 frames separates a kick
			// (about 15) from a hop (1).
			run = FrontLeg(player) * (Game.bodies[player].team ? 1 : -1) > 0 ? run + 1 : 0;
			longest = System.Math.Max(longest, run);
		}
		return longest;
	}

	[Fact]
	public void KeySwingsTheLegsJumpsAndTheBodyRightsItself() {
		Do("click ButtonPlay");
		// Z stays held through the wait: the leg drives at -270 and the body jumps at 10 or more.
		Player.Press(KeyCode.Z);
		Do("wait 0.5");
		Assert.Equal(-270, FrontLeg(0));
		Assert.True(Body(0).velocity.y >= 10);
		Player.Release(KeyCode.Z);
		Do("wait 0.1");
		Assert.Equal(270, FrontLeg(0));
		// With velocity zeroed and no floor contact, Z does not jump. After contact with Floor,
		// the on-screen Button0 jumps just like the key.
		Body(0).velocity = Vector2.zero;
		Do("key Z");
		Assert.Equal(0, Body(0).velocity.y);
		Do("contact 0 Floor 1", "click Button0");
		Assert.True(Body(0).velocity.y >= 10);
		// With a 30° tilt and floor contact, a negative angular velocity turns the body back
		// toward upright.
		Game.bodies[0].transform.rotation = Quaternion.Euler(0, 0, 30);
		Body(0).angularVelocity = 0;
		Do("contact 0 Floor 1", "wait 0.1");
		Assert.True(Body(0).angularVelocity < 0);
	}

	[Fact]
	public void BotFollowsTheBallAndKicksIt() {
		StartMatch();
		// The ball lies to bot 5's left, and its negative x velocity shows it heading toward the
		// ball.
		Do("move Ball(Clone) -8 1", "velocity 5 0 0", "contact 5 Floor 2", "wait 1.5");
		Assert.True(Body(5).velocity.x < 0);
		BallAtLeg(5);
		Assert.True(LongestKick(5, 2) > 10);
	}

	[Fact]
	public void OnlyAnImpatientBotKicksWithSomeoneInFront() {
		// Both settings run in one test. Escape ends each pass, so the next StartMatch starts
		// fresh.
		foreach (bool impatient in new[] { false, true }) {
			Game.options.impBots = impatient;
			StartMatch();
			BallAtLeg(5);
			Assert.True(LongestKick(5, 3) > 10);
			// Player 0 is moved in front of the bot before kicks are counted again.
			Do("move 0 1 3", "wait 0.4");
			Assert.Equal(impatient, LongestKick(5, 1.2f) > 10);
			Do("key Escape");
		}
	}

	[Fact]
	public void GoalScoresShowsFadesAndRestarts() {
		StartMatch();
		Do("move Ball(Clone) 19 3", "contact Ball(Clone) GoalR", "wait 1");
		Assert.Equal("1-0", Find("Score").GetComponent<TextMesh>().text);
		Assert.Equal("GOAL!", Text("GoalRight"));
		Assert.Null(Find("GoalLeft"));
		Assert.NotNull(Find("Goalplosion(Clone)"));
		// A camera GUITexture alpha above 0.5 is the fade. By 2.6 s the label is gone and the ball
		// has respawned at (0, 15, 0).
		Assert.True(Find("Camera").GetComponent<GUITexture>().color.a > 0.5f);
		Do("wait 1.6");
		Assert.Null(Find("GoalRight"));
		Assert.Equal(new Vector3(0, 15, 0), Find("Ball(Clone)").transform.position);
		Assert.Equal(1, game.scoreRight);
	}

	[Fact]
	public void AnAdIsAskedForAfterNinetySecondsOrTenGoals() {
		// Console output is captured so that each "onAdNotFound" line counts as one ad request.
		// The finally block restores the console.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Func<int> ads = () => output.ToString().Split('\n').Count(l => l.Trim() == "onAdNotFound");
			Player.Load("Game");
			Player.Frame();
			// Loading Game makes one request at once.
			Assert.Equal(1, ads());
			StartMatch();
			Do("move Ball(Clone) 19 3", "contact Ball(Clone) GoalR", "wait 3");
			Assert.Equal(1, ads());
			// With the counter at 9, the next goal is the tenth and makes a request; the goal
			// after that does not.
			Game.itself.adGoalCounter = 9;
			Do("contact Ball(Clone) GoalR", "wait 3");
			Assert.Equal(2, ads());
			Do("contact Ball(Clone) GoalR", "wait 3");
			Assert.Equal(2, ads());
			// Moving adLastSeen back 90 seconds makes the next goal request an ad.
			Game.itself.adLastSeen -= 90;
			Do("contact Ball(Clone) GoalR", "wait 3");
			Assert.Equal(3, ads());
		} finally {
			Console.SetOut(console);
		}
	}

	[Fact]
	public void BallPastTheEndRestartsTheRound() {
		StartMatch();
		// At x 26 the ball is past the end. The round restarts without anyone scoring.
		Do("move Ball(Clone) 26 1", "wait 2.7");
		Assert.Equal(new Vector3(0, 15, 0), Find("Ball(Clone)").transform.position);
		Assert.Equal("0-0", Find("Score").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void EscapeReturnsToTheMenu() {
		StartMatch();
		Do("key Escape", "wait 0.1");
		Assert.Equal(Game.GameState.menu, Game.state);
		Assert.Null(Find("Ball(Clone)"));
		Assert.Equal("PlayUp", Texture("ButtonPlay"));
		Assert.True(Game.bodies[3].gameObject.activeSelf);
		// Escape during the countdown also returns to the menu, and the score is back at "0-0".
		Do("click ButtonPlay", "wait 1", "key Escape");
		Assert.Equal(Game.GameState.menu, Game.state);
		Assert.Equal("0-0", Find("Score").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void KilledPlayerFallsApartAndComesBack() {
		StartMatch();
		BodyScript body = Game.bodies[0];
		GameObject leg = body.legFront;
		// V kills both players 0 and 5: the leg loses its hinge and plays particles. After 5 s the
		// player is back with a new hinge.
		Do("key V");
		Assert.True(body.dead && Game.bodies[5].dead);
		Assert.Null(leg.GetComponent<HingeJoint2D>());
		Assert.True(leg.GetComponentInChildren<ParticleSystem>().isPlaying);
		Do("wait 5");
		Assert.False(body.dead);
		Assert.NotNull(body.legFront.GetComponent<HingeJoint2D>());
		Do("move 5#1 31 3", "wait 0.1");
		Assert.True(Game.bodies[5].dead);
	}

	[Fact]
	public void KillZoneCountsUnbrokenFramesOnly() {
		StartMatch();
		GameObject zone = Find("KillZoneL");
		// Two separate 0.08 s contacts do not add up, but one unbroken 0.1 s contact kills.
		Player.Contact(Game.bodies[0].gameObject, zone, 0.08f);
		Do("wait 0.2");
		Player.Contact(Game.bodies[0].gameObject, zone, 0.08f);
		Do("wait 0.2");
		Assert.False(Game.bodies[0].dead);
		Player.Contact(Game.bodies[0].gameObject, zone, 0.1f);
		Do("wait 0.2");
		Assert.True(Game.bodies[0].dead);
	}
}
