/*
 * Makes this object chase the scene object named Ball. Each frame it turns smoothly toward the
 * ball and moves forward while farther away than minDistance. It snaps back to its start position
 * whenever outofbounds has been set to 1.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
public class AvatarFollower : MonoBehaviour {
	public Transform target;
	public float moveSpeed; // = 3.5f;
	public int rotationSpeed; // = 3;
	public int minDistance; // = 4;
	public Transform myTransform; // current transform data of this avatar
	public Vector3 startPos;
	public int outofbounds;

	public AvatarFollower()
	{
		moveSpeed = 3.5f;
		rotationSpeed = 3;
		minDistance = 4;
	}

	public virtual void Awake()
	{
		myTransform = transform; // cache transform data for easy access/preformance
	}

	public virtual void Start()
	{
		target = GameObject.Find("Ball").transform; // target the ball
		startPos = transform.position;
	}

	public virtual void delayMove()
	{
		// Movement follows the current forward vector rather than heading straight at the ball, so
		// the path curves while the Slerp in Update is still turning.
		if(Vector3.Distance(myTransform.position,target.transform.position) > minDistance) {
			myTransform.position = myTransform.position + myTransform.forward * moveSpeed * Time.deltaTime;
		}
	}

	public virtual void Update()
	{
		// rotate to look at the ball
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation,
												Quaternion.LookRotation(target.position - myTransform.position), rotationSpeed*Time.deltaTime);

		delayMove();
		// The flag is cleared right after the reset, so one raise of outofbounds gives exactly one
		// snap back to startPos.
		if(outofbounds == 1) {
			transform.position = startPos;
			outofbounds = 0;
		}
	}
	public virtual void Main(){  }
}
