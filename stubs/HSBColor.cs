// Stand-in for the hue, saturation and brightness colour helper that HSBRotator calls.
using UnityEngine;

public struct HSBColor {
	public float h, s, b, a;

	public HSBColor(float h, float s, float b) {
		this.h = h;
		this.s = s;
		this.b = b;
		a = 1f;
	}

	// Hue from 0 to 1 goes round the six sectors red, yellow, green, cyan, blue, magenta.
	public Color ToColor() {
		float sector = Mathf.Repeat(h, 1f) * 6f;
		int i = (int)sector % 6;
		float f = sector - (int)sector;
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch (i) {
		case 0: return new Color(b, t, p, a);
		case 1: return new Color(q, b, p, a);
		case 2: return new Color(p, b, t, a);
		case 3: return new Color(p, q, b, a);
		case 4: return new Color(t, p, b, a);
		default: return new Color(b, p, q, a);
		}
	}
}
