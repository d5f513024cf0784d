/*
 * On start, plays the animation clip named InitialIdle in a loop. Update and Main do nothing.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
public class AvatarCreatorMovement : MonoBehaviour {
	public AvatarCreatorMovement()
	{
	}

	public virtual void Start()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.Play("InitialIdle");
	}
	public virtual void Update(){}
	public virtual void Main(){  }
}
