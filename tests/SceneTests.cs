/*
 * Scene tests for the camera, music and ambience, background switching, the storm lightning, and
 * the visual effects of mines, stasis and goals. Each test starts from the Play base class's fresh
 * Game level, drives it with commands and frames, and reads transforms, audio sources, render
 * settings and spawned objects by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests : Play {
	[Fact]
	public void CameraFollowsTheBall() {
		StartMatch();
		// With the ball at x 3 the camera centres on 3. At x 20 it stays near 4, so its movement
		// is limited.
		Do("move Ball(Clone) 3 1", "wait 5");
		Assert.InRange(Find("Camera").transform.position.x, 2.9f, 3.1f);
		Do("move Ball(Clone) 20 1", "wait 5");
		Assert.InRange(Find("Camera").transform.position.x, 3.9f, 4.1f);
	}

	[Fact]
	public void MusicNeverPlaysATrackTwiceInARow() {
		for (int start = 0; start < 8; start++) {
			Player.Load("Game");
			Player.Frame();
			AudioSource music = MusicSwapper.itself.GetComponent<AudioSource>();
			string tracks = music.clip.name;
			for (int i = 0; i < 460; i++) {
				Player.Frame();
				// A name is added only when the clip changes, so playing a track twice in a row
				// would leave fewer than four entries. This assumes clip names have no spaces.
				if (music.clip.name != tracks.Split(' ').Last()) tracks += " " + music.clip.name;
			}
			// Four entries in 460 frames means three changes, checked from eight separate loads.
			Assert.Equal(4, tracks.Split(' ').Length);
			Assert.True(music.isPlaying);
		}
	}

	[Fact]
	public void AmbiencePlaysOnlyWithTheMusicOff() {
		AudioSource ambience = Find("Ambience").GetComponent<AudioSource>();
		// Ambience is silent while music is on. Turning music off starts it and stops the music.
		Assert.False(ambience.isPlaying);
		Do("click ButtonOptions", "click tickMusic", "wait 0.1");
		Assert.True(ambience.isPlaying);
		Assert.False(MusicSwapper.itself.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void BackgroundChangesWhenAMatchEndsAndAfterTenRestarts() {
		GameObject[] backgrounds = Find("Backgrounds").GetComponent<BackgroundsController>().Backgrounds;
		// Exactly one background is active at the start, and leaving a match switches it.
		Assert.Single(backgrounds, b => b.activeSelf);
		GameObject first = backgrounds.First(b => b.activeSelf);
		StartMatch();
		Do("key Escape");
		Assert.False(first.activeSelf);
		StartMatch();
		for (int i = 0; i < 9; i++) Do("move Ball(Clone) 26 0", "wait 2.6");
		Assert.False(first.activeSelf);
		// Nine restarts keep the background. The tenth switches it, and the test expects the first
		// one back.
		Do("move Ball(Clone) 26 0", "wait 2.6");
		Assert.True(first.activeSelf);
	}

	[Fact]
	public void StormBackgroundFlashesLightning() {
		BackGround3Script storm = Find("Backgrounds").GetComponent<BackgroundsController>().Backgrounds[1].GetComponent<BackGround3Script>();
		if (!storm.gameObject.activeSelf) Do("click ButtonPlay", "key Escape");
		// Then switched away and back, it flashes again.
		for (int round = 0; round < 2; round++) {
			Assert.Equal("Sky3", RenderSettings.skybox.name);
			bool flashed = false, dimmed = false;
			for (int i = 0; i < 350; i++) {
				Player.Frame();
				// dimmed counts only after a flash, so the test needs maximum intensity first and
				// then minimum.
				flashed |= RenderSettings.ambientIntensity == storm.maxIntensity;
				dimmed |= flashed && RenderSettings.ambientIntensity == storm.minIntensity;
			}
			Assert.True(dimmed);
			Do("click ButtonPlay", "key Escape", "click ButtonPlay", "key Escape");
		}
	}

	[Fact]
	public void EffectsCycleFollowDimAndRemoveThemselves() {
		Material neon = Find("Neon").GetComponent<Renderer>().material;
		Color hue = neon.GetColor("_Emission");
		Do("wait 0.5");
		// The neon emission colour changes within half a second.
		Assert.NotEqual(hue, neon.GetColor("_Emission"));
		StartMatch();
		Do("move Ball(Clone) 4 1", "wait 3");
		// Mountains sit at half the camera's x, to three decimals.
		Assert.Equal(Find("Camera").transform.position.x * 0.5f, Find("Mountains").transform.position.x, 3);
		Do("click ButtonPlayerNum");
		// Enhanced graphics are turned on so the mine's Flash light exists; the next test checks
		// that it is absent without them.
		Do("key Escape", "click ButtonOptions", "click tickGraphics", "click ButtonOptions");
		StartMatch();
		Spawn(game.mine, new Vector3(0, 10, 0));
		Do("contact Mine(Clone) Ball(Clone)", "wait 0.3");
		Light flash = Find("Flash").GetComponent<Light>();
		// After 0.3 s the flash is on and has dimmed below 1.
		Assert.True(flash.enabled && flash.intensity < 1);
		Assert.NotNull(Find("Pop(Clone)"));
		Do("move Ball(Clone) 19 3", "contact Ball(Clone) GoalR", "wait 1");
		Assert.Null(Find("Pop(Clone)"));
		Assert.NotNull(Find("Goalplosion(Clone)").GetComponent<ParticleSystem>());
		Do("wait 1.5");
		// Goalplosion's particle system is removed while its object stays.
		Assert.Null(Find("Goalplosion(Clone)").GetComponent<ParticleSystem>());
	}

	[Fact]
	public void ExplosionLightIsGoneWithoutEnhancedGraphics() {
		StartMatch();
		Spawn(game.mine, new Vector3(0, 10, 0));
		Do("contact Mine(Clone) Ball(Clone)", "wait 0.1");
		Assert.NotNull(Find("Explosion(Clone)"));
		Assert.Null(Find("Flash"));
	}

	[Fact]
	public void StasisEffectShakesThenLeavesAPuff() {
		StartMatch();
		Spawn(game.stasisPref, new Vector3(0, 1.5f, 0));
		Do("contact Stasis(Clone) Ball(Clone)", "wait 0.1");
		Vector3 at = Find("StasisEffect(Clone)").transform.position;
		Do("wait 0.1");
		// The stasis effect moves between frames. After 5 s it is replaced by a puff.
		Assert.NotEqual(at, Find("StasisEffect(Clone)").transform.position);
		Do("wait 5");
		Assert.Null(Find("StasisEffect(Clone)"));
		Assert.NotNull(Find("StasisPuff(Clone)"));
	}
}
