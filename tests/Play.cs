using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a freshly loaded Game level, with no stored options, and plays it through
// the example's own commands.
public abstract class Play {
	protected Game game;

	protected Play() {
		Levels.Register();
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Game.state = Game.GameState.menu;
		Game.pretime = -1;
		Game.mutex = false;
		Game.isHeadless = Game.isArmless = false;
		Player.touches = new Touch[0];
		Player.Load("Game");
		Player.Frame();
		game = Game.itself;
		game.slipperyChance = game.headlessChance = game.armlessChance = game.heavyBallChance = game.bumpersChance = 0;
	}

	protected static void Do(params string[] lines) {
		foreach (string line in lines) Program.Do(line);
	}

	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static string Text(string name) { return Find(name).GetComponent<GUIText>().text; }
	protected static string Texture(string name) { return Find(name).GetComponent<GUITexture>().texture?.name; }
	protected static Rigidbody2D Body(int player) { return Game.bodies[player].GetComponent<Rigidbody2D>(); }

	// Play, then press player 0's key during the countdown, so that only the others become bots.
	protected void StartMatch() {
		Do("click ButtonPlay", "key Z", "wait 3.1");
	}

	protected static GameObject Spawn(GameObject prefab, Vector3 position) {
		return (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
	}
}
