/// <summary>
/// The shooting phase's input. The avatar's animator gives shoot input back after a catch-for-throw; this
/// build has no shooting phase, so there is no input to turn on.
/// </summary>
public static class TdShooterInput
{
	public static void Enable()
	{
	}
}
