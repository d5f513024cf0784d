using UnityEngine;

/// <summary>
/// The runner's messages and tutorials. Tutorials are panels of the in-game HUD (GameMenuManager), one at a
/// time; a bonus message shows for messageTime seconds.
/// </summary>
public class TdHUD : MonoBehaviour
{
	static TdHUD Instance;
	
	/// <summary>
	/// Set when a dunk scores; the HUD plays its dunk effect and takes the flag down.
	/// </summary>
	public static bool DunkingBall;
	
	public SpriteText bonusText;
	public float messageTime = 1.5f;
	public ParticleSystem dunkEffect;
	
	void Awake()
	{
		Instance = this;
		DunkingBall = false;
	}
	
	void Update()
	{
		if( DunkingBall )
		{
			DunkingBall = false;
			dunkEffect.Play();
		}
	}
	
	public static void BonusMessage( string text )
	{
		Instance.bonusText.Text = text;
		Instance.CancelInvoke( "ClearMessage" );
		Instance.Invoke( "ClearMessage", Instance.messageTime );
	}
	
	void ClearMessage()
	{
		bonusText.Text = string.Empty;
	}
	
	public static void BringInTutorial( string panel )
	{
		GameMenuManager.BringIn( panel );
	}
	
	public static void BringInDunkTutorial( string panel, Transform jumpPad )
	{
		GameMenuManager.BringIn( panel );
	}
	
	public static void BringInTapTutorial( string panel, Transform hands )
	{
		GameMenuManager.BringIn( panel );
	}
	
	public static void DismissTutorial()
	{
		GameMenuManager.Dismiss();
	}
}
