/*
 * Drives an avatar customiser. changeStage (0 to 3) selects which part is edited: shirt texture,
 * shorts colour, hair colour or skin colour. The arrow buttons and the a/d keys run the editor for
 * the current stage, while the Change button and the w/s keys advance the stage. Every editor is a
 * coroutine gated by the shared canChange flag, so repeated presses or held keys cause at most one
 * change per delay seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
public class AvatarMaker : MonoBehaviour {
	public GameObject shirt;
	public Texture[] jerseys;
	public GameObject shorts;
	public GameObject hair;
	public GameObject skin;
	public int changeStage; // = 0;
	public int counter; // = 0;
	/// <summary>
	/// 1 means a change may be made now. Each editor sets it to 0 when it makes a change, and every
	/// started coroutine sets it back to 1 after waiting delay seconds.
	/// </summary>
	public int canChange; // = 1;
	public int delay; // = 2;

	public AvatarMaker()
	{
		canChange = 1;
		delay = 2;
	}

	public virtual void Start()
	{
		shirt = GameObject.Find("shirt");
		shorts = GameObject.Find("short");
		hair = GameObject.Find("hair2");
		skin = GameObject.Find("body");
	}

	/// <summary>
	/// counter steps 1, 2, 3 and indexes jerseys, so jerseys needs at least four entries. When
	/// counter is already 3, that press only sets counter to -1, with no texture change and no
	/// lock. The next press then shows jerseys[0].
	/// </summary>
	public virtual IEnumerator changeShirt()
	{
		if(canChange == 1) {
			if(counter < 3) {
				counter++;
				shirt.renderer.material.mainTexture = jerseys[counter];
				canChange = 0;
			}
			else {
				counter = -1;
			}
		}
		// This wait also runs for calls that found canChange at 0, and each of them sets the flag
		// back to 1 when it ends.
		yield return new WaitForSeconds(delay);
		canChange = 1;
	}

	public virtual IEnumerator changeShorts()
	{
		if(canChange == 1) {
			// Each term is a random value from 0 to 1.25, so a channel can exceed 1. Scaling a
			// primary colour also scales its alpha, and black adds a further 1 to alpha.
			shorts.renderer.material.color = Color.red * UnityEngine.Random.Range(0, 1.25f) + Color.green * UnityEngine.Random.Range(0, 1.25f) + Color.blue * UnityEngine.Random.Range(0, 1.25f) + Color.black * 1;
			canChange = 0;
		}
		yield return new WaitForSeconds(delay);
		canChange = 1;
	}

	public virtual IEnumerator changeHair()
	{
		if(canChange == 1) {
			hair.renderer.material.color = Color.red * UnityEngine.Random.Range(0, 1.25f) + Color.green * UnityEngine.Random.Range(0, 1.25f) + Color.blue * UnityEngine.Random.Range(0, 1.25f) + Color.black * 1;
			canChange = 0;
		}
		yield return new WaitForSeconds(delay);
		canChange = 1;
	}

	public virtual IEnumerator changeSkin()
	{
		if(canChange == 1) {
			// Skin uses a 0 to 1 range per channel, unlike the 1.25 upper bound for shorts and
			// hair.
			skin.renderer.material.color = Color.red * UnityEngine.Random.Range(0, 1f) + Color.green * UnityEngine.Random.Range(0, 1f) + Color.blue * UnityEngine.Random.Range(0, 1f) + Color.black * 1;
			canChange = 0;
		}
		yield return new WaitForSeconds(delay);
		canChange = 1;
	}

	/// <summary>
	/// Cycles changeStage through 0, 1, 2, 3 and back to 0. Both branches take the lock, so stages
	/// advance at most once per delay seconds.
	/// </summary>
	public virtual IEnumerator changeArea()
	{
		if(canChange == 1) {
			if(changeStage < 3) {
				changeStage++;
				canChange = 0;
			}
			else {
				changeStage = 0;
				canChange = 0;
			}
		}
		yield return new WaitForSeconds(delay);
		canChange = 1;
	}

	public virtual void OnGUI()
	{
		// Both arrow buttons and the a/d keys run the same dispatch on changeStage. Nothing
		// happens for a stage outside 0 to 3.
		if(GUI.Button(new Rect(Screen.width/2 + 200, Screen.height*0.8f, 50, 50), ">")) {
			if(changeStage == 0) {
				StartCoroutine_Auto(changeShirt());
			}
			else {
				if(changeStage == 1) {
					StartCoroutine_Auto(changeShorts());
				}
				else {
					if(changeStage == 2) {
						StartCoroutine_Auto(changeHair());
					}
					else {
						if(changeStage == 3) {
							StartCoroutine_Auto(changeSkin());
						}
					}
				}
			}
		}
		if(GUI.Button(new Rect(Screen.width/2 + 140, Screen.height*0.8f, 50, 50), "<")) {
			if(changeStage == 0) {
				StartCoroutine_Auto(changeShirt());
			}
			else {
				if(changeStage == 1) {
					StartCoroutine_Auto(changeShorts());
				}
				else {
					if(changeStage == 2) {
						StartCoroutine_Auto(changeHair());
					}
					else {
						if(changeStage == 3) {
							StartCoroutine_Auto(changeSkin());
						}
					}
				}
			}
		}
		if(GUI.Button(new Rect(Screen.width*0.7f, Screen.height*0.1f, 80, 25), "Change")) {
			StartCoroutine_Auto(changeArea());
		}
	}

	public virtual void Update()
	{
		if(Input.GetKey("d")) {
			if(changeStage == 0) {
				StartCoroutine_Auto(changeShirt());
			}
			else {
				if(changeStage == 1) {
					StartCoroutine_Auto(changeShorts());
				}
				else {
					if(changeStage == 2) {
						StartCoroutine_Auto(changeHair());
					}
					else {
						if(changeStage == 3) {
							StartCoroutine_Auto(changeSkin());
						}
					}
				}
			}
		}
		if(Input.GetKey("a")) {
			if(changeStage == 0) {
				StartCoroutine_Auto(changeShirt());
			}
			else {
				if(changeStage == 1) {
					StartCoroutine_Auto(changeShorts());
				}
				else {
					if(changeStage == 2) {
						StartCoroutine_Auto(changeHair());
					}
					else {
						if(changeStage == 3) {
							StartCoroutine_Auto(changeSkin());
						}
					}
				}
			}
		}
		if(Input.GetKey("w")) {
			StartCoroutine_Auto(changeArea());
		}
		if(Input.GetKey("s")) {
			StartCoroutine_Auto(changeArea());
		}
	}
	public virtual void Main(){  }
}
