/*
 * Tracks the player through a trigger volume for the local map. Entering swaps the overlay's
 * texture, group and current region and starts polling the player's position every half second;
 * leaving stops the polling.
 */
using UnityEngine;

public class MapLocalRegion : MonoBehaviour
{
	public Texture tex;
	public string groupId;
	public Vector3 playerWorldPos;
	
	
	protected GuiMapLocalOverlay localMap;
	
	// Use this for initialization
	void Start ()
	{
		localMap = (GuiMapLocalOverlay)FindObjectOfType(typeof(GuiMapLocalOverlay));
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer != MyGameMgr.LAYER_PLAYER){
			return;
		}
		
		localMap.mapElem.renderer.material.mainTexture = tex;
		
		
		localMap.groupId = groupId;
		localMap.setCurrentRegion(this);
		
		InvokeRepeating("updateMapPos", .5f, .5f);
		
	}
	
	public void updateMapPos()
	{
		if(collider.bounds.Contains(GameActorPlayer.instance.myTransform.position))
		{
			playerWorldPos = GameActorPlayer.instance.myTransform.position;
		}
	}
	
	public virtual bool calcMapPos(bool isPlayer, Vector3 pos, out Vector2 mapPos)
	{
		
		if(collider.bounds.Contains(pos))
		{
			mapPos = Vector2.zero;
			
			// Normalizes x and z to 0..1 across the bounds; e.g. min x 10, size x 20 and pos x 15
			// give 0.25.
			mapPos.x = (pos.x - collider.bounds.min.x)/collider.bounds.size.x;
			mapPos.y = (pos.z - collider.bounds.min.z)/collider.bounds.size.z;
			
			return true;
		}
		
		mapPos = Vector2.zero;
		return false;
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.layer != MyGameMgr.LAYER_PLAYER){
			return;
		}
		
		CancelInvoke();
	}
}
