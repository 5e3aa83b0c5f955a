/*
 * At start, this sets the SimpleGUIMesh on this object to show icon iconId, using the assigned
 * IconConfigMgr or MyGameMgr.gameIconMgr when none is assigned.
 */
using UnityEngine;

public class IconAutoConfigure : MonoBehaviour {
	
	
	
	public int iconId;
	
	public IconConfigMgr iconConfig;

	
	// Use this for initialization
	void Start () 
	{
		if(iconConfig == null)
		{
			iconConfig = MyGameMgr.gameIconMgr;
		}
		
		
		SimpleGUIMesh me = GetComponent<SimpleGUIMesh>();
		
		if(me != null)
		{
			iconConfig.configure(me,iconId);
		}
		
		
	}
}
