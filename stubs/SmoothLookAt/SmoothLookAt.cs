// Stand-in for the engine's standard-asset script SmoothLookAt: each LateUpdate it turns its object to look
// at target, smoothly (a share of the way each frame) or at once when smooth is off.
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
	const float Damping = 6;
	public Transform target;
	public bool smooth = true;

	void LateUpdate()
	{
		if (target == null) return;
		Quaternion look = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = smooth ? Quaternion.Slerp(transform.rotation, look, Time.deltaTime * Damping) : look;
	}
}
