/*
 * Serializable stats record for one gear piece. Copy overwrites the four stats, ID and Type from
 * another item but keeps this item's dependency strings.
 */
using UnityEngine;

[System.Serializable]
public class GearItem
{
	public enum GearType { TOP, LEGS, SHOES, ACC } 
	
	public float Power;
	public float Skill;
	public float Speed;
	public float Endurance;
	public string ID;
	public GearType Type;
	public string BodyDependancy;
	public string GearDependancies;
	
	public void Copy(GearItem item)
	{
		Power = item.Power;
		Skill = item.Skill;
		Speed = item.Speed;
		Endurance = item.Endurance;
		ID = item.ID;
		Type = item.Type;
	}
}
