using UnityEngine;

/// <summary>
/// A floor tile that drops dropDepth units in dropTime seconds, and is put back in place by ResetGame.
/// </summary>
public class TdTile : MonoBehaviour
{
	public float dropDepth = 20;
	public float dropTime = 1;
	Vector3 _home;
	
	void Awake()
	{
		_home = transform.localPosition;
	}
	
	public void Drop()
	{
		iTween.MoveTo( gameObject, iTween.Hash( "y", _home.y - dropDepth, "time", dropTime, "islocal", true, "easetype", iTween.EaseType.easeInSine ) );
	}
	
	public void ResetGame()
	{
		iTween.Stop( gameObject );
		transform.localPosition = _home;
	}
}
