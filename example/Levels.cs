// The engine's part of the game: the Intro and Game levels, built in code as their scenes would
// hold them, with blank named placeholders for the art, the sound and the fonts.
using UnityEngine;

public static class Levels {
	/// <summary>
	/// A 1×1 texture that carries nothing but its name, which is what the show command prints for a
	/// texture.
	/// </summary>
	static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	/// <summary>
	/// 44100 × 3 samples on one channel at 44100 Hz make a three-second clip. The stub's Create
	/// keeps the name and length = 132300 / 44100 = 3 seconds.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100 * 3, 1, 44100, false); }
	/// <summary>
	/// Reads the numbers as time, value pairs, and drops an odd last number because Length / 2
	/// rounds down. For example, Curve(0, 0.5f, 1, 0.2f, 3, 0) gives the keys (0, 0.5), (1, 0.2)
	/// and (3, 0).
	/// </summary>
	static AnimationCurve Curve(params float[] points) {
		Keyframe[] keys = new Keyframe[points.Length / 2];
		for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(points[2 * i], points[2 * i + 1]);
		return new AnimationCurve(keys);
	}

	/// <summary>
	/// With prefab true, the object is a template that Player.Prefab builds with the parent handed
	/// over. Otherwise it is a live object. Either way, position and scale are then set relative to
	/// the parent, in the z = 0 plane.
	/// </summary>
	static GameObject Obj(string name, float x, float y, float sx = 1, float sy = 1, bool prefab = false, Transform parent = null) {
		GameObject go = prefab ? Player.Prefab(name, parent) : new GameObject(name);
		// Only a plain object is attached here, because the prefab branch already gave the parent
		// to Player.Prefab. This happens before the local values are set, so they count from the
		// parent.
		if (!prefab && parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(sx, sy, 1);
		return go;
	}

	/// <summary>
	/// Builds a box-shaped physics body with a renderer at the origin, and callers place it
	/// afterwards. It is a prefab by default. The players, floors, ceiling, goals, bumpers and kill
	/// zones pass false and become live scene objects.
	/// </summary>
	static GameObject Body(string name, float sx, float sy, bool prefab = true) {
		GameObject go = Obj(name, 0, 0, sx, sy, prefab);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>
	/// The object must already have a Collider2D, as Body adds one. Without it, GetComponent
	/// returns null and the assignment throws. The collider is made a trigger before the script is
	/// added.
	/// </summary>
	static T Trigger<T>(GameObject go) where T : Component {
		go.GetComponent<Collider2D>().isTrigger = true;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Builds a particle prefab whose DestroyAfterTime gets the given time. Fire is given 100, and
	/// the other effects get 1 or 2.
	/// </summary>
	static GameObject Effect(string name, float time) {
		GameObject go = Obj(name, 0, 0, 1, 1, true);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<DestroyAfterTime>().time = time;
		return go;
	}

	/// <summary>
	/// Hangs a Gore particle prefab under the given limb. The heads and the arm get one; the legs
	/// do not.
	/// </summary>
	static void Gore(GameObject limb) {
		Obj("Gore", 0, 0, 1, 1, true, limb.transform).AddComponent<ParticleSystem>();
	}

	static GameObject Limb(string name, float sx, float sy) {
		GameObject go = Body(name, sx, sy);
		go.AddComponent<HingeJoint2D>();
		return go;
	}

	static GameObject Leg(string name) {
		GameObject leg = Limb(name, 0.4f, 1.5f);
		leg.AddComponent<Feet>();
		// The foot's local values count in the leg's scaled space. y = -0.5 puts it at the bottom
		// edge of the 1.5-tall leg, 0.75 below its centre. Its 2 × 0.2 scale comes to 0.8 wide and
		// 0.3 tall in the world (0.4 × 2 and 1.5 × 0.2).
		GameObject foot = Obj("Foot", 0, -0.5f, 2, 0.2f, true, leg.transform);
		foot.AddComponent<Renderer>();
		foot.AddComponent<BoxCollider2D>();
		foot.AddComponent<ParticleSystem>();
		return leg;
	}

	static GameObject Head(string name) {
		GameObject head = Limb(name, 1, 1);
		head.AddComponent<AudioSource>();
		Gore(head);
		return head;
	}

	/// <summary>
	/// Binds each level name to the method that builds it. Main calls this before Player.Load asks
	/// for "Intro" by name.
	/// </summary>
	public static void Register() {
		Player.Register("Intro", Intro);
		Player.Register("Game", Game);
	}

	static void Intro() {
		GameObject camera = Obj("IntroCamera", 0, 0);
		// The MainCamera tag lets the stub's Camera.main find this object, since it searches that
		// tag for an object with a Camera.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		IntroCameraController controller = camera.AddComponent<IntroCameraController>();
		// The shake curve's keys are (0, 0.5), (1, 0.2) and (3, 0), and endTime 3 equals the time
		// of the last key.
		controller.shake = Curve(0, 0.5f, 1, 0.2f, 3, 0);
		controller.endTime = 3;
		camera.AddComponent<Intro>();
	}

	/// <summary>
	/// Builds the level in this order: music and ambience, the Game script and its settings, the
	/// prefabs it is given, the camera, the ten players with their buttons, the arena and the
	/// backgrounds. A script on a live object is woken as soon as it is added, so values set after
	/// AddComponent come too late for its Awake.
	/// </summary>
	static void Game() {
		GameObject music = Obj("Music", 0, 0);
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicSwapper>().music = new[] { Clip("Track1"), Clip("Track2"), Clip("Track3"), Clip("Track4") };
		GameObject ambience = Obj("Ambience", 0, 0);
		ambience.AddComponent<AudioSource>().clip = Clip("Ambience");
		ambience.AddComponent<MusicStateAudioSwitcher>();

		GameObject gameObject = Obj("Game", 0, 0);
		Game game = gameObject.AddComponent<Game>();
		game.colors = new Color[10];
		// Makes one colour per player number. Numbers 0 to 4 run from (1, 0, 0) to (1, 0.8, 0),
		// and 5 to 9 from (0, 0, 1) to (0, 0.8, 1). This is the same split as team = i >= 5 in the
		// player loop.
		for (int i = 0; i < 10; i++) game.colors[i] = i < 5 ? new Color(1, i * 0.2f, 0) : new Color(0, (i - 5) * 0.2f, 1);
		game.buttonPlayUp = Tex("PlayUp");
		game.buttonPlayDown = Tex("PlayDown");
		game.buttonOptionsUp = Tex("OptionsUp");
		game.buttonOptionsDown = Tex("OptionsDown");
		game.tickF = Tex("TickF");
		game.tickT = Tex("TickT");
		Font font = new Font("Placeholder");
		game.textPref = Obj("TextPref", 0, 0, 1, 1, true).AddComponent<GUIText>();
		game.textPref.font = font;
		game.textPref.fontSize = 20;
		game.textPref.anchor = TextAnchor.MiddleLeft;
		game.textPref.pixelOffset = new Vector2(40, 0);
		// GUIText positions are fractions of the screen, so (0.5, 0.6) is centred across and 60
		// per cent up. Both goal labels share that spot and the text.
		game.scoreTextLeft = Obj("GoalLeft", 0.5f, 0.6f);
		game.scoreTextLeft.AddComponent<GUIText>().text = "GOAL!";
		game.scoreTextRight = Obj("GoalRight", 0.5f, 0.6f);
		game.scoreTextRight.AddComponent<GUIText>().text = "GOAL!";
		// Unlike the GUIText labels, a TextMesh stands in world space, so y 12 is in world units.
		game.score = Obj("Score", 0, 12).AddComponent<TextMesh>();
		game.chanceText = Obj("Chance", -1, 0.85f).AddComponent<GUIText>();
		game.chanceText.font = font;
		game.textMove = Curve(0, -1, 0.5f, 0.5f, 3.5f, 0.5f, 4, 2);
		game.slipperyChance = 20;
		game.headlessChance = 15;
		game.armlessChance = 15;
		game.heavyBallChance = 20;
		game.normalBallMass = 1;
		game.heavyBallMass = 5;
		game.bumpersChance = 25;

		// A single Pop prefab is shared by the mine and by every pickup that has a pop field.
		GameObject pop = Effect("Pop", 1);
		GameObject ball = Obj("Ball", 0, 0, 1.5f, 1.5f, true);
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<CircleCollider2D>();
		ball.AddComponent<AudioSource>();
		ball.AddComponent<Ball>().punch = Clip("Punch");
		game.ballPref = ball;

		// The effect's DestroyAfterTime gets 2, while the Explosion script's own time is 1.5. The
		// two fields are set separately.
		GameObject explosion = Effect("Explosion", 2);
		explosion.AddComponent<AudioSource>();
		Explosion blast = explosion.AddComponent<Explosion>();
		blast.time = 1.5f;
		blast.force = 300;
		blast.killDist = 6;
		GameObject flash = Obj("Flash", 0, 0, 1, 1, true, explosion.transform);
		flash.AddComponent<Light>().enabled = false;
		flash.AddComponent<LightDimmer>().speed = 2;
		game.explosion = explosion;
		// This is not built with Effect. A ComponentDeleter is pointed at its particle system
		// instead of using a DestroyAfterTime. Its PrticleCollisionSetter gets the floor's
		// transform further down, once the floor exists.
		GameObject goalplosion = Obj("Goalplosion", 0, 0, 1, 1, true);
		ComponentDeleter deleter = goalplosion.AddComponent<ComponentDeleter>();
		deleter.component = goalplosion.AddComponent<ParticleSystem>();
		deleter.time = 2;
		goalplosion.AddComponent<PrticleCollisionSetter>();
		game.goalplosion = goalplosion;

		// The Bloom child's 2 × 2 scale counts on top of the mine's 1 × 0.5, which makes it 2 × 1
		// in the world.
		GameObject mine = Body("Mine", 1, 0.5f);
		GameObject bloom = Obj("Bloom", 0, 0, 2, 2, true, mine.transform);
		bloom.AddComponent<Renderer>();
		Mine mineScript = mine.AddComponent<Mine>();
		mineScript.mineOn = Tex("MineOn");
		mineScript.mineOff = Tex("MineOff");
		mineScript.explosion = explosion;
		mineScript.minePop = pop;
		mineScript.bloom = bloom;
		game.mine = mine;

		// Pickups built through Trigger get trigger colliders. The stasis trap and the anvil add
		// their scripts directly, so their colliders stay solid.
		GameObject fus = Body("FusRoDah", 1, 1);
		Fusrodater fusrodater = Trigger<Fusrodater>(fus);
		fusrodater.pop = pop;
		fusrodater.fuzrodahSplash = Effect("FusSplash", 1);
		fusrodater.headPrefab = Body("FusHead", 1, 1);
		fusrodater.headPrefab.AddComponent<AudioSource>();
		fusrodater.fuzrodahSound = Clip("FusRoDahSound");
		fusrodater.deniedSound = Clip("Denied");
		fusrodater.fuzroforce = 150;
		game.fuzropref = fus;

		GameObject superkick = Body("SuperKick", 1, 1);
		SuperKicker kicker = Trigger<SuperKicker>(superkick);
		kicker.pop = pop;
		kicker.superKickFire = Effect("Fire", 100);
		kicker.superKickExplosion = Effect("SuperKickExplosion", 2);
		kicker.Sprep = Clip("Sprep");
		kicker.Skick = Clip("Skick");
		kicker.Sdrop = Clip("Sdrop");
		game.superkickPref = superkick;

		GameObject lazer = Body("Lazer", 1, 1);
		Lazerator lazerator = Trigger<Lazerator>(lazer);
		lazerator.pop = pop;
		lazerator.sound = Clip("Lazor");
		lazerator.denied = Clip("Denied");
		lazerator.faecPrefab = Obj("Faec", 0, 0, 1, 1, true);
		lazerator.faecPrefab.AddComponent<Renderer>();
		// The beam's trigger collider carries a KillTrigger, the same script the kill zones get
		// further down.
		lazerator.beamPrefab = Body("Beam", 1, 1);
		Trigger<KillTrigger>(lazerator.beamPrefab);
		lazerator.textMeshPrefab = Obj("LazerText", 0, 0, 1, 1, true);
		lazerator.textMeshPrefab.AddComponent<TextMesh>();
		lazerator.killCounterTextPrefab = Obj("KillCounter", 0.5f, 0.7f, 1, 1, true);
		lazerator.killCounterTextPrefab.AddComponent<GUIText>();
		game.lazerPref = lazer;

		GameObject invisibility = Body("Invisibility", 1, 1);
		Invisibility invisibilityScript = Trigger<Invisibility>(invisibility);
		invisibilityScript.pop = pop;
		invisibilityScript.popSound = Clip("PopSound");
		game.invisibilityPref = invisibility;

		GameObject stasis = Body("Stasis", 0.7f, 0.7f);
		StasisTrap trap = stasis.AddComponent<StasisTrap>();
		trap.visualEffectPrefab = Obj("StasisEffect", 0, 0, 1, 1, true);
		trap.visualEffectPrefab.AddComponent<Renderer>();
		StasisVisual visual = trap.visualEffectPrefab.AddComponent<StasisVisual>();
		visual.endedPuff = Effect("StasisPuff", 1);
		visual.shakeAmount = 0.1f;
		trap.texOn = Tex("StasisOn");
		trap.texOff = Tex("StasisOff");
		trap.radius = 5;
		trap.time = 4;
		trap.floatingHeight = 2;
		trap.floatingForce = 30;
		game.stasisPref = stasis;

		GameObject weight = Body("Weight", 1, 1);
		Weighter weighter = Trigger<Weighter>(weight);
		weighter.pop = pop;
		weighter.multiplier = 3;
		weighter.time = 10;
		weighter.weighterTex = Tex("Weighted");
		game.weighterPref = weight;

		GameObject anvil = Body("Anvil", 2, 1);
		// The anvil's mass is 50, against the ball's normalBallMass of 1 or heavyBallMass of 5.
		anvil.GetComponent<Rigidbody2D>().mass = 50;
		anvil.AddComponent<AudioSource>();
		Anvil anvilScript = anvil.AddComponent<Anvil>();
		anvilScript.sparkles = Effect("Sparkles", 1);
		anvilScript.disappearPuff = Effect("Puff", 1);
		anvilScript.soundMultiplier = 0.001f;
		anvilScript.afterCollideLifetime = 5;
		anvilScript.kickSound = Clip("Clang");
		game.anvilPref = anvil;

		GameObject gloves = Body("Gloves", 1, 1);
		BoxingGlover glover = Trigger<BoxingGlover>(gloves);
		glover.pop = pop;
		glover.glovePref = Body("Glove", 0.3f, 0.3f);
		glover.glovePref.AddComponent<ParticleSystem>();
		glover.glovePref.AddComponent<AudioSource>();
		BoxingGloveComponent glove = glover.glovePref.AddComponent<BoxingGloveComponent>();
		glove.hitSound = Clip("Hit");
		glove.magnMultiplier = 2;
		glove.lifetime = 15;
		glove.effectLowLimit = 10;
		game.glovesPref = gloves;

		// Obj puts z at 0, so the next line moves the camera back to z -10. With no parent, the
		// local and world positions are the same.
		GameObject camera = Obj("Camera", 0, 5);
		camera.transform.position = new Vector3(0, 5, -10);
		camera.tag = "MainCamera";
		// An orthographic size of 10 is half the view's height. The view is therefore 20 units
		// tall, from y -5 to 15 around the camera's y of 5.
		camera.AddComponent<Camera>().orthographicSize = 10;
		// A camera GUITexture with no texture is the case Program.Describe reports as fade, with
		// its alpha.
		camera.AddComponent<GUITexture>();
		camera.AddComponent<CameraScript>().fadeInOut = Curve(-2, 1, -0.5f, 0, 0, 0, 0.5f, 1);
		camera.AddComponent<Actioner>();

		// The leg, head and arm prefabs are made once, and every player gets the same ones.
		GameObject[] legs = { Leg("LeftLegBack"), Leg("LeftLegFront"), Leg("RightLegBack"), Leg("RightLegFront") };
		GameObject[] heads = { Head("LeftHead"), Head("RightHead") };
		GameObject arm = Limb("Arm", 0.3f, 1.2f);
		arm.GetComponent<HingeJoint2D>().connectedAnchor = new Vector2(0.75f, 0);
		Gore(arm);
		for (int i = 0; i < 10; i++) {
			// Players 0 to 4 have team false and spawn on the left; players 5 to 9 have team true
			// and spawn on the right.
			bool team = i >= 5;
			// Button positions are screen fractions: x is 0.06 or 0.94, and y is 0.15 + (i % 5) ×
			// 0.15. So Button0 sits at (0.06, 0.15), Button4 at (0.06, 0.75) and Button7 at (0.94,
			// 0.45). The 0.1 × 0.12 scale is the size GetScreenRect gives the click command.
			GameObject button = Obj("Button" + i, team ? 0.94f : 0.06f, 0.15f + (i % 5) * 0.15f, 0.1f, 0.12f);
			button.AddComponent<GUITexture>().texture = Tex("ButtonUp");
			button.AddComponent<GUIText>().text = i.ToString();
			// Each player is a live body named by its digit, which is the name the commands use
			// for it.
			GameObject player = Body(i.ToString(), 1.5f, 2, false);
			BodyScript body = player.AddComponent<BodyScript>();
			body.number = i;
			body.team = team;
			// x = ±(4 + 2 × (i % 5)). Player 0 spawns at x -4, player 4 at -12, player 5 at 4 and
			// player 9 at 12, all at height 3.
			body.spawnPos = new Vector3((team ? 1 : -1) * (4 + 2 * (i % 5)), 3, 0);
			body.button = button.GetComponent<GUITexture>();
			// Reads back the texture set two lines up. The cast succeeds because Tex returns a
			// Texture2D.
			body.buttonUp = button.GetComponent<GUITexture>().texture as Texture2D;
			body.buttonDown = Tex("ButtonDown");
			body.CPUTex = Tex("CPU");
			body.leftLegBack = legs[0];
			body.leftLegFront = legs[1];
			body.rightLegBack = legs[2];
			body.rightLegFront = legs[3];
			body.leftHead = heads[0];
			body.rightHead = heads[1];
			body.arm = arm;
		}

		// Both floors are live and fill the same space: 80 wide and 2 tall, with the top at y 0.
		// They differ only by the tags FloorN and FloorS.
		GameObject floor = Body("Floor", 80, 2, false);
		floor.transform.position = new Vector3(0, -1, 0);
		floor.tag = "FloorN";
		GameObject slippery = Body("SlipperyFloor", 80, 2, false);
		slippery.transform.position = new Vector3(0, -1, 0);
		slippery.tag = "FloorS";
		goalplosion.GetComponent<PrticleCollisionSetter>().Plane = floor.transform;
		// The ceiling's centre is at y 20, above the camera's top edge at 15.
		game.ceil = Body("Ceiling", 80, 1, false);
		game.ceil.transform.position = new Vector3(0, 20, 0);
		// Runs with side -1 and then 1, building the left set and then the right set.
		for (int side = -1; side <= 1; side += 2) {
			GameObject goal = Body(side < 0 ? "GoalL" : "GoalR", 2, 6, false);
			goal.transform.position = new Vector3(side * 19, 3, 0);
			// The goals sit at x -19 and 19, and GoalR gets team true.
			Trigger<Vrata>(goal).team = side > 0;
			GameObject bumper = Body(side < 0 ? "BumperL" : "BumperR", 2, 1, false);
			bumper.transform.position = new Vector3(side * 14, 0.5f, 0);
			bumper.tag = "Bumper";
			bumper.AddComponent<AudioSource>();
			Bumper bumperScript = Trigger<Bumper>(bumper);
			// addSpeed is 30 for the left bumper and -30 for the right one, the opposite sign to
			// its side.
			bumperScript.addSpeed = -side * 30;
			bumperScript.boing = Clip("Boing");
			GameObject zone = Body(side < 0 ? "KillZoneL" : "KillZoneR", 10, 40, false);
			// The kill zones are 10 wide and centred at x ±36, so each covers 31 to 41 on its
			// side, beyond the goals.
			zone.transform.position = new Vector3(side * 36, 10, 0);
			Trigger<KillTrigger>(zone).frameDetime = 3;
		}

		BackgroundsController backgrounds = Obj("Backgrounds", 0, 0).AddComponent<BackgroundsController>();
		GameObject simple = Obj("Background1", 0, 0);
		SimpleBackground simpleScript = simple.AddComponent<SimpleBackground>();
		simpleScript.mySkybox = new Material { name = "Sky1" };
		simpleScript.myAmbientColor = new Color(0.8f, 0.8f, 1);
		simpleScript.myAmbientIntencity = 1;
		GameObject storm = Obj("Background3", 0, 0);
		storm.AddComponent<AudioSource>();
		BackGround3Script stormScript = storm.AddComponent<BackGround3Script>();
		stormScript.AmbientColor = new Color(0.3f, 0.3f, 0.5f);
		stormScript.mySkybox = new Material { name = "Sky3" };
		// Stolb is a live child placed 10 above the storm background, and its Light is the one the
		// storm script gets.
		stormScript.stolbLight = Obj("Stolb", 0, 10, 1, 1, false, storm.transform).AddComponent<Light>();
		stormScript.minTime = 2;
		stormScript.maxTime = 6;
		stormScript.minIntensity = 0.6f;
		stormScript.maxIntensity = 3;
		stormScript.scatter = Clip("Thunder");
		backgrounds.Backgrounds = new[] { simple, storm };
		Obj("Mountains", 0, 4).AddComponent<ObjectCameraXMul>().XMul = 0.5f;
		ObjectCameraXMul clouds = Obj("Clouds", 0, 15).AddComponent<ObjectCameraXMul>();
		clouds.XMul = 0.8f;
		clouds.pongMoveSpeed = 1;
		clouds.pongMoveLength = 30;
		GameObject neon = Obj("Neon", 0, 8);
		neon.AddComponent<Renderer>();
		neon.AddComponent<HSBRotator>();
	}
}
