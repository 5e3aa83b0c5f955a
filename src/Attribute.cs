/*
 * Models actor stats. AttributeId names every stat, and a static AttInfo table built once gives
 * each id a display name, description, percentage flag and per-use progress step. Each Attribute
 * instance holds one stat's base value plus fractional progress. Using a skill calls earnProgress,
 * which builds up steps until progress reaches 1 and then raises the base by one, capped by a
 * maximum taken from the player's level. Effective values are the base plus whatever a list of
 * AttributeModifier objects adds, and AttEffect formats a single id and amount for display.
 */
using System;
using System.Collections.Generic;

public class AttEffect
{
    public Attribute.AttributeId attId;
    public float amount;
    public bool isFixed;

    public AttEffect(Attribute.AttributeId attId, float amount)
    {
        this.attId = attId;
        this.amount = amount;
    }

    public override string ToString()
    {
        // Takes the name from attInfo and truncates the amount toward zero, so 2.7 shows "Strength
        // +2" and -3 shows "Strength -3". An amount of 0.5 passes the > 0 test yet prints "+0",
        // and 0 prints with no sign. An id with no attInfo entry, such as LAST, throws on the
        // lookup.
        if (amount > 0)
        {
            return Attribute.attInfo[attId].name + " +" + (int)amount;
        }
        else
        {
            return Attribute.attInfo[attId].name + " " + (int)amount;
        }
    }
}

/// <summary>
/// Static description of one attribute kind, shared by every Attribute with that id.
/// </summary>
public class AttInfo
{
    public string name;
    public string desc;
    /// <summary>
    /// Fraction of a level gained per use; e.g. numUsesToLevel 4 gives 0.25, so four uses fill the
    /// bar.
    /// </summary>
    public float progressStep;

    /// <summary>
    /// This initializer is always replaced by the constructor argument.
    /// </summary>
    public int numUsesToLevel = 20;
	public bool isPercentage;

    public AttInfo(string name, string desc, int numUsesToLevel)
    {
        this.name = name;
        this.desc = desc;
        this.numUsesToLevel = numUsesToLevel;
        progressStep = calcProgressStepByNumUses(this.numUsesToLevel);
    }

    protected float calcProgressStepByNumUses(int numUsesToLevel)
    {
        // Values below 1 give a step of 0, which makes earnProgress add nothing, so such
        // attributes never level through use.
        if (numUsesToLevel < 1)
        {
            return 0;
        }

        return (1f / (float)numUsesToLevel);
    }

	/// <summary>
	/// Returns this so the static table can chain the call onto the constructor.
	/// </summary>
	public AttInfo setIsPercentage(bool b)
	{
		this.isPercentage = b;
		return this;
	}
}

public class Attribute
{
    /// <summary>
    /// Values run from STRENGTH = 0 with no gaps, and these numbers are what AttributeMgr saves, so
    /// inserting or reordering members changes how saved data loads. LAST is a sentinel with no
    /// attInfo entry.
    /// </summary>
    public enum AttributeId
    {
        STRENGTH,           /* 0 */
        AGILITY,
        ENDURANCE,
        INTELLECT,
        SPIRIT,

        AXE,
        BLADE,
        BLUNT,
        SPEAR,
        BOW,
        CROSSBOW,
        POWDER,
        MAGIC,
        BLOCK,              
        DEFEND,
        THROWN,
        PICK_LOCK,
        SPEECH,
        STEALTH,
        NATURAL,
        CRITICAL_CHANCE,
        MELEE_DAMAGE_BONUS,
        RANGE_DAMAGE_BONUS,
        MAGIC_DAMAGE_BONUS,
        MAGIC_EFFICIENCY_BONUS,
        KNOCKDOWN_RESIST,
        JUMP_BONUS,
        MOVE_SPEED_BONUS,
        BLOCK_BONUS,
        DEFEND_BONUS,
        GOLD_BONUS,
        XP_BONUS,
        HEALTH_REGEN_BONUS,
        MANA_REGEN_BONUS,
        RIDE_SPEED_BONUS,
        FALL_DAMAGE_RESIST,
        POISON_RESIST,
        STEALTH_MOVE,
        STEALTH_ATTACK,
        STEALTH_ACTION,
        LAST
    };

