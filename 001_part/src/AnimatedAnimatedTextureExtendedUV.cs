/*
 * Cycles through a sprite sheet by shifting the main texture's offset every frame based on elapsed
 * time. Update feeds the public fields into SetSpriteAnimation, which picks a cell from the time
 * and writes the offset to the renderer's material.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
public class AnimatedAnimatedTextureExtendedUV : MonoBehaviour {
	public int colCount; // 4;
	public int rowCount; // 4;
	public int rowNumber; // 0; //Zero Indexed
	public int colNumber; // 0; //Zero Indexed
	public int totalCells; // 4;
	public int fps; // 10;
	public Vector2 initial_offset; // = new Vector2(0, 0);
	private Vector2 offset;

	public AnimatedAnimatedTextureExtendedUV()
	{
		colCount = 4;
		rowCount = 4;
		totalCells = 4;
		fps = 10;
	}

	public virtual void Update()
	{
		SetSpriteAnimation(colCount,rowCount,rowNumber,colNumber,totalCells,fps);
	}

	public virtual void SetSpriteAnimation( int colCount , int rowCount , int rowNumber , int colNumber , int totalCells , int fps )
	{
		int index = (int)(Time.time * fps);
		index = index % totalCells;
		Vector2 size = new Vector2((1 / (float)colCount), (1 / (float)rowCount));
		int uIndex = index % colCount;
		int vIndex = index / colCount;
		// Rows are counted down from the top, which is why y starts at 1 - size.y. For example,
		// with 4x4 cells, fps 10, totalCells 4, time 0.35 and zero initial offset: index is 3,
		// uIndex is 3 and vIndex is 0, so the offset is (0.75, 0.75).
		offset = new Vector2((initial_offset.x + ((colNumber + uIndex) * size.x)), initial_offset.y + (1.0f - size.y) - ((vIndex + rowNumber) * size.y));
		renderer.material.SetTextureOffset("_MainTex", offset);
	}
	public virtual void Main(){  }
}
