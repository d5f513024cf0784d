/*
 * Holds two fixed ten-colour palettes, one for skin and one for hair, looked up by 1-based colour
 * IDs. The list getters return copies, so a caller that changes one cannot alter the shared
 * arrays. GetHairColor turns an ID straight into one colour.
 */
using UnityEngine;

/// <summary>
/// The ten skin and ten hair colours of the SelectColor1-10 swatches. Avatar colour IDs are 1-based.
/// </summary>
public static class AvatarColorList
{
	static readonly Color[] Skin =
	{
		new Color(1f, 0.87f, 0.77f), new Color(0.98f, 0.8f, 0.66f), new Color(0.93f, 0.74f, 0.6f), new Color(0.87f, 0.67f, 0.5f), new Color(0.8f, 0.6f, 0.43f),
		new Color(0.7f, 0.5f, 0.35f), new Color(0.6f, 0.42f, 0.28f), new Color(0.5f, 0.34f, 0.22f), new Color(0.4f, 0.27f, 0.18f), new Color(0.3f, 0.2f, 0.13f)
	};

	static readonly Color[] Hair =
	{
		new Color(0.1f, 0.08f, 0.06f), new Color(0.3f, 0.2f, 0.1f), new Color(0.5f, 0.33f, 0.18f), new Color(0.75f, 0.55f, 0.3f), new Color(0.95f, 0.85f, 0.55f),
		new Color(0.7f, 0.25f, 0.1f), new Color(0.6f, 0.6f, 0.6f), new Color(0.9f, 0.2f, 0.5f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.7f, 0.3f)
	};

	/// <summary>
	/// Callers index this with the ID minus 1 and must clamp the ID themselves, as AvatarBuilder
	/// does.
	/// </summary>
	public static Color[] GetSkinColorList() { return (Color[])Skin.Clone(); }

	public static Color[] GetHairColorList() { return (Color[])Hair.Clone(); }

	/// <summary>
	/// IDs outside 1-10 are clamped, so 0 gives the first colour and 12 the last, rather than
	/// throwing.
	/// </summary>
	public static Color GetHairColor(int id) { return Hair[Mathf.Clamp(id, 1, Hair.Length) - 1]; }
}
