using UnityEngine;

public static class VectorExtensions
{
	/// <summary>
	/// The vector with z replaced.
	/// </summary>
	public static Vector3 WithZ( this Vector3 v, float z )
	{
		v.z = z;
		return v;
	}
}
