/*
 * Holds one requirement as a type plus a string and an integer argument, and checks it against the
 * player. convertType turns a text name into a ReqType, and verify compares the player's level, or
 * the base value of the attribute named by sData, against nData.
 */
using UnityEngine;

public class CharacterRequirement
{
    public enum ReqType
    {
        CHARACTER_LEVEL, ATTRIBUTE_LEVEL, TALENT_LEVEL
    }
    public ReqType reqType;
    public string sData;
    public int nData;

    public CharacterRequirement(ReqType type, string sData, int nData)
    {
        reqType = type;
        this.sData = sData;
        this.nData = nData;
    }

    /// <summary>
    /// Compares the text against each enum name in turn. Any unknown text falls back to
    /// CHARACTER_LEVEL, so a misspelled type becomes a level check. Example: nData 5 with the
    /// player at level 4 fails.
    /// </summary>
    public static ReqType convertType(string s)
    {
        for (ReqType type = 0; type <= ReqType.TALENT_LEVEL; type++)
        {
            if (s == type.ToString())
            {
                return type;
            }
        }
        return ReqType.CHARACTER_LEVEL;
    }

    public bool verify()
    {
        if (reqType == ReqType.CHARACTER_LEVEL)
        {
            if (GameActorPlayer.instance.level >= nData)
            {
                return true;
            }
            return false;
        }
        if (reqType == ReqType.ATTRIBUTE_LEVEL)
        {
            if (GameActorPlayer.instance.attMgr.getAttribute(Attribute.convertAttributeId(sData)).getBaseValue() >= nData)
            {
                return true;
            }
            return false;
        }
        if (reqType == ReqType.TALENT_LEVEL)
        {
            return false;
        }
        return false;
    }
}
