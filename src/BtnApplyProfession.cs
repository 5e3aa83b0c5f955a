/*
 * Loads profession info, looks up the profession picked by the cycle control through the
 * PROFESSIONS list, and applies that profession's bonuses.
 */
using UnityEngine;

public class BtnApplyProfession : SimpleEventHandler
{
	public BtnApplyProfession ()
	{
	}

    public override void onEvent(SimpleGUIElement elem)
    {
		ProfessionInfo.loadProfessionInfo();
		ProfessionInfo currentProfession = ProfessionInfo.professions [ProfessionInfo.PROFESSIONS [CycleProfession.currentProfession]];
		currentProfession.applyBonuses();
    }
}


//end of file
