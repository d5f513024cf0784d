/*
 * Reacts to colliders entering this trigger. A clone named SoccerGoalIceball puts the Monster's
 * MonsterGoalAI into freeze mode and swaps its body texture to iceMonster. Every hit may also play
 * a growl. The scene objects are found by name in Start, which OnTriggerEnter relies on.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
public class BlockDetector : MonoBehaviour {
	public GameObject player;
	public GameObject monster;
	public GameObject goalDetector;
	public AudioClip growlSound;
	public AudioClip growlSound02;
	public Texture iceMonster;

	public virtual void Start()
	{
		goalDetector = GameObject.Find("GoalDetector");
		player = GameObject.Find("AvatarGoal");
		monster = GameObject.Find("Monster");
	}

	public virtual void OnTriggerEnter( Collider other  )
	{
		Debug.Log("Hit by: " + other.name);
		// The check matches the exact name Unity gives an instantiated clone, not the prefab name.
		if(other.name == "SoccerGoalIceball(Clone)") {
			Debug.Log("Freeze!");
			(monster.GetComponent("MonsterGoalAI") as MonsterGoalAI).freezeTimer = 5;
			(monster.GetComponent("MonsterGoalAI") as MonsterGoalAI).baseSpeed = 0.0001f;
			(monster.GetComponent("MonsterGoalAI") as MonsterGoalAI).freezeMode = 1;
			(monster.GetComponent("MonsterGoalAI") as MonsterGoalAI).burpCheck = 0;
			(monster.GetComponent("MonsterGoalAI") as MonsterGoalAI).playIce();
			GameObject.Find("monster/body").renderer.material.mainTexture = iceMonster;
		}
		// Integer Range excludes its upper bound, so sound is 1, 2 or 3. A 3 plays nothing, which
		// gives each growl a one-in-three chance.
		int sound = UnityEngine.Random.Range(1, 4);
		if(sound == 1) {
			audio.PlayOneShot(growlSound);
		}
		else {
			if(sound == 2) {
				audio.PlayOneShot(growlSound02);
			}
		}
	}

	public virtual void Update()
	{
	}
	public virtual void Main(){  }
}
