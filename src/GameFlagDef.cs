using System.Collections.Generic;

/// <summary>
/// A named story flag. A set flag is kept as a player achievement under the flag's id (ActionDef
/// "SetFlag", ConditionDef HAS_GAME_FLAG); the definition gives its localized name.
/// </summary>
public class GameFlagDef
{
	public string id;

	protected Dictionary<string,string> dictText = new Dictionary<string, string>();

	public GameFlagDef(string id)
	{
		this.id = id;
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
