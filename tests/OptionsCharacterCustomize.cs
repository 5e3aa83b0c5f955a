using UnityEngine;
using Xunit;

/// <summary>
/// J32-J36: the character customisation cut scene of the intro level, and the rule of the saved appearance.
/// </summary>
public class OptionsCharacterCustomize
{
	/// A new game in the intro; the player walks into the customisation cut scene's trigger and its GUI shows.
	static GameActorPlayer customize()
	{
		GameActorPlayer p = newGame();
		Transform cut = GameObject.Find("CutSceneCustomizeCharacter").transform;
		p.transform.position = cut.position;
		Assert.True(Game.runUntil(() => Game.find<SimplePushButton>("BtnApplyCustomize").isEnabled, 200), "customize GUI not shown");
		Game.noExceptions();
		return p;
	}

	static GameActorPlayer newGame()
	{
		CycleProfession.currentProfession = 0;
		return Game.newGame();
	}

	static void slide(string name, float v)
	{
		SimpleSlider s = Game.find<SimpleSlider>(name);
		Game.slide(s, v);
		Assert.Equal(v, s.elemFloat, 2);
	}

	/// The customisable part of a model whose name starts with the given prefix.
	static Renderer part(GameModel gm, string prefix)
	{
		foreach (MeshRenderer r in gm.GetComponentsInChildren<MeshRenderer>())
			if (r.gameObject.name.StartsWith(prefix)) return r;
		return null;
	}

	[Fact]
	public void J32_CustomizeCutScene()
	{
		GameActorPlayer p = customize();
		Assert.Equal(CameraMgr.Mode.Free, CameraMgr.instance.cameraModeId);
		Assert.Equal(GameObject.Find("CustomizeFace").transform.position, CameraMgr.instance.camMain.transform.position);
		Assert.True(Game.find<SimpleSlider>("SliderFaceNose").isEnabled);
		Assert.False(Game.find<SimpleGUIElement>("BtnJump").isEnabled);
		slide("SliderFaceNose", 1f);
		Assert.Equal(0f, p.getGameModelEquip().getCustomHeadMeshModMgr().getById("Nose").currentMod);
		Game.tap("BtnApplyCustomize");
		// The equip (inventory) model gets the face shaped on the third-person one; the game goes on in first person.
		Assert.Equal(1f, p.getGameModelEquip().getCustomHeadMeshModMgr().getById("Nose").currentMod, 3);
		Assert.True(Game.runUntil(() => !CutScene.cutSceneIsRunning, 60));
		Assert.Equal(CameraMgr.Mode.First, CameraMgr.instance.cameraModeId);
		Assert.True(Game.find<SimpleGUIElement>("BtnJump").isEnabled);
		Game.noExceptions();
	}

	[Fact]
	public void J33_Profession()
	{
		GameActorPlayer p = customize();
		// A profession adds 15 to its own weapon skill, and only to it.
		Attribute.AttributeId[] all = { Attribute.AttributeId.BLADE, Attribute.AttributeId.AXE, Attribute.AttributeId.CROSSBOW, Attribute.AttributeId.MAGIC };
		float[] before = System.Array.ConvertAll(all, id => p.attMgr.getAttribute(id).getBaseValue());
		// the first profession is shown and applies without cycling (the knight's blade)
		Assert.Equal("Knight", Game.find<SimpleText>("TxtProfession").text);
		Game.tap("BtnApplyProfession");
		Game.tap("CycleProfession");
		Assert.Equal("Axeman", Game.find<SimpleText>("TxtProfession").text);
		Game.tap("BtnApplyProfession");
		for (int i = 0; i < all.Length; i++)
			Assert.Equal(before[i] + (i < 2 ? 15f : 0f), p.attMgr.getAttribute(all[i]).getBaseValue(), 3);
		Game.noExceptions();
	}

