/*
 * Turns the runner's body to angle over time while it is inside the strike trigger, and back to 0
 * when it leaves.
 */
using UnityEngine;

public class TdOrientTo : MonoBehaviour
{	public TriggerProxy strikeLocation;
	public float angle;
	public float time;
	
	protected virtual void Awake()
	{
		strikeLocation.onEnter += EnterStrike;
		strikeLocation.onExit += ExitStrike;
	}

	void EnterStrike( TriggerProxy pr, GameObject obj )
	{
		TdRunner.OrientBodyTo( angle, time );
	}
    
	void ExitStrike( TriggerProxy pr, GameObject obj )
	{
		TdRunner.OrientBodyTo( 0, time );
	}
}
