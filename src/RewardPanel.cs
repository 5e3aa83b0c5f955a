/*
 * Shows and hides a tagged group of GUI elements that display a reward title and text, with an
 * optional OK button whose event hides the group again. Start publishes the component through the
 * static instance, and txt's enabled state is what counts as the panel being shown.
 */
using UnityEngine;
using P31RestKit;

public class RewardPanel : SimpleEventHandler
{
	public static RewardPanel instance;

	public SimpleText txt;
	public SimpleGUIElement elemTitle;
	public SimpleObject rewardObject;
	public SimpleGUIElement elemBtnOK;

	void Start()
	{
		RewardPanel.instance = this;
	}
	public override void onEvent(SimpleGUIElement elem)
	{
		if(elem.elemData1 == "OK")
		{
			this.hideRewardMessage();
		}
	}
	public void showRewardMessage(string title, string s)
	{
		showRewardMessage(title, s, false);
	}
	public void showRewardMessage(string title, string s, bool showOK)
	{
		this.elemTitle.setLabelText(title);
		this.txt.setText(s);
		SimpleGUI.instance.showElementsWithTag (MyGameMgr.TAG_GUI_REWARD);
		if(showOK)
		{
			elemBtnOK.show(false);
		}
	}
	public void hideRewardMessage()
	{
		// The tagged elements are hidden only while txt is enabled, but the OK button is hidden
		// either way.
		if(txt.isEnabled)
		{
			SimpleGUI.instance.hideElementsWithTag(MyGameMgr.TAG_GUI_REWARD);
		}
		elemBtnOK.hide (false);
	}
	public bool isShown()
	{
		if(txt.isEnabled) return true;
		return false;
	}

}
