/*
 * Drops a set of tiles when the runner enters the ready trigger and restores them on reset,
 * reusing the base obstacle's staging and strike checks.
 */
using UnityEngine;

public class TdFloorObstacle : TdObstacle
{
	public TdTile[] fallingTiles;
	
	public override void ResetGame()
	{
		base.ResetGame();
		
		for (int i = 0; i < fallingTiles.Length; i++)
		{
			fallingTiles[i].ResetGame();
		}
	}
	
	protected override void HitStage( Stage st )
	{
		if( _stage == st ) return;
		base.HitStage(st);
		
		// This switches on _stage rather than st because base.HitStage leaves _stage unchanged
		// once an effect has been applied, so tiles drop only on a real move to Readied.
		switch(_stage)
		{
		case Stage.Readied:
			for (int i = 0; i < fallingTiles.Length; i++)
			{
				fallingTiles[i].Drop();
			}
			break;
		}
	}
}
