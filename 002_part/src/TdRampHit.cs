/*
 * Makes the Ramptilian open its mouth when the runner enters the strike trigger and close it 0.7 s
 * later, unless the ramp dunk has set Ignore first. It never calls the base HitStage, so it runs
 * no strike check and gives no score.
 */
using UnityEngine;

public class TdRampHit : TdObstacle
{
	public GameObject HitFX;
	public TD_Ramptilian_Anim_Controller ramp;
	public GameObject lookAt;
	public Transform target;
	public Transform start;
	public Transform JumpPad;
	public float dunkHeight = 25;
	public float dunkDistance = 0.6f;
	GameObject _main, _body;
	bool _dunked = false;
	public bool Ignore = false;
	
	public Transform HitPoints;
	
	public float time = 1;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public float delay = .1f;
	
	public override void ResetGame()
	{
		base.ResetGame();
		_dunked = false;
		Ignore = false;
	}
	
	protected override void HitStage(Stage st)
	{
		// Only the first strike after a reset reacts; _dunked blocks every later stage.
		if( _stage == st || _dunked ) return;
		_stage = st;
		switch( _stage )
		{
			case Stage.Readied:
				break;
			case Stage.Striking:
				if(!_dunked && !Ignore)
				{
					_dunked = true;
					OpenMouth();
				}
				break;
			case Stage.Finished:
				break;
		}
	}
	
	void OpenMouth()
	{
		ramp.MecState("Open");
		// CloseMouth is scheduled so the mouth shuts 0.7 s after opening.
		Invoke("CloseMouth",0.7f);
	}
	
	void CloseMouth()
	{
		ramp.MecState("Close");
	}
}
