// Stand-in for the HSBColor plug-in script: a colour as hue, saturation, brightness and alpha, each on
// a 0..1 scale, converted to and from the engine's RGB Color.
using System;
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public static HSBColor FromColor(Color color)
	{
		float max = Math.Max(color.r, Math.Max(color.g, color.b));
		float min = Math.Min(color.r, Math.Min(color.g, color.b));
		float range = max - min;
		HSBColor hsb = new HSBColor { b = max, s = max > 0 ? range / max : 0, a = color.a };
		if (range <= 0) return hsb;
		// Six sectors of 60 degrees: the largest channel picks the sector, the other two the place in it.
		float sector = max == color.r ? (color.g - color.b) / range
			: max == color.g ? 2 + (color.b - color.r) / range
			: 4 + (color.r - color.g) / range;
		hsb.h = sector / 6;
		if (hsb.h < 0) hsb.h += 1;
		return hsb;
	}

	public static Color ToColor(HSBColor hsb)
	{
		float v = hsb.b, s = hsb.s;
		float h6 = (hsb.h - (float)Math.Floor(hsb.h)) * 6;
		int sector = (int)h6 % 6;
		float f = h6 - (int)h6;
		float low = v * (1 - s), falling = v * (1 - s * f), rising = v * (1 - s * (1 - f));
		switch (sector)
		{
			case 0: return new Color(v, rising, low, hsb.a);
			case 1: return new Color(falling, v, low, hsb.a);
			case 2: return new Color(low, v, rising, hsb.a);
			case 3: return new Color(low, falling, v, hsb.a);
			case 4: return new Color(rising, low, v, hsb.a);
			default: return new Color(v, low, falling, hsb.a);
		}
	}
}
