/*
 * Data definition with an optional list of ConditionDef checks, created on the first addCondition;
 * with no list, hasConditions is false and isConditionsMet is true.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionalDataDef : DataDef
{
    protected List<ConditionDef> listConditions;

    public ConditionalDataDef()
    {
    }

    public void addCondition(ConditionDef condDef)
    {
        if (listConditions == null)
        {
            listConditions = new List<ConditionDef>();
        }

        listConditions.Add(condDef);
    }

    public bool hasConditions()
    {
        if (listConditions == null) { return false; }
        return true;
    }

    public bool isConditionsMet()
    {
        if (listConditions == null) { return true; }

        // Every condition must pass; the loop stops at the first failure, so later conditions are
        // not evaluated.
        foreach (ConditionDef condition in listConditions)
        {
            if (condition.isMet() == false)
            {
                return false;
            }
        }
        return true;
    }

    public List<ConditionDef> getConditions()
    {
        return listConditions;
    }
}
