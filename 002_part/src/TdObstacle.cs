/*
 * Base for track obstacles driven by two trigger proxies. Entering the ready trigger sizes the
 * collider and may schedule a one-time tutorial. Entering the strike trigger starts a repeating
 * position check, and leaving it ends the check and awards score. Stage moves through Waiting,
 * Readied, Striking and Finished, and HitStage ignores repeats and any change once the runner has
 * been hit, so ResetGame is needed before the obstacle can act again. Subclasses override
 * HitStage, CheckStrike and ResetGame.
 */
using UnityEngine;

public class TdObstacle : MonoBehaviour
{
	protected enum Stage
	{
		Waiting,
		Readied,
		Striking,
		Finished,
	}
	
	public TriggerProxy readyLocation;
	public TriggerProxy strikeLocation;
	
	public TdRunner.State requiredAction;
	public TdRunner.State altAction;
	public string avatarAction = string.Empty;
	
	public int score;
	public int damage;
	public string hitLocation = "center";
	public string message = string.Empty;
	
	public BoxCollider boxCollider;
	public float			minColliderDepth = 0.1f;
	public float 			maxColliderDepth = 1;
	
	protected Stage _stage;
	protected bool _effectApplied;
	
	/// <summary>
	/// This is set only for the first duck or jump tutorial. It keeps CheckStrike from hitting the
	/// runner until ResetGame.
	/// </summary>
	bool isTutorial;
	
	public virtual void ResetGame()
	{
		_stage = Stage.Waiting;
		_effectApplied = false;
		isTutorial = false;
		// Stops a strike check that is still repeating from the previous pass.
		CancelInvoke("CheckStrike");
	}
	
	/// <summary>
	/// Awake is virtual so subclasses can add setup after calling base.Awake, as the laser obstacle
	/// does.
	/// </summary>
	protected virtual void Awake()
	{
		readyLocation.onEnter += EnterReady;
		strikeLocation.onEnter += EnterStrike;
		strikeLocation.onExit += ExitStrike;
	}
	
	
	void EnterReady( TriggerProxy pr, GameObject obj )
	{
		float depth = maxColliderDepth;
		if( boxCollider != null )
		{
			// With a speed boost the collider keeps full depth and no tutorial is scheduled.
			if( TdRunner.HasSpeedBoost() )
			{
				boxCollider.size = new Vector3( 1, 1, maxColliderDepth );
			}
			else
			{
				// Each tutorial is shown once per device: the PlayerPrefs key is written when the
				// tutorial is scheduled, and the panel appears after the delay.
				if( requiredAction == TdRunner.State.Duck && !PlayerPrefs.HasKey("TdTutorialDuck") )
				{
					isTutorial = true;
					PlayerPrefs.SetInt("TdTutorialDuck",1);
					Invoke("LateInvoke_Dodge_Down", 1.6f);
				}
				else if( requiredAction == TdRunner.State.Jump && !PlayerPrefs.HasKey("TdTutorialJump") )
				{
					isTutorial = true;
					PlayerPrefs.SetInt("TdTutorialJump",1);
					Invoke("LateInvoke_Dodge_Up", 1.6f);
				}
				else if(requiredAction == TdRunner.State.DodgeRight && !PlayerPrefs.HasKey("TdTutorialDodgeRight"))
				{
					Invoke("LateInvoke_Dodge_Right", 1);
					PlayerPrefs.SetInt("TdTutorialDodgeRight",1);
				}
				else if(requiredAction == TdRunner.State.DodgeLeft && !PlayerPrefs.HasKey("TdTutorialDodgeLeft"))
				{
					Invoke("LateInvoke_Dodge_Left", 1);
					PlayerPrefs.SetInt("TdTutorialDodgeLeft",1);
				}
					
				// The blocker tutorials depend on the object name and share one key, so only the
				// first blocker on either side shows one.
				if( name == "Blocker" )
				{
					if(requiredAction == TdRunner.State.DodgeRight && !PlayerPrefs.HasKey("TdTutorialDodgeBlocker"))
					{
						PlayerPrefs.SetInt("TdTutorialDodgeBlocker",1);
						Invoke("LateInvoke_BlockerRight", 1f);
					}
					else if(requiredAction == TdRunner.State.DodgeLeft && !PlayerPrefs.HasKey("TdTutorialDodgeBlocker"))
					{
						PlayerPrefs.SetInt("TdTutorialDodgeBlocker",1);
						Invoke("LateInvoke_BlockerLeft", 1f);
					}
				}
				
				if( requiredAction == TdRunner.State.Duck )
				{
					depth /= 2f;
				}
				
				if( requiredAction == TdRunner.State.DodgeLeft || requiredAction == TdRunner.State.DodgeRight || requiredAction == TdRunner.State.Duck )
				{
					// Depth shrinks with BasePower. With maxColliderDepth 1, a duck halves it to
					// 0.5, and a BasePower of 1 gives Lerp(0.5, 0.1, 0.5) = 0.3. Lerp clamps, so a
					// BasePower of 2 or more yields minColliderDepth. Jump obstacles keep their
					// existing size.
					boxCollider.size = new Vector3( 1, 1, Mathf.Lerp( depth, minColliderDepth, TdRunner.BasePower / 2.0f ) );
				}
			}
		}
		HitStage( Stage.Readied );
	}
	
	
		/// <summary>
		/// This is skipped if the runner has already dodged. Otherwise the runner stops and the
		/// input code is told which action ends the tutorial.
		/// </summary>
		void LateInvoke_Dodge_Left()
		{
			if(TdRunner.isInCorrectPosition(TdRunner.State.DodgeLeft))
				return;
			
			TdHUD.BringInTutorial("Panel Tutorial Dodge Left");
			TdRunner.StopRunning();
			TdRunnerInput.tutorialToCheck = requiredAction;
		}
		void LateInvoke_Dodge_Right()
		{
			if(TdRunner.isInCorrectPosition(TdRunner.State.DodgeRight))
				return;
			
			TdHUD.BringInTutorial("Panel Tutorial Dodge Right");
			TdRunner.StopRunning();
			TdRunnerInput.tutorialToCheck = requiredAction;
		}
		/// <summary>
		/// The swipe tutorials show without a position check; their obstacles also set isTutorial.
		/// </summary>
		void LateInvoke_Dodge_Up()
		{
			TdHUD.BringInTutorial("Panel Tutorial Swipe Up");
			TdRunner.StopRunning();
			TdRunnerInput.tutorialToCheck = requiredAction;
		}
		void LateInvoke_Dodge_Down()
		{
			TdHUD.BringInTutorial("Panel Tutorial Swipe Down");
			TdRunner.StopRunning();
			TdRunnerInput.tutorialToCheck = requiredAction;
		}
		