    /// <summary>
    /// Filled by the static constructor with one entry per id except LAST.
    /// </summary>
    public static Dictionary<AttributeId, AttInfo> attInfo;

    /// <summary>
    /// Uses per level for the skill groups. Static field initializers run before the static
    /// constructor body, so these hold their values when the table below reads them.
    /// </summary>
    protected static int meleeProgressUses = 4;
    protected static int rangeProgressUses = 3;
    protected static int otherProgressUses = 3;
    protected static int defendProgressUses = 1;
    protected static int lockpickProgressUses = 1;

    public AttributeId attId;

    protected float baseVal;
    protected float progressValue = 0;

    public Attribute(AttributeId attId, float baseVal)
    {
        this.attId = attId;
        this.baseVal = baseVal;
    }

    static Attribute()
    {
        // Core stats, NATURAL and every bonus entry pass 0 uses, so they never level through
        // earnProgress; the bonus entries are also flagged as percentages.
        attInfo = new Dictionary<AttributeId, AttInfo>();

        attInfo.Add(AttributeId.STRENGTH,               new AttInfo("Strength", "Strength increases your melee damage and the amount of weight you can carry.", 0));
        attInfo.Add(AttributeId.AGILITY,                new AttInfo("Agility", "Agility increases your ranged weapon damage.", 0));
        attInfo.Add(AttributeId.ENDURANCE,              new AttInfo("Endurance", "Endurance increases your maximum health.", 0));
        attInfo.Add(AttributeId.INTELLECT,              new AttInfo("Vigor", "Vigor increases your maximum energy.", 0));
        attInfo.Add(AttributeId.SPIRIT,                 new AttInfo("Spirit", "Spirit", 0));
        attInfo.Add(AttributeId.AXE,                    new AttInfo("Axe", "Axe", meleeProgressUses));
        attInfo.Add(AttributeId.BLADE,                  new AttInfo("Blade", "Blade", meleeProgressUses));
        attInfo.Add(AttributeId.BLUNT,                  new AttInfo("Blunt", "Blunt", meleeProgressUses));
        attInfo.Add(AttributeId.SPEAR,                  new AttInfo("Spear", "Spear", meleeProgressUses));
        attInfo.Add(AttributeId.BOW,                    new AttInfo("Bow", "Bow", rangeProgressUses));
        attInfo.Add(AttributeId.CROSSBOW,               new AttInfo("Crossbow", "Crossbow", rangeProgressUses));
        attInfo.Add(AttributeId.POWDER,                 new AttInfo("Powder", "Powder", rangeProgressUses));
        attInfo.Add(AttributeId.MAGIC,                  new AttInfo("Magic", "Magic", rangeProgressUses));
        attInfo.Add(AttributeId.BLOCK,                  new AttInfo("Block", "Block", rangeProgressUses));
        attInfo.Add(AttributeId.DEFEND,                 new AttInfo("Defend", "Defend", defendProgressUses));
        attInfo.Add(AttributeId.THROWN,                 new AttInfo("Thrown", "Thrown", rangeProgressUses));
        attInfo.Add(AttributeId.PICK_LOCK,              new AttInfo("Pick Lock", "Pick Lock", lockpickProgressUses));
        attInfo.Add(AttributeId.SPEECH,                 new AttInfo("Speech", "Speech", otherProgressUses));
        attInfo.Add(AttributeId.STEALTH,                new AttInfo("Stealth", "Stealth", otherProgressUses));
        attInfo.Add(AttributeId.NATURAL,                new AttInfo("Natural", "Natural", 0));

        attInfo.Add(AttributeId.CRITICAL_CHANCE,        new AttInfo("Critical Chance", "Critical Chance", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.MELEE_DAMAGE_BONUS,     new AttInfo("Melee Damage Bonus", "Melee Damage Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.RANGE_DAMAGE_BONUS,     new AttInfo("Range Damage Bonus", "Range Damage Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.MAGIC_DAMAGE_BONUS,     new AttInfo("Magic Damage Bonus", "Magic Damage Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.MAGIC_EFFICIENCY_BONUS, new AttInfo("Magic Efficiency Bonus", "Magic Efficiency Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.KNOCKDOWN_RESIST,       new AttInfo("Knockdown Resist", "Knockdown Resist", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.JUMP_BONUS,             new AttInfo("Jump", "Jump", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.MOVE_SPEED_BONUS,       new AttInfo("Move Speed", "Move Speed", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.BLOCK_BONUS,            new AttInfo("Block Bonus", "Block Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.DEFEND_BONUS,           new AttInfo("Defend Bonus", "Defend Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.GOLD_BONUS,             new AttInfo("Gold Bonus", "Gold Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.XP_BONUS,               new AttInfo("XP Bonus", "XP Bonus", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.HEALTH_REGEN_BONUS,     new AttInfo("Health Regeneration", "Health Regeneration", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.MANA_REGEN_BONUS,       new AttInfo("Energy Regeneration", "Energy Regeneration", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.RIDE_SPEED_BONUS,       new AttInfo("Ride Speed", "Ride Speed", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.FALL_DAMAGE_RESIST,     new AttInfo("Fall Damage Resist", "Fall Damage Resist", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.POISON_RESIST,          new AttInfo("Poison Resist", "Poison Resist", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.STEALTH_MOVE,           new AttInfo("Stealth Move", "Stealth Move", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.STEALTH_ATTACK,         new AttInfo("Stealth Attack", "Stealth Attack", 0).setIsPercentage(true));
        attInfo.Add(AttributeId.STEALTH_ACTION,         new AttInfo("Stealth Action", "Stealth Action", 0).setIsPercentage(true));
    }

    public static AttributeId convertAttributeId(string s)
    {
        // Case-sensitive match against each member name, including "LAST"; any unmatched string,
        // null included, falls back to STRENGTH.
        for (AttributeId id = AttributeId.STRENGTH; id <= AttributeId.LAST; id++)
        {
            if (s == id.ToString())
            {
                return id;
            }
        }

        return AttributeId.STRENGTH;
    }

    public float getValue(List<AttributeModifier> modifiers)
    {
        // Adds each modifier's contribution for this attribute id to the base; a null list yields
        // just the base. Example: base 10 with modifiers adding 2 and -1 gives 11.
        if (modifiers != null)
        {
            float result = baseVal;
            foreach (AttributeModifier mod in modifiers)
            {
                result += mod.getModifyValue(attId);
            }
            return result;
        }
        else
        {
            return baseVal;
        }
    }

    public float getBaseValue()
    {
        return baseVal;
    }

    public void setBase(float val)
    {
        // setBase and modifyBase skip the level cap that increment enforces.
        this.baseVal = val;
    }

    public void modifyBase(float valDelta)
    {
        this.baseVal += valDelta;
    }

    public float getProgress()
    {
        return this.progressValue;
    }

    public void setProgress(float p)
    {
        this.progressValue = p;
    }

    /** Returns true if the attribute was increased. */
    public bool increment()
    {
        // Refuses to raise a base already at or above the cap; the raise is always exactly one.
        if (isMaxValue()) { return false; }

        this.baseVal++;

        return true;
    }

    /** Returns true if the attribute was increased. */
    public bool earnProgress()
    {
        return earnProgress(1);
    }

    /** Returns true if the attribute was increased. */
    public bool earnProgress(float progressFactor)
    {
        // Adds progressFactor times the step, and once the total reaches 1 it raises the base by
        // one and resets progress to 0, discarding any overflow. Example: step 0.25 and progress
        // 0.9 reach 1.15, giving one level and 0 progress. A large factor still grants only one
        // level per call, and a negative factor lowers progress.
        if (isMaxValue()) { return false; }

        this.progressValue += (progressFactor * attInfo[attId].progressStep);
        if (this.progressValue >= 1)
        {
            this.increment();
            this.progressValue = 0;
            return true;
        }
        return false;
    }

    public bool isMaxValue()
    {
        // The cap comes from the player's level for every Attribute, whatever actor owns it, so
        // GameActorPlayer.instance must be set before increment or earnProgress runs.
        if (baseVal >= MyGameMgr.getMaxSkillLevel(GameActorPlayer.instance.level))
        {
            return true;
        }

        return false;
    }
}
