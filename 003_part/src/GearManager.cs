/*
 * Runs the gear locker screen for the current avatar: it lists catalog items by category, filters
 * them, steps through them with arrow buttons, tries them on, buys and equips them, and sets hair
 * and skin colours and boost levels. A category method sets ItemMode and calls ShowCatalog, which
 * builds two-item rows in ItemScrollers. OnSelectItem or OnSelectSpecial then records CurrentItem
 * and CurrentItemIndex, which the arrow, try-on and buy methods act on. Static methods reach this
 * component through _Instance, so Init must have run first. Equipped, previous, try-on, ownership
 * and boost-level state all live in PlayerPrefs keys built from item types and IDs.
 */
using System;
using System.Security.Cryptography;
using SpaceSports.Data.Entities.Output.Account;
using SpaceSports.Data.Entities.Output.Catalog;
using UnityEngine;

/// <summary>
/// Locker screen controller; most public methods are UI callbacks, and the static ones work through
/// _Instance.
/// </summary>
public class GearManager : MonoBehaviour
{   
	/// <summary>
	/// Category shown in the locker; compared against SSItem.ItemType and against the names "Hair",
	/// "Skin", "Action" and "Accessories", each of which has its own branch.
	/// </summary>
	public	string				ItemMode = "Shirts";
	public	int 				GenderMode = 1;
	public  int                 Rank;
	/// <summary>
	/// Boost level icons; UpdateBoostLevel turns on at most the first three.
	/// </summary>
	public	GameObject[]        BoostLevels;
	/// <summary>
	/// Bars between level icons; HideUpdateBoostLevel indexes this array with BoostLevels.Length,
	/// so it must be at least as long as BoostLevels.
	/// </summary>
	public	GameObject[]        BoostLevelsBar;

	public	Texture2D[]         Iceball;
	/// <summary>
	/// Index 0 is the Iceball texture, 1 Bonus Points and 2 Speed Boost, as used by ShowCatalog and
	/// both OnSelectSpecial overloads.
	/// </summary>
	public	Texture2D[]         Boosts;
	public	SpriteText          SpecialItemText;
	public	SpriteText          SpecialItemGroupCostText;
	public	SpriteText          SpecialItemSingleText;

	/// <summary>
	/// Highlight order is Shirts 0, Bottoms 1, Accessories 2, Shoes 3, Hair 4, Skin 5, Action 6,
	/// which differs from the scroller order in ScrollToButton.
	/// </summary>
	public GameObject[] GearBtnHighlights;
	/// <summary>
	/// Index 0 is the previous-item arrow and index 1 the next-item arrow; UpdateArrowBtns enables
	/// and dims them.
	/// </summary>
	public GameObject[] ArrowBtns;
	public SpriteText SpecialItemCost;

	public GameObject SpecialIcon;

	public GameObject TryMeDialog;
	public GameObject TryMeDialogConfirm;

	/// <summary>
	/// Only indices 2 to 5 are used, for the skill, speed, power and endurance filter highlights.
	/// </summary>
	public GameObject[] FilterHL;

	public float GearItemScale = 0.7f;
	public Vector2 GearOffset = new Vector2(1,1);

	/// <summary>
	/// Item chosen last by OnSelectItem or OnSelectSpecial; TryMe and the buy methods act on it and
	/// expect it to be set.
	/// </summary>
	private SSItem CurrentItem;
	/// <summary>
	/// When true, the list shows only owned items (an "&lt;ItemID&gt;_OWN" key exists) or items
	/// with CoinCost of zero or less.
	/// </summary>
	private bool _myStuff = false;
	private float _dragStartX;
	private float _dragCurrentX;
	/// <summary>
	/// Set by ToggleMyStuffDrag; Update measures horizontal mouse travel while it is true.
	/// </summary>
	private bool _dragMyStuffBtn = false;
	public GameObject[] LockerBtns;
	public GameObject LockerBtnCenter;
	public UIScrollList LockerBtnScroller;
	public GameObject SelectLockerBtn;

	public UIBtnChangePanel[] HairSwatches;
	public UIBtnChangePanel[] SkinSwatches;
	public Color[] _colorList;
	public Color[] _hairColorList;

	public GameObject SkinColorPanel;
	public GameObject HairColorPanel;
	public GameObject GearListPanel;
	public GameObject BoostPanel;


	/// <summary>
	/// One-shot flag from BringInLocker, read and cleared by the next ShowCatalog.
	/// </summary>
	private bool _initialLoadLocker = false;

	public GameObject LockerItemIcon;
	public Texture2D[] FemaleHairStyles;
	public Texture2D[] MaleHairStyles;

	private bool _filterSkill;
	private bool _filterSpeed;
	private bool _filterPower;
	private bool _filterEndurance;

	public GameObject ProductPanel;

	public GameObject MyStuffBtn;

	public Vector3[] MyStuffPos;

	/// <summary>
	/// Local position of the My Stuff switch when the filter is on; myFilterRightPos is its
	/// position for All Gear.
	/// </summary>
	private Vector3 myFilterLeftPos=new Vector3(-3.778776f,0.9628305f,-1.9f);
	private Vector3 myFilterRightPos = new Vector3(-2.02087f,3.6f,-1.9f);

	public SpriteText MyStuffText;
	public SpriteText BoostText;
	public UIScrollList ItemScrollers;
	public SpriteText ZazaText;
	public SpriteText CoinText;
	public GameObject GearBtnPrefab;

	/// <summary>
	/// Meaning depends on ItemMode: hair style index (HairStyleID minus 1) for Hair, boost slot 0
	/// to 2 for Action, otherwise the catalog index of the selected item, or -1 when it is not
	/// found.
	/// </summary>
	private static int CurrentItemIndex = 0;

	/// <summary>
	/// Item of the same type that was equipped when TryMe started.
	/// </summary>
	private SSItem _lastItem;
	/// <summary>
	/// True between TryMe and CancelTryMe; isTrying() then blocks most input.
	/// </summary>
	private bool _isTrying;

	void DisableHighlights()
	{
		for (int i = 0; i < GearBtnHighlights.Length; i++)
		{
			GearBtnHighlights[i].SetActive(false);
		}
	}

	/// <summary>
	/// Single live instance used by all static members; set by Init.
	/// </summary>
	public static GearManager _Instance = null;


	public void Start()
	{
		Init();
	}

	/// <summary>
	/// Each filter toggle is ignored during try-on, flips its highlight and rebuilds the list only
	/// in gear modes, because Skin and Hair show colour or style panels instead of the list.
	/// </summary>
	private void ToggleSkillFilter()
	{
		if (isTrying()) return;
		_filterSkill =  !_filterSkill;
		FilterHL[2].renderer.enabled = _filterSkill;
		if (ItemMode != "Skin" && ItemMode != "Hair")
		{
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
		}
	}
	
	
	private void ToggleSpeedFilter()
	{
		if (isTrying()) return;
		_filterSpeed = !_filterSpeed;
		FilterHL[3].renderer.enabled = _filterSpeed;
		if (ItemMode != "Skin" && ItemMode != "Hair")
		{
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
		}
	}
	
	
	private void TogglePowerFilter()
	{
		if (isTrying()) return;
		_filterPower = !_filterPower;
		FilterHL[4].renderer.enabled = _filterPower;
		if (ItemMode != "Skin" && ItemMode != "Hair")
		{
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
		}
	}
	
	
	private void ToggleEndFilter()
	{
		if (isTrying()) return;
		_filterEndurance = !_filterEndurance;
		FilterHL[5].renderer.enabled = _filterEndurance;
		if (ItemMode != "Skin" && ItemMode != "Hair")
		{
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
		}
	}

	/// <summary>
	/// Starts a drag on the My Stuff switch; a second call while a drag is active is ignored until
	/// Update finishes it.
	/// </summary>
	public void ToggleMyStuffDrag()
	{
		if (isTrying() ||_dragMyStuffBtn) return;
		_dragCurrentX = 0;
		_dragStartX = Input.mousePosition.x;
		_dragMyStuffBtn = true;
	}

	/// <summary>
	/// Flips between My Stuff and All Gear.
	/// </summary>
	public void ToggleMyStuff()
	{
		if (isTrying()) return;
		Debug.Log("ToggleMyStuff");
	    if(!_myStuff)ApplyMyStuffFilter();
	    else RemoveMyStuffFilter();
	}

	/// <summary>
	/// The guard makes repeated calls harmless; otherwise the switch slides left over 0.3 s in
	/// local space, the label changes and gear modes rebuild the list.
	/// </summary>
	public void ApplyMyStuffFilter()
	{
		if (_myStuff) return;
		_myStuff = true;

		_dragMyStuffBtn = false;
		iTween.MoveTo(MyStuffBtn, iTween.Hash("position", myFilterLeftPos, "time", .3f, "delay", 0.0f, "easetype", "linear", "islocal",true));
		MyStuffText.Text = "    My Stuff";
		if (ItemMode != "Skin" && ItemMode != "Hair")
		{
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
		}			
	}

