/*
 * Stores a color as three float channels and converts between them and HSV. The Hue, Saturation
 * and Value getters recompute from the channels on every read. They return hue in degrees and the
 * other two as whole percentages, each truncated by the int cast. SetFromHsv takes saturation and
 * value as 0–100 percentages and writes channels scaled to value over 100.
 */
using System;

internal class HsvColor
{
	private float red;
	private float green;
	private float blue;
	
	public HsvColor()
	{
	}
	
	public HsvColor(float h, float s, float v)
	{
		SetFromHsv(h, s, v);
	}
	
	public float Red
	{
		get
		{
			return red;
		}
		set
		{
			red = value;
		}
	}
	
	public float Green
	{
		get
		{
			return green;
		}
		set
		{
			green = value;
		}
	}
	
	public float Blue
	{
		get
		{
			return blue;
		}
		set
		{
			blue = value;
		}
	}
	
	public int Hue
	{
		get
		{
			float max = Max(Red, Green, Blue);
			float min = Min(Red, Green, Blue);
			// A gray has no hue and would divide by zero below, so it returns 0.
			if (max == min)
			{
				return 0;
			}
			float redDistance = (max - Red) / (max - min);
			float greenDistance = (max - Green) / (max - min);
			float blueDistance = (max - Blue) / (max - min);
			float hue = 0f;
			// On ties a later branch overwrites the earlier one; for R=G=1, B=0 both branches give
			// 1, so the hue is 60 either way.
			if (Red >= Green && Red >= Blue)
			{
				hue = blueDistance - greenDistance;
			}
			if (Green >= Red && Green >= Blue)
			{
				hue = 2f + redDistance - blueDistance;
			}
			if (Blue >= Red && Blue >= Green)
			{
				hue = 4f + greenDistance - redDistance;
			}
			hue = 60f * hue;
			// When red is the maximum and blue exceeds green, the result is negative: R=1, G=0,
			// B=0.5 gives -0.5, then -30, then 330.
			if (hue < 0f)
			{
				hue += 360f;
			}
			return (int) hue;
		}
	}
	
	public int Saturation
	{
		get
		{
			float max = Max(Red, Green, Blue);
			float min = Min(Red, Green, Blue);
			float saturation;
			if (max == 0f)
			{
				saturation = 0f;
			}
			else
			{
				saturation = (max - min) / max;
			}
			return (int) (saturation * 100f);
		}
	}
	
	public int Value
	{
		get
		{
			return (int) (Max(Red, Green, Blue) * 100f);
		}
	}
	
	public static float Max(float first, float second, float third)
	{
		if (first > second)
		{
			if (first > third)
			{
				return first;
			}
			return third;
		}
		if (second > third)
		{
			return second;
		}
		return third;
	}
	
	private static float Min(float first, float second, float third)
	{
		if (first < second)
		{
			if (first < third)
			{
				return first;
			}
			return third;
		}
		if (second < third)
		{
			return second;
		}
		return third;
	}
	
	public void SetFromHsv(float hue, float saturation, float value)
	{
		value /= 100f;
		saturation /= 100f;
		float sector, fraction, p, q, t;
		if (saturation == 0f)
		{
			Red = Green = Blue = value;
			return ;
		}
		// Mapping 360 to 0 keeps it in sector 0, like hue 0, instead of a seventh sector that no
		// branch below handles.
		if (hue == 360f)
		{
			hue = 0f;
		}
		else
		{
			hue /= 60f;
		}
		// Hue 90 gives 1.5, so sector 1 and fraction 0.5; with full saturation and value, q is
		// 0.5, giving red 0.5, green 1, blue 0.
		sector = (float) System.Math.Floor((double) hue);
		fraction = hue - sector;
		p = value * (1f - saturation);
		q = value * (1f - saturation * fraction);
		t = value * (1f - saturation * (1f - fraction));
		if (sector == 0f)
		{
			Red = value;
			Green = t;
			Blue = p;
		}
		if (sector == 1f)
		{
			Red = q;
			Green = value;
			Blue = p;
		}
		if (sector == 2f)
		{
			Red = p;
			Green = value;
			Blue = t;
		}
		if (sector == 3f)
		{
			Red = p;
			Green = q;
			Blue = value;
		}
		if (sector == 4f)
		{
			Red = t;
			Green = p;
			Blue = value;
		}
		if (sector == 5f)
		{
			Red = value;
			Green = p;
			Blue = q;
		}
	}
}
