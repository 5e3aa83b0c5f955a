/*
 * When activated while its KeyLock is locked, logs msg1 and then msg2, skipping any that is empty.
 * With no KeyLock, or an unlocked one, nothing happens.
 */
using UnityEngine;

public class WorldPlayerHome : MonoBehaviour 
{
	public string msg1;
	public string msg2;
	
	protected KeyLock keyLock;

	void Start() 
	{
		keyLock = gameObject.GetComponent<KeyLock>();
	}
	
	public void onActivate() 
	{
		if (keyLock!=null && keyLock.isLocked()) {
			if (Util.isValid(msg1)) {
				GameEventLog.instance.onGameEvent(msg1);
			}
			if (Util.isValid(msg2)) {
				GameEventLog.instance.onGameEvent(msg2);
			}
		}
	}
}
