using UnityEngine;

/// <summary>
/// Plays a sound of its bank by name.
/// </summary>
public class SSSoundManager : MonoBehaviour
{
	static SSSoundManager Instance;
	
	public AudioClip[] sounds;
	
	void Awake()
	{
		Instance = this;
	}
	
	public static void PlaySound( string name )
	{
		for( int i = 0; i < Instance.sounds.Length; i++ )
		{
			if( Instance.sounds[i].name == name ) Instance.audio.PlayOneShot( Instance.sounds[i] );
		}
	}
}
