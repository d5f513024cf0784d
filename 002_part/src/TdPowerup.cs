/*
 * A pickup that applies its effect once when the object named FollowObject enters its trigger. It
 * then shows the hit effect, hides the icon and applies the power by type. Health pickups also
 * hide themselves while the runner's health is near full, rechecking on the first frame and
 * whenever the runner is more than 30 units away.
 */
using UnityEngine;

public class TdPowerup : MonoBehaviour
{
	public enum PowerType
	{
		ExtraTime,
		ExtraSpeed,
		ExtraHealth,
		ExtraPoints,
		ExtraCoin,
		ExtraTimeS
	}

	public PowerType type;
	public GameObject icon;
	public GameObject hitEffect;
	public GameObject AnimateEffect;
	bool _effectApplied;
	bool _shown = true;
	bool _firstCheck = true;
	
	protected void CheckStrike()
	{
		if( !_effectApplied )
		{
			_effectApplied = true;
			DoEffect();
		}
		}
		
	void OnTriggerEnter(Collider other){
		// Only the object named FollowObject counts; other colliders are ignored.
		if(other.gameObject.name == "FollowObject"){
			CheckStrike();
		}
	}
	
	public void SetPowerUp( string type )
	{
		// Only an empty string does anything, deactivating the pickup; other values leave it as
		// placed.
		if( type == string.Empty )
		{
			gameObject.SetActive( false );
			return;
		}
	}
	
	void DoEffect()
	{
		if(hitEffect != null) hitEffect.SetActive(true);
		
		icon.SetActive(false);
		ApplyPower();
		
		CancelInvoke("CheckStrike");
	}
	
	void Update()
	{
		if(type == PowerType.ExtraHealth)
		{
			// Visibility is rechecked only on the first frame or while the runner is over 30 units
			// away, so it does not change while the runner is near.
			if(Vector3.Distance(transform.position, TdRunner.CurrentPos) > 30 || _firstCheck){
				_firstCheck = false;
				// The pickup shows only when health is below BaseHealth - 1: with a base of 100, a
				// health of 98 shows it and 99 hides it.
				if(TdRunner.Health < TdRunner.BaseHealth - 1)
				{	
						if(!_shown){
							collider.enabled = true;
							icon.active = true;
							AnimateEffect.active = true;
							_shown = true;	
						}
				}else{
					if(_shown)
					{
						collider.enabled = false;
						icon.active = false;
						AnimateEffect.SetActive(false);
						_shown = false;
					}
				}
			}
		}
	}
	
	void ApplyPower()
	{
		audio.Play();
		switch( type )
		{
		case PowerType.ExtraTime:
			int time = 10;
			TdHUD.BonusMessage( "Bonus Time +"+time );
			TdRunner.PlayPickUp(0);
			TdRunnerGame.AddTime(time,true);
			break;
		case PowerType.ExtraTimeS:
			int stime = 3;
			TdHUD.BonusMessage( "Bonus Time +"+stime );
			TdRunner.PlayPickUp(0);
			TdRunnerGame.AddTime(stime,true);
			break;
		case PowerType.ExtraHealth:
			TdRunner.PlayPickUp(0);
			TdRunner.AddHealth(10, true);
			break;
		case PowerType.ExtraSpeed:
			TdRunner.PlayExcitedSound(Random.Range(0.0f,0.2f));
			TdRunner.ApplySpeedBoost();
			break;
		case PowerType.ExtraPoints:
			TdRunner.PlayPickUp(0);
			int bonus = 50;
			// The Bonus Points level scales the base 50: level 2 gives 100, level 3 gives 200 and
			// level 4 gives 300. Any other value keeps 50.
			int level = PlayerPrefs.GetInt("Bonus Points",1);
			if(level == 2){
				bonus *= 2;
			}else if(level == 3){
				bonus *= 4;
				}else if(level == 4){
					bonus *= 6;
					}
			TdHUD.BonusMessage( "Bonus Points +"+bonus.ToString() );
			TdRunnerGame.AddScore(bonus,true);
			break;
		case PowerType.ExtraCoin:
			TdRunner.PlayPickUp(0);
			TdHUD.BonusMessage( "Zoin Collected!" );
			TdRunnerGame.AddCoin(1);
			break;
		}
	}
}