	/// <summary>
	/// Mirror of ApplyMyStuffFilter: slides the switch right and shows all gear again.
	/// </summary>
	public void RemoveMyStuffFilter()
	{
		if (!_myStuff) return;
		_myStuff = false;
		
		_dragMyStuffBtn = false;
		iTween.MoveTo(MyStuffBtn, iTween.Hash("position", myFilterRightPos, "time", .3f, "delay", 0.0f, "easetype", "linear", "islocal",true));
		MyStuffText.Text = "All Gear    ";
		if (ItemMode != "Skin" && ItemMode != "Hair")
		{
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
		}
	}

	/// <summary>
	/// Entry point when the locker opens. In gear modes it sets _initialLoadLocker, so an empty My
	/// Stuff list on this first load falls back to All Gear. The scroller is reset to its start,
	/// and ScrollToButton runs 1.25 s later.
	/// </summary>
	public void BringInLocker()
	{
		if (ItemMode != "Skin" && ItemMode != "Hair")
		{
			_initialLoadLocker = true;
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
		} else
		{
		    if (ItemMode == "Skin")
			{
				ShowSkinCatalog();
			} else if (ItemMode == "Hair")
			{
				ShowHairCatalog();
			}
		}
		LockerBtnScroller.ScrollListTo(0);
		Invoke("ScrollToButton", 1.25f);
	}

	/// <summary>
	/// Maps ItemMode to the category's position in the locker scroller, e.g. "Shoes" gives 2; any
	/// other mode keeps 0 (Accessories).
	/// </summary>
	public void ScrollToButton()
	{
		int index = 0;
		switch (ItemMode)
		{
			case "Accessories":
				index = 0;
				break;
			case "Bottoms":
				index = 1;
				break;
			case "Shoes":
				index = 2;
				break;
			case "Shirts":
				index = 3;
				break;
			case "Hair":				
				index = 4;
				break;
			case "Skin":				
				index = 5;
				break;
			case "Action":				
				index = 6;
				break;
		}

		LockerBtnScroller.ScrollToItem(index, 1.5f);
	}

	/// <summary>
	/// The Select methods are button callbacks: they are blocked during try-on, switch category and
	/// centre the scroller on it.
	/// </summary>
	public void SelectAcc()
	{
		if (isTrying()) return;
		ShowAccCatalog();
		ScrollToButton();
	}

	public void SelectShorts()
	{
		if (isTrying()) return;
		ShowBottomsCatalog();
		ScrollToButton();
	}

	public void SelectShoes()
	{
		if (isTrying()) return;
		ShowShoesCatalog();
		ScrollToButton();
	}

	public void SelectShirts()
	{
		if (isTrying()) return;
		ShowShirtsCatalog();
		ScrollToButton();
	}

	public void SelectAction()
	{
		if (isTrying()) return;
		ShowActionCatalog();
		ScrollToButton();
	}

	public void SelectHair()
	{
		if (isTrying()) return;
		ShowHairCatalog();
		ScrollToButton();
	}

	public void SelectSkin()
	{
		if (isTrying()) return;
		ShowSkinCatalog();
		ScrollToButton();
		// Skin shows only the colour panel, so the product panel is hidden as well.
		ProductPanel.SetActive(false);
	}

	/// <summary>
	/// Undoes the two subscriptions made in Init.
	/// </summary>
	public void DisableDelegates()
	{
		ServiceManager.OnGetCatalogSuccess -= OnGetCatalog;
		ServiceManager.OnGetLockerSuccess -= OnGetLockerSuccess;
	}

	/// <summary>
	/// The Items argument is not used; BuildItems rebuilds from ServiceManager.GetCatalog.
	/// </summary>
	public void OnGetCatalog(SSItem[] Items)
	{
		BuildItems();
	}

	/// <summary>
	/// Called every frame from Update. The two early returns keep the category from reloading on
	/// each frame while the same container stays snapped.
	/// </summary>
	public void SelectCatagory()
	{
		if (LockerBtnScroller.SnappedItem == null)
		{
			return;
		}
		if (SelectLockerBtn.name == LockerBtnScroller.SnappedItem.gameObject.name)
		{
			return;
		}
		// The container names map to the scroller's child objects in ScrollToButton order:
		// Container 3 is Shoes and Container 5 is Hair.
		switch (LockerBtnScroller.SnappedItem.gameObject.name)
		{
			case "Container 1":
				ShowAccCatalog();
				break;
			case "Container 2":
				ShowBottomsCatalog();
				break;
			case "Container 3":
				ShowShoesCatalog();
				break;
			case "Container 4":
				ShowShirtsCatalog();
				break;
			case "Container 5":
				ShowHairCatalog();
				break;
			case "Container 6":
				ShowSkinCatalog();
				break;
			case "Container 7":
				ShowActionCatalog();
				break;
		}
		// Remembered even for a name the switch does not match, so that object is not checked
		// again until the snap changes.
		SelectLockerBtn = LockerBtnScroller.SnappedItem.gameObject;
	}

	/// <summary>
	/// An item fails only if an enabled filter's stat is present and equal to 0; a missing stat
	/// counts as a pass. Example: Speed and Power filters on, stats {Speed 3, Power 0} gives false;
	/// stats {Speed 2} with no Power key gives true. Action mode and the no-filter case always
	/// pass.
	/// </summary>
	public bool PassedFilter(SSItem item)
	{
		if (ItemMode == "Action")
		{
			return true;
		}
        if(!_filterEndurance && !_filterPower && !_filterSkill && !_filterSpeed)
		{
			return true;
		}
		
		var stats = ServiceManager.GetItemStats(item);
		var speedPass = true;
		var skillPass = true;
		var endPass = true;
		var powerPass = true;
		
		if (_filterEndurance && stats.ContainsKey("Endurance") && stats["Endurance"] == 0)
		    endPass = false;
		if (_filterSpeed && stats.ContainsKey("Speed") && stats["Speed"] == 0)
		    speedPass = false;
        if (_filterSkill && stats.ContainsKey("Skill") && stats["Skill"] == 0)
		    skillPass = false; 
        if (_filterPower && stats.ContainsKey("Power") && stats["Power"] == 0)
		    powerPass = false; 
		
		if (speedPass && skillPass && endPass && powerPass) {
		    return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Hair mode shows a style icon instead of the list. HairStyleID is 1-based, so HairStyleID 3
	/// gives index 2 and texture [2]. GenderID 1 uses the male styles and any other value the
	/// female ones.
	/// </summary>
	public void ShowHairCatalog()
	{
		ItemMode = "Hair";
		DisableHighlights();
		GearBtnHighlights[ 4 ].SetActive(true);

		SkinColorPanel.SetActive(false);
		BoostPanel.SetActive(false);
		
		var ava = ServiceManager.GetCurrentAvatar();
		CurrentItemIndex = ava.HairStyleID - 1;
		if (ava.GenderID == 1) 
		{
			LockerItemIcon.renderer.material.mainTexture = MaleHairStyles[CurrentItemIndex];
		} else  
		{
			LockerItemIcon.renderer.material.mainTexture = FemaleHairStyles[CurrentItemIndex];
		}		
		UpdateArrowBtns();
		
		MenuManager.GetInstace().PopUpWithHair();
		GearListPanel.SetActive(false);
		HairColorPanel.SetActive(true);
	}

	/// <summary>
	/// Goes through _Instance, not this component.
	/// </summary>
	public void ShowTryingDialog()
	{
	    _Instance.TryMeDialog.SetActive(true);
	}


	/// <summary>
	/// Action mode lists special items; the product panel is closed and hidden before the list is
	/// rebuilt.
	/// </summary>
	public void ShowActionCatalog()
	{
		ItemMode = "Action";
		DisableHighlights();
		GearBtnHighlights[ 6 ].SetActive(true);
			
		SkinColorPanel.SetActive(false);
		HairColorPanel.SetActive(false);
		GearListPanel.SetActive(true);
		BoostPanel.SetActive(false);
		
		MenuManager.GetInstace().CloseProductPanel();
		ProductPanel.SetActive(false);
	
		ShowCatalog();
	}

	/// <summary>
	/// Skin mode shows only the colour swatches and does not rebuild the list.
	/// </summary>
	public void ShowSkinCatalog()
	{
		ItemMode = "Skin";
		DisableHighlights();
		GearBtnHighlights[ 5 ].SetActive(true);

		SkinColorPanel.SetActive(true);
		HairColorPanel.SetActive(false);		
		BoostPanel.SetActive(false);
	
		MenuManager.GetInstace().CloseProductPanel();
		GearListPanel.SetActive(false);
		ProductPanel.SetActive(false);
	}

	public void ShowShirtsCatalog()
	{
		ItemMode = "Shirts";
		DisableHighlights();
		GearBtnHighlights[ 0 ].SetActive(true);
		
		SkinColorPanel.SetActive(false);
		GearListPanel.SetActive(true);
		HairColorPanel.SetActive(false);
		BoostPanel.SetActive(false);
			
		MenuManager.GetInstace().CloseProductPanel();
		ShowCatalog();
	}

	public void ShowBottomsCatalog()
	{
		ItemMode = "Bottoms";
		DisableHighlights();
		GearBtnHighlights[ 1 ].SetActive(true);
		
		SkinColorPanel.SetActive(false);
		GearListPanel.SetActive(true);
		HairColorPanel.SetActive(false);
		BoostPanel.SetActive(false);
		
		MenuManager.GetInstace().CloseProductPanel();
		ShowCatalog();
	}

	public void ShowShoesCatalog()
	{
		ItemMode = "Shoes";
		DisableHighlights();
		// Shoes uses highlight 3, while ScrollToButton puts Shoes at scroller index 2.
		GearBtnHighlights[ 3 ].SetActive(true);
		
		SkinColorPanel.SetActive(false);
		GearListPanel.SetActive(true);
		HairColorPanel.SetActive(false);		
		BoostPanel.SetActive(false);
		
		MenuManager.GetInstace().CloseProductPanel();
		ShowCatalog();
	}
	public void ShowAccCatalog()
	{
		ItemMode = "Accessories";
		DisableHighlights();
		GearBtnHighlights[ 2 ].SetActive(true);
		
		SkinColorPanel.SetActive(false);
		GearListPanel.SetActive(true);
		HairColorPanel.SetActive(false);
		BoostPanel.SetActive(false);
		
		MenuManager.GetInstace().CloseProductPanel();
		ShowCatalog();
	}

	public void ShowSpecialCatalog()
	{
	
	}

	public void ShowSpecials()
	{	
	
	}

	/// <summary>
	/// Writes the 0-based CurrentItemIndex back as a 1-based HairStyleID, then saves the avatar and
	/// refreshes the on-screen characters.
	/// </summary>
	public void UpdateHairIcon()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ava.GenderID == 1) 
		{
			LockerItemIcon.renderer.material.mainTexture = MaleHairStyles[CurrentItemIndex];
		} else  
		{
			LockerItemIcon.renderer.material.mainTexture = FemaleHairStyles[CurrentItemIndex];
		}
		ava.HairStyleID = CurrentItemIndex + 1;
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}

