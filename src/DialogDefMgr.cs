using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of dialogs keyed by id. Dialogs nested in an option need no id; they are kept
/// only in the full list, for resolving option links.
/// </summary>
public class DialogDefMgr
{
	public static string[] resourceFiles = new string[] { "dialogs" };

	public static string RESOURCE_BASE_VOICE = "dialogVoice/";

	private static Dictionary<string, DialogDef> dictDialogDef = new Dictionary<string, DialogDef>();
	private static List<DialogDef> listDialogDefs = new List<DialogDef>();

	public static void clearDefs()
	{
		dictDialogDef.Clear();
		listDialogDefs.Clear();
	}

	/// <summary>
	/// The first definition for an id wins; later duplicates are only logged and dropped.
	/// </summary>
	public static void addDialogDef(DialogDef def)
	{
		listDialogDefs.Add(def);
		if (def.id == null)
		{
			return;
		}
		if (dictDialogDef.ContainsKey(def.id))
		{
			UnityEngine.MonoBehaviour.print("Dialog definition already exists: " + def.id);
			return;
		}
		dictDialogDef.Add(def.id, def);
	}

	/// <summary>
	/// Returns null for a null id or an unknown id; the unknown case also logs.
	/// </summary>
	public static DialogDef getDialogDef(string id)
	{
		if (id == null)
		{
			return null;
		}

		DialogDef def = null;
		if (dictDialogDef.TryGetValue(id, out def))
		{
			return def;
		}
		UnityEngine.MonoBehaviour.print("no dialog definition found: " + id);
		return null;
	}

	/// <summary>
	/// Makes the dialog each option's "dialog" attribute names the option's child. Run once every
	/// dialog file is parsed, so a link may point forward or into another file.
	/// </summary>
	public static void addDialogOptionLinks()
	{
		foreach (DialogDef def in listDialogDefs)
		{
			foreach (DialogOption option in def.dialogOptions)
			{
				DialogDef linked = getDialogDef(option.dialogLinkId);
				if (linked != null)
				{
					option.setChildDialogDef(linked);
				}
			}
		}
	}

	/// <summary>
	/// Voice clips load from Resources/dialogVoice/; no name gives null.
	/// </summary>
	public static AudioClip getClip(string clipName)
	{
		if (!Util.isValid(clipName))
		{
			return null;
		}
		return Resources.Load(RESOURCE_BASE_VOICE + clipName) as AudioClip;
	}
}
