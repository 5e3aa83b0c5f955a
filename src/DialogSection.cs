using System.Collections.Generic;

/// <summary>
/// One spoken part of a dialog: text per language, an optional voice clip and the emote group the
/// speaker plays.
/// </summary>
public class DialogSection
{
	public string voiceClipName;
	public string emoteGroup;

	protected Dictionary<string,string> dictText = new Dictionary<string, string>();

	public void setVoiceClipName(string s)
	{
		voiceClipName = s;
	}

	public void setText(string language, string txt)
	{
		dictText.Add(language, txt);
	}

	public string getText()
	{
		return getText(LanguageConfig.currentLanguage);
	}

	public string getText(string lang)
	{
		return dictText[lang];
	}
}
