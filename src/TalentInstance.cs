/*
 * Pairs a talent definition with a rank that starts at -1.
 */
using UnityEngine;

public class TalentInstance
{
    public TalentDef def;
    public int rank;

    public TalentInstance(TalentDef def)
    {
        this.def = def;
        this.rank = -1;
    }
}
