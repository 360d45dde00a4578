using UnityEngine;

/// <summary>
/// Angle helpers for rays and blood directions; angles are in degrees, counted from the x axis
/// counter-clockwise.
/// </summary>
public static class LightingSegment
{
	/// <summary>
	/// The direction angle of a vector in the xy plane, 0..360.
	/// </summary>
	public static float GetAngle(Vector3 dir)
	{
		float angle = (float)(System.Math.Atan2(dir.y, dir.x) * 180.0 / System.Math.PI);
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}

	/// <summary>
	/// The vector turned to the angle, keeping its length and z; a zero vector gives a unit
	/// direction.
	/// </summary>
	public static Vector3 SetAngle(Vector3 dir, float angle)
	{
		float length = new Vector2(dir.x, dir.y).magnitude;
		if (length == 0f)
		{
			length = 1f;
		}
		float rad = angle * Mathf.PI / 180f;
		return new Vector3(Mathf.Cos(rad) * length, Mathf.Sin(rad) * length, dir.z);
	}
}
