using System;
using System.Linq;

/// <summary>
/// The avatar-name filter: a name is bad when one of its words is on the list, whatever its case.
/// </summary>
public static class BadWordCheck
{
	static readonly string[] Words = { "damn", "crap", "idiot", "stupid", "jerk", "loser", "dumb", "sucks", "poop", "butt" };

	public static bool IsBadWord(string name)
	{
		if (name == null) return false;
		return name.Split(new[] { ' ', '_', '-', '.', '!', '?', ',' }, StringSplitOptions.RemoveEmptyEntries)
			.Any(w => Words.Contains(w.ToLowerInvariant()));
	}
}
