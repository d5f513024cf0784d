/*
 * Opens the menu scene, brings in the locker and drives GearManager, MenuManager, PlayerMessaging
 * and PlayerTutorial through clicks and direct calls. Each test then checks the list rows, the
 * product panel, avatar stats, coins, PlayerPrefs keys and the server's account data. Rows and
 * Slot read the gear list back as a compact string, Offer names the product button showing, and
 * Arrows, Stats, Boost and Tex condense other state for one-line asserts. Dispose resets two
 * statics the game keeps across scenes, which matters because the assembly runs its tests one
 * after another.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SpaceSports.Data.Entities.Output.Account;
using UnityEngine;
using Xunit;

/// <summary>The locker, the shop and the popups of the menu scene, against the server stand-in's catalog.</summary>
public class LockerTests : SceneTest, System.IDisposable
{
	static GearManager Gear => GearManager._Instance;
	static MenuManager Menu => MenuManager.GetInstace();
	static PlayerMessaging Msg => PlayerMessaging.Instance;
	static AvatarBuilder Builder => Menu.AvatarBuilders[0].Builder;
	static Avatar Ava => ServiceManager.GetCurrentAvatar();
	/// <summary>
	/// The first avatar of the first account in the server's data, whose Locker, Items and stat
	/// fields are read after each purchase.
	/// </summary>
	static JObject Server => (JObject)GameServer.Data["Accounts"][0]["Avatars"][0];
	static int Coins => ServiceManager.GetCoins();

	// Statics the game keeps across scenes, set back for the next test.
	public void Dispose()
	{
		MenuManager.GoBackToLocker = false;
		DeploymentVariationHelper.Instance.deployThisType = DeploymentTypes.TrunkerDunker;
	}

	/// <summary>
	/// Loads a fresh menu scene with IsNewUser set; with tutorialDone false LockerTutorialComplete
	/// stays unset, so the locker tutorial runs. The 200 frames let the locker finish coming in.
	/// </summary>
	void Locker(bool tutorialDone = true)
	{
		Start("0");
		Run("pref IsNewUser 1");
		if (tutorialDone) Run("pref LockerTutorialComplete 1");
		Run("frames 30\nclick MenuManager BringInLocker\nframes 200");
	}

	/// <summary>
	/// Selects an item as its button would, passing whether the catalog gives it a non-empty Suit.
	/// </summary>
	static void Select(string id) => GearManager.OnSelectItem(id, null, ServiceManager.GetItem(id).Suit != "");

	// The list's rows, each filled slot as its item ID and + (select button) or $ (buy button).
	static string Rows()
	{
		// One engine step first lets a list rebuilt by the last call settle, and lets a pending
		// drag be read, before the rows are read.
		Engine.Step(1);
		// Rows are joined by " | ", each a pair of slots: "309+ 310$ | 311$" is a row with 309 to
		// select and 310 to buy, then a row with 311 alone; Trim drops the space an empty slot
		// leaves.
		return string.Join(" | ", Gear.ItemScrollers.transform.Cast<Transform>().Select(r => (Slot(r, "1") + " " + Slot(r, "2")).Trim()));
	}
	/// <summary>
	/// The select button is checked first; a slot showing neither button gives an empty string.
	/// </summary>
	static string Slot(Transform row, string n) =>
		row.Find("Btn Select " + n).gameObject.activeSelf ? row.Find("Btn Select " + n).GetComponent<GearItemBtn>().ItemID + "+"
		: row.Find("Btn Buy " + n).gameObject.activeSelf ? row.Find("Btn Buy " + n).GetComponent<GearItemBtn>().ItemID + "$" : "";

	/// <summary>
	/// Unused product buttons are scaled to 0 in x, so the first with a positive scale names the
	/// offer, checked as Buy, then Select, then Remove.
	/// </summary>
	static string Offer() => Menu.ProductBuy.transform.localScale.x > 0 ? "Buy" : Menu.ProductSelect.transform.localScale.x > 0 ? "Select" : Menu.ProductRemove.transform.localScale.x > 0 ? "Remove" : "none";
	static string Arrows() => string.Join(" ", Gear.ArrowBtns.Select(b => b.collider.enabled ? "on" : "off"));
	/// <summary>
	/// Power, Speed, Endurance and Agility as whole numbers, in that order: "3 1 0 0" is power 3
	/// and speed 1.
	/// </summary>
	static string Stats() => string.Join(" ", new[] { Ava.AttributeMatrix.Power, Ava.AttributeMatrix.Speed, Ava.AttributeMatrix.Endurance, Ava.AttributeMatrix.Agility }.Select(v => (int)v.Value));
	/// <summary>
	/// Active boost level icons over active bar pieces, such as "2/1".
	/// </summary>
	static string Boost() => Gear.BoostLevels.Count(g => g.activeSelf) + "/" + Gear.BoostLevelsBar.Count(g => g.activeSelf);
	static string Tex(GameObject g) => g.renderer.material.mainTexture.name;

	[Fact]
	public void LockerOpensOnShirtsWithTheGendersItemsTwoToARow()
	{
		Locker();
		Assert.Contains("[swrve] Core.OpenLocker", Screen.ToString());
		// The default gender sees shirts 309 to 311 two to a row, with 309 selectable and the
		// others for sale.
		Assert.Equal("Shirts", Gear.ItemMode);
		Assert.Equal("309+ 310$ | 311$", Rows());
		Transform[] rows = Gear.ItemScrollers.transform.Cast<Transform>().ToArray();
		// The first row is scaled to 0.7 in x and the second to 1.
		Assert.Equal(new[] { 0.7f, 1f }, rows.Select(r => r.localScale.x));
		Assert.Equal("shirt_m_jersey", Tex(rows[0].Find("Btn Buy 2").GetComponent<GearItemBtn>().Graphic));
		Gear.ShowBottomsCatalog();
		Assert.Equal("401+ 402$ | 420$", Rows());
		Gear.ShowAccCatalog();
		Assert.Equal("601$ 701$", Rows());
		Gear.ShowActionCatalog();
		Assert.Equal("802$ 805$", Rows()); // the runner deployment has no Iceball
		// Setting GenderID to 2 and reopening the shirts lists a different set of four.
		Ava.GenderID = 2;
		Gear.ShowShirtsCatalog();
		Assert.Equal("278+ 279$ | 280$ 320$", Rows());
	}

	[Fact]
	public void ASnappedLockerButtonOpensItsCategory()
	{
		Locker();
		// Each pair is a scroller index and the category its snap must open; the indexes come out
		// of order, so each snap starts from a different category.
		foreach (var (index, mode) in new[] { (2, "Shoes"), (4, "Hair"), (5, "Skin"), (6, "Action"), (0, "Accessories"), (1, "Bottoms"), (3, "Shirts") })
		{
			Gear.LockerBtnScroller.ScrollToItem(index, 0);
			Engine.Step(1);
			Assert.Equal(mode, Gear.ItemMode);
		}
		Run("click MenuManager BringInLocker\nframes 30\nclick GearManager SelectShoes\nframes 200"); // a click while it opens
		Assert.Equal("Container 3", Gear.LockerBtnScroller.SnappedItem.name);
		Assert.Equal("Shoes", Gear.ItemMode);
		// Bringing the locker in again keeps Shoes, the last category chosen.
		Run("click MenuManager BringInLocker\nframes 200");
		Assert.Equal("Shoes", Gear.ItemMode);
	}

	[Fact]
	public void NextPrevAndArrowsWalkTheFilteredList()
	{
		Locker();
		Gear.ShowBottomsCatalog();
		// The power filter leaves 401 and 420 of the bottoms.
		Run("click GearManager TogglePowerFilter");
		Assert.Equal("401+ 420$", Rows());
		Select("401");
		// Arrows reads previous then next: at the first item only next is on, at the last only
		// previous.
		Assert.Equal("off on", Arrows());
		Run("click GearManager NextGear");
		Assert.Equal("Moon Joggers", Menu.LockerItemName.Text);
		Assert.Equal("on off", Arrows());
		Run("click GearManager NextGear\nclick GearManager PrevGear");
		Assert.Equal("Cargo Shorts", Menu.LockerItemName.Text);

		Ava.GenderID = 2;
		Gear.ShowAccCatalog();
		// With gender 2, next from 611 reaches the wrist band, skill 0 with a select offer, then a
		// suit whose skill 3 shows in green markup.
		Select("611");
		Run("click GearManager NextGear");
		Assert.Equal("Wrist Band 0 Select", Menu.LockerItemName.Text + " " + Menu.ProductTextSkill.Text + " " + Offer());
		Run("click GearManager NextGear");
		Assert.Equal("Nebula Suit [#00FF00]3", Menu.LockerItemName.Text + " " + Menu.ProductTextSkill.Text);
	}

	[Fact]
	public void StatFiltersDropOnlyAPresentZeroAndMyStuffKeepsOwnedOrFree()
	{
		Locker();
		Ava.GenderID = 2;
		Gear.ShowBottomsCatalog();
		// Only 411 passes the speed filter, and FilterHL[3] lights for it.
		Run("click GearManager ToggleSpeedFilter");
		Assert.Equal("411+", Rows());
		Assert.True(Gear.FilterHL[3].renderer.enabled);
		Run("click GearManager ToggleSkillFilter\nclick GearManager ToggleEndFilter\nclick GearManager ToggleSpeedFilter");
		Assert.Equal("411+ 412$", Rows()); // no stat of 412 but Speed is 0; a missing stat passes
		// With skill and endurance on and speed off, FilterHL[5] is lit.
		Assert.True(Gear.FilterHL[5].renderer.enabled);
		Run("click GearManager ToggleSkillFilter\nclick GearManager ToggleEndFilter");

		Ava.GenderID = 1;
		// Owning 310 through its _OWN pref puts it in My Stuff next to the free 309.
		PlayerPrefs.SetInt("310_OWN", 1);
		Gear.ShowShirtsCatalog();
		Gear.ToggleMyStuff();
		Assert.Equal("    My Stuff", Gear.MyStuffText.Text);
		Assert.Equal("309+ 310+", Rows());
		Gear.ShowAccCatalog();
		Assert.Equal("", Rows());
		Run("click MenuManager BringInLocker\nframes 200");
		Assert.Equal("All Gear    ", Gear.MyStuffText.Text); // nothing owned on first open: turned off
		Assert.Equal("601$ 701$", Rows());

		Gear.ShowShirtsCatalog();
		Input.mousePosition = new Vector3(100, 0, 0);
		// The drag starts from mouse x 100 and is judged on a later step: 5 to the left changes
		// nothing, 20 to the left turns My Stuff on, and 20 to the right from a new start turns it
		// off.
		Gear.ToggleMyStuffDrag();
		Input.mousePosition = new Vector3(95, 0, 0);
		Engine.Step(1);
		Assert.Equal("All Gear    ", Gear.MyStuffText.Text);
		Input.mousePosition = new Vector3(80, 0, 0);
		Assert.Equal("309+ 310+", Rows());
		Gear.ToggleMyStuffDrag();
		Input.mousePosition = new Vector3(120, 0, 0);
		Assert.Equal("309+ 310+ | 311$", Rows());
	}

	[Fact]
	public void ProductPanelShowsNameIconPriceAndStatsAgainstTheEquippedItem()
	{
		Locker();
		// Taps the buy button of row 0, slot 2, which holds 310.
		Gear.ItemScrollers.transform.GetChild(0).Find("Btn Buy 2").GetComponent<GearItemBtn>().OnSelect();
		Assert.True(Menu.ProductPanel.activeSelf);
		// With nothing equipped, 310's power 3 and speed 1 show in green as gains; skill 0 shows
		// plain.
		Assert.Equal(new[] { "Rocket Jersey", "200", "[#00FF00]3", "[#00FF00]1", "0" },
			new[] { Menu.LockerItemName, Menu.ProductTextPrice, Menu.ProductTextPower, Menu.ProductTextSpeed, Menu.ProductTextSkill }.Select(t => t.Text));
		Assert.Equal("shirt_m_jersey", Tex(Menu.ProductIcon));
		Assert.Equal("Buy", Offer());

		Select("309");
		Assert.Equal("Select", Offer());
		// Pressing select equips 309, so selecting it again offers Remove and shows its power 1
		// without markup.
		Run("click GearManager BuyProduct_Select");
		Select("309");
		Assert.Equal("Remove", Offer());
		Assert.Equal("1", Menu.ProductTextPower.Text);
		Select("310");
		Assert.Equal("[#00FF00]3", Menu.ProductTextPower.Text); // 1 - 1 + 3
		Assert.Equal("1", Menu.ProductBarPower.Text);
		// Once 310 is owned it offers Select instead of Buy.
		PlayerPrefs.SetInt("310_OWN", 1);
		Select("310");
		Assert.Equal("Select", Offer());
		// Selecting suit 701 puts the suit texture on the product icon.
		Select("701");
		Assert.Equal("suit_m_astro", Tex(Menu.ProductIcon));
	}

	[Fact]
	public void BuyingWithCoinsChargesOwnsRecordsAndEquips()
	{
		Locker();
		Select("310");
		// 310 costs 200 of the starting 500; the purchase also updates the server's coins, the
		// _OWN pref, the server Locker, Items slot 1 for shirts and the _Shirts pref, and closes
		// the panel.
		Run("click GearManager BuyProduct_Coins\nframes 1");
		Assert.Equal(300, Coins);
		Assert.Equal(300, (int)GameServer.Data["Accounts"][0]["Coins"]);
		Assert.Equal("300", Menu.TxtCoins2.Text);
		Assert.Equal(1, PlayerPrefs.GetInt("310_OWN"));
		Assert.Equal(new[] { 310L }, Server["Locker"].Values<long>());
		Assert.Equal(310, (int)Server["Items"]["1"]);
		Assert.Equal(310, PlayerPrefs.GetInt("_Shirts"));
		Assert.Equal("3 1 0 0", Stats());
		Assert.Equal("309+ 310+ | 311$", Rows());
		Assert.False(Menu.ProductPanel.activeSelf);
	}

	[Fact]
	public void WithoutEnoughCoinsTheCoinScreenOpensAndATopUpReturnsToTheLocker()
	{
		Locker();
		// 701 costs more than 500: nothing is charged or owned, the coin screen opens and
		// GoBackToLocker is set.
		Select("701");
		Run("click GearManager BuyProduct_Coins");
		Assert.True(MenuManager.GoBackToLocker);
		Assert.True(Msg.CoinScreen.activeSelf);
		Assert.Equal("500", Msg.CoinTxt.Text);
		Assert.Equal(500, Coins);
		Assert.False(PlayerPrefs.HasKey("701_OWN"));
		// The cheat adds 5000, and with GoBackToLocker set the menu returns to the gear panel and
		// clears the flag.
		Run("click MenuManager Cheat_GiveCoins\nframes 1");
		Assert.False(MenuManager.GoBackToLocker);
		Assert.Contains("[panel] PanelMgr: Panel Gear", Screen.ToString());
		Assert.Equal(5500, Coins);
	}

	[Fact]
	public void EquippingReplacesTheStatsOfItsTypeAndRemoveUnequips()
	{
		Locker();
		// Coins reach 1500; 310 takes 200 and 311 takes 350, leaving 950.
		ServiceManager.UpdateCoins(1000);
		Select("310");
		Run("click GearManager BuyProduct_Coins");
		Select("311");
		Run("click GearManager BuyProduct_Coins");
		Assert.Equal("0 0 4 2", Stats()); // Skill goes to Agility
		Assert.Equal(950, Coins);
		Select("310");
		Run("click GearManager BuyProduct_Coins"); // owned: equipped, not charged
		Assert.Equal("3 1 0 0", Stats());
		Assert.Equal(950, Coins);
		Select("309");
		Run("click GearManager BuyProduct_Select");
		Assert.Equal("1 0 0 0", Stats());
		Assert.Equal(309, (int)Server["Items"]["1"]);
		// RemoveItem clears the stats, the _Shirts pref and Items slot 1, and hides the avatar's
		// shirt.
		Run("click GearManager RemoveItem");
		Assert.Equal("0 0 0 0", Stats());
		Assert.Equal(0, PlayerPrefs.GetInt("_Shirts"));
		Assert.Null(Server["Items"]["1"]);
		Assert.False(Builder.Shirts.activeSelf);
	}

	[Fact]
	public void ZazaPathChargesCoinCostFromTheAvatarsZazaOrCannotPurchase()
	{
		Locker();
		Gear.ShowBottomsCatalog();
		Select("402");
		// Without enough Zaza the buy opens the UnableToPurchase popup and records nothing.
		Run("click GearManager BuyProduct_Zaza");
		Assert.Contains("[panel] PopMgr: UnableToPurchase Panel", Screen.ToString());
		Assert.False(PlayerPrefs.HasKey("402_OWN"));
		// 402's coin cost of 120 comes out of the avatar's 130 Zaza, leaving 10; coins stay at
		// 500.
		Ava.ZazaDollars = 130;
		Run("click GearManager BuyProduct_Zaza");
		Assert.Equal(10, Ava.ZazaDollars);
		Assert.Equal("10", Gear.ZazaText.Text);
		Assert.Equal(10, (int)Server["ZazaDollars"]);
		Assert.Equal(new[] { 402L }, Server["Locker"].Values<long>());
		Assert.Equal(402, PlayerPrefs.GetInt("_Bottoms"));
		Assert.Equal(500, Coins);
	}

	[Fact]
	public void ASuitRecordsOnlySuitAndItsRemovalRestoresThePerTypeItems()
	{
		Locker();
		ServiceManager.UpdateCoins(1000);
		Select("310");
		Run("click GearManager BuyProduct_Coins");
		Gear.ShowAccCatalog();
		Select("601");
		Run("click GearManager BuyProduct_Coins");
		Select("701");
		Run("click GearManager BuyProduct_Coins");
		// The suit is stored in _Suit and Items slot 4; _Accessories keeps 601 though the
		// accessory is hidden and the shirt wears the suit texture.
		Assert.Equal(701, PlayerPrefs.GetInt("_Suit"));
		Assert.Equal(601, PlayerPrefs.GetInt("_Accessories"));
		Assert.Equal(701, (int)Server["Items"]["4"]);
		Assert.Equal("6 4 3 3", Stats()); // the suit in place of the visor, over the shirt
		Assert.False(Builder.Accessories.activeSelf);
		Assert.Equal("acc_m_astro", Tex(Builder.Shirts));
		Select("701");
		Assert.Equal("Remove", Offer());
		// Removing the suit clears _Suit and brings back the visor.
		Run("click GearManager RemoveItem");
		Assert.Equal(0, PlayerPrefs.GetInt("_Suit"));
		Assert.True(Builder.Accessories.activeSelf);
		Assert.Equal("acc_m_visor", Tex(Builder.Accessories));

		Select("701");
		Run("click GearManager BuyProduct_Select");
		Select("309");
		Run("click GearManager BuyProduct_Select"); // a piece over a suit: stats rebuilt from the kept items
		Assert.Equal(0, PlayerPrefs.GetInt("_Suit"));
		Assert.Equal("1 0 0 1", Stats());
	}

	[Fact]
	public void TryOnShowsTheItemOnlyThroughTryKeysAndBlocksTheLockerUntilEnded()
	{
		Locker();
		Select("311");
		// TryMe writes only Try_ prefs: the shirt shows 311's texture while stats stay at 0 and
		// nothing is charged.
		Gear.TryMe();
		Assert.Equal(311, PlayerPrefs.GetInt("Try_Shirts"));
		Assert.Equal(0, PlayerPrefs.GetInt("Try_Suit"));
		Assert.Equal("shirt_m_tank", Tex(Builder.Shirts));
		Assert.Equal("0 0 0 0", Stats());
		Assert.True(Gear.TryMeDialogConfirm.activeSelf);
		// While the try-on dialog is up, choosing shoes and opening the coin screen have no
		// effect.
		Gear.SelectShoes();
		Menu.BringInCoins();
		Assert.Equal("Shirts", Gear.ItemMode);
		Assert.False(Msg.CoinScreen.activeSelf);
		Assert.True(Gear.TryMeDialog.activeSelf);
		// CancelTryMe deletes the Try_ key, hides the shirt, closes the dialog and leaves coins
		// and the server Locker untouched.
		Gear.CancelTryMe();
		Assert.False(PlayerPrefs.HasKey("Try_Shirts"));
		Assert.False(Builder.Shirts.activeSelf);
		Assert.False(Gear.TryMeDialog.activeSelf);
		Assert.Equal(500, Coins);
		Assert.Empty(Server["Locker"]);

		Select("310");
		Gear.TryMe();
		// ContinueTryMe buys the tried item: 310's 200 is charged, it becomes _Shirts and the
		// locker answers clicks again.
		Gear.ContinueTryMe();
		Assert.Equal(300, Coins);
		Assert.Equal(310, PlayerPrefs.GetInt("_Shirts"));
		Assert.False(PlayerPrefs.HasKey("Try_Shirts"));
		Gear.SelectShoes();
		Assert.Equal("Shoes", Gear.ItemMode);
	}

	[Fact]
	public void HairStylesStepByArrowsAndSwatchesSetColoursAtOnce()
	{
		Locker();
		Gear.SelectHair();
		Assert.Same(Gear.MaleHairStyles[0], Gear.LockerItemIcon.renderer.material.mainTexture);
		Assert.Equal("off on", Arrows());
		// Styles count from 1 on the avatar and from 0 in the arrays: five nexts reach style 6,
		// shown by HairStyles[5], and after one back the female icon is FemaleHairStyles[4].
		for (int i = 0; i < 5; i++) Run("click GearManager NextGear");
		Assert.Equal(6, Ava.HairStyleID);
		Assert.Equal(6, (int)Server["HairStyleID"]);
		Assert.Equal("on off", Arrows());
		Assert.True(Builder.HairStyles[5].activeSelf);
		Run("click GearManager PrevGear");
		Ava.GenderID = 2;
		Gear.ShowHairCatalog();
		Assert.Same(Gear.FemaleHairStyles[4], Gear.LockerItemIcon.renderer.material.mainTexture);

		Color[] hair = AvatarColorList.GetHairColorList(), skin = AvatarColorList.GetSkinColorList();
		Assert.Equal(skin[3], Gear.SkinSwatches[3].color);
		Assert.Equal(hair[3], Gear.HairSwatches[3].renderer.material.color);
		// SelectColor4 stores 4 but uses hair[3]: colour IDs are one more than the list index, as
		// skin 10 uses skin[9].
		Run("click GearManager SelectColor4");
		Assert.Equal(4, (int)Server["HairStyleColorID"]);
		Assert.Equal(hair[3], Menu.HairColorObj.renderer.sharedMaterial.color);
		Assert.Equal(hair[3], Builder.HairStyles[0].renderer.material.color);
		Gear.SelectSkin();
		Run("click GearManager SelectColor10");
		Assert.Equal(10, (int)Server["FacialStructureColorID"]);
		// Choosing a skin colour leaves the hair colour ID at 4.
		Assert.Equal(4, Ava.HairStyleColorID);
		Assert.Equal(skin[9], Builder.Skin.renderer.material.color);
	}

	[Fact]
	public void BoostsShowLevelAndNextPriceAndStopAtFour()
	{
		Locker();
		Gear.ShowActionCatalog();
		GearManager.OnSelectSpecial("Speed Boost");
		Assert.Equal("Instant Speed + Defense Boost", Gear.BoostText.Text);
		Assert.Equal("100 1/0", Gear.SpecialItemCost.Text + " " + Boost());
		Assert.Equal("off on", Arrows());
		// The first two levels cost 100 and 250, taking 500 to 400 then 150; the third at 500 is
		// more than 150, so the coin path opens instead.
		Run("click GearManager BuyBoost_Coins");
		Assert.Equal("250 2/1 400", Gear.SpecialItemCost.Text + " " + Boost() + " " + Coins);
		Run("click GearManager BuyBoost_Coins");
		Assert.Equal("500 3/2 150", Gear.SpecialItemCost.Text + " " + Boost() + " " + Coins);
		Run("click GearManager BuyBoost_Coins");
		Assert.True(MenuManager.GoBackToLocker);
		Assert.Equal(3, PlayerPrefs.GetInt("Speed Boost"));
		ServiceManager.UpdateCoins(1000);
		// With 1150 coins level 4 costs 500, leaving 650; the second click at level 4 charges
		// nothing and the cost text goes empty.
		Run("click GearManager BuyBoost_Coins\nclick GearManager BuyBoost_Coins");
		Assert.Equal(" 3/3 650", Gear.SpecialItemCost.Text + " " + Boost() + " " + Coins);
		Assert.Equal(4, PlayerPrefs.GetInt("Speed Boost"));
		// Next moves to Bonus Points at its own level 0 and price 100.
		Run("click GearManager NextGear");
		Assert.Equal("Bonus Points 100 1/0 on off", Gear.SpecialItemText.Text + " " + Gear.SpecialItemCost.Text + " " + Boost() + " " + Arrows());
		GearManager.OnSelectSpecial("Speed Boost");
		Assert.Equal("", Gear.SpecialItemCost.Text);
	}

	[Fact]
	public void IceballPacksChargeTheirCostsOutsideTheRunnerDeployment()
	{
		// The deployment is set before the scene loads, so the Action list includes 801; Dispose
		// sets it back.
		DeploymentVariationHelper.Instance.deployThisType = DeploymentTypes.Core;
		Locker();
		Gear.ShowActionCatalog();
		Assert.Equal("801$ 802$ | 805$", Rows());
		GearManager.OnSelectSpecial("Iceball");
		Assert.Equal("10 80", Gear.SpecialItemSingleText.Text + " " + Gear.SpecialItemGroupCostText.Text);
		// One iceball costs 10 and ten cost 80: 500, then 490, then 410, with 11 stored.
		Run("click GearManager BuySpecial_1");
		Assert.Equal("1 490", PlayerPrefs.GetInt("Item_Iceball") + " " + Coins);
		Run("click GearManager BuySpecial_10");
		Assert.Equal("11 410 11", PlayerPrefs.GetInt("Item_Iceball") + " " + Coins + " " + Menu.SpecialBallCount.Text);
		ServiceManager.UpdateCoins(-400);
		// With 10 coins the pack of ten is refused, the count stays 11 and GoBackToLocker is set.
		Run("click GearManager BuySpecial_10");
		Assert.Equal("11 10", PlayerPrefs.GetInt("Item_Iceball") + " " + Coins);
		Assert.True(MenuManager.GoBackToLocker);
	}

	[Fact]
	public void LockerTutorialStepsThroughItsCallbacksOnceAndIsStored()
	{
		Locker(tutorialDone: false);
		PlayerTutorial t = Get<PlayerTutorial>("PlayerTutorial");
		// Step 0 shows with its trigger object on, GearListPanel pushed to z -27 and the arrow
		// turned.
		Assert.True(t.TutorialParent.activeSelf);
		Assert.Equal(t.Steps[0].Message, t.TxtMessage.Text);
		Assert.True(t.Steps[0].TriggerOn[0].activeSelf);
		Assert.Equal(-27f, Gear.GearListPanel.transform.position.z, 3);
		Assert.Equal(new Vector3(45, 270, 270), t.Arrow.transform.localEulerAngles);

		// Each NextTutorial advances a step; the second equips 309, but completion is stored only
		// by the third.
		Run("click PlayerTutorial NextTutorial");
		Assert.Equal("Space Tee", Menu.LockerItemName.Text);
		Assert.Contains("[sound] tutorialContinue", Screen.ToString());
		Assert.Equal(0f, Gear.GearListPanel.transform.position.z, 3);
		Assert.False(t.Steps[0].TriggerOn[0].activeSelf);
		Assert.Equal(t.Steps[1].Message, t.TxtMessage.Text);
		Run("click PlayerTutorial NextTutorial");
		Assert.Equal(309, PlayerPrefs.GetInt("_Shirts"));
		Assert.False(PlayerPrefs.HasKey("LockerTutorialComplete"));
		Run("click PlayerTutorial NextTutorial");
		Assert.Equal(1, PlayerPrefs.GetInt("LockerTutorialComplete"));
		Assert.False(t.TutorialParent.activeSelf);

		Run("click MenuManager BringInLocker\nframes 10");
		// The first step's message appears once in all the output, so opening the locker again
		// does not restart the tutorial.
		Assert.Single(Screen.ToString().Split('\n'), l => l.Contains(t.Steps[0].Message));
	}

	[Fact]
	public void CoinPacksGoToBillingWhichAnswersUnpaidUnlessATestPays()
	{
		Start("0");
		Run("pref IsNewUser 1\nframes 30");
		Menu.BringInCoins();
		Assert.True(Msg.CoinScreen.activeSelf);
		Assert.Equal("500", Msg.CoinTxt.Text);
		// Billing answers unpaid until told otherwise: both packs print a failure, the failure
		// text shows and coins stay 500 locally and on the server.
		Run("click PlayerMessaging BuyCoins_3\nclick MenuManager BuyCoins_2\nframes 2");
		Assert.Contains("[billing] purchase failed: com.spacesports.core.zoins_1", Screen.ToString());
		Assert.Contains("[billing] purchase failed: com.spacesports.core.coins_2", Screen.ToString());
		Assert.Equal("Unable to purchase zoins. Please check your account or connection.", Msg.CoinPurchaseTxt.Text);
		Assert.Equal(500, Coins);
		Assert.Equal(500, (int)GameServer.Data["Accounts"][0]["Coins"]);

		// After AnswerPaid, pack 4 succeeds and adds 1000, taking 500 to 1500 on both sides.
		GoogleIAB.AnswerPaid();
		Run("click PlayerMessaging BuyCoins_4\nframes 2");
		Assert.Equal(1500, Coins);
		Assert.Equal(1500, (int)GameServer.Data["Accounts"][0]["Coins"]);
		Assert.Equal("1500", Msg.TxtCoins[0].Text);
		Assert.StartsWith("Your purchase is complete.", Msg.CoinPurchaseTxt.Text);
		Run("click PlayerMessaging OnCoinCloseCallback\nframes 60");
		Assert.False(Msg.CoinScreen.activeSelf);
	}

	/// <summary>
	/// Its private methods are named only as strings to BringMessage, so the popup must reach them
	/// by name.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public List<string> Got = new List<string>();
		void Go() => Got.Add("Go");
		void Closed() => Got.Add("Closed");
	}

	[Fact]
	public void PopupsShowOncePerTagAndCallBackOnGoOrClose()
	{
		Start("0");
		// PM_CONSNO3STAR at 3 and two BringInPlay clicks print the Try Again! text once.
		Run("pref IsNewUser 1\npref PM_CONSNO3STAR 3\nframes 30\nclick MenuManager BringInPlay\nclick MenuManager BringInPlay");
		Assert.Single(Screen.ToString().Split('\n'), l => l == "[text] Try Again!");
		Receiver r = new GameObject("Receiver").AddComponent<Receiver>();
		PlayerMessaging.BringMessage("Hi", "Body", "TIP_X", r.gameObject, "Go");
		Assert.True(Msg.PopUp.activeSelf);
		Assert.Equal("Hi Body", Msg.HeaderTxt.Text + " " + Msg.BodyTxt.Text);
		Run("click PlayerMessaging Callback\nframes 60");
		Assert.False(Msg.PopUp.activeSelf);
		// A second message with tag TIP_X does not open: each tag shows once.
		PlayerMessaging.BringMessage("Again", "Body", "TIP_X", r.gameObject, "Go");
		Assert.False(Msg.PopUp.activeSelf);
		PlayerMessaging.BringMessageWithClose("Bye", "Body", "TIP_Y", r.gameObject, "Go", "Closed");
		Run("click PlayerMessaging CloseCallback\nframes 60");
		PlayerMessaging.BringMessage("Tip", "Body", "", r.gameObject, "Go", true);
		Run("click PlayerMessaging CloseCallback\nframes 60");
		// Closed without its callback; the next message without one calls nothing on Go.
		PlayerMessaging.BringMessage("Later", "Body", "", r.gameObject, "Go");
		Run("click PlayerMessaging CloseCallback\nframes 60");
		PlayerMessaging.BringMessage("Plain", "Body");
		Run("click PlayerMessaging Callback\nframes 60");
		Assert.Equal(new[] { "Go", "Closed", "Go" }, r.Got);
		Assert.False(Msg.PopUp.activeSelf);
	}
}
