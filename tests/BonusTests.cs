/*
 * Drives the game's bonuses and hazards through whole frames of the stub player and checks their
 * effects. Most tests start a match, give player 0 a bonus with Take or spawn a hazard, and feed
 * contacts through Player.Contact or Do's contact steps. They then wait game time and check
 * velocities, deaths, masses, texture names, captions and Time.timeScale. Dropped instead samples
 * which bonuses appear over a long stretch of play. Body 1 is player 0's teammate and body 5 an
 * enemy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusTests : Play {
	static readonly string[] bonuses = { "FusRoDah", "Mine", "Lazer", "SuperKick", "Invisibility", "Stasis", "Weight", "Anvil", "Gloves" };

	// The player takes a pickup that dropped at its feet.
	GameObject Take(GameObject prefab, int player = 0) {
		// The pickup is spawned on the player's body and touched for 0.02 s, which is one fixed
		// step at the default fixedDeltaTime. StepContacts sends Enter and Stay, brings the
		// remaining time to 0 and sends Exit in that same step, and the 0.04 s wait leaves room
		// for that step to run.
		GameObject pickup = Spawn(prefab, Game.bodies[player].transform.position);
		Player.Contact(Game.bodies[player].gameObject, pickup, 0.02f);
		Do("wait 0.04");
		return pickup;
	}

	// The bonuses seen to drop, second by second, in that much time.
	static string[] Dropped(float seconds) {
		// Every Transform's name is gathered after each run with "(Clone)" stripped, so a bonus
		// counts only if it is present at one of these sampling moments. The loop runs whole
		// seconds and then the remainder: for 70.1 that is 70 runs of 1 s and one of 0.1 s, which
		// Player.Run rounds to 5 frames.
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		for (int i = 0; i < seconds; i++) {
			Player.Run(System.Math.Min(1, seconds - i));
			seen.UnionWith(Object.FindObjectsOfType<Transform>().Select(t => t.name.Replace("(Clone)", "")));
		}
		return seen.ToArray();
	}

	[Fact]
	public void SpawnersDropEveryBonusAndAnAnvilOnA() {
		Do("key A");
		Assert.Equal(40, Find("Anvil(Clone)").transform.position.y);
		Do("wait 70");
		Assert.Null(Find("Mine(Clone)"));
		Assert.Empty(bonuses.Except(Dropped(141)));
		Do("click ButtonPlay", "wait 0.1");
		Assert.Null(Find("FusRoDah(Clone)"));
	}

	[Fact]
	public void BonusRainDropsThreeTimesAsOften() {
		// SetInt writes the prefs file before the level is rebuilt, so Load builds the game level
		// with Rain already set. Sampling then lasts 70.1 s, about half the 141 s of the test
		// above.
		PlayerPrefs.SetInt("Rain", 1);
		Player.Load("Game");
		Assert.Empty(bonuses.Except(Dropped(70.1f)));
	}

	[Fact]
	public void FusRoDahPushesTheOtherTeamAway() {
		StartMatch();
		Take(game.fuzropref);
		Assert.NotNull(Game.bodies[0].head.GetComponent<FuzComponent>());
		// At a time scale of 0.1 each stub frame advances Time.time by 0.002 s, so a fixed step of
		// 0.02 s runs only once in ten frames.
		Assert.Equal(0.1f, Time.timeScale);
		Do("wait 1");
		Assert.True(Body(5).velocity.x > 100);
		Assert.Equal(0, Body(1).velocity.x);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void FusRoDahIsDeniedWhenItsPlayerIsKilledFirst() {
		StartMatch();
		Take(game.fuzropref);
		Game.bodies[0].Dismember();
		Do("wait 3");
		Assert.True(Body(5).velocity.x < 100);
		Assert.Null(Game.bodies[0].head.GetComponent<FuzComponent>());
		Assert.False(Game.mutex);
	}

	[Fact]
	public void GlovesKnockPlayersAwayUntilTheirLifetimeEnds() {
		StartMatch();
		Take(game.glovesPref);
		GameObject[] gloves = Program.Named("Glove(Clone)");
		Assert.Equal(2, gloves.Length);
		Assert.Equal(Game.bodies[0].leftArm.transform, gloves[0].transform.parent);
		// Body 5 is zeroed so that the 20 checked below comes wholly from this one hit by a glove
		// moving at 10.
		gloves[0].GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
		Body(5).velocity = Vector2.zero;
		Player.Contact(gloves[0], Game.bodies[5].gameObject, 0.02f);
		Do("wait 0.1");
		Assert.Equal(20, Body(5).velocity.x);
		Do("wait 15");
		Assert.Empty(Program.Named("Glove(Clone)"));
		Take(game.glovesPref);
		Do("move Ball(Clone) 26 0", "wait 3");
		Assert.Empty(Program.Named("Glove(Clone)"));
	}

	[Fact]
	public void InvisibilityHidesThePlayerForTenSecondsOrUntilDeath() {
		StartMatch();
		Take(game.invisibilityPref);
		Assert.False(Game.bodies[0].GetComponent<Renderer>().enabled);
		Assert.False(Game.bodies[0].legFront.GetComponent<Renderer>().enabled);
		Do("wait 10");
		Assert.True(Game.bodies[0].GetComponent<Renderer>().enabled);
		Take(game.invisibilityPref);
		Game.bodies[0].Dismember();
		Do("wait 0.1");
		Assert.True(Game.bodies[0].head.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void LaserCaptionsThenABeamThatKillsWithCallouts() {
		Do("click ButtonPlayerNum");
		StartMatch();
		Take(game.lazerPref);
		// Caption times add up from the pickup: IMMA at once, FIRING by 0.7 s, MAH by 1.5 s,
		// LAZOR! by 1.7 s and an empty caption by 2.7 s.
		TextMesh caption = Find("LazerText(Clone)").GetComponent<TextMesh>();
		Assert.Equal("IMMA", caption.text);
		Do("wait 0.7");
		Assert.Equal("FIRING", caption.text);
		Do("wait 0.8");
		Assert.Equal("MAH", caption.text);
		Do("wait 0.2");
		Assert.Equal("LAZOR!", caption.text);
		Do("wait 1");
		Assert.Equal("", caption.text);
		GameObject beam = Find("Beam(Clone)");
		Assert.Equal(0.5f, beam.transform.localScale.y);
		Assert.True(Game.bodies[0].head.GetComponent<Rigidbody2D>().velocity.x < 0);
		// The beam touches bodies 5 and 6 and its own owner, body 0; only the other two die, and
		// their two kills give the Double Kill caption.
		Do("contact Beam(Clone) 5#1", "contact Beam(Clone) 6#1", "contact Beam(Clone) 0#1", "wait 0.1");
		Assert.True(Game.bodies[5].dead && Game.bodies[6].dead);
		Assert.False(Game.bodies[0].dead);
		Assert.Equal("Double Kill", Text("KillCounter(Clone)"));
		Do("wait 1");
		Assert.Null(Find("Beam(Clone)"));
	}

	[Fact]
	public void LaserIsDeniedWhenItsOwnerDies() {
		StartMatch();
		Take(game.lazerPref);
		Do("wait 1");
		Game.bodies[0].Dismember();
		Do("wait 0.1");
		Assert.Equal(Vector3.zero, Find("Beam(Clone)").transform.localScale);
		Assert.Equal("", Find("LazerText(Clone)").GetComponent<TextMesh>().text);
		Do("wait 5");
		Assert.Null(Find("Beam(Clone)"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SuperKickSendsTheBallFlyingThroughPlayers() {
		StartMatch();
		Take(game.superkickPref);
		GameObject leg = Game.bodies[0].legFront;
		Assert.NotNull(leg.GetComponent<SuperKickComponent>());
		Do("move Ball(Clone) 0 10", "move 5 2 10");
		leg.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
		Player.Contact(leg, Find("Ball(Clone)"), 0.02f);
		Do("wait 1.5");
		Assert.Equal(new Vector2(200, 30), Find("Ball(Clone)").GetComponent<Rigidbody2D>().velocity);
		Assert.True(Game.bodies[5].dead);
		Assert.Null(leg.GetComponent<SuperKickComponent>());
	}

	[Fact]
	public void SuperKickBlastsAnEnemyButNotATeammate() {
		Do("click ButtonPlayerNum");
		StartMatch();
		Take(game.superkickPref);
		GameObject leg = Game.bodies[0].legFront;
		leg.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
		Body(1).velocity = Body(5).velocity = Vector2.zero;
		// The teammate is touched first and the enemy 0.1 s later, as separate contacts; only the
		// enemy gains speed, 500 along x.
		Player.Contact(leg, Game.bodies[1].gameObject, 0.02f);
		Do("wait 0.1");
		Player.Contact(leg, Game.bodies[5].gameObject, 0.02f);
		Do("wait 2");
		Assert.Equal(0, Body(1).velocity.x);
		Assert.Equal(500, Body(5).velocity.x);
	}

	[Fact]
	public void WeightMultipliesThePlayerForAWhile() {
		StartMatch();
		Take(game.weighterPref);
		BodyScript body = Game.bodies[0];
		// Mass and kickImpulse are both tripled, 1 to 3 and 10 to 30, and both are back after 10
		// s.
		Assert.Equal(3, Body(0).mass);
		Assert.Equal(3, body.head.GetComponent<Rigidbody2D>().mass);
		Assert.Equal(30, body.kickImpulse);
		Assert.Equal("Weighted", body.head.GetComponent<Renderer>().material.mainTexture.name);
		Do("wait 10");
		Assert.Equal(1, Body(0).mass);
		Assert.Equal(10, body.kickImpulse);
	}

	[Fact]
	public void MineBlinksAndExplodesOnAnyTouch() {
		StartMatch();
		GameObject mine = Spawn(game.mine, new Vector3(-4, 1, 0));
		Do("wait 0.1");
		// The texture alternates: MineOn 0.1 s after spawning, MineOff by 0.6 s.
		Assert.Equal("MineOn", mine.GetComponent<Renderer>().material.mainTexture.name);
		Do("wait 0.5");
		Assert.Equal("MineOff", mine.GetComponent<Renderer>().material.mainTexture.name);
		Do("contact Mine(Clone) 0#1", "wait 0.1");
		Assert.NotNull(Find("Explosion(Clone)"));
		Assert.Null(Find("Mine(Clone)"));
		Assert.True(Game.bodies[0].dead);
		Assert.False(Game.bodies[5].dead);
		Assert.True(Body(5).velocity.x > 0);
	}

	[Fact]
	public void MineIgnoresLayerFourAndFourKillsBringSlowMotion() {
		Do("click ButtonPlayerNum", "click ButtonPlayerNum", "click ButtonPlayerNum");
		StartMatch();
		Find("Floor").layer = 4;
		Spawn(game.mine, new Vector3(-8, 3, 0));
		Do("contact Mine(Clone) Floor", "wait 0.1");
		Assert.NotNull(Find("Mine(Clone)"));
		Do("move Mine(Clone) -11 3", "contact Mine(Clone) 1#1", "wait 0.15");
		Assert.True(Game.bodies[1].dead && Game.bodies[3].dead && !Game.bodies[0].dead);
		Assert.Equal(1, Time.timeScale);
		Do("wait 5");
		Spawn(game.mine, new Vector3(-8, 3, 0));
		Do("contact Mine(Clone) 1#1", "wait 0.15");
		Assert.True(Game.bodies[0].dead && Game.bodies[3].dead);
		Assert.Equal(0.05f, Time.timeScale);
	}

	[Fact]
	public void StasisTrapHoversThenFreezesBodiesNearby() {
		StartMatch();
		GameObject trap = Spawn(game.stasisPref, new Vector3(0, 1.5f, 0));
		Do("wait 0.1");
		Assert.True(trap.GetComponent<Rigidbody2D>().velocity.y > 0);
		Do("contact Stasis(Clone) 0#1", "wait 0.05");
		Assert.True(Body(0).isKinematic && Body(5).isKinematic);
		Assert.NotNull(Find("StasisEffect(Clone)"));
		Do("wait 4");
		Assert.False(Body(0).isKinematic || Body(5).isKinematic);
	}

	[Fact]
	public void AnvilDropsKillsAndLeavesOnePuff() {
		StartMatch();
		Do("key A");
		Assert.True(Find("Anvil(Clone)").GetComponent<Rigidbody2D>().velocity.y < -100);
		Do("move Anvil(Clone) -4 4", "contact Anvil(Clone) 0", "wait 0.1");
		Assert.True(Game.bodies[0].dead);
		Do("wait 5.2");
		Assert.Single(Program.Named("Puff(Clone)"));
		Assert.Null(Find("Anvil(Clone)"));
		Do("key A", "move Ball(Clone) 26 0", "wait 3");
		Assert.Null(Find("Anvil(Clone)"));
	}

	[Fact]
	public void BumperLaunchesAndKillZoneKills() {
		game.bumpersChance = 100;
		StartMatch();
		Body(0).velocity = Vector2.zero;
		Do("contact 0#1 BumperL", "wait 0.1");
		Assert.Equal(30, Body(0).velocity.x);
		// A 0.04 s contact spans two fixed steps, with Enter and Stay in the first and Stay and
		// Exit in the second. The body is not zeroed in between, so 90 is measured on top of the
		// earlier 30.
		Do("contact 0#1 BumperL 0.04", "wait 0.1");
		Assert.Equal(90, Body(0).velocity.x);
		Do("contact 0 KillZoneL 0.2", "wait 0.2");
		Assert.True(Game.bodies[0].dead);
	}
}
