using UnityEngine;

/// <summary>
/// One leaderboard row: its texts, and HL, the highlight scaled up on the player's own rows.
/// Baskets is only set on the runner game's row.
/// </summary>
public class HighScoreEntry : MonoBehaviour
{
	public SpriteText Score;
	public SpriteText Name;
	public SpriteText Level;
	public SpriteText Rank;
	public SpriteText Baskets;
	public GameObject HL;
}