		void LateInvoke_BlockerLeft()
		{
			if(TdRunner.isInCorrectPosition(TdRunner.State.DodgeLeft))
				return;
			
			TdHUD.BringInTutorial("Panel Tutorial Blocker Left");
			TdRunner.StopRunning();
			TdRunnerInput.tutorialToCheck = requiredAction;
		}
		void LateInvoke_BlockerRight()
		{
			if(TdRunner.isInCorrectPosition(TdRunner.State.DodgeRight))
				return;
			
			TdHUD.BringInTutorial("Panel Tutorial Blocker Right");
			TdRunner.StopRunning();
			TdRunnerInput.tutorialToCheck = requiredAction;
		}

	void EnterStrike( TriggerProxy pr, GameObject obj )
	{
		HitStage( Stage.Striking );
	}


    
	void ExitStrike( TriggerProxy pr, GameObject obj )
	{
		HitStage( Stage.Finished );
	}
	
	protected virtual void HitStage( Stage st )
	{
		// Once _effectApplied is true no stage changes, so Finished gives no score after a hit.
		if( _stage == st || _effectApplied ) return;
		_stage = st;
		switch( _stage )
		{
			case Stage.Striking:
				if( TdRunner.HasSpeedBoost() )
				{
					TdRunner.playSphereHitEffect();
					
				}
				// Checks at once and then every 0.1 s while striking.
				InvokeRepeating("CheckStrike", 0, 0.1f);
				break;
			case Stage.Finished:
				// Reaching Finished without a hit means the obstacle was passed, so the message
				// and score are given.
				CancelInvoke("CheckStrike");
				if( message != string.Empty ) TdHUD.BonusMessage(message);
				TdRunnerGame.AddScore( score, false );
				break;
		}
	}
	
	public bool IsEffectApplied()
	{
		return _effectApplied;
	}
	
	protected virtual void CheckStrike()
	{
		// The first failed check hits the runner and stops polling; a speed boost makes the runner
		// immune.
		if( !isTutorial && !_effectApplied && !TdRunner.isInCorrectPosition( requiredAction ) && !TdRunner.HasSpeedBoost() )
		{
			_effectApplied = true;
			TdRunner.Hit( damage, hitLocation );
			CancelInvoke("CheckStrike");
		}
	}
}
