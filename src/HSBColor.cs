using UnityEngine;

/// <summary>
/// A colour as hue, saturation and brightness (each 0..1) with alpha, for changing the hue of a
/// colour while keeping the rest.
/// </summary>
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;

		float hue = 0f;
		if (delta > 0f)
		{
			if (max == color.r)
			{
				hue = (color.g - color.b) / delta;
			}
			else if (max == color.g)
			{
				hue = 2f + (color.b - color.r) / delta;
			}
			else
			{
				hue = 4f + (color.r - color.g) / delta;
			}
			hue /= 6f;
			if (hue < 0f)
			{
				hue += 1f;
			}
		}
		float saturation = max > 0f ? delta / max : 0f;
		return new HSBColor(hue, saturation, max, color.a);
	}

	public Color ToColor()
	{
		float hue = h - Mathf.FloorToInt(h);
		float r = b;
		float g = b;
		float bl = b;
		if (s > 0f)
		{
			// The hue circle in six sectors of 60 degrees.
			float sector = hue * 6f;
			int i = Mathf.FloorToInt(sector);
			float f = sector - i;
			float p = b * (1f - s);
			float q = b * (1f - s * f);
			float t = b * (1f - s * (1f - f));
			switch (i % 6)
			{
				case 0: r = b; g = t; bl = p; break;
				case 1: r = q; g = b; bl = p; break;
				case 2: r = p; g = b; bl = t; break;
				case 3: r = p; g = q; bl = b; break;
				case 4: r = t; g = p; bl = b; break;
				default: r = b; g = p; bl = q; break;
			}
		}
		return new Color(r, g, bl, a);
	}
}
