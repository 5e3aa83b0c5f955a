using UnityEngine;
using Xunit;

/// <summary>
/// Every mount (J70) and every camera mode the game's buttons set (J39), and the inventory screen's own parts (J47).
/// </summary>
public class PlayMountsCameras
{
	static GameActorPlayer player { get { return GameActorPlayer.instance; } }
	static Transform cam { get { return Camera.main.transform; } }

	/// A runner and a flier, each from its item on the quick slot (the deeds are kept after use). The other mounts
	/// differ from these only in their model's name (the whistle's horse, the baselisk, the ptero).
	[Theory]
	[InlineData("HorseDeed", "horse2", false)]
	[InlineData("FalconDeed", "falconMount", true)]
	public void J70_RideAndDismount(string itemId, string modelId, bool flies)
	{
		Game.newGame();
		Game.travel("EasternForest");
		float ground = player.transform.position.y;
		Transform model = player.getGameModel().transform;
		Game.useFromQuickSlot(player.inventory.addItemInstance(ItemDefMgr.getItemDef(itemId)));
		Assert.True(Game.runUntil(() => player.isRiding && !CutScene.cutSceneIsRunning, 300), "not riding");
		GameModelRidable mount = player.getGameEffectRidable().getRidableModel();
		Assert.Equal(modelId, mount.modelId);
		Assert.Same(mount.getMountPointByName(mount.riderBoneName), model.parent);
		Assert.Equal(mount.rideSpeed, player.baseSpeed);
		Assert.Equal(mount.gravity, player.gravity);
		Assert.Equal(flies, player.isFlying);
		// a flier hangs under the camera control and lifts off; a runner carries the player
		Assert.Same(flies ? player.getCamControlTransform() : player.transform, mount.transform.parent);
		Assert.Equal(flies, player.transform.position.y > ground + 1f);
		Assert.Equal(CameraMgr.Mode.Ride, CameraMgr.instance.cameraModeId);
		Assert.Same(player.getCamControlTransform(), cam.parent);
		// a zone where mounts are barred takes the ride camera away; the camera button then dismounts
		Game.place("NoRiding", player.transform.position, go => go.AddComponent<DisableMounts>());
		EngineRunner.step();
		Assert.Equal(CameraMgr.Mode.Third, CameraMgr.instance.cameraModeId);
		Assert.True(Game.runUntil(() => GameEventLog.instance.txtEvent.text == "You can't ride here.", 600), "no message");
		Game.tap("BtnCameraMode");
		Assert.False(player.isRiding || player.isFlying);
		Assert.Same(player.transform, model.parent);
		Assert.Equal(GameActorPlayer.DEFAULT_MOVE_SPEED, player.baseSpeed);
		Assert.False(mount.gameObject.activeSelf); // back in its pool
		Assert.NotNull(player.inventory.findItembyId(itemId));
		Game.noExceptions();
	}

	[Theory]
	[InlineData(CameraMgr.Mode.Overview)]
	[InlineData(CameraMgr.Mode.ThirdClose)]
	[InlineData(CameraMgr.Mode.Customize)]
	[InlineData(CameraMgr.Mode.Dialog)]
	[InlineData(CameraMgr.Mode.DialogThird)]
	public void J39_EveryCameraMode(CameraMgr.Mode mode)
	{
		Game.newGame();
		// a HUD button set in the inspector to one camera mode
		SimplePushButton btn = Game.place("BtnSetCameraMode", Vector3.zero, go => {
			go.transform.parent = SimpleGUI.instance.transform;
			go.tag = MyGameMgr.TAG_GUI_GAME;
			go.layer = MyGameMgr.LAYER_GUI0;
			SimplePushButton b = go.AddComponent<SimplePushButton>();
			b.relPos = new Vector2(0.3f, 0.1f);
			b.anchorPoint = SimpleGUIElement.AnchorPoint.CENTER;
			b.size = new Vector2(0.6f, 0.6f);
			go.AddComponent<BtnSetCameraMode>().camMode = mode;
		}).GetComponent<SimplePushButton>();
		SimpleGUI.instance.notifyGuiObject(btn.gameObject);
		btn.show(false);
		Vector3 before = cam.position;
		Game.tap(btn);
		Assert.Equal(mode, CameraMgr.instance.cameraModeId);
		EngineRunner.step(60);
		Vector3 p = player.transform.position, toCam = cam.position - p;
		switch (mode) {
		case CameraMgr.Mode.Overview: // high above, looking down at a fixed angle
			Assert.Null(cam.parent);
			Assert.True(toCam.y > 3f, "not above the player");
			Assert.True(Quaternion.Angle(Quaternion.Euler(60f, 45f, 0f), cam.rotation) < 0.1f);
			break;
		case CameraMgr.Mode.ThirdClose: // keeps the third person camera behind the player
			Assert.Same(player.getCamControlTransform(), cam.parent);
			Assert.True(Vector3.Dot(toCam, player.transform.forward) < -1f, "not behind");
			break;
		case CameraMgr.Mode.Customize: // in front of the player, looking back at them
			Assert.Null(cam.parent);
			Assert.True(Vector3.Dot(toCam, player.transform.forward) > 0.5f, "not in front");
			Assert.True(Vector3.Dot(cam.forward, (player.getCamControlTransform().position - cam.position).normalized) > 0.9f, "not looking at the player");
			break;
		case CameraMgr.Mode.Dialog: // on the first person model's head
			Assert.Same(player.getGameModelFirst().getMountPointByName(GameModel.MOUNT_HEAD), cam.parent);
			Assert.Same(player.getGameModelFirst(), player.getGameModel());
			break;
		case CameraMgr.Mode.DialogThird: // left where it was, not following
			Assert.Null(cam.parent);
			Assert.Equal(before, cam.position);
			break;
		}
		Game.noExceptions();
	}

	[Fact]
	public void J47_InventoryScreenElements()
	{
		Game.newGame();
		Game.travel("SouthAven");
		Game.tap("BtnInventory");
		EngineRunner.step(3); // the paused view's camera comes on
		SimpleGUIContainer list = Game.any<GuiInventoryEquip>().GetComponent<SimpleGUIContainer>();
		// each item is listed as its model, drawn while the screen is up
		ObjectInventoryModel entry = (ObjectInventoryModel)list.getChildren().Find(e => e.isEnabled && e.getDataObject() != null);
		Renderer model = entry.myObject.GetComponentInChildren<Renderer>();
		Assert.True(model.enabled);
		// a sideways swipe in the middle turns the paused view around the player
		Transform view = GameObject.Find("CameraPostGui").transform;
		float yaw = view.eulerAngles.y, dist = Vector3.Distance(view.position, player.transform.position);
		Vector2 mid = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		Game.drag(true, mid, mid + new Vector2(30f, 0f), mid + new Vector2(60f, 0f), mid + new Vector2(90f, 0f));
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, view.eulerAngles.y)) > 1f, "view not turned");
		Assert.Equal(dist, Vector3.Distance(view.position, player.transform.position), 3);
		// a tap beside the list clears its selection
		Game.tap(entry);
		Assert.Same(entry, list.getSelection());
		Vector2 side = new Vector2(Screen.width * 0.02f, Screen.height * 0.5f);
		Game.drag(false, side);
		Assert.Equal(-1, list.getSelectionIndex());
		Game.noExceptions();
	}
}
