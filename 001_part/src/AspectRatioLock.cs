using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
[RequireComponent(typeof(Camera))]
/*
This script makes your game pretty even on different resolutions (i.e. mobile).
Attach it along with a camera to a GameObject.
Select the Camera GameObject to open camera inspector.
Set Target Aspect Width and Target Aspect Height to your Target Aspect Ratio.
*/
public class AspectRatioLock : MonoBehaviour {
	public float targetAspectWidth; // = 16f;
	public float targetAspectHeight; // = 9f;

	public AspectRatioLock()
	{
		targetAspectWidth = 16f;
		targetAspectHeight = 9f;
	}

	/// <summary>
	/// Runs once on Awake, so a later resolution change keeps the old viewport.
	/// </summary>
	public virtual void Awake()
	{
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		float screenHeightCalc = default(float);
		// Height the screen would need for the target ratio: 1920 wide at 16:9 needs 1080.
		float targetAspect = screenWidth * (targetAspectHeight / targetAspectWidth);
		float scaleWidth = 1f;
		float scaleHeight = 1f;
		float imageX = 0;
		float imageY = 0;
		float imagePadding = 0;

		scaleHeight = targetAspect / screenHeight;
		// Screen too short for the ratio, so shrink the width and centre it, with bars at the
		// sides.
		if(scaleHeight > 1f) //If image dimensions for height is correct then calculate for width
		{
			screenHeightCalc = screenHeight * (targetAspectWidth / targetAspectHeight);
			scaleWidth = screenHeightCalc / screenWidth;
			imagePadding = (1f - scaleWidth) / 2f;
			imageX = imagePadding;
		}
		else //Otherwise image dimensions for width is correct then calculate for height
		{
			// Screen too tall, so bars go top and bottom. 1920x1200 gives height 0.9 and y 0.05.
			imagePadding = (1f - scaleHeight) / 2f;
			imageY = imagePadding;
		}
		Rect rect = new Rect();
		rect.x = imageX;
		rect.y = imageY;
		rect.width = scaleWidth;
		rect.height = scaleHeight;
		camera.rect = rect;
	}
	public virtual void Main(){  }
}
