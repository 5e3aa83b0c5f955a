/*
 * Defines talents as data. A TalentDef has an id, a name, a tag, an optional parent and a list of
 * levels, and each TalentLevel carries attribute effects, character requirements and text per
 * language.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalentEffect
{
    public Attribute.AttributeId attId;
    public float modValue;

    public TalentEffect()
    {
    }
}

public class TalentLevel
{
    public List<TalentEffect> listTalentEffects = new List<TalentEffect>();
    public List<CharacterRequirement> listRequirements = new List<CharacterRequirement>();
    protected Dictionary<string, string> dictText = new Dictionary<string, string>();

    public TalentLevel()
    {

    }

    public void setText(string txt)
    {
        setText(LanguageConfig.ENGLISH, txt);
    }
    public void setText(string language, string txt)
    {
        // Dictionary.Add throws when a language already has text, so each level accepts one text
        // per language.
        dictText.Add(language, txt);
    }

    public string getText()
    {
        return getText(LanguageConfig.currentLanguage);
    }
    public string getText(string lang)
    {
        // The indexer throws when the language has no entry; there is no fallback to English.
        return dictText[lang];
    }
}

public class TalentDef
{
    public string id;
    public string name;
    public string talentTag;
    public TalentDef parentTalentDef;
    public List<TalentLevel> talentLevels = new List<TalentLevel>();

    public TalentDef(string id, string name, string talentTag)
    {
        this.id = id;
        this.name = name;
        this.talentTag = talentTag;
    }
}
