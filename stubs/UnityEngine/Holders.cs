// Stand-in for the Unity engine's components and assets that only hold what the scripts give
// them: renderers, materials, textures, fonts, lights, cameras, GUI and text, particles, sound and
// the render settings. Nothing is drawn and no sound is played.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object { }
	public class Texture2D : Texture {
		/// <summary>
		/// Width and height are ignored in this stub, while Unity makes a texture of that size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}
	public class Font : Object {
		public Font(string name) { this.name = name; }
	}

	public class Material : Object {
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { color = new Color(1, 1, 1, 1); }
		internal Material(Material m) {
			name = m.name;
			mainTexture = m.mainTexture;
			floats = new Dictionary<string, float>(m.floats);
			colors = new Dictionary<string, Color>(m.colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture;
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; colors.TryGetValue(name, out c); return c; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
		internal override void CopyFrom(Component original, Dictionary<Object, Object> map) {
			enabled = ((Renderer)original).enabled;
			material = new Material(((Renderer)original).material);
		}
	}

	public class Light : Behaviour {
		public float intensity = 1;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		// Centred on the object's position, a part of the screen from 0 to 1, as large as its scale.
		public Rect GetScreenRect() {
			Vector3 p = transform.position, s = transform.localScale;
			return new Rect((p.x - s.x / 2) * Screen.width, (p.y - s.y / 2) * Screen.height, s.x * Screen.width, s.y * Screen.height);
		}
	}

	public class GUIText : Behaviour {
		public string text = string.Empty;
		public Color color = new Color(1, 1, 1, 1);
		public Font font;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Vector2 pixelOffset;
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public int particleCount;
		public void Play() { isPlaying = true; }
		public void Emit(int count) { particleCount += count; }
	}

	public class AudioClip : Object {
		public float length;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			// This stub keeps only the name and the length in seconds, while Unity's Create also
			// allocates the clip's sample data.
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1;
		float time;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; time = 0; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
		/// <summary>
		/// Plays nothing in this stub, while Unity plays the clip at the given volume scale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		internal void Advance() {
			if (!playing) return;
			time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
			if (time >= clip.length) Stop();
		}
	}

	public static class RenderSettings {
		public static Material skybox;
		public static float ambientIntensity;
		public static Color ambientLight;
	}
}
