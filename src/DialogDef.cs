using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What an NPC says (its sections) and the replies offered after it (its options, or those of the
/// dialog named by optionsLink). endDialog closes the conversation after the text; enableBye
/// offers the bye button with the options.
/// </summary>
public class DialogDef : DataDef
{
	public string id;
	public string optionsLink;
	public bool enableBye;
	public bool endDialog;
	public DialogOption parentDialogOption;

	public List<DialogSection> dialogSections = new List<DialogSection>();
	public List<DialogOption> dialogOptions = new List<DialogOption>();

	public DialogDef(string id)
	{
		this.id = id;
	}

	public void addDialogSection(DialogSection section)
	{
		dialogSections.Add(section);
	}

	public void addDialogOption(DialogOption option)
	{
		option.parentDialogDef = this;
		dialogOptions.Add(option);
	}

	public int getNumSections()
	{
		return dialogSections.Count;
	}

	/// <summary>
	/// Adds the dialog to the running cut scene at its append position: a text event per section
	/// (titled with the NPC's name, playing the voice clip if there is one), then, with showOptions
	/// and unless the dialog ends the conversation, an options event. With configureBye the option
	/// panel's bye button follows enableBye.
	/// </summary>
	public void createCutSceneEvents(CutScene cs, GameActorNpc npc, bool showOptions, bool configureBye)
	{
		string title = null;
		if (npc != null)
		{
			title = npc.name;
		}
		foreach (DialogSection section in dialogSections)
		{
			string txt = section.getText();
			AudioClip clip = DialogDefMgr.getClip(section.voiceClipName);
			// Long enough to read, or to hear the clip out.
			float duration = 2f + txt.Length * 0.05f;
			if (clip != null)
			{
				duration = Mathf.Max(duration, clip.length);
			}
			cs.appendEvent(EvtShowText.create(title, txt, duration, clip));
		}

		if (!showOptions || endDialog)
		{
			return;
		}
		if (configureBye)
		{
			GuiDialogOptionPanel.instance.setEnableBye(enableBye);
		}
		DialogDef optionsDef = this;
		if (optionsLink != null)
		{
			optionsDef = DialogDefMgr.getDialogDef(optionsLink);
		}
		cs.appendEvent(EvtDialogOptions.create(optionsDef));
	}
}
