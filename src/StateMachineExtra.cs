/*
 * Picks states at random by weight. Each added entry takes the next contiguous, half-open roll
 * range after the running total. generate rolls an integer below the total and returns the entry
 * whose range holds the roll. StateWeightInfo also carries a cooldown check, and MeleeStateInfo
 * holds the tuning values.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;

public class StateWeightInfoMgr
{
    protected List<StateWeightInfo> list;
    protected int totalWeight;
    
    public StateWeightInfoMgr()
    {
        list = new List<StateWeightInfo>();
    }
    
    public void addInfo(StateWeightInfo info)
    {
        // Entries with a weight below 1 are dropped, and so is a second add of the same instance,
        // which List.Contains detects by reference equality.
        if(info.weight < 1 )
            return;
        if(list.Contains(info))
            return;
        list.Add(info);
        // Example: after weights 35 and 35, an entry of weight 10 gets minRoll 70 and maxRoll 80.
        info.minRoll = totalWeight;
        info.maxRoll = info.minRoll + info.weight;
        totalWeight += info.weight;
    }
    
    public StateWeightInfo generate()
    {
        // The integer Random.Range excludes its maximum, so the rolls run from 0 to totalWeight-1
        // and fit the half-open ranges exactly.
        int roll = Random.Range(0,totalWeight);
        foreach(StateWeightInfo curInfo in list)
        {
            if(roll >= curInfo.minRoll && roll < curInfo.maxRoll)
                return curInfo;
        }
        return list[0];
    }
}


public class StateWeightInfo
{
    public int minRoll;
    public int maxRoll;
    public ActorState.StateId stateId;
    public int weight;
    public string sData;
    public float fData;
    public float minStateInterval;
    
    public StateWeightInfo(ActorState.StateId stateId, int weight, string sData = null, float fData = 0)
    {
        this.stateId = stateId;
        this.weight = weight;
        this.sData = sData;
        this.fData = fData;
    }
    
    public bool verifyInterval(float timeLastStateEntered)
    {
        // Example: with a 3-second interval and a state entered at time 10, this is false at 12.5
        // and true from 13 on.
        return !((Time.time - timeLastStateEntered) < minStateInterval);
    }
}

[System.Serializable]
public class MeleeStateInfo
{
    public float aggroRange = 10.0f;
    public int flurryWeight = 35;       // higher is more likely
    public int lungeWeight = 35;
    public int dodgeWeight = 20;
    public int defendWeight = 10; 
    public float dodgeMinInterval = 3.0f;
}
