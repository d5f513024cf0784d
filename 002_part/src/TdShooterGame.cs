/// <summary>
/// The shooting phase's side of the throw: true for a catch on the right. Nothing in this build sets it.
/// </summary>
public static class TdShooterGame
{
	public static bool shot_side;
}
