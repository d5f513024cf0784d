using UnityEngine;

/// <summary>
/// Matches this camera to a camera imported from Maya: pose, parent and field of view.
/// </summary>
public class CameraConvert : MonoBehaviour {
	
	public GameObject mayaCamera;
	public float mayaCameraAngleOfView;
	
	void Start() 
	{ 
		if (mayaCamera != null) //if mayaCamera is NOT null
		{
			camera.transform.position = mayaCamera.transform.position; //set Unity camera position to Maya camera position
			
			//flip Maya's coordinate system 180 degrees to match Unity's			
			camera.transform.rotation = mayaCamera.transform.rotation * Quaternion.Euler(0.0f,180.0f,0.0f);

			// Parenting makes the camera follow later moves of the imported camera and its
			// parents.
			camera.transform.parent=mayaCamera.transform; //get camera to take into account any parent locations, rotations, etc in maya
		}
		
		//set camera angle of view to match Maya's for correct perspective
		if (mayaCameraAngleOfView > 0.0) 
		{
			// The angle is scaled by 0.596, so an angle of 54 gives a field of view of about 32.2.
			camera.fov = mayaCameraAngleOfView *0.596f;
		} else 
		{ //if angle of prespective is not set
			Debug.LogError("mayaCameraAngleOfView should be greater than 0. It's = " + mayaCameraAngleOfView);
		}
	}
}
