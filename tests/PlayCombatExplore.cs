using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayCombatExplore
{
	readonly ITestOutputHelper output;
	public PlayCombatExplore(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Explore()
	{
		Game.boot();
		Game.tap(Game.find<SimplePushButton>("BtnSimpleNew"));
		Game.tap(Game.find<SimplePushButton>("BtnSlot0"));
		bool ok = Game.runUntil(() => Application.loadedLevelName == "wasteland_intro2" && !CutScene.cutSceneIsRunning, 600);
		EngineRunner.step(10);
		GameActorPlayer p = GameActorPlayer.instance;
		GameObject g = (GameObject)Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + "GoblinGrunt"), p.transform.position + p.transform.forward * 1.2f, Quaternion.identity);
		EngineRunner.step(1);
		GameActorNpc n = g.GetComponent<GameActorNpc>();
		n.inventory.addItemInstance(ItemDefMgr.getItemDef("RustyAxe"));
		var w = new System.IO.StringWriter(); var old = System.Console.Out; System.Console.SetOut(w);
		SimplePushButton attack = Game.find<SimplePushButton>("BtnAttack");
		Game.tap(attack); Game.runUntil(() => p.timerAttack.isReady(), 60); output.WriteLine("ready t=" + Time.time); Game.tap(attack);
		for (int i = 0; i < 30; i++) { EngineRunner.step(2); output.WriteLine("f" + i*2 + " state=" + p.combatState + " nhp=" + n.currentHealth + " php=" + p.currentHealth + " nstate=" + n.getStateMgr().getCurrentStateId() + " range=" + p.maxAttackRange + " dist=" + Vector3.Distance(g.transform.position, p.transform.position)); }
		System.Console.SetOut(old);
		output.WriteLine(w.ToString());
		output.WriteLine(string.Join("\n", EngineRunner.exceptions));
	}
}
