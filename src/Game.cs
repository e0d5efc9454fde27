/*
 * Runs the match loop for a physics game. Start loads saved toggles from PlayerPrefs, builds the
 * menu controls in code and creates one BonusSpawner per pickup prefab; Update then branches on
 * the static GameState. Releasing the play control calls PlayButtonUp, which picks the bodies in
 * play, spawns the ball, rolls random modifiers in SetParams and starts a three-second pregame
 * that ends with every body set to bot. Goals come in through ScoreRight and ScoreLeft, which
 * start a timed pause that Update ends with ResetGame, while the back control or Escape calls
 * PlayButtonDown to return to the menu.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	/// <summary>
	/// While true, PlayButtonDown does nothing; ResetGame sets it back to false.
	/// </summary>
	public static bool mutex = false;
	/// <summary>
	/// Total bodies in play, cycled 2, 4, 6, 8, 10 in the menu; half come from bodies 0–4 and half
	/// from bodies 5–9.
	/// </summary>
	public static int playerNum = 2;
	/// <summary>
	/// Time at which the pregame countdown ends, or -1 when none is running; the bonus spawners
	/// tick only while it is -1.
	/// </summary>
	public static float pretime = -1f;

	/// <summary>
	/// While true, PlayButtonDown returns without leaving the match.
	/// </summary>
	public static bool noRelaunch = false;

	/// <summary>
	/// Set in Start so other scripts can reach the running instance.
	/// </summary>
	public static Game itself;

	public Color[] colors;

	public Texture2D buttonPlayUp;
	public Texture2D buttonPlayDown;
	public Texture2D buttonOptionsDown;
	public Texture2D buttonOptionsUp;
	public Texture2D tickF, tickT;

	public GameObject scoreTextRight;
	public GameObject scoreTextLeft;

	/// <summary>
	/// Template whose font, size, anchor, alignment and offset are copied into the checkbox labels;
	/// the player count label copies only its font and a larger size.
	/// </summary>
	public GUIText textPref;

	public TextMesh score;
	
	public GameObject ballPref;
	
	public GameObject explosion;
	public GameObject goalplosion;

	public GameObject mine;
	/// <summary>
	/// Each pickup prefab gets its own BonusSpawner, created in Start and ticked in Update.
	/// </summary>
	BonusSpawner mineSpawner;

	public GameObject fuzropref;
	BonusSpawner fuzroSpawner;

	public GameObject superkickPref;
	BonusSpawner superkickSpawner;

	public GameObject lazerPref;
	BonusSpawner lazerSpawner;

	public GameObject invisibilityPref;
	BonusSpawner invisibilitySpawner;

	public GameObject stasisPref;
	BonusSpawner stasisSpawner;

	public GameObject weighterPref;
	BonusSpawner weighterSpawner;

	public GameObject anvilPref;
	BonusSpawner anvilSpawner;

	public GameObject glovesPref;
	BonusSpawner glovesSpawner;

	/// <summary>
	/// Built in code in Start rather than assigned in the inspector.
	/// </summary>
	GUITexture playButton;
	GUITexture optionsButton;
	/// <summary>
	/// Although public, these are replaced in Start by the objects CreateTick builds.
	/// </summary>
	public GUITexture tickGore;
	public GUITexture tickDism;
	public GUITexture tickLT;
	public GUITexture tickCF;
	public GUITexture tickMusic;
	public GUITexture tickRain;
	public GUITexture tickImpBots;
	public GUITexture tickCeil;
	public GUITexture tickIPU;
	public GUITexture tickGraphics;
	public GameObject ceil;

	GUITexture playerNumGr;
	/// <summary>
	/// Has no texture and sits where the play button is; during pregame and game, a touch that ends
	/// inside it leaves the match.
	/// </summary>
	GUITexture backButton;

	/// <summary>
	/// Whether a press is being held over each control, so the pressed texture is set once and put
	/// back if the pointer leaves.
	/// </summary>
	bool playButtonPressed = false, optionsButtonPressed = false;

	/// <summary>
	/// Rolls the five modifiers independently. Each one compares a fresh 0–100 float with a percent
	/// chance and applies the result to the floor, bodies, ball or bumpers. The names of the
	/// modifiers that win are joined with " + ", as in "Slippery + Heavy ball". For example,
	/// slipperyChance 30 with a roll of 12.5 turns on the slippery floor. The ball must already
	/// exist.
	/// </summary>
	private void SetParams() {
		string modifiers = string.Empty;
		
		float randomnum;
		
		randomnum = UnityEngine.Random.Range(0f, 100f);
		if (slipperyChance>=randomnum) {
			slipperyFloor.SetActive(true);
			normalFloor.SetActive(false);
			modifiers = modifiers + "Slippery";
		} else {
			normalFloor.SetActive(true);
			slipperyFloor.SetActive(false);
		}
		
		randomnum = UnityEngine.Random.Range(0f, 100f);
		if (headlessChance>=randomnum) {
			isHeadless = true;
			foreach(BodyScript body in bodies) {
				// Only bodies in play are changed. With playerNum 6, playerNum/2 is 3, so bodies
				// 0, 1 and 2 pass the first test and bodies 5, 6 and 7 pass the second.
				if (body.number+1 <= playerNum/2 || (body.number >= 5 && body.number-4 <= playerNum/2))
					body.headless = true;
			}
			if (modifiers.Length!=0) modifiers = modifiers + " + ";
			modifiers = modifiers + "Headless";
		} else {
			// The flags are also cleared on a failed roll, so a modifier from the previous round
			// does not carry over.
			isHeadless = false;
			foreach(BodyScript body in bodies) {
				if (body.number+1 <= playerNum/2 || (body.number >= 5 && body.number-4 <= playerNum/2))
					body.headless = false;
			}
		}
		
		randomnum = UnityEngine.Random.Range(0f, 100f);
		if (armlessChance>=randomnum) {
			isArmless = true;
			foreach(BodyScript body in bodies) {
				if (body.number+1 <= playerNum/2 || (body.number >= 5 && body.number-4 <= playerNum/2))
					body.armless = true;
			}
			if (modifiers.Length!=0) modifiers = modifiers + " + ";
			modifiers = modifiers + "Armless";
		} else {
			isArmless = false;
			foreach(BodyScript body in bodies) {
				if (body.number+1 <= playerNum/2 || (body.number >= 5 && body.number-4 <= playerNum/2))
					body.armless = false;
			}
		}
		
		randomnum = UnityEngine.Random.Range(0f, 100f);
		if (heavyBallChance>=randomnum) {
			// Mass is set in both branches, so each round starts from a known value.
			ball.GetComponent<Rigidbody2D>().mass = heavyBallMass;
			if (modifiers.Length!=0) modifiers = modifiers + " + ";
			modifiers = modifiers + "Heavy ball";
		} else {
			ball.GetComponent<Rigidbody2D>().mass = normalBallMass;
		}
		
		randomnum = UnityEngine.Random.Range(0f, 100f);
		if (bumpersChance>=randomnum) {
			// Expects the two objects tagged Bumper that Start found.
			bumpers[0].SetActive(true);
			bumpers[1].SetActive(true);
			if (modifiers.Length!=0) modifiers = modifiers + " + ";
			modifiers = modifiers + "Bumpers";
		} else {
			bumpers[0].SetActive(false);
			bumpers[1].SetActive(false);
		}
		chanceText.text = modifiers;
		// Restarts the slide of chanceText, which Update drives through textMove.
		chanceTime = Time.time;
	}

	/// <summary>
	/// Starts a match from the menu. It hides the menu controls, zeroes the scores, resets each
	/// body and deactivates those not in play, and removes leftover mines. It then spawns the ball
	/// at (0, 15), begins a three-second pregame and rolls the modifiers. SetParams must come after
	/// the ball is created because it sets the ball's mass.
	/// </summary>
	private void PlayButtonUp() {
		playButton.texture = null;
		optionsButton.texture = null;
		playerNumGr.texture = null;
		playerNumGr.GetComponent<GUIText>().text = string.Empty;
		scoreLeft=0;
		scoreRight=0;
		foreach (BodyScript body in bodies) {
			body.Reset();
			// A body is deactivated unless it is among the first playerNum/2 of either group; with
			// playerNum 2, only bodies 0 and 5 stay active.
			if (body.number+1>playerNum/2) {
				if (!(body.number >= 5 && body.number-4 <= playerNum/2))
					body.Deactivate();
			}
		}

		foreach (Mine m in GameObject.FindObjectsOfType<Mine>())
			GameObject.Destroy(m.gameObject);

		ball  = (Instantiate(ballPref, new Vector3(0f,15f,0f), Quaternion.identity) as GameObject).GetComponent<Ball>();
		state = GameState.pregame;
		// Update leaves pregame once Time.time passes this value.
		pretime = Time.time+3f;
		CameraScript.itself.Fix();

		SetParams();

		if (MatchStartEvent!=null)
			MatchStartEvent();
	}

	/// <summary>
	/// Leaves the match for the menu. It restores the menu textures, destroys the ball, and
	/// reactivates every body and takes it off bot control. It is blocked while mutex or noRelaunch
	/// is set.
	/// </summary>
	private void PlayButtonDown() {
		if (mutex || noRelaunch) return;
		playButton.texture = buttonPlayUp;
		optionsButton.texture = buttonOptionsUp;
		playerNumGr.texture = tickF;
		playerNumGr.GetComponent<GUIText>().text = playerNum.ToString();
		Destroy(ball.gameObject);
		foreach (BodyScript body in bodies) {
			body.Activate();
			body.Unbot();
		}
		state = GameState.menu;

		if (MatchEndedEvent!=null)
			MatchEndedEvent();
	}

	/// <summary>
	/// Switches to the options screen. The play and count controls are hidden, and each checkbox is
	/// shown with the tick texture that matches its flag. Labels are filled in Russian when the
	/// system language is Russian and in English otherwise.
	/// </summary>
	private void OptionsButtonUp() {
		playerNumGr.texture = null;
		playerNumGr.GetComponent<GUIText>().text = string.Empty;
		playButton.texture = null;
		optionsButton.texture = buttonOptionsDown;

		state = GameState.options;
		tickGore.enabled = true;
		tickDism.enabled = true;
		tickLT.enabled = true;
		tickCF.enabled = true;
		tickMusic.enabled = true;
		tickRain.enabled = true;
		tickImpBots.enabled = true;
		tickCeil.enabled = true;
		tickIPU.enabled = true;
		tickGraphics.enabled = true;
		tickGore.texture = options.gore ? tickT : tickF;
		tickDism.texture = options.dism ? tickT : tickF;
		tickLT.texture   = options.sanicMode ? tickT : tickF;
		tickCF.texture   = options.cruelPhysics ? tickT : tickF;
		tickMusic.texture = options.music ? tickT : tickF;
		tickRain.texture  = options.rain ? tickT : tickF;
		tickImpBots.texture  = options.impBots ? tickT : tickF;
		tickCeil.texture = options.ceil ? tickT : tickF;
		tickIPU.texture = options.instantFireleg ? tickT : tickF;
		tickGraphics.texture = options.graphics ? tickT : tickF;

		if (Application.systemLanguage==SystemLanguage.Russian) {
			tickDism.GetComponent<GUIText>().text = "На мясо от взрыва";
			tickGore.GetComponent<GUIText>().text = "Мясо";
			tickLT.GetComponent<GUIText>().text = "Режим Саника";
			tickCF.GetComponent<GUIText>().text = "Жестокая физика";
			tickMusic.GetComponent<GUIText>().text = "Музыка";
			tickRain.GetComponent<GUIText>().text = "Да будет дождь!";
			tickImpBots.GetComponent<GUIText>().text = "Нетерпеливый ИИ";
			tickCeil.GetComponent<GUIText>().text = "Потолок";
			tickIPU.GetComponent<GUIText>().text = "Моментальная огонь-нога";
			tickGraphics.GetComponent<GUIText>().text = "Улучшенная графика";
		} else {
			tickDism.GetComponent<GUIText>().text = "Explosion dismemberment";
			tickGore.GetComponent<GUIText>().text = "Gore";
			tickLT.GetComponent<GUIText>().text = "Sanic mode";
			tickCF.GetComponent<GUIText>().text = "Cruel physics";
			tickMusic.GetComponent<GUIText>().text = "Music";
			tickRain.GetComponent<GUIText>().text = "Make it rain";
			tickImpBots.GetComponent<GUIText>().text = "Impatient AI";
			tickCeil.GetComponent<GUIText>().text = "Ceiling";
			tickIPU.GetComponent<GUIText>().text = "Instant fireleg";
			tickGraphics.GetComponent<GUIText>().text = "Enhanced graphics";
		}

		// UpdateOptionsButton clears this flag right after this method returns.
		optionsButtonPressed = true;
	}

	/// <summary>
	/// Returns from options to the menu, restoring the count and button textures and hiding every
	/// checkbox and blanking its label.
	/// </summary>
	private void OptionsButtonDown() {
		playerNumGr.texture = tickF;
		playerNumGr.GetComponent<GUIText>().text = playerNum.ToString();
		tickGore.enabled = false;
		tickDism.enabled = false;
		tickLT.enabled = false;
		tickCF.enabled = false;
		tickMusic.enabled = false;
		tickRain.enabled = false;
		tickImpBots.enabled = false;
		tickCeil.enabled = false;
		tickIPU.enabled = false;
		tickGraphics.enabled = false;


		playButton.texture = buttonPlayUp;
		optionsButton.texture = buttonOptionsUp;

		tickDism.GetComponent<GUIText>().text = string.Empty;
		tickGore.GetComponent<GUIText>().text = string.Empty;
		tickLT.GetComponent<GUIText>().text = string.Empty;
		tickCF.GetComponent<GUIText>().text = string.Empty;
		tickMusic.GetComponent<GUIText>().text = string.Empty;
		tickRain.GetComponent<GUIText>().text = string.Empty;
		tickImpBots.GetComponent<GUIText>().text = string.Empty;
		tickCeil.GetComponent<GUIText>().text = string.Empty;
		tickIPU.GetComponent<GUIText>().text = string.Empty;
		tickGraphics.GetComponent<GUIText>().text = string.Empty;

		state = GameState.menu;
	}

	/// <summary>
	/// Builds one checkbox: a new GameObject with a GUITexture, handed back through theTick, and a
	/// GUIText styled from textPref in the given color. Rows stack downward from y 0.95 in viewport
	/// units in steps of 0.075, so row 9 sits at 0.275.
	/// </summary>
	void CreateTick(string name, int row, ref GUITexture theTick, Color32 color) {
		GameObject go = new GameObject(name);
		theTick = go.AddComponent<GUITexture>();
		GUIText gtxt = go.AddComponent<GUIText>();

		gtxt.font = textPref.font;
		gtxt.fontSize = textPref.fontSize;
		gtxt.anchor = textPref.anchor;
		gtxt.alignment = textPref.alignment;
		gtxt.pixelOffset = textPref.pixelOffset;
		gtxt.color = color;
		gtxt.text = string.Empty;

		theTick.transform.position = new Vector3(0.35f, .95f-row*.075f, 0f);
		theTick.transform.localScale = new Vector3(0.045f, 0.08f,1f);
	}

	private void Start() {
		// Ad setup failures are caught and printed, so the rest of Start still runs.
		try {
			WPresage.Initialize();
			adImplementation = new WHandlerImpl();
			WPresage.AdToServe("interstitial", adImplementation);
			
			// Backdating the last ad by 60 seconds makes the 90-second check in ResetGame first
			// pass about 30 seconds after launch.
			adLastSeen = Time.realtimeSinceStartup-60f;
		} catch {
			print("Exception Caught");
		}

		if (!PlayerPrefs.HasKey("FirstRun")) {
			PlayerPrefs.SetInt("FirstRun", 1);
		}
	
		// Expects at least two objects tagged Bumper; they start hidden until SetParams rolls them
		// on.
		bumpers = GameObject.FindGameObjectsWithTag("Bumper");
		bumpers[0].SetActive(false);
		bumpers[1].SetActive(false);
		scoreTextLeft.SetActive(false);
		scoreTextRight.SetActive(false);

		normalFloor = GameObject.FindGameObjectWithTag("FloorN");
		slipperyFloor = GameObject.FindGameObjectWithTag("FloorS");
		slipperyFloor.SetActive(false);

		itself = this;

		// Each setting is read from PlayerPrefs, where 1 means on; when a key is missing, its
		// default is written and used. Gore defaults to off on iPhone and to on elsewhere.
		if (!PlayerPrefs.HasKey("Gore")) {
			PlayerPrefs.SetInt("Gore", Application.platform==RuntimePlatform.IPhonePlayer?0:1);
			options.gore = Application.platform==RuntimePlatform.IPhonePlayer?false:true;
		} else {
			options.gore = PlayerPrefs.GetInt("Gore")==1;
		}

		if (!PlayerPrefs.HasKey("Dism")) {
			PlayerPrefs.SetInt("Dism", 1);
			options.dism = true;
		} else {
			options.dism = PlayerPrefs.GetInt("Dism")==1;
		}

		// The sanic mode flag is stored under the LimitedTolerance key, the same key UpdateOptions
		// writes.
		if (!PlayerPrefs.HasKey("LimitedTolerance")) {
			PlayerPrefs.SetInt("LimitedTolerance", 0);
			options.sanicMode = false;
		} else {
			options.sanicMode = PlayerPrefs.GetInt("LimitedTolerance")==1;
		}

		if (!PlayerPrefs.HasKey("Rain")) {
			PlayerPrefs.SetInt("Rain", 0);
			options.rain = false;
		} else {
			options.rain = PlayerPrefs.GetInt("Rain")==1;
		}

		if (!PlayerPrefs.HasKey("CruelPhysics")) {
			PlayerPrefs.SetInt("CruelPhysics", 0);
			options.cruelPhysics = false;
		} else {
			options.cruelPhysics = PlayerPrefs.GetInt("CruelPhysics")==1;
		}

		if (!PlayerPrefs.HasKey("Music")) {
			PlayerPrefs.SetInt("Music", 1);
			options.music = true;
		} else {
			options.music = PlayerPrefs.GetInt("Music")==1;
		}

		if (!PlayerPrefs.HasKey("Ceil")) {
			PlayerPrefs.SetInt("Ceil", 0);
			options.ceil = false;
		} else {
			options.ceil = PlayerPrefs.GetInt("Ceil")==1;
		}

		if (!PlayerPrefs.HasKey("ImpBots")) {
			PlayerPrefs.SetInt("ImpBots", 0);
			options.impBots = false;
		} else {
			options.impBots = PlayerPrefs.GetInt("ImpBots")==1;
		}

		if (!PlayerPrefs.HasKey("InstantFireleg")) {
			PlayerPrefs.SetInt("InstantFireleg", 0);
			options.instantFireleg = false;
		} else {
			options.instantFireleg = PlayerPrefs.GetInt("InstantFireleg")==1;
		}

		if (!PlayerPrefs.HasKey("Graphics")) {
			PlayerPrefs.SetInt("Graphics", 0);
			options.graphics = false;
		} else {
			options.graphics = PlayerPrefs.GetInt("Graphics")==1;
		}


		playerNum = 2;
		// Applies the loaded physics, music and ceiling settings without reading any input.
		UpdateOptions(true);
		score.text = string.Empty;
		// Each body goes into the slot given by the first character of its name, which must be a
		// digit from 0 to 9.
		bodies = new BodyScript[10];
		foreach (BodyScript body in GameObject.FindObjectsOfType<BodyScript>())
			bodies[body.name[0]-'0'] = body;

		// The arguments are the prefab, the shortest and longest wait in seconds, and the start
		// time. With rain on, each wait is divided by 3, so the 75–180 s wait here becomes 25–60
		// s.
		fuzroSpawner     = new BonusSpawner(fuzropref, 75, 180, Time.time, options.rain);
		mineSpawner      = new BonusSpawner(mine,      75, 210, Time.time, options.rain);
		lazerSpawner     = new BonusSpawner(lazerPref, 60, 165, Time.time, options.rain);
		superkickSpawner = new BonusSpawner(superkickPref, 45, 90, Time.time, options.rain);
		invisibilitySpawner = new BonusSpawner(invisibilityPref, 75, 180, Time.time, options.rain);
		stasisSpawner 		= new BonusSpawner(stasisPref, 60, 135, Time.time, options.rain);
		weighterSpawner		= new BonusSpawner(weighterPref, 20, 165, Time.time, options.rain);
		anvilSpawner		= new BonusSpawner(anvilPref, 20, 150, Time.time, options.rain);
		glovesSpawner		= new BonusSpawner(glovesPref, 65, 180, Time.time, options.rain);
		
		playButton = new GameObject("ButtonPlay").AddComponent<GUITexture>();
		playButton.transform.position = new Vector3(.5f, .5f, 0f);
		playButton.texture = buttonPlayUp;
		playButton.transform.localScale = new Vector3(0.18f, 0.32f,1f);

		backButton = new GameObject("ButtonBack").AddComponent<GUITexture>();
		backButton.transform.position = new Vector3(.5f, .5f, 0f);
		backButton.texture = null;
		backButton.transform.localScale = new Vector3(0.18f, 0.32f,1f);

		optionsButton = new GameObject("ButtonOptions").AddComponent<GUITexture>();
		optionsButton.transform.position = new Vector3(.5f, .08f, 0f);
		optionsButton.transform.localScale = new Vector3(0.09f, 0.16f,1f);
		optionsButton.texture = buttonOptionsUp;

		// The player count control is a texture with a larger, centered label that shows
		// playerNum.
		GameObject go = new GameObject("ButtonPlayerNum");
		playerNumGr = go.AddComponent<GUITexture>();
		GUIText playerNumText = go.AddComponent<GUIText>();
		go.transform.position = new Vector3(.5f, .75f, 0f);
		go.transform.localScale = new Vector3(0.09f, 0.16f,1f);


		playerNumText.font = textPref.font;
		playerNumText.fontSize = textPref.fontSize+15;
		playerNumText.anchor = TextAnchor.MiddleCenter;
		playerNumText.alignment = TextAlignment.Center;
		playerNumText.color = new Color32(182, 255, 50, 255);
		// Matches the playerNum of 2 set above.
		playerNumGr.GetComponent<GUIText>().text = "2";
		playerNumGr.texture = tickF;

		CreateTick("tickGore",0, ref tickGore, new Color32(182,0,0,255));
		CreateTick("tickDism",1, ref tickDism, new Color32(10,25,182,255));
		CreateTick("tickSanic",2, ref tickLT, new Color32(255,255,128,255));
		CreateTick("tickCruelPhysics",3, ref tickCF, new Color32(0,0,0,255));
		CreateTick("tickMusic",4, ref tickMusic, new Color32(182,25,196,255));
		CreateTick("tickBonusRain",5, ref tickRain, new Color32(20, 25, 196,255));
		CreateTick("tickImpBots",6, ref tickImpBots, new Color32(85, 75, 74,255));
		CreateTick("tickCeil",7, ref tickCeil, new Color32(74, 75, 85,255));
		CreateTick("tickIPU",8, ref tickIPU, new Color32(182, 182, 0,255));

		CreateTick("tickGraphics",9, ref tickGraphics, new Color32(0,0,255,255));
	}
	
	/// <summary>
	/// Tracks press and release over the play control. Releasing inside it starts the match through
	/// PlayButtonUp; moving out while pressed only restores the normal texture.
	/// </summary>
	void UpdatePlayButton() {
		Touch[] inTouches = Input.touches;
		// On other platforms the touch array becomes one default Touch, so index 0 always exists;
		// its phase is never Ended, so the mouse-up check decides.
		if (Application.platform!=RuntimePlatform.IPhonePlayer) inTouches = new Touch[1];

		if (playButton.GetScreenRect().Contains(inTouches[0].position) ||
		    playButton.GetScreenRect().Contains(Input.mousePosition)) {
			if (inTouches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0)) {
				playButton.texture = buttonPlayUp;
				PlayButtonUp();
				playButtonPressed = false;
			} else if (!playButtonPressed) {
				playButtonPressed = true;
				playButton.texture = buttonPlayDown;	
			}
		} else {
			if (playButtonPressed) {
				playButton.texture = buttonPlayUp;
				playButtonPressed = false;
			}
		}
	}

	/// <summary>
	/// Same press and release logic for the options control. reverse is true on the options screen,
	/// where a release returns to the menu, and false in the menu, where a release opens options.
	/// </summary>
	void UpdateOptionsButton(bool reverse) {
		Touch[] inTouches = Input.touches;
		if (Application.platform!=RuntimePlatform.IPhonePlayer) inTouches = new Touch[1];

		if (optionsButton.GetScreenRect().Contains(inTouches[0].position) ||
		    optionsButton.GetScreenRect().Contains(Input.mousePosition)) {
			if (inTouches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0)) {
				optionsButton.texture = null;
				if (reverse) {
					OptionsButtonDown();
				} else {
					OptionsButtonUp();
				}
				optionsButtonPressed = false;
			} else if (!optionsButtonPressed) {
				optionsButtonPressed = true;
				optionsButton.texture = buttonOptionsDown;	
			}
		} else {
			if (optionsButtonPressed) {
				// On the options screen the control keeps its pressed look when the pointer
				// leaves.
				optionsButton.texture = reverse?buttonOptionsDown:buttonOptionsUp;
				optionsButtonPressed = false;
			}
		}
	}

	/// <summary>
	/// With onlyParams false, this toggles each checkbox hit this frame: it updates the tick
	/// texture, saves the flag to PlayerPrefs, applies any side effect, and then handles the
	/// options control. With onlyParams true, it only applies the current physics, music and
	/// ceiling flags.
	/// </summary>
	void UpdateOptions(bool onlyParams) {
		Touch[] inTouches = Input.touches;
		if (Application.platform!=RuntimePlatform.IPhonePlayer) inTouches = new Touch[1];

		if (!onlyParams) {
			// A touch counts only in its Began phase. On other platforms the default Touch also
			// has phase Began, so a mouse release inside the box toggles it once.
			if (tickGore.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickGore.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.gore = !options.gore;
					tickGore.texture = options.gore ? tickT : tickF;
					PlayerPrefs.SetInt("Gore", options.gore?1:0);
				}
			}

			if (tickDism.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickDism.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.dism = !options.dism;
					tickDism.texture = options.dism ? tickT : tickF;
					PlayerPrefs.SetInt("Dism", options.dism?1:0);
				}
			}

			if (tickLT.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickLT.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.sanicMode = !options.sanicMode;
					tickLT.texture = options.sanicMode ? tickT : tickF;
					PlayerPrefs.SetInt("LimitedTolerance", options.sanicMode?1:0);
				}
			}

			if (tickCF.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickCF.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.cruelPhysics = !options.cruelPhysics;
					tickCF.texture = options.cruelPhysics ? tickT : tickF;
					PlayerPrefs.SetInt("CruelPhysics", options.cruelPhysics?1:0);
					// Cruel physics uses a strong Baumgarte correction of 3.5 with only 2 solver
					// iterations; otherwise the correction is 0.05 with 30 velocity and 20
					// position iterations.
					Physics2D.baumgarteScale = options.cruelPhysics ? 3.5f : 0.05f;
			        Physics2D.baumgarteTOIScale = options.cruelPhysics ? 3.5f : 0.05f;
					Physics2D.velocityIterations = options.cruelPhysics ? 2 : 30;
			        Physics2D.positionIterations = options.cruelPhysics ? 2 : 20;
				}
			}

			if (tickMusic.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickMusic.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.music = !options.music;
					tickMusic.texture = options.music ? tickT : tickF;
					PlayerPrefs.SetInt("Music", options.music?1:0);
					// Tells the music player at once whether it may play.
					MusicSwapper.itself.isWorkable = options.music;
				}
			}

			if (tickRain.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickRain.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.rain = !options.rain;
					tickRain.texture = options.rain ? tickT : tickF;
					PlayerPrefs.SetInt("Rain", options.rain?1:0);
				}
			}

			if (tickImpBots.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickImpBots.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.impBots = !options.impBots;
					tickImpBots.texture = options.impBots ? tickT : tickF;
					PlayerPrefs.SetInt("ImpBots", options.impBots?1:0);
				}
			}

			if (tickCeil.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickCeil.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.ceil = !options.ceil;
					tickCeil.texture = options.ceil ? tickT : tickF;
					PlayerPrefs.SetInt("Ceil", options.ceil?1:0);
					ceil.SetActive(options.ceil);
				}
			}

			if (tickIPU.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickIPU.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.instantFireleg = !options.instantFireleg;
					tickIPU.texture = options.instantFireleg ? tickT : tickF;
					PlayerPrefs.SetInt("InstantFireleg", options.instantFireleg?1:0);
				}
			}

			if (tickGraphics.GetScreenRect().Contains(inTouches[0].position) ||
			    (tickGraphics.GetScreenRect().Contains(Input.mousePosition) && Input.GetMouseButtonUp(0))) {
				if (inTouches[0].phase == TouchPhase.Began) {
					options.graphics = !options.graphics;
					tickGraphics.texture = options.graphics ? tickT : tickF;
					// Raises GraphicsChanged so listeners can read the new options.graphics.
					GraphicsChanged();
					PlayerPrefs.SetInt("Graphics", options.graphics?1:0);
				}
			}
			// The options control is checked after the boxes so a release can return to the menu.
			UpdateOptionsButton(true);
		} else {
			// Same settings the toggles apply, used at startup.
			Physics2D.baumgarteScale = options.cruelPhysics ? 3.5f : 0.05f;
	        Physics2D.baumgarteTOIScale = options.cruelPhysics ? 3.5f : 0.05f;
			Physics2D.velocityIterations = options.cruelPhysics ? 2 : 30;
	        Physics2D.positionIterations = options.cruelPhysics ? 2 : 20;
			MusicSwapper.itself.isWorkable = options.music;
			ceil.SetActive(options.ceil);
		}
	}

	/// <summary>
	/// Each release over the control raises playerNum by 2, wrapping from 10 back to 2.
	/// </summary>
	void UpdatePlayerNum() {
		Touch[] inTouches = Input.touches;
		if (Application.platform!=RuntimePlatform.IPhonePlayer) inTouches = new Touch[1];

		if (playerNumGr.GetScreenRect().Contains(inTouches[0].position) ||
		    playerNumGr.GetScreenRect().Contains(Input.mousePosition)) {
			if (inTouches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0)) {
				playerNum += 2;
				if (playerNum>10) playerNum = 2;
				playerNumGr.GetComponent<GUIText>().text = playerNum.ToString();
			}
		}
	}

	/// <summary>
	/// Counts a goal for the right side and shows the score as right-left, for example "3-1".
	/// Setting detimed with a deadline two unscaled seconds ahead makes Update pause, fade and then
	/// call ResetGame. The time scale goes back to 1 for the pause.
	/// </summary>
	public void ScoreRight() {
		scoreRight++;
		score.text = scoreRight.ToString()+"-"+scoreLeft.ToString();
		detime = Time.unscaledTime+2f;
		Time.timeScale = 1f;
		detimed = true;
		Instantiate(goalplosion, ball.transform.position, Quaternion.identity);
		scoreTextRight.SetActive(true);

		// Each goal counts toward the 10-goal ad threshold that ResetGame checks.
		adGoalCounter++;

		// Same fade trigger that Update sets when the ball leaves the field.
		CameraScript.fadeState = -2f;
		if (ScoredEvent!=null)
			ScoredEvent();
	}

	/// <summary>
	/// Mirror of ScoreRight for the left side; the text still reads right-left.
	/// </summary>
	public void ScoreLeft() {
		scoreLeft++;
		score.text = scoreRight.ToString()+"-"+scoreLeft.ToString();
		detimed = true;
		detime = Time.unscaledTime+2f;
		Time.timeScale = 1f;
		Instantiate(goalplosion, ball.transform.position, Quaternion.identity);
		scoreTextLeft.SetActive(true);

		adGoalCounter++;

		CameraScript.fadeState = -2f;
		if (ScoredEvent!=null) 
			ScoredEvent();
	}

	/// <summary>
	/// Starts the next point after a goal or an out-of-play ball. It may request an interstitial ad
	/// and clears mutex and the pause state. It then resets the bodies in play, puts the ball back
	/// at rest at (0, 15), hides the goal text, removes explosions and rolls new modifiers.
	/// </summary>
	public void ResetGame() {
		try {
			// An ad is requested once more than 90 real seconds have passed since the last request
			// or after 10 goals, whichever comes first; both counters then restart.
			if (Time.realtimeSinceStartup>adLastSeen+90f || adGoalCounter>=10) {
				adGoalCounter = 0;
				adLastSeen = Time.realtimeSinceStartup;
				adImplementation = new WHandlerImpl();
				WPresage.AdToServe("interstitial", adImplementation);
			}
		} catch {
			print("Exception OnReset caught");
		}


		mutex = false;
		Time.timeScale = 1f;
		detimed = false;
		// Same in-play filter as SetParams, so deactivated bodies are left alone.
		foreach (BodyScript body in bodies)
			if (body.number+1<=playerNum/2 || (body.number >= 5 && body.number-4 <= playerNum/2))
				body.Reset();
		ball.transform.position = new Vector3(0f, 15f, 0f);
		ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
		ball.GetComponent<Rigidbody2D>().angularVelocity = 0f;
		scoreTextLeft.SetActive(false);
		scoreTextRight.SetActive(false);
		faded = false;
		foreach (Explosion expl in GameObject.FindObjectsOfType<Explosion>())
			GameObject.Destroy(expl.gameObject);

		SetParams();

		if (RestartEvent!=null) RestartEvent();
	}

	/// <summary>
	/// Unscaled time at which the current pause or fade step ends.
	/// </summary>
	float detime;
	/// <summary>
	/// True while the game waits after a goal or an out-of-play ball before resetting.
	/// </summary>
	public bool detimed;
	/// <summary>
	/// Ten slots indexed by body number; 0–4 form one group and 5–9 the other.
	/// </summary>
	public static BodyScript[] bodies;
	Ball ball;
	public int scoreLeft = 0, scoreRight = 0;
	public static GameState state = GameState.menu;
	public static Options options;

	/// <summary>
	/// Drops its prefab at a random x in [-17, 17] and a height of 40 after a random wait between
	/// minRange and maxRange seconds. The wait is a third as long when rain is on.
	/// </summary>
	private class BonusSpawner {
		GameObject prefab;
		float minRange;
		float maxRange;
		float timer;
		public BonusSpawner(GameObject Prefab, float MinRange, float MaxRange, float starttime, bool rain) {
			this.prefab = Prefab;
			this.minRange = MinRange;
			this.maxRange = MaxRange;
			timer = starttime+UnityEngine.Random.Range(minRange, maxRange)/(rain?3f:1f);
		}

		public void SetNextTimeToSpawn(float time) {
			timer = time;
		}

		/// <summary>
		/// Spawns at most once per call, when Time.time passes timer, and then schedules the next
		/// drop. Rain is read on each call, so toggling it changes the next wait.
		/// </summary>
		public bool Tick(bool rain) {
			if (Time.time>timer) {
				timer = Time.time+UnityEngine.Random.Range(minRange, maxRange)/(rain?3f:1f);
				Instantiate(prefab, new Vector3(UnityEngine.Random.Range(-17f, 17f), 40, 0f), Quaternion.identity);
			}
			return false;
		}

		/// <summary>
		/// Spawns right away and restarts the wait, whatever the timer says.
		/// </summary>
		public void SpawnImmediately(bool rain) {
			timer = Time.time+UnityEngine.Random.Range(minRange, maxRange)/(rain?3f:1f);
			Instantiate(prefab, new Vector3(UnityEngine.Random.Range(-17f, 17f), 40, 0f), Quaternion.identity);
		}
	}

	void Update() {
		// Slides the modifier text along x using textMove, sampled from half a second after
		// SetParams last ran.
		chanceText.transform.position = new Vector3(textMove.Evaluate(Time.time-chanceTime-.5f), chanceText.transform.position.y,0);

		// Spawners run only when no countdown is pending, which includes the menu and options
		// screens.
		if (pretime == -1f) {
			fuzroSpawner.Tick(options.rain);
			mineSpawner.Tick(options.rain);
			superkickSpawner.Tick(options.rain);
			lazerSpawner.Tick(options.rain);
			invisibilitySpawner.Tick(options.rain);
			stasisSpawner.Tick(options.rain);
			weighterSpawner.Tick(options.rain);
			anvilSpawner.Tick(options.rain);
			glovesSpawner.Tick(options.rain);
			// The A key drops an anvil right away.
			if (Input.GetKeyDown(KeyCode.A)) anvilSpawner.SpawnImmediately(options.rain);
		}

		// On iPhone, menu and options input is read only while touching; elsewhere it is read
		// every frame. These cases return, so the game and pregame logic below is skipped in those
		// states.
		if (Input.touchCount>0 || Application.platform!=RuntimePlatform.IPhonePlayer) {
			switch (state) {
			case GameState.menu:
				UpdatePlayButton();
				UpdateOptionsButton(false);
				UpdatePlayerNum();
				return;
			case GameState.options:
				UpdateOptions(false);
				return;
			}
		}

		switch (state) {
		case GameState.game:
			// After a goal or an out-of-play ball the sequence is: wait 2 s, set faded and wait
			// 0.5 s more, then call ResetGame.
			if (Time.unscaledTime>detime) {
				if (detimed) {
					if (faded) {
						ResetGame();
					} else {
						faded = true;
						detime = Time.unscaledTime+.5f;
					}
				} else {
					// A ball more than 25 units from the center on x ends the point without a
					// score, with the same 2-second wait and fade as a goal.
					if (Mathf.Abs(ball.transform.position.x)>25f) {
						detimed = true;
						detime = Time.unscaledTime+2f;
						CameraScript.fadeState = -2f;
						return;
					}
					
					// The back control is read only outside the pauses, because this branch runs
					// only when detimed is false and the deadline has passed.
					if (Input.touchCount > 0) {
						Rect buttonRect = backButton.GetScreenRect();
						foreach (Touch touch in Input.touches)
							if (buttonRect.Contains(touch.position) && touch.phase==TouchPhase.Ended) {
								PlayButtonDown();
							}
					}
					if (Input.GetKeyDown(KeyCode.Escape)) 
						PlayButtonDown();
				}
			}
			break;
		case GameState.pregame:
			// When the countdown ends, every body is put under bot control, and pretime -1 lets
			// the spawners resume.
			if (pretime<Time.time) {
				state = GameState.game;
				score.text = "0-0";
				foreach (BodyScript body in bodies)
					body.SetBot();
				pretime = -1f;
			} else {
				// Shows the seconds left with one decimal, for example 2.4.
				score.text = (pretime-Time.time).ToString("0.0");
				if (Input.touchCount > 0) {
					Rect buttonRect = backButton.GetScreenRect();
					foreach (Touch touch in Input.touches)
						if (buttonRect.Contains(touch.position) && touch.phase==TouchPhase.Ended) {
							PlayButtonDown();
							score.text = "0-0";
						}
				}
				if (Input.GetKeyDown(KeyCode.Escape)) {
					PlayButtonDown();
					score.text = "0-0";
				}
			}
			break;
		}
	}

	/// <summary>
	/// SetParams switches between these, so exactly one is active after each roll.
	/// </summary>
	public GameObject normalFloor;
	public GameObject slipperyFloor;
	/// <summary>
	/// These chances are percentages compared with a fresh 0–100 roll in SetParams; 100 always
	/// fires.
	/// </summary>
	public float slipperyChance;
	
	/// <summary>
	/// Static so other classes can read the current round's modifiers.
	/// </summary>
	public static bool isHeadless=false;
	public float headlessChance;
	
	public static bool isArmless=false;
	public float armlessChance;
	
	public float heavyBallChance;
	public float normalBallMass;
	public float heavyBallMass;
	
	public float bumpersChance=0f;
	GameObject[] bumpers;

	/// <summary>
	/// Time of the last SetParams, used to time the slide of the modifier text.
	/// </summary>
	float chanceTime = 100f;
	public GUIText chanceText;
	
	public AnimationCurve textMove;
	
	/// <summary>
	/// Events raised at match start, match end, each goal, each reset and each graphics toggle.
	/// </summary>
	public delegate void VoidDelegate();
	public event VoidDelegate RestartEvent;
	public event VoidDelegate MatchStartEvent;
	public event VoidDelegate MatchEndedEvent;
	public event VoidDelegate ScoredEvent;
	public event VoidDelegate GraphicsChanged;

	/// <summary>
	/// Saved toggles, loaded from PlayerPrefs in Start and changed in UpdateOptions; each one has
	/// its own checkbox.
	/// </summary>
	public struct Options {
		public bool dism;
		public bool gore;
		public bool sanicMode;
		public bool cruelPhysics;
		public bool music;
		public bool rain;
		public bool impBots;
		public bool ceil;
		public bool instantFireleg;
		public bool graphics;
	}

	/// <summary>
	/// menu and options read UI input in Update; pregame counts down and then switches to game.
	/// </summary>
	public enum GameState {
		menu,
		pregame,
		game,
		options
	}

	/// <summary>
	/// Replaced with a new handler each time an ad is requested.
	/// </summary>
	WHandlerImpl adImplementation;
	/// <summary>
	/// Receives WPresage ad callbacks and only logs them.
	/// </summary>
	public class WHandlerImpl : WPresage.IADHandler {
		public void OnAdNotFound() {
			Debug.Log("onAdNotFound");
		}
		public void OnAdFound() {
			Debug.Log("onAdFound");
		}
		public void OnAdClosed() {
			Debug.Log("onAdClosed");
		}
	}
	/// <summary>
	/// realtimeSinceStartup value at the last ad request.
	/// </summary>
	public float adLastSeen;
	/// <summary>
	/// Goals scored since the last ad request.
	/// </summary>
	public int adGoalCounter;

	/// <summary>
	/// Set after the 2-second pause; when the next deadline passes, the game resets.
	/// </summary>
	bool faded = false;
}
