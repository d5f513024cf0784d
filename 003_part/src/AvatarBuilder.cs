using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dresses an avatar model as the current avatar: its gender's body, hair style and colour, skin colour,
/// and the equipped items of PlayerPrefs "_Shirts", "_Bottoms", "_Shoes", "_Accessories" and "_Suit".
/// A "Try_" key, while set, shows the tried-on item instead. A suit covers shirt and bottoms.
/// </summary>
public class AvatarBuilder : MonoBehaviour
{
	public GameObject Male;
	public GameObject Female;
	public GameObject[] HairStyles;
	public GameObject Skin;
	public GameObject Shirts;
	public GameObject Bottoms;
	public GameObject Shoes;
	public GameObject Accessories;

	static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	/// <summary>The texture of that name (icons and item textures are blank placeholders here).</summary>
	public static Texture GetIcon(string iconName)
	{
		Texture t;
		if (!textures.TryGetValue(iconName ?? "", out t))
			textures[iconName ?? ""] = t = new Texture2D { name = iconName };
		return t;
	}

	public void Build(bool rebuild)
	{
		SpaceSports.Data.Entities.Output.Account.Avatar a = ServiceManager.GetCurrentAvatar();
		if (a == null)
			return;
		Male.SetActive(a.GenderID != 2);
		Female.SetActive(a.GenderID == 2);
		for (int i = 0; i < HairStyles.Length; ++i)
		{
			HairStyles[i].SetActive(i == a.HairStyleID - 1);
			HairStyles[i].renderer.material.color = AvatarColorList.GetHairColor(a.HairStyleColorID);
		}
		Skin.renderer.material.color = AvatarColorList.GetSkinColorList()[Mathf.Clamp(a.FacialStructureColorID, 1, 10) - 1];
		int suit = Worn("Suit");
		Dress(Shirts, suit > 0 ? suit : Worn("Shirts"));
		Dress(Bottoms, suit > 0 ? suit : Worn("Bottoms"));
		Dress(Shoes, Worn("Shoes"));
		Dress(Accessories, suit > 0 ? 0 : Worn("Accessories"));
	}

	static int Worn(string type)
	{
		return PlayerPrefs.HasKey("Try_" + type) ? PlayerPrefs.GetInt("Try_" + type) : PlayerPrefs.GetInt("_" + type, 0);
	}

	static void Dress(GameObject part, int itemID)
	{
		SSItem item = itemID > 0 ? ServiceManager.GetItem(itemID.ToString()) : null;
		part.SetActive(item != null);
		if (item != null)
			part.renderer.material.mainTexture = GetIcon(item.AssetTextureIdentifier ?? item.ItemIcon);
	}
}
