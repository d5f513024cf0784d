/*
 * Draws a small box and a size label at the corner of each listed resolution, plus the current
 * screen size at the top left, so the game view shows where each screen would end. It draws only
 * when running in the Windows or macOS editor, and ExecuteInEditMode lets OnGUI draw outside play
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CustomResolution : MonoBehaviour {
	
	private static KeyValuePair<int,int>[] resolutions = new KeyValuePair<int,int>[] {
		new KeyValuePair<int,int> (320, 240)
		, new KeyValuePair<int,int> (400, 240)
		, new KeyValuePair<int,int> (800, 480)
		, new KeyValuePair<int,int> (854, 480)
		, new KeyValuePair<int,int> (960, 540)
		, new KeyValuePair<int,int> (1024, 600)
		, new KeyValuePair<int,int> (800, 600)
		, new KeyValuePair<int,int> (1200, 800)
		, new KeyValuePair<int,int> (1200, 800)
		, new KeyValuePair<int,int> (1024, 768)
		, new KeyValuePair<int,int> (960, 640)
	};
	
	void OnGUI () {
		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
			return;
		}
		
		GUIStyle style = new GUIStyle ();
		style.alignment = TextAnchor.LowerRight;
		
		// Each label sits in a 50x15 area whose right edge is 5 px short of the corner's x; e.g.
		// 800x480 puts the area at (745,465) and the 5x5 box at (793,473).
		foreach (KeyValuePair<int, int> res in resolutions) {
			GUILayout.BeginArea (new Rect (res.Key - 55, res.Value - 15, 50, 15));
				
			GUILayout.BeginHorizontal ();
			GUILayout.FlexibleSpace ();
			GUILayout.Label (res.Key + "x" + res.Value, style, GUILayout.ExpandHeight (true));
			GUILayout.EndHorizontal ();

			GUILayout.EndArea ();
			
			GUI.Box (new Rect (res.Key -7, res.Value -7, 5, 5), string.Empty);
		}
		
		GUI.Label (new Rect (0, 0, 50, 20), Screen.width + "x" + Screen.height);
	}
}
