/*
 * Each frame, fades the renderer's colour back and forth between colorStart and colorEnd, and
 * spins the rigidbody around Y, by default at 540 degrees per second.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
public class BallHit : MonoBehaviour {
	// spin speed for the ball
	public Vector3 eulerAngleVelocity; // = new Vector3(0, 540, 0);
	public Color colorStart; // = Color.red;
	public Color colorEnd; // = Color.green;
	public float duration; // = 1.0f;

	public BallHit()
	{
		eulerAngleVelocity = new Vector3(0, 540, 0);
		colorStart = Color.red;
		colorEnd = Color.green;
		duration = 1f;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// PingPong runs from 0 up to duration and back down, so t goes from 0 to 1 and back. For
		// example, with duration 1 and time 1.5, t is 0.5.
		float t = Mathf.PingPong(Time.time, duration) / duration;
		renderer.material.color = Color.Lerp(colorStart, colorEnd, t);

		Quaternion deltaRotation = Quaternion.Euler(eulerAngleVelocity * Time.deltaTime);
		rigidbody.MoveRotation(rigidbody.rotation * deltaRotation);
	}
	public virtual void Main(){  }
}