	/// <summary>
	/// Three cases. Hair steps the style index with no bound here; the range 0 to 5 relies on
	/// UpdateArrowBtns disabling the arrows at the ends. Action clamps to boost slots 0 to 2. Other
	/// modes scan the catalog forward from the current index for the next item that passes the
	/// listing tests; selecting it moves CurrentItemIndex. If no item qualifies, nothing changes.
	/// </summary>
	public void NextGear()
	{
		if (isTrying()) return;
		var ava = ServiceManager.GetCurrentAvatar();
		var i = CurrentItemIndex + 1;
		if (ItemMode == "Hair")
		{
			CurrentItemIndex = i;
			UpdateHairIcon();
			UpdateArrowBtns();
		}
		else if (ItemMode == "Action")
		{
			if (i < 0)
			{
				i = 0;
			} else if (i > 2)
			{
				i = 2;
			}
			CurrentItemIndex = i;
			OnSelectSpecial(i);
			UpdateArrowBtns();
		} else 
		{
			var items = ServiceManager.GetCatalog();
 			for (; i < items.Length; i++ )
			{ 
				var item = items[i];
				// Tests: GenderID 3 matches any avatar; the type must equal ItemMode; suit items
				// pass only in Accessories mode; My Stuff skips paid items that are not owned; and
				// the stat filters must pass.
				if (item.GenderID == ava.GenderID || item.GenderID == 3) 
				if (item.ItemType == ItemMode) 
				if ((("Accessories" == this.ItemMode && item.Suit != string.Empty) || item.Suit == string.Empty)) 
				if (!(_myStuff && !PlayerPrefs.HasKey(item.ItemID + "_OWN")  && item.CoinCost > 0))
				if (PassedFilter(item)) 
				{
					// Special items open the boost or iceball view; suits and normal items open
					// the product panel, with the suit flag passed on.
					if (item.ItemType == "Special Item")
					{
						OnSelectSpecial(item.ItemName);
					}
					else if (item.Suit != string.Empty)
					{
						OnSelectItem(item.ItemID.ToString(), null, true);
					}
					else
					{
					    OnSelectItem(item.ItemID.ToString(), null, false);
					} 
					break;
				}				
			}
		}
	}

