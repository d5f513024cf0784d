using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ZzScratch2 : SceneTest
{
	[Fact]
	public void Trace()
	{
		Start("MoleStage");
		var log = new StringWriter();
		Run(System.Environment.GetEnvironmentVariable("PRE") ?? "frames 1\nset Monster Monster_AI.throwing 1");
		var m = Get<Monster_AI>("Monster");
		int n = int.Parse(System.Environment.GetEnvironmentVariable("N") ?? "400");
		for (int i = 0; i < n; i++)
		{
			Run("frames 1");
			var b = Engine.Find("SoccerBall(Clone)");
			log.WriteLine(i + " x=" + m.transform.position + $" tt={m.throwTimer} rm={m.randomMoleTimer} mode={m.throwingMode} cnt={m.throwCount} pat={m.pattern} moley={(m.moley? m.moley.transform.position.ToString():"-")} ball={(b? b.transform.position + " v" + b.rigidbody.velocity :"-")} anim={string.Join(",", new[]{"ThrowRight","JumpLeft","JumpRight","ShuffleLeft","ShuffleRight","Idle"}.Where(c => m.animation.IsPlaying(c)))}");
		}
		File.WriteAllText("/tmp/trace2.txt", log.ToString() + "\n----\n" + Screen.ToString());
	}
}
