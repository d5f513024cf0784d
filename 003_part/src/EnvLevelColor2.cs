/*
 * Provides a recursive child search by name and a level tinter that finds its targets under its
 * own transform. SetLevelColor maps a level to a hue with the same bands as EnvLevelColor.
 * UpdateLevelColors resolves each listed name with Search and writes the new colour to that
 * object's shared material.
 */
using UnityEngine;

public static class Extensions {
    /// <summary>
    /// Depth-first and pre-order: checks the node itself, then each child subtree in index order,
    /// and returns the first match or null.
    /// </summary>
    public static Transform Search(this Transform target, string name) {
        if( target.name == name ) 
            return target;

        for (int i = 0; i < target.childCount; ++i)
        {
            Transform result = Search(target.GetChild(i),name);
            if (result != null)
                return result;
        }

        return null;
    }
    
}

public class EnvLevelColor2 : MonoBehaviour {

	Color levelColor;
	Color objColor;
	string[] objectsToColor = new string[] {
	    "field",
        "row1_lf",
	    "row2_lf",
	    "row3_lf",
	    "row4_lf",
	    "row5_lf",
        "row1_rt",
	    "row2_rt",
	    "row3_rt",
	    "row4_rt",
	    "row5_rt",
        "stage2_banner_bg"
	};
	float levelHue;
	Transform obj;
	
	float h,s,v;
	int level;
	
	
	// Use this for initialization
	void Start () {
		level = PlayerPrefs.GetInt ("PHASE_1");
	}
	
	// Update is called once per frame
	void Update () {
			
	}
	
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
	
		// Each object's colour with the level's hue, as in EnvLevelColor, becomes levelColor.
		foreach(string objItem in objectsToColor)
		{	
				// Search returns null for a name not found under this transform, so each listed
				// name is expected in the hierarchy.
				obj = transform.Search(objItem);
				objColor = obj.renderer.material.color;
				HSBColor hsbc = HSBColor.FromColor(objColor);
				hsbc.h = hue;
				levelColor = HSBColor.ToColor(hsbc);
				// Writing sharedMaterial changes the material asset itself, so every renderer
				// using that material takes the colour.
				obj.renderer.sharedMaterial.color = levelColor;
		}
	}
}
