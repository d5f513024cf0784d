/*
 * A laser gate that animates its emitters on the ready trigger and spawns beam objects after
 * beamDelay. On the strike trigger it slows and damages the runner unless the runner is in the
 * required position or boosted. It resets itself postDelay seconds after the runner leaves the
 * strike trigger. The rim FrameUVs gathered in Awake show frame 0 when idle, 1 while the lasers
 * animate and 2 once beams exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class TdLaserObstacle : TdObstacle
{
	public GameObject[] lasers;
	public GameObject beamPrefab;
	public Transform[] beamLocs;
	
	public float beamDelay = 1;
	public float postDelay = 5;
	public float slowDown = 0.25f;
	GameObject[] _beams;
	public AudioSource sFX;
	List<FrameUVs> _rims = new List<FrameUVs>();
	
	public override void ResetGame()
	{
		base.ResetGame();
		for( int i = 0; i < lasers.Length; i++ ) lasers[i].animation.Rewind();
		SetFrameUVs( 0 );
		if( _beams != null )
		{
			// _beams is rebuilt on every CreateBeams, so reset destroys the whole previous set.
			for( int i = 0; i < _beams.Length; i++ ) Destroy( _beams[i] );
			_beams = null;
		}
	}
	
	protected override void HitStage( Stage st )
	{
		if( _stage == st ) return;
		base.HitStage(st);
		switch( _stage )
		{
		case Stage.Striking:
			// Besides the base's repeating CheckStrike, a check is made once on entering the
			// strike trigger, and only this one applies the slowdown: a slowDown of 0.25 passes a
			// factor of 0.75.
			if( !_effectApplied && !TdRunner.isInCorrectPosition( requiredAction ) && !TdRunner.HasSpeedBoost() )
			{
				_effectApplied = true;
				TdRunner.ApplySlowdown( 1 - slowDown );
				TdRunner.Hit( damage, hitLocation );
				CancelInvoke("CheckStrike");
			}
			break;
		case Stage.Readied:
			AnimLasers();
			Invoke("CreateBeams", beamDelay);
			if(sFX)
			        sFX.PlayDelayed(0.25f);
			break;
		case Stage.Finished:
			Invoke ("ResetGame", postDelay);
			break;
		}
	    }
	
	void AnimLasers()
	{
		for( int i = 0; i < lasers.Length; i++ )
		{
			lasers[i].animation.Play();
		}
		SetFrameUVs( 1 );
	}
	
	void CreateBeams()
	{
		// Beams are indexed in step with lasers, so lasers needs at least as many entries as
		// beamLocs. Slots for inactive lasers stay null.
		_beams = new GameObject[beamLocs.Length];
		for( int i = 0; i < beamLocs.Length; i++ )
		{
			if( lasers[i].active )
			{
				_beams[i] = Instantiate( beamPrefab, beamLocs[i].position, beamLocs[i].rotation ) as GameObject;
				_beams[i].transform.parent = transform;
			}
		}
		SetFrameUVs( 2 );
	}
	
	protected override void Awake()
	{
		base.Awake();
		for( int i = 0; i < lasers.Length; i++ ) 
		{
			FrameUVs[] rims = lasers[i].GetComponentsInChildren<FrameUVs>();
			for( int j = 0; j < rims.Length; j++ )
			{
				_rims.Add( rims[j] );
			}
		}
	}
	
	void SetFrameUVs( int frame )
	{
		for( int i = 0; i < _rims.Count; i++ )
			_rims[i].SetFrame( frame );
	}
}
