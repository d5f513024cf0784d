/*
 * Plays blockerAnimation[0] on every blocker at Awake, then blockerAnimation[1] plus a sound on
 * reaching Readied; a repeated stage returns early.
 */
using UnityEngine;

public class TdBlockerObstacle : TdObstacle {
	public TD_Blocker_Anim_Controller[] blockers;
	public string[] blockerAnimation;
	
	public override void ResetGame() {
		base.ResetGame();
	}
	
	protected override void HitStage(Stage st) {
		if(_stage == st) return;
		base.HitStage(st);
		
		switch(_stage) {
		case TdObstacle.Stage.Readied:
			// Random.Range with int bounds excludes the maximum, so the suffix is 1 or 2.
			SSSoundManager.PlaySound("ToccerHall"+Random.Range(1,3));
			AnimateBlockers(blockerAnimation[1]);
			break;
		case TdObstacle.Stage.Finished:
			break;
		}
	}
	
	private void AnimateBlockers(string state) {
		for (int i = 0; i < blockers.Length; i++) {
			blockers[i].MecState(state, 1.0f);			
		}
	}
	
	protected override void Awake() {
		base.Awake();
		AnimateBlockers(blockerAnimation[0]);
	}
}
