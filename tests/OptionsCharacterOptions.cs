using UnityEngine;
using Xunit;

/// <summary>
/// J20-J31: the options screen (from the main menu and the game menu), applied by BtnApplyOptions.
/// </summary>
public class OptionsCharacterOptions
{
	/// Boots and opens the options from the simple main menu.
	static void openOptions()
	{
		Game.boot();
		Game.tap("BtnSimpleOptions");
		Assert.True(Game.find<SimplePushButton>("BtnApplyOptions").isEnabled);
	}

	/// Slides an option slider from the value it shows to v and applies; back at the main menu.
	static void setSlider(string name, float shown, float v)
	{
		openOptions();
		SimpleSlider s = Game.find<SimpleSlider>(name);
		Assert.Equal(shown, s.elemFloat, 3);
		Game.slide(s, v);
		Assert.Equal(v, s.elemFloat, 2);
		apply();
	}

	static void apply()
	{
		Game.tap("BtnApplyOptions");
		Assert.True(Game.find<SimplePushButton>("BtnSimpleNew").isEnabled, "main menu not back");
		Game.noExceptions();
	}

	/// Taps a toggle and checks the label before and after.
	static void toggle(string name, string before, string after)
	{
		openOptions();
		SimplePushButton b = Game.find<SimplePushButton>(name);
		Assert.Equal(before, b.textLabel.text);
		Game.tap(b);
		Assert.Equal(after, b.textLabel.text);
		apply();
	}

