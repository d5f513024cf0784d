using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MenuBonusCompetitionTests : SceneTest
{
	readonly ITestOutputHelper o;
	public MenuBonusCompetitionTests(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Probe()
	{
		Start("0");
		var cm = Get<CompetitionManager>("CompetitionManager");
		o.WriteLine("before " + cm.enabled + " " + cm.gameObject.activeInHierarchy + " " + typeof(Component).GetField("started", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(cm)+ " " + typeof(Component).GetField("awoken", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(cm));
		Run("pref IsNewUser 1\nframes 1");
		o.WriteLine("after " + cm.enabled + " " + cm.gameObject.activeInHierarchy + " " + typeof(Component).GetField("started", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(cm)+ " " + typeof(Component).GetField("awoken", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(cm));
		var f = typeof(CompetitionManager).GetField("_Instance");
		o.WriteLine("inst " + (f.GetValue(null) == null) + " " + (f.GetValue(null) as CompetitionManager == Get<CompetitionManager>("CompetitionManager")));
		Run("frames 5");
		var d = typeof(CompetitionManager).GetField("Data", BindingFlags.NonPublic|BindingFlags.Instance);
		o.WriteLine("data " + d.GetValue(Get<CompetitionManager>("CompetitionManager")));
		o.WriteLine(Screen.ToString());
	}
}
