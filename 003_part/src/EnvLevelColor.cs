/*
 * Tints objects by level: Start reads the saved level from PlayerPrefs, SetLevelColor maps it to a
 * hue, and UpdateLevelColors writes each object's material colour back with only its h component
 * replaced.
 */
using UnityEngine;



public class EnvLevelColor : MonoBehaviour {

	Color levelColor = Color.black;
	Color objColor = Color.black;
	float levelHue;
	
	float h,s,v;
	int level;
	public GameObject[] objectsToColor;
	
	// Use this for initialization
	void Start () {
		level = PlayerPrefs.GetInt ("PHASE_1");
		SetLevelColor (level);
	}

	/// <summary>
	/// Levels 3, 13 and 25 give hues 0.3, 0.33 and 0.55; level 0, a negative level, or 30 and above
	/// leaves levelHue unchanged.
	/// </summary>
	public void SetLevelColor (int level) {
		if (level > 0 && level < 10)
			levelHue = (float) (level) / 10;
		if (level >= 10 && level < 20)
			levelHue = (float) (level-10) / 10 + .03f;
		if (level >= 20 && level < 30)
			levelHue = (float) (level-20) / 10 + .05f;
		
		UpdateLevelColors(levelHue);
	}
	
	void UpdateLevelColors(float hue){
		if (objectsToColor != null)
		{
			foreach(GameObject objItem in objectsToColor)
			{		
				HSBColor hsbc = HSBColor.FromColor(objItem.renderer.material.color);
				hsbc.h = hue;
	           objItem.renderer.material.color = HSBColor.ToColor(hsbc);
				
			}
		}
	}

}