	[Fact]
	public void J20_Sensitivity()
	{
		setSlider("BtnSensitivitySlider", 0.3f, 0.8f);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("Sensitivity"), 2);
		Assert.Equal(10f + 30f * PlayerPrefs.GetFloat("Sensitivity"), Game.find<SwipeLook>("SwipeLook").sensitivity, 3);
	}

	[Fact]
	public void J21_ViewDistance()
	{
		setSlider("BtnViewDistanceSlider", MyGameMgr.getViewDistanceDefault(), 1f);
		Assert.Equal(1f, PlayerPrefs.GetFloat("ViewDistance"), 3);
		Assert.Equal(1.25f, MyGameMgr.VIEW_FACTOR, 3);
		Assert.Equal(LayerCullConfig.DEFAULT_FAR_CLIP * 1.25f, CameraMgr.instance.camMain.farClipPlane, 2);
	}

	[Fact]
	public void J22_MusicVolume()
	{
		openOptions();
		SimpleSlider s = Game.find<SimpleSlider>("BtnVolumeSlider");
		Assert.Equal(0.4f, s.elemFloat, 3);
		Assert.Equal(0.4f, MusicMgr.instance.audio.volume, 3); // the music plays at the volume applied at start
		Game.slide(s, 0.9f);
		// Heard at once while dragging, then applied to the game's own source too.
		Assert.Equal(s.elemFloat, MusicMgr.instance.audio.volume, 3);
		Assert.Equal(s.elemFloat, PlayerPrefs.GetFloat("MusicVolume"), 3);
		apply();
		Assert.Equal(s.elemFloat, MyGameMgr.getInstance().audio.volume, 3);
	}

	[Fact]
	public void J23_Difficulty()
	{
		setSlider("BtnDifficultySlider", 0.34f, 0.1f);
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("Difficulty"), 2);
		Assert.Equal(PlayerPrefs.GetFloat("Difficulty"), MyGameMgr.difficulty, 3);
	}

	[Fact]
	public void J24_AutoAim()
	{
		toggle("BtnAutoAimToggle", "Auto Aim: On", "Auto Aim: Off");
		Assert.Equal(0, PlayerPrefs.GetInt("AutoAim"));
		Assert.False(MyGameMgr.optionAutoAim);
	}

	[Fact]
	public void J25_AutoRun()
	{
		toggle("BtnAutoRunToggle", "Auto Run: On", "Auto Run: Off");
		Assert.Equal(0, PlayerPrefs.GetInt("AutoRun"));
		Assert.False(MyGameMgr.optionAutoRun);
	}

	[Fact]
	public void J26_InvertY()
	{
		toggle("BtnInvertYToggle", "Invert Y: Off", "Invert Y: On");
		Assert.Equal(1, PlayerPrefs.GetInt("InvertY"));
		Assert.True(MyGameMgr.optionInvertY);
	}

	[Fact]
	public void J27_AttackStyle()
	{
		toggle("BtnAttackStyle", "Virtual Button", "Tap To Attack");
		Assert.Equal(MyGameMgr.ATTACK_STYLE_SWIPE, PlayerPrefs.GetInt("AttackStyle"));
		Assert.Equal(MyGameMgr.ATTACK_STYLE_SWIPE, MyGameMgr.ATTACK_STYLE);
	}

	[Fact]
	public void J28_CustomButtonPositions()
	{
		openOptions();
		Game.tap("BtnCustomControls");
		MoveableButton jump = Game.find<MoveableButton>("BtnCustomizeBtnJump");
		SimpleGUIElement hudJump = Game.find<SimpleGUIElement>("BtnJump");
		Assert.True(jump.isEnabled);
		Assert.Equal(hudJump.relPos, jump.relPos);
		// Drag the button by a fifth of the screen to the left.
		Vector2 start = jump.r.getCenter();
		Input.mousePosition = start;
		Input.setMouseButton(0, true);
		EngineRunner.step();
		Input.mousePosition = start - new Vector2(Screen.width * 0.2f, 0f);
		EngineRunner.step();
		Input.setMouseButton(0, false);
		EngineRunner.step();
		Assert.True(jump.relPos.x < 0.8f, "not moved: " + jump.relPos);
		Assert.Equal(jump.relPos.x, PlayerPrefs.GetFloat("BtnJumpX"), 3);
		Game.tap("BtnApplyCustomControls");
		Assert.Equal(jump.relPos, hudJump.relPos);
		Assert.True(Game.find<SimplePushButton>("BtnSimpleNew").isEnabled);
		Game.noExceptions();
	}

	[Fact]
	public void J29_FogToggle()
	{
		openOptions();
		Game.tap("BtnTabGraphics");
		bool fog = RenderSettings.fog;
		Game.tap("BtnToggleFog");
		Assert.Equal(!fog, RenderSettings.fog);
		Game.tap("BtnToggleFog");
		Assert.Equal(fog, RenderSettings.fog);
	}

	[Fact]
	public void J30_GraphicsQuality()
	{
		openOptions();
		Game.tap("BtnTabGraphics");
		Assert.Equal((int)OptionsPanel.GraphicsQuality.VERY_HIGH, GameVarMgr.getVar("GraphicsQuality").getIntValue());
		Game.tap("BtnNextQuality");
		Assert.Equal((int)OptionsPanel.GraphicsQuality.LOW, GameVarMgr.getVar("GraphicsQuality").getIntValue());
		Assert.Equal((int)OptionsPanel.GraphicsQuality.LOW, PlayerPrefs.GetInt("GraphicsQuality", -1));
		Game.noExceptions();
	}

	/// Quick-starts a game (the main menu's Quickstart, a debug start in the city). The full menu that holds it
	/// shows when there are saves: an earlier game's save is left in slot 1.
	static void play()
	{
		Game.reset();
		string save = System.IO.Path.Combine(Application.persistentDataPath, "Slot1", "Save_638000000000000000_5400_2");
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(save));
		System.IO.File.WriteAllBytes(save, new byte[32]);
		Scenes.startFirstScene();
		Assert.True(Game.runUntil(() => GameObject.Find("BtnQuickstart") != null && Game.find<SimpleGUIElement>("BtnQuickstart").isEnabled), "no Quickstart");
		Game.tap("BtnQuickstart");
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "aven_city_scaled" && MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY && !CutScene.cutSceneIsRunning, 400));
		EngineRunner.step(10);
	}

	/// The game menu, through the tab bar that the inventory button opens.
	static void gameMenu()
	{
		Game.tap("BtnInventory");
		Game.tap("TabGameMenu");
		Assert.True(Game.find<SimplePushButton>("BtnGameOptions").isEnabled && GameMgr.instance.isGamePaused());
	}

	[Fact]
	public void J31_OptionAndGameMenus()
	{
		play();
		gameMenu();
		Game.tap("TabContinue");
		Assert.True(Game.find<SimpleGUIElement>("BtnJump").isEnabled);
		Assert.False(GameMgr.instance.isGamePaused());
		SimpleGUIElement fps = Game.find<SimpleGUIElement>("TxtFps");
		Game.tap("BtnToggleFps");
		Assert.True(fps.isEnabled);
		Game.tap("BtnToggleFps");
		Assert.False(fps.isEnabled);
		gameMenu();
		Game.tap("BtnGameOptions");
		Assert.True(Game.find<SimpleGUIElement>("OptionsBackground").isEnabled && Game.find<SimpleGUIElement>("OptionsBackground2").isEnabled);
		Assert.False(Game.find<SimplePushButton>("BtnSaveGame").isEnabled);
		// The graphics tab becomes the active (white) one and shows its buttons; the general tab hides them.
		SimplePushButton graphics = Game.find<SimplePushButton>("BtnTabGraphics"), general = Game.find<SimplePushButton>("BtnTabGeneral");
		Game.tap(graphics);
		Assert.True(Game.find<SimplePushButton>("BtnToggleFog").isEnabled);
		Assert.Equal(Color.white, graphics.color);
		Assert.Equal(Color.grey, general.color);
		Game.tap(general);
		Assert.False(Game.find<SimplePushButton>("BtnToggleFog").isEnabled);
		Assert.Equal(Color.white, general.color);
		Game.tap("BtnApplyOptions");
		Assert.True(Game.find<SimplePushButton>("BtnSaveGame").isEnabled);
		// with the mouse the game menu comes back without the tabs; it leads back to play itself
		Assert.False(Game.find<SimplePushButton>("TabContinue").isEnabled);
		Game.tap("BtnResumeGame");
		Assert.True(Game.find<SimpleGUIElement>("BtnJump").isEnabled);
		Assert.False(GameMgr.instance.isGamePaused());
		Game.noExceptions();
	}

	[Fact]
	public void J78_FpsCounterAndDebugOverlay()
	{
		play();
		// The time-scale overlay is editor-only: it is gone in this (player) build.
		Assert.Null(Object.FindObjectOfType(typeof(RavenswordDebug)));
		Game.tap("BtnToggleFps");
		EngineRunner.step(65);
		// About one second's frames (the count restarts at 1 and the interval ends on a whole frame).
		string text = Game.find<SimpleText>("TxtFps").text;
		Assert.StartsWith("FPS: ", text);
		Assert.InRange(int.Parse(text.Substring(5)), 29, 32);
		Game.noExceptions();
	}

	/// Rule: in the editor the overlay stays and outlives the scene loads.
	[Fact]
	public void OptionsCharacter_DebugOverlayInEditor()
	{
		Game.reset();
		EngineRunner.setEditorForTest(true);
		try {
			Scenes.startFirstScene();
			Assert.True(Game.runUntil(() => Application.loadedLevelName == "MainMenu"));
			EngineRunner.step(3);
			Assert.True(Game.any<RavenswordDebug>().showDebugGui);
		} finally {
			EngineRunner.setEditorForTest(false);
		}
	}

	/// Rules: the registered choices are cycled in order and wrap; a stored choice is where a new
	/// registration starts, an unknown stored value starts at the first choice.
	[Fact]
	public void OptionsCharacter_QualityCycleAndStoredChoice()
	{
		Game.reset();
		string[] desc = { "Low", "Medium", "High", "Very High" };
		int[] ids = { 0, 1, 2, 3 };
		GameVarMgr.registerOptionInt("GraphicsQuality", desc, ids, 1);
		int[] seen = new int[5];
		for (int i = 0; i < seen.Length; i++) {
			GameVarMgr.cycleOptionVar("GraphicsQuality");
			seen[i] = GameVarMgr.getVar("GraphicsQuality").getIntValue();
		}
		Assert.Equal(new[] { 2, 3, 0, 1, 2 }, seen);
		GameVarMgr.registerOptionInt("GraphicsQuality", desc, ids, 3);
		Assert.Equal(2, GameVarMgr.getVar("GraphicsQuality").getIntValue());
		PlayerPrefs.SetInt("GraphicsQuality", 7);
		GameVarMgr.registerOptionInt("GraphicsQuality", desc, ids, 3);
		Assert.Equal(0, GameVarMgr.getVar("GraphicsQuality").getIntValue());
	}

	/// Rules: with nothing stored, applyOptions (run at start) gives each option's default.
	[Fact]
	public void OptionsCharacter_Defaults()
	{
		Game.boot();
		Assert.Equal(19f, Game.find<SwipeLook>("SwipeLook").sensitivity, 3);
		Assert.Equal(0.75f + 0.5f * MyGameMgr.getViewDistanceDefault(), MyGameMgr.VIEW_FACTOR, 3);
		Assert.Equal(0.4f, MyGameMgr.getInstance().audio.volume, 3);
		Assert.Equal(0.34f, MyGameMgr.difficulty, 3);
		Assert.True(MyGameMgr.optionAutoAim && MyGameMgr.optionAutoRun && !MyGameMgr.optionInvertY);
		Assert.Equal(MyGameMgr.ATTACK_STYLE_BUTTON, MyGameMgr.ATTACK_STYLE);
		// The first layout pass stores the HUD's own positions.
		Assert.Equal(Game.find<SimpleGUIElement>("BtnAttack").relPos.x, PlayerPrefs.GetFloat("BtnAttackX"), 3);
	}

	/// Rules: the default view distance follows the device generation.
	[Theory]
	[InlineData(1, 0f)]
	[InlineData(2, 0.2f)]
	[InlineData(3, 0.6f)]
	[InlineData(4, 0.7f)]
	public void OptionsCharacter_ViewDistanceDefault(int gen, float expected)
	{
		int old = GameMgr.DEVICE_GEN;
		GameMgr.DEVICE_GEN = gen;
		try { Assert.Equal(expected, MyGameMgr.getViewDistanceDefault()); }
		finally { GameMgr.DEVICE_GEN = old; }
	}
}
