using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class StoryWorldTests
{
	readonly ITestOutputHelper o;
	public StoryWorldTests(ITestOutputHelper o) { this.o = o; }

	static GameActorPlayer play()
	{
		Game.boot();
		Game.tap(Game.find<SimplePushButton>("BtnSimpleNew"));
		Game.tap(Game.find<SimplePushButton>("BtnSlot0"));
		Assert.True(Game.runUntil(() => Application.loadedLevelName == GameConfig.INTRO_SCENE && !CutScene.cutSceneIsRunning));
		EngineRunner.step(10);
		return GameActorPlayer.instance;
	}

	static GameActorNpc npc(string id)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + id));
		go.name = id;
		Transform p = GameActorPlayer.instance.transform;
		go.transform.position = p.position + p.forward * 2f;
		EngineRunner.step(5);
		return go.GetComponent<GameActorNpc>();
	}

	[Fact]
	public void Scratch()
	{
		play();
		GameActorNpc a = npc("GoblinGrunt");
		o.WriteLine("a level=" + a.level + " hp=" + a.currentHealth + " dead=" + a.isDead());
		a.onHitAbility(GameActorPlayer.instance, -10000, 0f);
		EngineRunner.step(2);
		o.WriteLine("a level=" + a.level + " hp=" + a.currentHealth + " dead=" + a.isDead());
		GameActorNpc b = npc("GoblinGrunt");
		o.WriteLine("b level=" + b.level + " hp=" + b.currentHealth + " dead=" + b.isDead());
		o.WriteLine(string.Join("\n", EngineRunner.exceptions));
	}
}
