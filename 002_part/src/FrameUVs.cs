using UnityEngine;

/// <summary>
/// Shows one cell of a sprite sheet of frames cells side by side.
/// </summary>
public class FrameUVs : MonoBehaviour
{
	public int frames = 3;
	
	public void SetFrame( int frame )
	{
		renderer.material.SetTextureOffset( "_MainTex", new Vector2( frame / (float)frames, 0 ) );
	}
}