	[Fact]
	public void J34_Colours()
	{
		GameActorPlayer p = customize();
		Color brown = new Color(0.5f, 0.25f, 0.03f), mid = Color.Lerp(brown, Color.yellow, 0.5f);
		slide("BtnHairColor", 0.75f);
		slide("BtnEyeColor", 0.25f);
		slide("BtnSkinColor", 1f);
		GameModel third = p.getGameModelThird();
		Assert.Equal(mid, part(third, "hair").material.color);
		Assert.Equal(Color.Lerp(Color.black, brown, 0.5f), third.getModelEyes().objEyes.renderer.material.color);
		Assert.Equal(Color.yellow, third.getCustomHeadMeshModMgr().renderer.material.color);
		Assert.Equal(mid, part(p.getGameModelEquip(), "hair").material.color);
		Game.noExceptions();
	}

	[Fact]
	public void J35_PartCycling()
	{
		GameActorPlayer p = customize();
		foreach (string b in new[] { "CycleHead", "CycleHair", "CycleBeard", "CycleFace", "CycleFaceDetail" }) Game.tap(b);
		// The default head is the last one: it wraps to the first.
		Assert.Equal(0, p.getCustomHeadIndex());
		Assert.Equal(1, p.getCustomHairIndex());
		Assert.Equal(1, p.getCustomBeardIndex());
		Assert.Equal(1, p.getFace());
		Assert.Equal(1, p.getFaceDetailIndex());
		GameModel third = p.getGameModelThird();
		Assert.NotNull(part(third, "head0"));
		Assert.NotNull(part(third, "hair1"));
		Assert.NotNull(part(third, "beard1"));
		Assert.Null(part(third, "customHeadMain"));
		Game.noExceptions();
	}

	[Fact]
	public void J36_FaceSliders()
	{
		GameActorPlayer p = customize();
		MeshModMgr mgr = p.getGameModelThird().getCustomHeadMeshModMgr();
		MeshModifier jaw = mgr.getById("JawWidth");
		Vector3 before = mgr.GetComponent<MeshFilter>().mesh.vertices[3];
		slide("SliderFaceJawWidth", 1f);
		slide("SliderFaceBrow", 0f);
		// One slider moves the jaw width and the cheekbones together; 0..1 maps to -1..1.
		Assert.Equal(1f, jaw.currentMod, 3);
		Assert.Equal(1f, mgr.getById("Cheekbone").currentMod, 3);
		Assert.Equal(-1f, mgr.getById("Brow").currentMod, 3);
		Assert.Equal(0f, mgr.getById("Nose").currentMod, 3);
		Assert.Equal(before + jaw.displacement, mgr.GetComponent<MeshFilter>().mesh.vertices[3]);
		Game.noExceptions();
	}

	/// Rules: the appearance and the face shape are saved with the player and come back on load, the face
	/// shape on both heads.
	[Fact]
	public void OptionsCharacter_AppearanceSaveLoad()
	{
		Game.boot();
		GameActorPlayer p = GameActorPlayer.instance;
		p.setCustomHair(4);
		p.setFace(7);
		p.setSkinColor(new Color(0.2f, 0.3f, 0.4f));
		MeshModMgr third = p.getGameModelThird().getCustomHeadMeshModMgr();
		third.getById("Mouth").currentMod = 0.6f;
		third.getById("JawLength").currentMod = -0.4f;
		p.onGameSave();
		// As a load does: the player's state is cleared, then read back.
		p.clearGameState();
		p.setFace(0);
		third.getById("Mouth").currentMod = 0f;
		third.getById("JawLength").currentMod = 0f;
		p.onGameLoad();
		Assert.Equal(4, p.getCustomHairIndex());
		Assert.Equal(7, p.getFace());
		Assert.Equal(new Color(0.2f, 0.3f, 0.4f), p.getGameModelThird().getCustomHeadMeshModMgr().renderer.material.color);
		foreach (GameModel gm in new[] { p.getGameModelThird(), p.getGameModelEquip() }) {
			Assert.Equal(0.6f, gm.getCustomHeadMeshModMgr().getById("Mouth").currentMod, 3);
			Assert.Equal(-0.4f, gm.getCustomHeadMeshModMgr().getById("JawLength").currentMod, 3);
		}
	}
}