	/// <summary>
	/// Both arrows start disabled and dark (0.2 grey); each is enabled and lightened only when a
	/// neighbour exists in the current mode.
	/// </summary>
	public void UpdateArrowBtns()
	{
		ArrowBtns[1].collider.enabled = false;
		ArrowBtns[1].renderer.material.color = new Color(0.2f, 0.2f, 0.2f);
		ArrowBtns[0].collider.enabled = false;
		ArrowBtns[0].renderer.material.color = new Color(0.2f, 0.2f, 0.2f);
		
		if (ItemMode == "Hair")
		{
			// Hair styles run from index 0 to 5, so previous needs an index above 0 and next needs
			// an index below 5.
			if (CurrentItemIndex > 0)
			{
				ArrowBtns[0].collider.enabled = true;
				ArrowBtns[0].renderer.material.color = Color.gray;
			}

			if (CurrentItemIndex < 5)
			{
				ArrowBtns[1].collider.enabled = true;
				ArrowBtns[1].renderer.material.color = Color.gray;
			}
		} else if (ItemMode == "Action")
		{

			if (CurrentItemIndex > 0)
			{
				ArrowBtns[0].collider.enabled = true;
				ArrowBtns[0].renderer.material.color = Color.gray;
			}

			if (CurrentItemIndex == 0)
			{
				BoostText.Text = "Instant Speed + Defense Boost";
			} else if (CurrentItemIndex == 1)
			{
				BoostText.Text = "Multiply Your Bonus Points";
			} else
			{
				BoostText.Text = string.Empty;
			}

			// The last Action slot is 2 (Iceball). Under the TrunkerDunker deployment it is 1,
			// matching ShowCatalog, which hides Iceball there; e.g. at index 1 the next arrow
			// stays off.
			var deployment = 2;
			if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker )
				deployment = 1;
			if (CurrentItemIndex < deployment)
			{
				ArrowBtns[1].collider.enabled = true;
				ArrowBtns[1].renderer.material.color = Color.gray;
			}
		} else 
		{
			// Gear modes: the first loop looks forward for any later item that NextGear could
			// select and the second looks backward for PrevGear, each stopping at the first match.
			var ava = ServiceManager.GetCurrentAvatar();
			var items = ServiceManager.GetCatalog();
			SSItem item;
            var i = 0;
			i = CurrentItemIndex + 1;
	 		for (; i < items.Length; i++ )
			{ 
				item = items[i];
				if (ItemMode == "Action")
				{
					if (item.ItemType == "Accessories")
					if ((("Accessories" == this.ItemMode && item.Suit != string.Empty) || item.Suit == string.Empty)) 
				    if (!(_myStuff && !PlayerPrefs.HasKey(item.ItemID + "_OWN")  && item.CoinCost > 0))
					if (PassedFilter(item)) 
					{
						ArrowBtns[1].collider.enabled = true;
						ArrowBtns[1].renderer.material.color = Color.gray;
						break;
					}
				}

				// In Accessories mode, any later Special Item enables the next arrow without the
				// other tests.
				if ("Accessories" == this.ItemMode && item.ItemType == "Special Item")
				{
					ArrowBtns[1].collider.enabled = true;
					ArrowBtns[1].renderer.material.color = Color.gray;
					break;
				} 

				if (item.GenderID == ava.GenderID || item.GenderID == 3) 
				if (item.ItemType == ItemMode) 
				if ((("Accessories" == this.ItemMode && item.Suit != string.Empty) || item.Suit == string.Empty)) 
				if (!(_myStuff && !PlayerPrefs.HasKey(item.ItemID + "_OWN") && item.CoinCost > 0))
				if (PassedFilter(item)) 
				{
					ArrowBtns[1].collider.enabled = true;
					ArrowBtns[1].renderer.material.color = Color.gray;
				    break;	
				}

				
			}
			i = CurrentItemIndex - 1;
			for (; i >= 0; i-- )
			{ 
				item = items[i];
				Debug.Log(i + " " + item.ItemType + " " + ItemMode + " " + PassedFilter(item));
				
				
			 	if (ItemMode == "Action")
				{
					if (item.GenderID == ava.GenderID || item.GenderID == 3) 
					if (item.ItemType == ItemMode) 
					if ((("Accessories" == this.ItemMode && item.Suit != string.Empty) || item.Suit == string.Empty)) 
					if (!(_myStuff && !PlayerPrefs.HasKey(item.ItemID + "_OWN")  && item.CoinCost > 0))
					if (PassedFilter(item)) 
					{
						ArrowBtns[0].collider.enabled = true;
						ArrowBtns[0].renderer.material.color = Color.gray;
						Debug.Log("exit2");
						break;
					}
					
					if ("Accessories" == this.ItemMode && item.ItemType == "Special Item" && ItemMode == "Action")
					{
						ArrowBtns[0].collider.enabled = true;
						ArrowBtns[0].renderer.material.color = Color.gray;
						break;
					} 


				} else 
				if (item.GenderID == ava.GenderID || item.GenderID == 3) 
				if (item.ItemType == ItemMode) 
				if ((("Accessories" == this.ItemMode && item.Suit != string.Empty) || item.Suit == string.Empty)) 
				if  (!_myStuff || (PlayerPrefs.HasKey(item.ItemID + "_OWN") || item.CoinCost <= 0) && item.ShowInLocker)
				if (PassedFilter(item)) 
				{
					ArrowBtns[0].collider.enabled = true;
					ArrowBtns[0].renderer.material.color = Color.gray;
					Debug.Log("exit");
				 break;
				}

				
			}
		}
	}
	
	
	

	/// <summary>
	/// Mirror of NextGear: Hair decrements, Action clamps to 0 to 2, and other modes scan backward
	/// from the index before the current one using the same tests.
	/// </summary>
	public void PrevGear()
	{
		if (isTrying()) return;
		var ava = ServiceManager.GetCurrentAvatar();
		var i = CurrentItemIndex - 1;
		if (ItemMode == "Hair")
		{
			CurrentItemIndex = i;
			UpdateHairIcon();
			UpdateArrowBtns();
		} else if (ItemMode == "Action")
		{

			if (i < 0)
			{
				i = 0;
			} else if (i > 2)
			{
				i = 2;
			}
			CurrentItemIndex = i;
			OnSelectSpecial(i);
			UpdateArrowBtns();
		} else 
		{
			var items = ServiceManager.GetCatalog();
			for (; i >= 0; i-- )
			{ 
				var item = items[i];
				if (item.GenderID == ava.GenderID || item.GenderID == 3) 
				if (item.ItemType == ItemMode)
				if ((("Accessories" == this.ItemMode && item.Suit != string.Empty) || item.Suit == string.Empty)) 
				if (!(_myStuff && !PlayerPrefs.HasKey(item.ItemID + "_OWN") && item.CoinCost > 0))
				if (PassedFilter(item)) 
				{
					if (item.ItemType == "Special Item")
					{
						OnSelectSpecial(item.ItemName);
					} else if (item.Suit != string.Empty)
					{
						OnSelectItem(item.ItemID.ToString(), null, true);
					}
					else
					{
					    OnSelectItem(item.ItemID.ToString(), null, false);
					} 					

					break;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the list for ItemMode. Rows hold two items: slotID 0 creates a row from
	/// GearBtnPrefab and fills slot 1, and slotID 1 fills slot 2 of that row and resets. Example:
	/// qualifying items A, B, C give rows (A, B) and (C). The method returns early with an empty
	/// list when the avatar or the catalog is null.
	/// </summary>
	public void ShowCatalog()
	{
		ItemScrollers.ClearList(true);
		var ava = ServiceManager.GetCurrentAvatar();
		if (ava == null) return;
		GameObject thisItem = null;
		int i = 0;
		string key = string.Empty;

		int slotID = 0;
		i = 0;

		// Read and clear the one-shot flag before any early exit in the loop, so it applies only
		// to this build.
		var init = _initialLoadLocker;
		_initialLoadLocker = false;
        int itemsFound = 0;
		var items = ServiceManager.GetCatalog();
		if (items == null) return;
		for (i = 0; i < items.Length; i++)
		{
			var item = items[i];             
			key = item.ItemID.ToString();
			// && binds tighter than ||, giving three alternatives. Same-gender non-suit items of
			// this type; same-gender accessory suits in Accessories mode; or special items marked
			// ShowInLocker in Action mode. Unlike NextGear, GenderID 3 items do not match here.
			if (item.GenderID == ava.GenderID && item.ItemType == ItemMode && item.Suit == string.Empty ||
				(item.GenderID == ava.GenderID && "Accessories" == item.ItemType && "Accessories" == this.ItemMode && item.Suit != string.Empty) ||
                ("Action" == this.ItemMode && item.ItemType == "Special Item" && item.ShowInLocker ))
			{	
				if (slotID == 0)
				{
					// In Action mode the My Stuff test is bypassed, so special items always show.
					if (!_myStuff || PlayerPrefs.HasKey(key + "_OWN") || item.CoinCost <= 0 || "Action" == ItemMode)
					if (PassedFilter(item)) 
					{
						//new slot;
						if (item.ItemType == "Special Item")
						{
						    // Iceball is skipped under TrunkerDunker; continue leaves slotID
						    // unchanged, so the next qualifying item takes this slot.
						    if (item.ItemName == "Iceball")
							if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) 
								continue;
						}
						thisItem = ItemScrollers.CreateItem(GearBtnPrefab).gameObject;
						itemsFound++;
						var itemRef1 = (GearItemBtn)thisItem.transform.Find("Btn Select 1").GetComponent("GearItemBtn");
						var buy1 = (GearItemBtn)thisItem.transform.Find("Btn Buy 1").GetComponent("GearItemBtn");
						itemRef1.gameObject.SetActive(true);
						buy1.gameObject.SetActive(true);

						// The select button's renderer is hidden, but its object stays active as
						// long as the item is owned or free.
						itemRef1.gameObject.renderer.enabled = false;

						itemRef1.ItemID = key;
						buy1.ItemID = key;

						itemRef1.ItemRef = item;
						buy1.ItemRef = item;

						// Special items show only their buy button, with a boost texture and icon
						// name chosen by item name.
						if (item.ItemType == "Special Item")
						{
							buy1.IsSpecialItem = true;

							SpecialItemText.Text = item.ItemName;

							if (item.ItemName == "Iceball")
							{
								buy1.boostTexture = Boosts[0];
								buy1.SpecialItemIcon = "item_iceball";
							} else if (item.ItemName == "Bonus Points")
							{
								buy1.boostTexture = Boosts[1];
								buy1.SpecialItemIcon = "item_bonus";
							} else if (item.ItemName == "Speed Boost")
							{
								buy1.boostTexture = Boosts[2];
								buy1.SpecialItemIcon = "item_speed";
							}

							itemRef1.gameObject.SetActive(false);
							buy1.gameObject.SetActive(true);
							
							buy1.SetGraphic();
						} else
						{
							itemRef1.IsSpecialItem = false;
							itemRef1.SpecialItemIcon = string.Empty;
							buy1.SetGraphic();
							// Owned or free items keep the select button and hide buy; paid items
							// keep buy and hide select.
							if (PlayerPrefs.HasKey(key + "_OWN") || item.CoinCost <= 0)
							{
							   buy1.gameObject.SetActive(false);
							   buy1.NewItemGraphic.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);								
							} else 
							{
							   itemRef1.gameObject.SetActive(false);
							}
		
						}
							                                     
						slotID = 1;
					}
				} else 
				{
					//populate slot
					if (!_myStuff || PlayerPrefs.HasKey(key + "_OWN") || item.CoinCost <= 0 || "Action" == ItemMode)
					if (PassedFilter(item)) 
					{
						if (item.ItemType == "Special Item")
						{
						    if (item.ItemName == "Iceball")
							if (DeploymentVariationHelper.Instance.deployThisType == DeploymentTypes.TrunkerDunker) 
								continue;
						}
						
						if (thisItem)
						{		
							var itemRef2 = (GearItemBtn)thisItem.transform.Find("Btn Select 2").GetComponent("GearItemBtn");
							itemRef2.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
							var buy2 = (GearItemBtn)thisItem.transform.Find("Btn Buy 2").GetComponent("GearItemBtn");
							buy2.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
							itemRef2.gameObject.SetActive(true);
							buy2.gameObject.SetActive(true);

							itemRef2.gameObject.renderer.enabled = false;

						
							itemRef2.ItemID = key;
							buy2.ItemID = key;
						
							itemRef2.ItemRef = item;
							buy2.ItemRef = item;

							
						
							if (item.ItemType == "Special Item")
							{
								buy2.IsSpecialItem = true;
								SpecialItemText.Text = item.ItemName;
								if (item.ItemName == "Iceball")
								{
									buy2.boostTexture = Boosts[0];
									buy2.SpecialItemIcon = "item_iceball";
								} else if (item.ItemName == "Bonus Points")
								{
									buy2.boostTexture = Boosts[1];
									buy2.SpecialItemIcon = "item_bonus";
								} else if (item.ItemName == "Speed Boost")
								{
									buy2.boostTexture = Boosts[2];
									buy2.SpecialItemIcon = "item_speed";
								}

								itemRef2.gameObject.SetActive(false);
								buy2.gameObject.SetActive(true);
								buy2.SetGraphic();
							} else
							{
								itemRef2.IsSpecialItem = false;
								itemRef2.SpecialItemIcon = string.Empty;
								buy2.SetGraphic();
								if (PlayerPrefs.HasKey(key + "_OWN") || item.CoinCost <= 0)
								{
								   buy2.gameObject.SetActive(false);
								   buy2.NewItemGraphic.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);								
								} else 
								{
								   itemRef2.gameObject.SetActive(false);
								}
			
							}
							// The row is scaled to GearItemScale when its second slot fills.
							thisItem.transform.localScale = new Vector3(GearItemScale,GearItemScale,GearItemScale);
					
						}
						slotID = 0;
					}
				}
				
				
				if (thisItem)
				thisItem.transform.localPosition = Vector3.zero;
			}
		}
		// When the first load after BringInLocker finds nothing under My Stuff, the filter is
		// removed, which rebuilds the list with all gear.
		if (itemsFound == 0 && _myStuff && init)
			RemoveMyStuffFilter();
	}

	/// <summary>
	/// Marks every locker item as owned by setting "&lt;ItemID&gt;_OWN" to 1; this never removes
	/// keys.
	/// </summary>
	public void OnGetLockerSuccess(SSItem[] items)
	{
		Debug.Log("OnGetLockerSuccess :" + items.Length);
		var ssAvatar =  ServiceManager.GetCurrentAvatar();
		foreach (var item in items)
		{
			Debug.Log(item + " "+ ssAvatar);
			PlayerPrefs.SetInt(item.ItemID + "_OWN", 1);
			
		}
	}	
	
	/// <summary>
	/// Clears leftover try-on keys. If an instance is already registered, that component is
	/// unsubscribed and destroyed and _Instance is cleared, and this call returns without setting
	/// itself up. Otherwise it subscribes to catalog and locker events, resets the switch to All
	/// Gear and registers itself before InitColors runs.
	/// </summary>
	public void Init()
	{
		PlayerPrefs.DeleteKey("Try_Bottoms");
		PlayerPrefs.DeleteKey("Try_Shirts");
		PlayerPrefs.DeleteKey("Try_Shoes");
		PlayerPrefs.DeleteKey("Try_Accessories");
		PlayerPrefs.DeleteKey("Try_Suit");
		if (_Instance != null)
		{
			_Instance.DisableDelegates();
			Destroy(_Instance);
			_Instance = null;
			return;
		}
		
		
		ServiceManager.OnGetCatalogSuccess += OnGetCatalog;
		ServiceManager.OnGetLockerSuccess += OnGetLockerSuccess;
		
		_myStuff = false;
	 	MyStuffBtn.transform.localPosition = myFilterRightPos; 
		MyStuffText.Text = "All Gear    ";
		LockerBtnScroller.ScrollListTo(0);
		
		
		_Instance = this;
		
		InitColors();

		TryMeDialog.SetActive(false);
	}

	/// <summary>
	/// Fills the swatches from AvatarColorList. Each loop indexes a swatch array and a colour list
	/// up to its bound, so those arrays must be at least that long.
	/// </summary>
	public void InitColors()
	{
		_colorList = AvatarColorList.GetSkinColorList();
		_hairColorList = AvatarColorList.GetHairColorList();
		
		int i = 0;
 		for (i = 0; i < _hairColorList.Length; i++)
		{
			SkinSwatches[i].color = _colorList[i];
			SkinSwatches[i].gameObject.renderer.material.color = _colorList[i]; 
		}
		
		for (i = 0; i < _colorList.Length; i++)
		{
			HairSwatches[i].gameObject.renderer.material.color = _hairColorList[i]; 
		}
	}

	/// <summary>
	/// SelectColor1 to SelectColor10 store IDs 1 to 10: the skin colour in Skin mode and the hair
	/// colour in any other mode. Each then saves the avatar and refreshes the characters.
	/// </summary>
	public void SelectColor1()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 1;
		} else
		{
			ava.HairStyleColorID = 1;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor2()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 2;
		} else
		{
			ava.HairStyleColorID = 2;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}

	public void SelectColor3()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 3;
		} else
		{
			ava.HairStyleColorID = 3;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor4()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 4;
		} else
		{
			ava.HairStyleColorID = 4;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor5()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 5;
		} else
		{
			ava.HairStyleColorID = 5;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor6()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 6;
		} else
		{
			ava.HairStyleColorID = 6;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor7()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 7;
		} else
		{
			ava.HairStyleColorID = 7;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor8()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 8;
		} else
		{
			ava.HairStyleColorID = 8;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor9()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 9;
		} else
		{
			ava.HairStyleColorID = 9;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}
	
	public void SelectColor10()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		if (ItemMode == "Skin")
		{
			ava.FacialStructureColorID = 10;
		} else
		{
			ava.HairStyleColorID = 10;
		}
		ServiceManager.UpdateAvatar();
		MenuManager.GetInstace().UpdateUICharacters();
	}

	/// <summary>
	/// Runs when the catalog arrives and always opens on Shirts.
	/// </summary>
	public void BuildItems()
	{
		Debug.Log("Build items ");	
		ShowShirtsCatalog();
	}	
	
	public void LogGearItems()
	{
	
	}
	
	/// <summary>
	/// Each frame it scales each locker button by distance from the centre marker: Lerp gives 1.4
	/// at distance 0 and 0.3 at 10 or more (t is clamped), e.g. 5 gives 0.85. It then checks the
	/// snapped category and finishes a My Stuff drag once the mouse moves more than 10 pixels,
	/// right for All Gear and left for My Stuff.
	/// </summary>
	public void Update()
	{
       
		for (int i = 0; i < LockerBtns.Length; i++)
		{
			var dist = Vector3.Distance(LockerBtns[i].transform.position, LockerBtnCenter.transform.position);
			var scale = Mathf.Lerp(1.4f, 0.3f, dist / 10);
			LockerBtns[i].transform.localScale = new Vector3(scale,scale,scale); 
		}
		SelectCatagory();

		if (_dragMyStuffBtn)
		{
			_dragCurrentX = Input.mousePosition.x - _dragStartX;
			if (_dragCurrentX > 10)
			{
				RemoveMyStuffFilter();
				_dragMyStuffBtn = false;
			} else if (_dragCurrentX < -10)
			{
				ApplyMyStuffFilter();
				_dragMyStuffBtn = false;
			}
				
		}


	}

	/// <summary>
	/// Strips all equipped gear. Item types 1 to 4 are Shirts, Bottoms, Shoes and Accessories, as
	/// in ClearAvatarItemType. It resets the style IDs, equipped keys and four attributes; the
	/// Prev_ keys are kept so ApplyPrevItems can restore them.
	/// </summary>
	private static void ClearAvatarItems(SpaceSports.Data.Entities.Output.Account.Avatar ava)
	{
		ServiceManager.RemoveItemType(1L, ava.ID);
		ServiceManager.RemoveItemType(2L, ava.ID);
		ServiceManager.RemoveItemType(3L, ava.ID);
		ServiceManager.RemoveItemType(4L, ava.ID);
		ava.ChestStyleID = 1;
		ava.PantStyleID = 1;
		ava.HairStyleID = 1;
									
		PlayerPrefs.SetInt("_Bottoms", 0);
		PlayerPrefs.SetInt("_Shirts", 0);
		PlayerPrefs.SetInt("_Accessories", 0);
		PlayerPrefs.SetInt("_Shoes", 0);
		PlayerPrefs.SetInt("_Suit", 0);

		ava.AttributeMatrix.Power  = 0;
		ava.AttributeMatrix.Speed  = 0;
		ava.AttributeMatrix.Endurance  = 0;
		ava.AttributeMatrix.Agility  = 0;
	}
	
	/// <summary>
	/// Re-equips each stored previous non-suit item in the order Bottoms, Shirts, Accessories,
	/// Shoes; a stored 0 means none.
	/// </summary>
	private static void ApplyPrevItems()
	{
		var cache = PlayerPrefs.GetInt("Prev_Bottoms", 0);
		if (cache != 0)
		{	
			var item = GetItem(cache.ToString());
			PlaceItem(item);
		}
		cache = PlayerPrefs.GetInt("Prev_Shirts", 0);
		if (cache != 0)
		{	
			var item = GetItem(cache.ToString());
			PlaceItem(item);
		}
		cache = PlayerPrefs.GetInt("Prev_Accessories", 0);
		Debug.Log("Prev_Accessories " + cache);
		if (cache != 0)
		{	
			var item = GetItem(cache.ToString());
			PlaceItem(item);
		}
		cache = PlayerPrefs.GetInt("Prev_Shoes", 0);
		if (cache != 0)
		{	
			var item = GetItem(cache.ToString());
			PlaceItem(item);
		}
	}

	/// <summary>
	/// Unequips one type. If the equipped item is found, its stats are subtracted (Skill maps to
	/// Agility), that type's equipped and Prev_ keys are zeroed and the type is removed on the
	/// service. If GetItem returns null, the whole avatar is reset and previous items are
	/// re-applied.
	/// </summary>
	private static void ClearAvatarItemType(string type)
	{
		var ava = ServiceManager.GetCurrentAvatar();
		Debug.Log("remove item " + type);
		var cache = PlayerPrefs.GetInt("_" + type, 0);
		var item = GetItem(cache.ToString());	
		
		if (item != null) 
		{
			var stats = ServiceManager.GetItemStats(item);
			if (stats.ContainsKey("Power")) ava.AttributeMatrix.Power = ava.AttributeMatrix.Power.Value - stats["Power"]; 
			if (stats.ContainsKey("Speed")) ava.AttributeMatrix.Speed = ava.AttributeMatrix.Speed.Value - stats["Speed"];
			if (stats.ContainsKey("Skill")) ava.AttributeMatrix.Agility = ava.AttributeMatrix.Agility.Value - stats["Skill"];
			if (stats.ContainsKey("Endurance")) ava.AttributeMatrix.Endurance = ava.AttributeMatrix.Endurance.Value - stats["Endurance"];

		    if (type == "Bottoms")
			{
				PlayerPrefs.SetInt("_Bottoms", 0);
				PlayerPrefs.SetInt("Prev_Bottoms", 0);	
				ava.PantStyleID = 1;
				ServiceManager.RemoveItemType(2L, ava.ID);
			} else if (type == "Shirts")
			{	
				ava.ChestStyleID = 1;
				ServiceManager.RemoveItemType(1L, ava.ID);
			   	PlayerPrefs.SetInt("_Shirts", 0);
				PlayerPrefs.SetInt("Prev_Shirts", 0);
			} else if (type == "Shoes")
			{
				PlayerPrefs.SetInt("_Shoes", 0);
				PlayerPrefs.SetInt("Prev_Shoes", 0);
				ServiceManager.RemoveItemType(3L, ava.ID);
			} else if (type == "Accessories")
			{
				Debug.Log("remove acc");
				PlayerPrefs.SetInt("_Accessories", 0);
				PlayerPrefs.SetInt("Prev_Accessories", 0);
				ServiceManager.RemoveItemType(4L, ava.ID);
			} 
		} else 
		{
			ClearAvatarItems(ava);
			ApplyPrevItems();			
		}
		MenuManager.GetInstace().UpdateUICharacters();
	}

	/// <summary>
	/// Try-on writes only the Try_ keys and refreshes the characters; attributes, equipped keys and
	/// the service are untouched. A suit uses Try_Suit, and any other item clears Try_Suit and sets
	/// Try_&lt;ItemType&gt;.
	/// </summary>
	private static void TryItem(SSItem item)
	{
		if (item == null)
		{
			return;
		}
		var ava = ServiceManager.GetCurrentAvatar();
		
		if (item.Suit != string.Empty)
		{
			PlayerPrefs.SetInt("Try_Suit", (int)item.ItemID);
		} else
		{
			PlayerPrefs.SetInt("Try_Suit", 0);
			PlayerPrefs.SetInt("Try_" + item.ItemType , (int)item.ItemID);
		}
		
		MenuManager.GetInstace().UpdateUICharacters();
	}

	/// <summary>
	/// Equips an item and keeps attributes in step. The stats of the item currently stored under
	/// "_&lt;ItemType&gt;" are subtracted and the new item's stats are added. Example: Power 10,
	/// old shirt Power 2, new shirt Power 5 gives 10 - 2 + 5 = 13. The item is then linked to the
	/// avatar on the service.
	/// </summary>
	private static void PlaceItem(SSItem item)
	{
		
		
		if (item == null)
		{
			return;
		}
		var ava = ServiceManager.GetCurrentAvatar();
		Debug.Log("place item " + item.ItemID);
		var cache = PlayerPrefs.GetInt("_" + item.ItemType, 0);
		var prevItem = GetItem(cache.ToString());
		EventManager.SendEvent("PlaceItem", "Panel Gear", item.ItemID.ToString());
		if (item.Suit == string.Empty)
		{
			// When a non-suit item replaces a suit, all four attributes are zeroed and rebuilt
			// from the Prev_ items. This is why Prev_ is written only for non-suit items.
			// The per-type keys are cleared first, so each re-applied item adds its stats once.
			if (PlayerPrefs.GetInt("_Suit", 0) > 0)
			{
				PlayerPrefs.SetInt("_Suit", 0);
				PlayerPrefs.SetInt("_Bottoms", 0);
				PlayerPrefs.SetInt("_Shirts", 0);
				PlayerPrefs.SetInt("_Accessories", 0);
				PlayerPrefs.SetInt("_Shoes", 0);
				ava.AttributeMatrix.Power = 0;
				ava.AttributeMatrix.Speed = 0;
				ava.AttributeMatrix.Endurance = 0;
				ava.AttributeMatrix.Agility = 0;
				ApplyPrevItems();
			} 
		
		}
		
		if (prevItem != null)
		{
			var prevStats = ServiceManager.GetItemStats(prevItem);		
			if (prevStats.ContainsKey("Power")) ava.AttributeMatrix.Power = ava.AttributeMatrix.Power.Value - prevStats["Power"]; 
			if (prevStats.ContainsKey("Speed")) ava.AttributeMatrix.Speed = ava.AttributeMatrix.Speed.Value - prevStats["Speed"];
			if (prevStats.ContainsKey("Skill")) ava.AttributeMatrix.Agility = ava.AttributeMatrix.Agility.Value - prevStats["Skill"];
			if (prevStats.ContainsKey("Endurance")) ava.AttributeMatrix.Endurance = ava.AttributeMatrix.Endurance.Value - prevStats["Endurance"];			
		}
		
		var stats = ServiceManager.GetItemStats(item);		
		if (stats.ContainsKey("Power")) ava.AttributeMatrix.Power = ava.AttributeMatrix.Power.Value + stats["Power"]; 
		if (stats.ContainsKey("Speed")) ava.AttributeMatrix.Speed = ava.AttributeMatrix.Speed.Value + stats["Speed"];
		if (stats.ContainsKey("Skill")) ava.AttributeMatrix.Agility = ava.AttributeMatrix.Agility.Value + stats["Skill"];
		if (stats.ContainsKey("Endurance")) ava.AttributeMatrix.Endurance = ava.AttributeMatrix.Endurance.Value + stats["Endurance"];
		
		
		Debug.Log("PlaceItem:_" + item.ItemType + " " + item.Suit);
		
		// A suit is recorded only in _Suit. Non-suit items set the equipped key and the Prev_ key
		// used by ApplyPrevItems.
		if (item.Suit != string.Empty)
		{
			PlayerPrefs.SetInt("_Suit", (int)item.ItemID);
		} else
		{		    
			PlayerPrefs.SetInt("_Suit", 0);
			PlayerPrefs.SetInt("_" + item.ItemType, (int)item.ItemID);
		    PlayerPrefs.SetInt("Prev_" + item.ItemType , (int)item.ItemID);
		}
		ServiceManager.ItemToAvatar(item.ItemID, ava.ID, item.ItemTypeID);
		MenuManager.GetInstace().UpdateUICharacters();
	}

	/// <summary>
	/// With a suit equipped, only _Suit is cleared and attributes are left as they are; otherwise
	/// the current category is unequipped.
	/// </summary>
	private void RemoveItem()
	{
		Debug.Log("Remove Item");
		var ava = ServiceManager.GetCurrentAvatar();
		if (PlayerPrefs.GetInt("_Suit", 0) > 0)
		{
			PlayerPrefs.SetInt("_Suit", 0);
			MenuManager.GetInstace().UpdateUICharacters();
		} else
		{
			ClearAvatarItemType(ItemMode);
		}
		_Instance._lastItem = null;
		MenuManager.GetInstace().CloseProductPanel(); 
	}


	/// <summary>
	/// Level comes from PlayerPrefs under the boost name, defaulting to 1. It shows min(level, 3)
	/// icons and a bar after every shown icon except the last. Example: level 2 shows icons 0 and 1
	/// and bar 0; level 4 shows icons 0 to 2 and bars 0 to 2.
	/// </summary>
	public void UpdateBoostLevel(string name)
	{
		var cache =  PlayerPrefs.GetInt(name, 1);
		HideUpdateBoostLevel();
		for (int i = 0 ; i < cache && i< 3;i++) 
		{
			BoostLevels[i].SetActive(true);
			if (cache - 1 > i) BoostLevelsBar[i].SetActive(true);
		}		
	}
	
	/// <summary>
	/// The level is clamped to 1..3 and picks the catalog item named type, type+"1" or type+"2";
	/// e.g. "Speed Boost" at level 2 reads "Speed Boost1". The price is its SpaceGemCost.
	/// </summary>
	public int GetBoostPrice(string type)
	{
		var boostLevel = Mathf.Clamp(PlayerPrefs.GetInt(type, 1),1, 3);
		SSItem item; 
		if (boostLevel == 1)
		{
			item = ServiceManager.GetItemByName(type); 									
		} else if (boostLevel == 2)
		{
			item = ServiceManager.GetItemByName(type + "1"); 		
		} else
		{
			item = ServiceManager.GetItemByName(type + "2"); 			
		}
		
		return  item.SpaceGemCost;
	}
	
	public void HideUpdateBoostLevel()
	{
		var cache =  PlayerPrefs.GetInt("Bonus Points", 0);
		for (int i = 0 ; i < BoostLevels.Length ;i++) 
		{
			BoostLevels[i].SetActive(false);
			BoostLevelsBar[i].SetActive(false);
		}		
	}
	
	/// <summary>
	/// Starts try-on: sets _isTrying, remembers the equipped item of the same type, shows the
	/// confirm dialog and writes the try keys for CurrentItem.
	/// </summary>
	public void TryMe()
	{
		var ava = ServiceManager.GetCurrentAvatar();
		_isTrying = true;
		var cache = PlayerPrefs.GetInt("_" + CurrentItem.ItemType, 0);
		_lastItem = GetItem(cache.ToString());	
		TryMeDialogConfirm.SetActive(true);

		TryItem(CurrentItem);
	}

	/// <summary>
	/// Ends try-on without buying: it hides both dialogs, clears the remembered item and try keys,
	/// and redraws the characters in their equipped gear.
	/// </summary>
	public void CancelTryMe()
	{
		TryMeDialogConfirm.SetActive(false);
		TryMeDialog.SetActive(false);
		if (_lastItem != null)
		{
			_lastItem = null;
		}
		
		PlayerPrefs.DeleteKey("Try_Bottoms");
		PlayerPrefs.DeleteKey("Try_Shirts");
		PlayerPrefs.DeleteKey("Try_Shoes");
		PlayerPrefs.DeleteKey("Try_Accessories");
		PlayerPrefs.DeleteKey("Try_Suit");
		_isTrying = false;
		MenuManager.GetInstace().UpdateUICharacters();
	}

	/// <summary>
	/// Ends try-on by buying; BuyProduct_Coins calls CancelTryMe itself before charging.
	/// </summary>
	public void ContinueTryMe()
	{
		TryMeDialogConfirm.SetActive(true);
		TryMeDialog.SetActive(false);
		PlayerPrefs.DeleteKey("Try_Bottoms");
		PlayerPrefs.DeleteKey("Try_Shirts");
		PlayerPrefs.DeleteKey("Try_Shoes");
		PlayerPrefs.DeleteKey("Try_Accessories");
		PlayerPrefs.DeleteKey("Try_Suit");
		BuyProduct_Coins();
	}
	
	/// <summary>
	/// Gate used by most input handlers: while try-on is active it reopens the try dialog and
	/// returns true. It reads _Instance, so Init must have run.
	/// </summary>
	public	static bool isTrying() { 
	    if (!_Instance._isTrying)return false;
	    _Instance.TryMeDialog.SetActive(true);
	    return true;	    
	}

	/// <summary>
	/// Selects a special item by name and sets CurrentItemIndex to its Action slot (Iceball 2,
	/// Speed Boost 0, Bonus Points 1), so the arrows step from there. Iceball shows pack prices;
	/// boosts show the next level's price, blanked once the stored level exceeds 3.
	/// </summary>
	public static void OnSelectSpecial(string name)
	{
		_Instance.SpecialItemText.Text = name;
		_Instance.CurrentItem = ServiceManager.GetItemByName(name);
		
		//Iceball Logic
		if (name == "Iceball")
		{
			_Instance.SpecialItemGroupCostText.Text = _Instance.CurrentItem.CoinCost.ToString();
			_Instance.SpecialItemSingleText.Text = _Instance.CurrentItem.SpaceGemCost.ToString();

			_Instance.BoostPanel.SetActive(false);
			
			MenuManager.GetInstace().PopUpWithSpecial();
			
			CurrentItemIndex = 2;
			_Instance.SpecialIcon.renderer.material.mainTexture = _Instance.Boosts[0];
		} else if (name == "Speed Boost")
		{
			MenuManager.GetInstace().PopUpWithBoost();
			CurrentItemIndex = 0;
			_Instance.SpecialIcon.renderer.material.mainTexture = _Instance.Boosts[2];
			
			_Instance.SpecialItemCost.Text = _Instance.GetBoostPrice(name).ToString();			
			
			if (PlayerPrefs.GetInt(name,1) > 3)	_Instance.BoughtBestBoost();
		} else if (name == "Bonus Points")
		{
			MenuManager.GetInstace().PopUpWithBoost();
			CurrentItemIndex = 1;
			_Instance.SpecialIcon.renderer.material.mainTexture = _Instance.Boosts[1];			
			
			_Instance.SpecialItemCost.Text = _Instance.GetBoostPrice(name).ToString();
			
			if (PlayerPrefs.GetInt(name,1) > 3)	_Instance.BoughtBestBoost();
		}
		
		_Instance.UpdateBoostLevel(name);
		_Instance.UpdateArrowBtns();
	}

	/// <summary>
	/// Slot-based twin of the name overload, used by the Action arrows. Slot 2 is Iceball, 0 Speed
	/// Boost and 1 Bonus Points. For any other slot, only the level display and arrows refresh,
	/// using the current text.
	/// </summary>
	public static void OnSelectSpecial(int index)
	{
		var i = index;
		if (i == 2)
		{
			_Instance.BoostPanel.SetActive(false);
            MenuManager.GetInstace().PopUpWithSpecial();
			CurrentItemIndex = 2;
			
			_Instance.CurrentItem = ServiceManager.GetItemByName("Iceball");
			_Instance.SpecialItemGroupCostText.Text = _Instance.CurrentItem.CoinCost.ToString();
			_Instance.SpecialItemSingleText.Text = _Instance.CurrentItem.SpaceGemCost.ToString();
			
			_Instance.SpecialItemText.Text = "Iceball";
			_Instance.SpecialIcon.renderer.material.mainTexture = _Instance.Boosts[0];
		} else if (i == 0)
		{
			CurrentItemIndex = 0;
			_Instance.SpecialItemText.Text = "Speed Boost";
			
			_Instance.SpecialItemCost.Text = _Instance.GetBoostPrice( _Instance.SpecialItemText.Text).ToString();
			_Instance.SpecialIcon.renderer.material.mainTexture = _Instance.Boosts[2];
			
			if (PlayerPrefs.GetInt(_Instance.SpecialItemText.Text,1) > 3)	_Instance.BoughtBestBoost();
		} else if (i == 1)
		{
			MenuManager.GetInstace().PopUpWithBoost();
			CurrentItemIndex = 1;
			_Instance.SpecialItemText.Text = "Bonus Points";
			
			_Instance.SpecialItemCost.Text = _Instance.GetBoostPrice( _Instance.SpecialItemText.Text).ToString();
			_Instance.SpecialIcon.renderer.material.mainTexture = _Instance.Boosts[1];
			
			if (PlayerPrefs.GetInt(_Instance.SpecialItemText.Text,1) > 3)	_Instance.BoughtBestBoost();
		}
		
		_Instance.UpdateBoostLevel(_Instance.SpecialItemText.Text);
		
		_Instance.UpdateArrowBtns();
	}

    /// <summary>
    /// The catalog index is stored even when it is -1 (not found); in that case no item is loaded
    /// and no panel opens.
    /// </summary>
    public static void OnSelectItem(string ID, GearItemBtn itemref , bool isSuit)
	{
		var index = GetItemIndex(ID);
		
		CurrentItemIndex = index;
		Debug.Log("OnSelectItem:" + ID + " " + index);
		if (index != -1)
		{
			Debug.Log("OnSelect:" + ID);
			SSItem item = ServiceManager.GetItem(ID);
			_Instance.CurrentItem = item;
			MenuManager.GetInstace().PopUpWithProduct(item, isSuit);
			_Instance.UpdateArrowBtns();
		}
	}

	/// <summary>
	/// The single Iceball uses SpaceGemCost and the ten-pack uses CoinCost, both checked against
	/// GetCoins. If coins are short, the game is flagged to return to the locker and the coins
	/// panel is shown.
	/// </summary>
	public void BuySpecial_1()
	{
		//check if player has enough coins
		var cost = _Instance.CurrentItem.SpaceGemCost;
		var coin = ServiceManager.GetCoins();
		if (coin >= cost)
		{
			var itemID = "iceball";
			var currency = "zoin";			
			var quantity = 1;
			SwrveComponent.Instance.Purchase(itemID, currency, cost, quantity);	
			ServiceManager.UpdateCoins(cost * -1);
			MenuManager.GetInstace().BuySpecial_1();
			EventManager.SendEvent("BuyIceball_1_Pack", "Panel Coins");
			MenuManager.GetInstace().UpdateCoinsGems();
		} else 
		{
			Debug.Log("Unable to purchase: Not enough coins.");
			MenuManager.GoBackToLocker = true;
			MenuManager.GetInstace().BringInCoins();
		}
	}

	public void BuySpecial_10()
	{
		//check if player has enough coins
		var cost = _Instance.CurrentItem.CoinCost;
		var coin = ServiceManager.GetCoins();
		if (coin >= cost)
		{
			var itemID = "iceball";
			var currency = "zoin";			
			var quantity = 10;
			
			SwrveComponent.Instance.Purchase(itemID, currency, cost, quantity);	
			ServiceManager.UpdateCoins(cost * -1);
			MenuManager.GetInstace().BuySpecial_10();
			EventManager.SendEvent("BuyIceball_10_Pack", "Panel Coins");
			MenuManager.GetInstace().UpdateCoinsGems();
		} else 
		{
			Debug.Log("Unable to purchase: Not enough coins.");
			MenuManager.GoBackToLocker = true;
			MenuManager.GetInstace().BringInCoins();
		}
	}
	
	/// <summary>
	/// Buys the next level of the boost named in SpecialItemText at the current level's price. The
	/// stored level is capped at 4: at that level the method returns after the Purchase call and
	/// before saving or charging. Example: level 1 becomes 2 and costs the price of the item named
	/// type.
	/// </summary>
	public void BuyBoost_Coins()
	{
		CancelTryMe();
		var type = _Instance.SpecialItemText.Text;
	 	var cost = GetBoostPrice(type);
	
		var coin = ServiceManager.GetCoins();
		var ava = ServiceManager.GetCurrentAvatar();
		if (coin >= cost)
		{
			
			_Instance._lastItem = null;
			
		    var currency = "zoin";			
			var quantity = 1;
			SwrveComponent.Instance.Purchase(type, currency, cost, quantity);	
			var currentPurchased = PlayerPrefs.GetInt(type, 1);
			
			if (currentPurchased+1 > 4) return;
			
			PlayerPrefs.SetInt(type, currentPurchased+1); 
			
			ServiceManager.UpdateCoins(cost * -1);
			EventManager.SendEvent("Coin Purchase", "Panel Coins", _Instance.SpecialItemText.Text);
			UpdateBoostLevel(_Instance.SpecialItemText.Text);
			_Instance.SpecialItemCost.Text = _Instance.GetBoostPrice( _Instance.SpecialItemText.Text).ToString();
			
			if (PlayerPrefs.GetInt(type,1) > 3)	BoughtBestBoost();
			MenuManager.GetInstace().UpdateCoinsGems();
		} else 
		{
			Debug.Log("Unable to purchase: Not enough coins.");
			MenuManager.GoBackToLocker = true;
			MenuManager.GetInstace().BringInCoins();
		}
	}
	
	public void BoughtBestBoost()
	{
		_Instance.SpecialItemCost.Text = string.Empty;
	}

	/// <summary>
	/// Owned or free items are just equipped. Otherwise, if coins cover SpaceGemCost, the item is
	/// marked owned, added to the locker, charged, equipped, and the list is rebuilt so its buy
	/// button becomes select.
	/// </summary>
	public void BuyProduct_Coins()
	{
		CancelTryMe();
		var cost = CurrentItem.SpaceGemCost;
		var coin = ServiceManager.GetCoins();
		var ava = ServiceManager.GetCurrentAvatar();
		
		if (PlayerPrefs.HasKey(CurrentItem.ItemID + "_OWN") || CurrentItem.CoinCost <= 0)
		{
			_Instance._lastItem = null;
			PlaceItem(CurrentItem);
			MenuManager.GetInstace().CloseProductPanel();
			return;
		} else if (coin >= cost)
		{
			_Instance._lastItem = null;
			PlayerPrefs.SetInt(CurrentItem.ItemID + "_OWN", 1);
			var itemID = CurrentItem.ItemID + "_" + CurrentItem.ItemName;
			var currency = "zoin";			
			var quantity = 1;
			SwrveComponent.Instance.Purchase(itemID, currency, cost, quantity);	
			ServiceManager.UpdateCoins(cost * -1);
			ServiceManager.ItemToLocker(CurrentItem.ItemID);
			EventManager.SendEvent("Coin Purchase", "Panel Coins", CurrentItem.ItemID);
			PlaceItem(CurrentItem);
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
			MenuManager.GetInstace().UpdateCoinsGems();
		} else 
		{
			Debug.Log("Unable to purchase: Not enough coins.");
			MenuManager.GoBackToLocker = true;
			MenuManager.GetInstace().BringInCoins();
		}
	}

	/// <summary>
	/// Paid with the avatar's ZazaDollars against CoinCost. Owned items, or items whose
	/// SpaceGemCost is zero or less, are equipped without charge. A shortfall opens the
	/// unable-to-purchase panel rather than the coins panel.
	/// </summary>
	public void BuyProduct_Zaza()
	{
		var cost = CurrentItem.CoinCost;
		var coin = ServiceManager.GetZaza();
		Debug.Log(cost  + " " + coin);
		var ava = ServiceManager.GetCurrentAvatar();
		if (PlayerPrefs.HasKey(CurrentItem.ItemID + "_OWN") || CurrentItem.SpaceGemCost <= 0)
		{
			EventManager.SendEvent("ZaZa Purchase", "Panel Coins", CurrentItem.ItemID);
			PlaceItem(CurrentItem);
			MenuManager.GetInstace().CloseProductPanel();
			return;
		} else if (coin >= cost)
		{
			PlayerPrefs.SetInt(CurrentItem.ItemID + "_OWN", 1);
			var itemID = CurrentItem.ItemID + "_" + CurrentItem.ItemName;
			var currency = "zollar";			
			var quantity = 1;
			SwrveComponent.Instance.Purchase(itemID, currency, cost, quantity);	
			ava.ZazaDollars -= cost;
			ZazaText.Text = ava.ZazaDollars.ToString();
			ServiceManager.UpdateAvatar();
			ServiceManager.ItemToLocker(CurrentItem.ItemID);
			PlaceItem(CurrentItem);
			MenuManager.GetInstace().CloseProductPanel();
			ShowCatalog();
			MenuManager.GetInstace().UpdateCoinsGems();
		} else 
		{
			Debug.Log("Unable to purchase: Not enough coins.");
			
			MenuManager.GetInstace().PopMgr.BringIn("UnableToPurchase Panel");
		} 
	}
	
	public void BuyProduct_Select()
	{
	   PlaceItem(CurrentItem);
	   MenuManager.GetInstace().CloseProductPanel();
	}
	
	private void ItemHelper()
	{
	}

	public static SSItem GetItem(string ID)
	{
		return ServiceManager.GetItem(ID);
	}

	public static int GetItemIndex(string ID)
	{
		return ServiceManager.GetItemIndex(ID);
	}

	/// <summary>
	/// Opens the product panel for a gender-dependent item: gender 2 uses ID "278", any other uses
	/// "309".
	/// </summary>
	public void SelectFirstShirt()
	{
		if (ServiceManager.GetCurrentAvatarGender() == 2)
		{
			OnSelectItem("278", null, false);
		} else
		{
			OnSelectItem("309", null, false);
		}
	}	

	/// <summary>
	/// Same as SelectFirstShirt; it calls OnSelectItem and does not call PlaceItem.
	/// </summary>
	public void PlaceFirstShirt()
	{

		if (ServiceManager.GetCurrentAvatarGender() == 2)
		{
			OnSelectItem("278", null, false);
		} else
		{
			OnSelectItem("309", null, false);
		}
	}	
}
