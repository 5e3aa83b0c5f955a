/*
 * Shows the player's talents for one of four tag groups in a pooled GUI list and lets the player
 * spend talent points on the selected one. The container calls preShowContents before showing,
 * which rebuilds the list from TalentDefMgr for the current tagIndex. Selection changes route
 * through onSelect, which fills the description texts from the player's talent manager. onEvent
 * handles two cases: the increase button spends one point and re-runs onSelect, and a tag button
 * sets tagIndex from the element's integer and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuiTalentsPanel : SimpleEventHandler, ContainerListener
{
	public SimpleGUIElement txtTitle;
	public SimpleText txtTalentDesc;
	public SimpleText txtTalentDescNext;

	public SimpleText txtPointsRemaining;

	/// <summary>
	/// tagIndex indexes this array, and a "TalentTag" event copies elemInt straight into it, so tag
	/// buttons must carry integers 0 to 3.
	/// </summary>
	public static string[] TALENT_TAGS = { "General", "Combat", "Magic", "Stealth" };
	protected SimpleGUIElement currentSelection;
	protected SimpleGUIContainer myContainer;
	/// <summary>
	/// Starts at 0, so the first display shows the "General" group.
	/// </summary>
	protected int tagIndex;

	void Start()
	{
		// Registers this panel so the container's show and selection callbacks reach it; if the
		// object has no container, nothing is registered.
		myContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if (myContainer != null)
		{
			myContainer.setContainerListener(this);
		}
	}

	public void preShowContents(SimpleGUIContainer container)
	{
		refreshDisplay();
	}

	public void postShowContents(SimpleGUIContainer container)
	{

	}

	public void preHideContents(SimpleGUIContainer container)
	{
	}

	protected void refreshDisplay()
	{
		// Resets the container's element pool before taking new quads from it, so the rows built
		// below are the ones for the current tag.
		reset();
		txtTitle.setLabelText(TALENT_TAGS[tagIndex] + " Talents");

		List<TalentDef> talentDefs = TalentDefMgr.getTalentDefsByTag(TALENT_TAGS[tagIndex]);
		print("Talent group: " + TALENT_TAGS[tagIndex] + ", Count: " + talentDefs.Count);

		int i = 0;
		foreach (TalentDef talentDef in talentDefs)
		{
			SimpleQuad elem = getNextQuad();
			// The talent id stored in elemData1 is what onSelect and the increase handler read
			// back from the selection.
			elem.elemData1 = talentDef.id;
			// containerOrder follows the order TalentDefMgr returned; for example, the third
			// talent gets order 2.
			elem.containerOrder = i;
			elem.setLabelText(talentDef.name);
			i++;
		}

		myContainer.layout();
	}

	///////////////////////
	// ContainerListener
	///////////////////////
	public void selectionChanged(SimpleGUIContainer container)
	{
		onSelect();
	}

	protected void onSelect()
	{
		if (myContainer.getSelection() == null)
		{
			return;
		}

		string talentId = myContainer.getSelection().elemData1;
		TalentDef def = TalentDefMgr.getTalentDef(talentId);
		if (GameActorPlayer.instance.talentMgr.hasTalent(talentId))
		{
			TalentInstance talentInst = GameActorPlayer.instance.talentMgr.getTalentInstance(talentId);
			// rank is zero-based: a talent at rank 1 with 3 levels shows "Current Rank: 2 / 3" and
			// the text of talentLevels[1].
			txtTalentDesc.setText("Current Rank: " + (talentInst.rank+1) + " / " + def.talentLevels.Count + "\n" + def.talentLevels[talentInst.rank].getText());
			// A next rank exists only while rank+1 is below the level count; at rank 2 of 3
			// levels, 3 < 3 fails and the maximum message shows.
			if (talentInst.rank+1 < def.talentLevels.Count)
			{
				txtTalentDescNext.setText("Next Rank:\n" + def.talentLevels[talentInst.rank + 1].getText());
			}
			else
			{
				txtTalentDescNext.setText("Maximum Rank Achieved");
			}
		}
		else
		{
			// A talent not yet learned shows rank 0 and previews its first level as the next rank.
			txtTalentDesc.setText("Current Rank: 0 /" + def.talentLevels.Count);
			txtTalentDescNext.setText("Next Rank:\n" + def.talentLevels[0].getText());
		}

		txtPointsRemaining.setText("Talent Points:\n" + GameActorPlayer.instance.talentMgr.talentPointsToSpend);
	}

	protected SimpleQuad getNextQuad()
	{
		return (SimpleQuad)myContainer.getGuiPoolElement();
	}

	protected void reset()
	{
		myContainer.resetGuiPool();
	}

	public override void onEvent(SimpleGUIElement elem)
	{
		print("talent panel event: " + elem.elemData1);
		if (elem.elemData1 == "IncreaseTalent")
		{
			if (myContainer.getSelection() == null)
			{
				print("No talent selected");
				return;
			}

			// Three checks must pass in turn: a selection exists, at least one point remains, and
			// the manager allows the increase. Only then is the rank raised and one point
			// deducted.
			if (GameActorPlayer.instance.talentMgr.talentPointsToSpend > 0)
			{
				string talentId = myContainer.getSelection().elemData1;
				if (GameActorPlayer.instance.talentMgr.canIncreaseTalentRank(talentId))
				{
					TalentDef def = TalentDefMgr.getTalentDef(talentId);
					GameActorPlayer.instance.talentMgr.increaseTalentRank(def.id);
					GameActorPlayer.instance.talentMgr.talentPointsToSpend--;
					// Re-runs onSelect so the rank texts and remaining points show the spend.
					onSelect();
				}
				else
				{
					print("Cannot increase talent rank");
				}
			}
			else
			{
				print("No talent points to spend");
			}
		}
		else if (elem.elemData1 == "TalentTag")
		{
			tagIndex = elem.elemInt;
			refreshDisplay();
		}
	}
}
