using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ZzScratch : SceneTest
{
	static string St(GameObject g)
	{
		var st = (System.Collections.Generic.List<AnimationState>)typeof(Animation).GetField("states", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(g.animation);
		return string.Join(",", st.Skip(11).Select(s => (s.enabled?"*":"") + s.name + ":" + s.time.ToString("0.00")));
	}
	[Fact]
	public void Trace()
	{
		Start("game_GoalyMoley");
		var log = new StringWriter();
		Run(System.Environment.GetEnvironmentVariable("PRE") ?? "pref PHASE_1 10\nframes 60\nkey up\nframes 1\nrelease up");
		var av = Engine.Find("AvatarGoal");
		var mon = Engine.Find("Monster");
		var k = Get<MonsterGoalAI>("Monster");
		var p = Get<GoalPlayerMovement>("AvatarGoal");
		int n = int.Parse(System.Environment.GetEnvironmentVariable("N") ?? "200");
		for (int i = 0; i < n; i++)
		{
			Run("frames 1");
			log.WriteLine(i + " px=" + av.transform.position.x.ToString("0.00") + " kx=" + mon.transform.position.x.ToString("0.00") + " bl=" + k.blocker.transform.position + " ball=" + Engine.Find("Ball").transform.position + $" ck={p.canKick} sc={p.scored} L={k.blockLeft} R={k.blockRight} idle={k.idle} won={k.won} lost={k.lost} mm={k.monsterMoving} cur={k.animController.currentState} " + St(mon));
		}
		File.WriteAllText("/tmp/trace.txt", log.ToString() + "\n----\n" + Screen.ToString());
	}
}
