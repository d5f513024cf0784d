using UnityEngine;

/// <summary>
/// An avatar model shown in the menu: its builder, and the ball prop it holds in the games.
/// </summary>
public class AvatarContainer : MonoBehaviour
{
	public AvatarBuilder Builder;
	public GameObject Ball;

	public void Build(bool rebuild)
	{
		if (Builder != null)
			Builder.Build(rebuild);
	}

	public void HideBall()
	{
		if (Ball != null)
			Ball.SetActive(false);
	}
}
