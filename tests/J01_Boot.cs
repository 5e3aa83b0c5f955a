using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void J1_Boot()
	{
		Game.boot();
		Assert.NotNull(ItemDefMgr.getItemDef("Lockpick"));
		Assert.NotNull(GameActorPlayer.instance);
		Assert.NotNull(MainMenuInit.instance);
	}
}
