/*
 * Lists the attributes an NPC can train and lets the player pay gold to raise the selected one.
 * initTraining stores the NPC and must run before the container shows, because refreshContents
 * reads that NPC's training configs to build pooled rows; postShowContents then selects the first
 * row. Selection changes update the summary text and the cost and gold labels. A "Train" event
 * opens a confirm dialog, and the confirm command is handled back in onEvent, where gold is
 * checked, the attribute incremented and the gold consumed. "trainDone" only sets isDone.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiTrainSkillList : SimpleEventHandler, ContainerListener
{
	/// <summary>
	/// Static handle set in Awake; if several panels awake, the last one is kept.
	/// </summary>
	public static GuiTrainSkillList instance;
	public SimpleText txtAttSummary;
	public SimpleGUIElement elemTrainCost;
	public SimpleGUIElement elemPlayerGold;
	/// <summary>
	/// Cleared by initTraining and set by a "trainDone" event.
	/// </summary>
	public bool isDone;

	protected SimpleGUIContainer myContainer;
	protected int nextObjectIndex;
	protected GameActorNpc actorNpc;

	protected void Awake()
	{
		instance = this;
		myContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
		if (myContainer != null)
		{
			myContainer.setContainerListener(this);
		}
	}

	public void initTraining(GameActorNpc actorNpc)
	{
		this.actorNpc = actorNpc;

		isDone = false;
	}

	///////////////////////
	// ContainerListener
	///////////////////////
	public void selectionChanged(SimpleGUIContainer container)
	{
		onSelect();
	}

	protected virtual void onSelect()
	{
		if (myContainer.getSelection() != null)
		{
			print( "onSelect: " + myContainer.getSelection().gameObject.name );
			Attribute.AttributeId attId = Attribute.convertAttributeId(myContainer.getSelection().elemData1);
			string attDesc = Attribute.attInfo [attId].desc;
			// Both values are shown with 10 added; an attribute at 3 with a maximum level of 8
			// reads "(13 / 18)".
			attDesc += " (" + (GameActorPlayer.instance.attMgr.getAttributeValueInt (attId) + 10);
			attDesc += " / " + (MyGameMgr.getMaxSkillLevel (GameActorPlayer.instance.level) + 10) + ")";
			txtAttSummary.setText(attDesc);
			elemTrainCost.setLabelText("" + getTrainingCost (attId));
			elemPlayerGold.setLabelText (GameActorPlayer.instance.inventory.getGold ().ToString ());
			elemPlayerGold.show(false);
		}
		else
		{
			txtAttSummary.setText (string.Empty);
		}
	}

	public void preShowContents(SimpleGUIContainer container)
	{
		refreshContents();
	}

	public void postShowContents(SimpleGUIContainer container)
	{
		myContainer.setSelection(0);
	}

	public void preHideContents(SimpleGUIContainer container)
	{
		if (myContainer.getSelection() != null)
		{
			myContainer.getSelection().stopAnimation();
		}
	}

	public void refreshContents()
	{
		reset();
		// Each row's elemData1 holds the attribute id as a string, which convertAttributeId turns
		// back into the enum on selection and on training.
		List<TrainingConfig> trainObjs = actorNpc.getNpcDef().listTrainingConfig;

		int i = 0;
		foreach (TrainingConfig config in trainObjs)
		{
			SimpleQuad elem = getNextQuad();
			elem.elemData1 = config.attId.ToString();
			elem.containerOrder = i;
			elem.setLabelText(Attribute.attInfo[config.attId].desc);
			i++;
		}
		myContainer.layout();
		// Needs at least one training config, since child 0 is made active.
		myContainer.setActiveChild(myContainer.getChildren()[0], true);
	}

	/// <summary>
	/// Cost is five gold per current level, with a floor of 1: level 0 costs 1, level 1 costs 5 and
	/// level 6 costs 30.
	/// </summary>
	protected int getTrainingCost(Attribute.AttributeId attId)
	{
		int attLevel = GameActorPlayer.instance.attMgr.getAttributeValueInt(attId);
		if (attLevel < 1)
		{
			return 1;
		}

		return attLevel*5;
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
		print ("TrainSkillList event: " + elem.elemData1);
		// Handled before the selection check, so "trainDone" works even with nothing selected.
		if (elem.elemData1 == "trainDone")
		{
			isDone = true;
		}

		if (myContainer.getSelection() == null)
		{
			print ("Selection is null, return");
			return;
		}

		if (elem.elemData1 == "Train")
		{
			Attribute.AttributeId attId = Attribute.convertAttributeId (myContainer.getSelection ().elemData1);
			int trainCost = getTrainingCost(attId);

			// This panel is passed as the dialog's handler; the confirm branch below re-reads the
			// current selection to decide what to train.
			GuiConfirmDialog.instance.showConfirmDialog(this, false, "Are you sure you want to train this skill?", DialogOption.CMD_TRAIN_CONFIRM, myContainer.getSelection().elemData1, DialogOption.CMD_TRAIN_CANCEL, string.Empty, 1.0f );
		}
		else if (elem.elemData1 == DialogOption.CMD_TRAIN_CONFIRM)
		{
			Attribute.AttributeId attId = Attribute.convertAttributeId(myContainer.getSelection().elemData1);
			int trainCost = getTrainingCost(attId);
			// Gold is checked before the increment and consumed only when increment reports
			// success, so a refused increase costs nothing.
			if (GameActorPlayer.instance.inventory.hasGold(trainCost))
			{
				if (GameActorPlayer.instance.attMgr.getAttribute(attId).increment())
				{
					// Cost is charged at the level it was checked at, e.g. level 4 to 5 charges 20.
					GameActorPlayer.instance.inventory.consumeGold(trainCost);
					MyGameMgr.getInstance().showMessage("Your skill increased: " + attId);
					onSelect();
				}
				else
				{
					MyGameMgr.getInstance().showMessage("You cannot increase this skill.");
				}
			}
			else
			{
				MyGameMgr.getInstance().showMessage("Not enough gold.");
			}
		}
	}
}
