// The start: registers the levels, loads the Intro, and passes on the player's commands, one a
// line, as the engine would pass on the keyboard, the mouse and the physics' contacts.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// The mouse is parked here between clicks, away from every button's screen rectangle.
	/// </summary>
	static readonly Vector3 offScreen = new Vector3(-100, -100, 0);

	// NAME is every live object of that name (no name, every one); NAME#N only the Nth of them, in
	// the order show lists.
	public static GameObject[] Named(string name) {
		// A null name leaves one empty part, and the filter then passes every object. For
		// "Button#2" the parts are Button and 2, so the second live object named Button is
		// returned. A count past the end throws, and Main reports it.
		string[] parts = (name ?? "").Split('#');
		GameObject[] named = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => name == null || go.name == parts[0]).ToArray();
		return parts.Length > 1 ? new[] { named[int.Parse(parts[1]) - 1] } : named;
	}

	static float Number(string[] words, int i, float otherwise) {
		// Invariant culture makes 0.5 parse the same way in every locale. A missing word gives the
		// default, and an unreadable one throws.
		return words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : otherwise;
	}

	public static void Main() {
		// The levels must be registered before Load asks for Intro. The mouse is parked off screen
		// before the first frame runs.
		Levels.Register();
		Player.mousePosition = offScreen;
		Player.Load("Intro");
		string line;
		while ((line = Console.ReadLine()) != null) {
			try {
				// A failing line is reported and the loop goes on to the next one. The end of
				// input ends the program.
				Do(line);
			} catch (Exception e) {
				Console.WriteLine("cannot do '" + line + "': " + e.Message);
			}
		}
	}

	// Runs one command line; one it can't read throws.
	public static void Do(string line) {
		// A null separator splits on any whitespace, and removing empty entries keeps runs of
		// spaces from making empty words.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0]) {
		case "wait":
			Player.Run(Number(words, 1, 0));
			break;
		case "key":
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
			Player.Press(key);
			// The key stays down for at least 0.02 seconds, even when no time or a smaller one is
			// given. One more frame runs after the release.
			Player.Run(Math.Max(Number(words, 2, 0), 0.02f));
			Player.Release(key);
			Player.Frame();
			break;
		case "click":
			// Takes the first named object with a GUITexture, and throws if there is none. For
			// Button7 the rectangle's centre is 0.94 of the screen width and 0.45 of the height.
			// The mouse goes down and up there over two frames, then returns off screen.
			GUITexture button = Named(words[1]).Select(go => go.GetComponent<GUITexture>()).First(g => g != null);
			Player.mousePosition = button.GetScreenRect().center;
			Player.MouseDown();
			Player.Frame();
			Player.MouseUp();
			Player.Frame();
			Player.mousePosition = offScreen;
			break;
		case "move":
			foreach (GameObject go in Named(words[1]))
				go.transform.position = new Vector3(Number(words, 2, 0), Number(words, 3, 0), go.transform.position.z);
			break;
		case "velocity":
			foreach (GameObject go in Named(words[1]))
				if (go.GetComponent<Rigidbody2D>() != null) go.GetComponent<Rigidbody2D>().velocity = new Vector2(Number(words, 2, 0), Number(words, 3, 0));
			break;
		case "contact":
			// Every object named by the first word that has a collider is paired with every such
			// object named by the second. Each contact lasts 0.02 seconds unless a time is given.
			float seconds = Number(words, 3, 0.02f);
			foreach (GameObject a in Named(words[1]).Where(go => go.GetComponent<Collider2D>() != null))
				foreach (GameObject b in Named(words[2]).Where(go => go.GetComponent<Collider2D>() != null))
					Player.Contact(a, b, seconds);
			break;
		case "show":
			// With no name, show first prints the time scale, the skybox name when one is set and
			// the ambient intensity, and then every live object.
			if (words.Length < 2) Console.WriteLine("time scale " + Two(Time.timeScale) + (RenderSettings.skybox != null ? ", skybox " + RenderSettings.skybox.name : "") + ", ambient " + Two(RenderSettings.ambientIntensity));
			foreach (GameObject go in Named(words.Length < 2 ? null : words[1]))
				Console.WriteLine(Describe(go));
			break;
		default:
			throw new ArgumentException("no such command");
		}
	}

	static string Two(float f) {
		return f.ToString("0.00", CultureInfo.InvariantCulture);
	}

	static string Colour(Color c) {
		return "(" + string.Join(", ", new[] { c.r, c.g, c.b, c.a }.Select(Two)) + ")";
	}

	/// <summary>
	/// Builds one line per object: its name and world position, then only the facts that differ
	/// from a resting state, then its script types.
	/// </summary>
	static string Describe(GameObject go) {
		string s = go.name + " " + go.transform.position;
		GUIText guiText = go.GetComponent<GUIText>();
		TextMesh textMesh = go.GetComponent<TextMesh>();
		GUITexture guiTexture = go.GetComponent<GUITexture>();
		Renderer renderer = go.GetComponent<Renderer>();
		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		Light light = go.GetComponent<Light>();
		AudioSource audio = go.GetComponent<AudioSource>();
		Camera camera = go.GetComponent<Camera>();
		if (guiText != null && guiText.text != string.Empty) s += " text \"" + guiText.text + "\"";
		if (textMesh != null && textMesh.text != string.Empty) s += " text \"" + textMesh.text + "\"";
		if (guiTexture != null && guiTexture.enabled && guiTexture.texture != null) s += " texture " + guiTexture.texture.name;
		if (renderer != null && !renderer.enabled) s += " hidden";
		if (body != null && body.velocity.sqrMagnitude > 0) s += " velocity " + body.velocity;
		if (body != null && body.isKinematic) s += " frozen";
		if (go.GetComponent<BodyScript>() != null && go.GetComponent<BodyScript>().dead) s += " dead";
		if (renderer != null && renderer.material.mainTexture != null) s += " texture " + renderer.material.mainTexture.name;
		if (renderer != null && !renderer.material.GetColor("_Emission").Equals(default(Color))) s += " emission " + Colour(renderer.material.GetColor("_Emission"));
		if (light != null) s += light.enabled ? " light on " + Two(light.intensity) : " light off";
		if (audio != null && audio.isPlaying) s += " plays " + audio.clip.name + (audio.pitch != 1 ? " pitch " + Two(audio.pitch) : "");
		if (camera != null) s += " size " + Two(camera.orthographicSize);
		if (camera != null && guiTexture != null && guiTexture.enabled && guiTexture.texture == null) s += " fade " + Two(guiTexture.color.a);
		// GetComponentsInChildren also returns the children's scripts, so the filter keeps only
		// this object's own.
		string scripts = string.Join(", ", go.GetComponentsInChildren<MonoBehaviour>().Where(m => m.gameObject == go).Select(m => m.GetType().Name));
		return scripts.Length > 0 ? s + " [" + scripts + "]" : s;
	}
}
