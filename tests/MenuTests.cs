/*
 * Tests for the intro scene, the main menu and the options screen. Each test starts from the Game
 * level that the Play base class loads with no stored options and all match modifier chances at
 * zero. Each test drives the game through command strings and mouse, key or touch input, then
 * reads GUI labels, texture names, PlayerPrefs and the static Game state. Culture changes are
 * restored in a finally block because tests run one after another and share static state.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play {
	[Fact]
	public void IntroShakesThenLoadsTheGame() {
		// The Intro level replaces the Game level the base constructor loaded, and one frame runs
		// so the camera's starting position can be read.
		Player.Load("Intro");
		Player.Frame();
		Vector3 start = Find("IntroCamera").transform.position;
		Do("wait 0.5");
		// The camera has moved after half a second, but Game only appears after about 3.1 s in
		// total.
		Assert.NotEqual(start, Find("IntroCamera").transform.position);
		Assert.Null(Find("Game"));
		Do("wait 2.6");
		Assert.NotNull(Find("Game"));
	}

	[Fact]
	public void IntroEndsEarlyOnATouch() {
		Player.Load("Intro");
		// A one-element touches array counts as a touch. Game appears after only 0.1 s, long
		// before the intro would end by itself.
		Player.touches = new Touch[1];
		Do("wait 0.1");
		Player.touches = new Touch[0];
		Assert.NotNull(Find("Game"));
	}

	[Fact]
	public void PlayerNumberCyclesByTwoUpToTen() {
		string seen = "";
		for (int i = 0; i < 5; i++) {
			Do("click ButtonPlayerNum");
			seen += Text("ButtonPlayerNum") + " ";
		}
		// Five clicks give 4, 6, 8, 10 and 2, so the count starts at 2 and wraps from 10 back to
		// 2. Each value is followed by a space.
		Assert.Equal("4 6 8 10 2 ", seen);
	}

	[Fact]
	public void OptionsShowTicksToggleSaveApplyAndGoBack() {
		Do("click ButtonOptions");
		Assert.Equal(Game.GameState.options, Game.state);
		// Counts the enabled tick textures that have a non-empty label, so exactly ten options are
		// shown.
		Assert.Equal(10, Object.FindObjectsOfType<GUITexture>().Count(t => t.name.StartsWith("tick") && t.enabled && t.GetComponent<GUIText>().text != ""));
		Assert.Equal("Gore", Text("tickGore"));
		// TickT and TickF are the on and off textures: Gore starts on and Ceil starts off.
		Assert.Equal("TickT", Texture("tickGore"));
		Assert.Equal("TickF", Texture("tickCeil"));
		// Each toggle is checked by its effect: Gore saves 0, cruel physics sets baumgarteScale to
		// 3.5, music disables MusicSwapper, and the ceiling object appears with Ceil saved as 1.
		Do("click tickGore", "click tickCruelPhysics", "click tickMusic", "click tickCeil");
		Assert.Equal("TickF", Texture("tickGore"));
		Assert.Equal(0, PlayerPrefs.GetInt("Gore"));
		Assert.False(Game.options.gore);
		Assert.Equal(3.5f, Physics2D.baumgarteScale);
		Assert.False(MusicSwapper.itself.enabled);
		Assert.True(Find("Ceiling").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Ceil"));
		// A second click on the Options button goes back to the menu and hides the ticks.
		Do("click ButtonOptions");
		Assert.Equal(Game.GameState.menu, Game.state);
		Assert.False(Find("tickGore").GetComponent<GUITexture>().enabled);
		Assert.Equal("PlayUp", Texture("ButtonPlay"));
	}

	[Fact]
	public void OptionLabelsFollowARussianSystem() {
		// The label text is set when the click happens, so the Russian label is still shown after
		// the culture is restored.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
		try {
			Do("click ButtonOptions");
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal("Мясо", Text("tickGore"));
	}

	[Fact]
	public void EnhancedGraphicsSetsTheBackgroundUpAgain() {
		GameObject storm = Find("Backgrounds").GetComponent<BackgroundsController>().Backgrounds[1];
		// A Play and Escape round switches the background, so this makes the storm background the
		// one in use before its light is read.
		if (!storm.activeSelf) Do("click ButtonPlay", "key Escape");
		Light light = storm.GetComponentInChildren<Light>();
		Assert.False(light.enabled);
		Do("click ButtonOptions", "click tickGraphics");
		Assert.True(Game.options.graphics);
		Assert.True(light.enabled);
	}

	[Fact]
	public void OptionsAreReadOrGetTheirDefaultsSaved() {
		// The base constructor deleted all prefs, so these values are defaults that loading Game
		// wrote: Gore 1, Music 1, Rain 0.
		Assert.Equal(1, PlayerPrefs.GetInt("Gore"));
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.Equal(0, PlayerPrefs.GetInt("Rain"));
		Assert.True(Game.options.gore && Game.options.dism && Game.options.music && !Game.options.rain);
		PlayerPrefs.SetInt("Gore", 0);
		PlayerPrefs.SetInt("Rain", 1);
		PlayerPrefs.SetInt("Music", 0);
		// Reloading Game reads the stored values instead of writing the defaults.
		Player.Load("Game");
		Player.Frame();
		Assert.True(!Game.options.gore && Game.options.rain && !Game.options.music);
		Assert.False(MusicSwapper.itself.enabled);
	}

	[Fact]
	public void PlayStartsAMatchForTheChosenPlayers() {
		// A chance of 100 forces the modifier that the base constructor had set to 0.
		game.headlessChance = 100;
		game.bumpersChance = 100;
		Do("click ButtonPlayerNum", "click ButtonPlay", "wait 1");
		// One second into the countdown, Score shows "2.0". After pressing Z and about 3.1 s in
		// total, it shows "0-0".
		Assert.Equal("2.0", Find("Score").GetComponent<TextMesh>().text);
		Assert.Equal("Headless + Bumpers", Text("Chance"));
		Assert.NotNull(Find("Ball(Clone)"));
		Assert.NotNull(Find("BumperL"));
		Assert.Null(Find("2"));
		Assert.False(Game.bodies[7].gameObject.activeSelf);
		Assert.False(Game.bodies[1].head.activeSelf);
		// Z is player 0's key. Pressing it during the countdown keeps Button0 human, while the
		// other buttons show CPU.
		Do("key Z", "wait 2.1");
		Assert.Equal("0-0", Find("Score").GetComponent<TextMesh>().text);
		Assert.Equal("ButtonUp", Texture("Button0"));
		Assert.Equal("CPU", Texture("Button1"));
		Assert.Equal("CPU", Texture("Button6"));
	}

	[Fact]
	public void ModifiersTouchOnlyThePlayersInTheMatch() {
		game.armlessChance = 100;
		Do("click ButtonPlay", "key Escape");
		Assert.False(Game.bodies[0].leftArm.activeSelf);
		Assert.True(Game.bodies[1].leftArm.activeSelf);
	}
}
