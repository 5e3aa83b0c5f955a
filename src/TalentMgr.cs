/*
 * Keeps the learned talents and their ranks, and, as an AttributeModifier, sums the effects at
 * each talent's current rank. Ranks are raised through addTalent and increaseTalentRank, with
 * canIncreaseTalentRank checking the level limit and requirements. saveData writes the spendable
 * points, a count and indexed id and rank keys, and loadData reads them back in the same order.
 * Talent ids resolve through TalentDefMgr, and unknown ids are never added.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalentMgr : MonoBehaviour, AttributeModifier
{
	protected List<TalentInstance> talents = new List<TalentInstance>();
	
	public static string PROP_TALENT_POINTS_TO_SPEND = "TalentPointsToSpend";
	public static string PROP_TALENT_COUNT = "TalentCount";
	
	public int talentPointsToSpend;
	
	/// <summary>
	/// This scratch accumulator is reused by getModifyValue.
	/// </summary>
	protected float valScratch;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public float getModifyValue(Attribute.AttributeId attId)
	{
		// The sum covers every talent's effects at its current rank that match attId; for example,
		// +5 and +3 give 8, and no match gives 0. Each rank must be a valid index into
		// talentLevels.
		valScratch = 0; 
		foreach(TalentInstance ti in this.talents)
		{
			foreach(TalentEffect te in ti.def.talentLevels[ti.rank].listTalentEffects)
			{
				if (te.attId == attId)
				{
					valScratch += te.modValue; 
				}
			}
		}
		
		return valScratch;
	}
	
	// ==============================================================
	// Create and rename values for save/load logic
	// ==============================================================
	protected string getDataId(int index, string suffix)
	{
		// For example, index 2 with suffix "rank" gives "Talent.2.rank".
		return "Talent."+index+"."+suffix; 
	}

	// ==============================================================
	// Normal game play 
	// ==============================================================
	
	public void clear()
	{
		talents.Clear(); 
	}
	
	public bool hasTalent(string id)
	{
		if (this.getTalentInstance(id) == null)
			return false; 
	
		return true;
	}
	
	public TalentInstance getTalentInstance(string id)
	{
		foreach(TalentInstance ti in talents)
		{
			if (ti.def.id == id)
				return ti;
		}
		return null; 
	}
	
	/// <summary>
	/// This returns the existing instance if the talent is already known, and null if the id has no
	/// definition.
	/// </summary>
	public TalentInstance addTalent(string id)
	{
		if (!this.hasTalent(id))
		{
			TalentDef def = TalentDefMgr.getTalentDef(id);
			if (def != null)
			{
				TalentInstance ti = new TalentInstance(def); 
				talents.Add(ti); 
			}
		}
		return getTalentInstance(id); 
	}
	
	public void increaseTalentRank(string id)
	{
		// A talent not yet learned is added and then incremented in the same call.
		if (!this.hasTalent(id))
			this.addTalent(id); 
			
		TalentInstance ti = getTalentInstance(id);
		if (ti != null)
			ti.rank++;
	}
	
	/// <summary>
	/// A talent not yet learned counts as rank -1, so its first purchase targets rank 0; a
	/// definition with three levels allows ranks 0 to 2 only, each once its level's requirements are met.
	/// </summary>
	public bool canIncreaseTalentRank(string id)
	{
		int curRank = -1; 
		TalentInstance ti = getTalentInstance(id);
		if (ti != null)
			curRank = ti.rank; 
		
		int newRank = curRank + 1; 
		// Only the requirements of the level being bought are checked, and the definition lookup
		// assumes the id exists.
		if (newRank >= TalentDefMgr.getTalentDef(id).talentLevels.Count)
			return false;
		foreach (CharacterRequirement req in TalentDefMgr.getTalentDef(id).talentLevels[newRank].listRequirements)
			if (!req.verify())
				return false;
		return true; 
	}

	public void saveData(DataTable dt)
	{
		dt.setInt(TalentMgr.PROP_TALENT_POINTS_TO_SPEND, talentPointsToSpend); 
		// The count is written first so loadData knows how many indexed entries to read, and
		// indices follow list order.
		dt.setInt(TalentMgr.PROP_TALENT_COUNT, talents.Count); 
		
		int tNum = 0; 
		foreach(TalentInstance ti in talents)
		{
			dt.setString(this.getDataId(tNum, "id"), ti.def.id); 
			dt.setInt(this.getDataId(tNum, "rank"), ti.rank);
			tNum++; 
		}
	}
	
	public void loadData(DataTable dt)
	{
		this.talentPointsToSpend = dt.getInt(TalentMgr.PROP_TALENT_POINTS_TO_SPEND); 
		
		// Load talents learned
		int talentCount  = dt.getInt(TalentMgr.PROP_TALENT_COUNT,0); 
		// Talents already held are not cleared here; loaded entries are merged in through
		// addTalent.
		for(int t=0; t<talentCount; t++)
		{
			string tid = dt.getString(this.getDataId(t, "id")); 
			int rank = dt.getInt(this.getDataId(t, "rank")); 
			// Because addTalent ignores ids it already has, a duplicate id in the data keeps one
			// instance, which takes the last rank read, and unknown ids are skipped.
			TalentInstance ti = this.addTalent(tid); 
			if (ti != null)
				ti.rank = rank;
		}
	}
}
