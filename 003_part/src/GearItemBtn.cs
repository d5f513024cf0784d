/*
 * Shop button for one gear item: SetGraphic scales the icon and picks its texture, OnSelect hands
 * the choice to GearManager, and OnBuy swaps the buy button for the select button.
 */
using UnityEngine;

/// <summary>
/// Gear item Button
/// </summary>
public class GearItemBtn : MonoBehaviour
{
	public GameObject Graphic;
	
	//Buy
	public GameObject BuyBtn ;
	public GameObject SelectBtn;
	public GameObject NewItemGraphic;
	public string ItemID;
	public bool isSuit;
	public bool IsSpecialItem;
	public string SpecialItemIcon;
	
	public SSItem ItemRef;
	
	//new hot boosts
	public Texture2D boostTexture;

	public void SetGraphic()
	{
		if(IsSpecialItem)
		{
			Graphic.gameObject.transform.localScale = new Vector3(-0.45f,-0.45f,0.45f);
			Graphic.renderer.material.mainTexture = boostTexture;
		}
		else
		{
			Graphic.gameObject.transform.localScale = new Vector3(-0.5f,-0.5f,0.5f);
			string get = ItemRef.ItemIcon;
			// A non-empty Suit name replaces the item icon and marks the button as a suit, a flag
			// that OnSelect passes to GearManager.
			if (ItemRef.Suit != string.Empty)
			{
				isSuit = true;
				get = ItemRef.Suit;
			}
			Graphic.renderer.material.mainTexture = AvatarBuilder.GetIcon(get);
		}
	}
	
	public void OnSelect()
	{
		if(IsSpecialItem)
			GearManager.OnSelectSpecial(ItemRef.ItemName);
		else
			GearManager.OnSelectItem(ItemID,this,isSuit);
	}
	
	public void OnBuy()
	{
		SelectBtn.SetActive(true);
		BuyBtn.SetActive(false);
	}
}
