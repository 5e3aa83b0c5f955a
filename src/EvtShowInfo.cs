/*
 * Cut-scene event that opens the InfoPanel with a title and message, with an optional highlight at
 * a relative position. It stays active until the panel reports it is no longer shown.
 */
using UnityEngine;

/// <summary>
/// Shows an GuiInfo message panel.
/// </summary>
public class EvtShowInfo : CutSceneEvent
{
	protected string title;
	protected string msg;
	protected bool showHilight;
	protected Vector2 relPosHilight;
	protected bool flash;

	public static EvtShowInfo create(string title, string msg, bool showHilight, Vector2 relPosHilight, bool flash)
	{
		EvtShowInfo a = (EvtShowInfo)ScriptableObject.CreateInstance(typeof(EvtShowInfo));
		a.title = title;
		a.msg = msg;
		a.showHilight = showHilight;
		a.relPosHilight = relPosHilight;
		a.flash = flash;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		InfoPanel.instance.showInfoMessage(title, msg);
		if (showHilight) {
			InfoPanel.instance.showHilight(relPosHilight, flash);
		}
	}

	public override void onUpdate(CutScene cs)
	{
		// Completion therefore waits for whatever closes the panel.
		if (!InfoPanel.instance.isShown()) {
			setComplete();
		}
	}
}
