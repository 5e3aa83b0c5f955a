/*
 * Holds one actor's attributes keyed by id, plus a list of modifiers applied to every read of an
 * effective value. Reads of a missing attribute fall back to neutral defaults instead of failing.
 * saveData and loadData keep base values, progress and unspent points, but not modifiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttributeMgr : MonoBehaviour
{
    public static string PROP_ATTRIBUTE_COUNT = "AttributeCount";
    public static string PROP_ATTRIBUTE_POINTS_TO_SPEND = "AttributePointsToSpend";

    protected string attMgrId;

    public int attributePointsToSpend = 0;
    protected Dictionary<Attribute.AttributeId, Attribute> atts = new Dictionary<Attribute.AttributeId, Attribute>();
    protected List<AttributeModifier> modifiers = new List<AttributeModifier>();
    
    void Awake()
    {
    }

	void Start()
	{
	}

    public void setId(string s)
    {
        attMgrId = s;
    }

    public void setAttribute(Attribute.AttributeId attId, float baseVal)
    {
        // Creates the attribute if needed, then sets the base either way.
        Attribute att = getAttribute(attId);
        if (att == null)
        {
            att = new Attribute(attId, baseVal);
            atts[attId] = att;
        }
        att.setBase(baseVal);
    }

    public Attribute getAttribute(Attribute.AttributeId attId)
    {
        return getAttribute(attId, false);
    }

    public Attribute getAttribute(Attribute.AttributeId attId, bool create)
    {
        Attribute att = null;
		// With create true, a missing attribute is added with base 0 and returned; otherwise null
		// is returned.
		if (!atts.TryGetValue(attId, out att))
		{
			if (create)
			{
				setAttribute(attId, 0);
				return atts[attId];
			}
			return null;
		}

        return att;
    }

    public float getAttributeValue(Attribute.AttributeId attId)
    {
        Attribute att = null;
        if (atts.TryGetValue(attId, out att))
        {
            return att.getValue(modifiers);
        }

        return 0;
    }

    /** Gets the attribute value as a multiplier (ex: +0% = 1) */
    public float getAttributeValueAsPercentFactor(Attribute.AttributeId attId)
    {
        Attribute att = null;
        // Example: a value of 25 gives (25 + 100) * 0.01 = 1.25; a missing attribute gives 1,
        // meaning no change.
        if (atts.TryGetValue(attId, out att))
        {
            float result = att.getValue(modifiers);
            result += 100;
            result *= 0.01f;
            return result;
        }

        return 1;
    }

    /** Gets the attribute value as a fraction (ex: +50% = 0.5) */
    public float getAttributeValueAsPercent(Attribute.AttributeId attId)
    {
        Attribute att = null;
        // Example: 50 gives 0.5, and a missing attribute gives 0.
        if (atts.TryGetValue(attId, out att))
        {
            float result = att.getValue(modifiers);
            result *= 0.01f;
            return result;
        }

        return 0;
    }

    public int getAttributeValueInt(Attribute.AttributeId attId)
    {
        Attribute att = null;
        if (atts.TryGetValue(attId, out att))
        {
            // Truncates toward zero, so 3.9 gives 3 and -3.9 gives -3.
            return (int)att.getValue(modifiers);
        }

        return 0;
    }

    public void addModifier(AttributeModifier attMod)
    {
        // A modifier already in the list is not added twice, so it counts once toward every value.
        if (modifiers.Contains(attMod) == false)
        {
            modifiers.Add(attMod);
        }
    }

    public void removeModifier(AttributeModifier attMod)
    {
        // Removing a modifier that is not in the list does nothing.
        modifiers.Remove(attMod);
    }

    protected string getDataId(int index, string suffix)
    {
        // Keys look like "Att.3.val".
        return "Att." + index + "." + suffix;
    }

    public void saveData(DataTable dt)
    {
        dt.setInt(AttributeMgr.PROP_ATTRIBUTE_POINTS_TO_SPEND, this.attributePointsToSpend);
        dt.setInt(AttributeMgr.PROP_ATTRIBUTE_COUNT, atts.Count);
        
        int count = 0;
        foreach (KeyValuePair<Attribute.AttributeId, Attribute> pair in this.atts)
        {
            // Enum ids are stored as their int values, which ties saves to the AttributeId order.
            dt.setInt(getDataId(count, "id"), (int)pair.Key);
            dt.setFloat(getDataId(count, "val"), pair.Value.getBaseValue());
            dt.setFloat(getDataId(count, "prog"), pair.Value.getProgress());
            
            count++;
        }
    }

    public void loadData(DataTable dt)
    {
        this.attributePointsToSpend = dt.getInt(AttributeMgr.PROP_ATTRIBUTE_POINTS_TO_SPEND);
        
        int count = dt.getInt(AttributeMgr.PROP_ATTRIBUTE_COUNT, 0);

        for (int i = 0; i < count; i++)
        {
            Attribute.AttributeId id = (Attribute.AttributeId)dt.getInt(getDataId(i, "id"), 0);
            float val = dt.getFloat(getDataId(i, "val"), 0);
            float prog = dt.getFloat(getDataId(i, "prog"), 0);

            // Merges into the current map, so attributes missing from the save keep their values;
            // progress is set after setAttribute because that call ensures the entry exists.
            this.setAttribute(id, val);
            this.getAttribute(id).setProgress(prog);
        }
    }
}
