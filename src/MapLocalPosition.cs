using UnityEngine;

//	used to represent a localized position in the scene that is not enclosed by a box collider
public class MapLocalPosition : MapLocalRegion
{
	public Transform tPlayerRegionPosition;
	public MapLocalRegion masterRegion;
	
	
    /// <summary>
    /// Forwards to masterRegion, giving the player the fixed tPlayerRegionPosition when set and
    /// everyone else their real position.
    /// </summary>
    public override bool calcMapPos(bool isPlayer, Vector3 pos, out Vector2 mapPos)
    {
		// With no master region the result is (0,0) and false.
		if(masterRegion == null){
			
			mapPos = Vector2.zero;
			return false;
		}
		
		if(isPlayer && tPlayerRegionPosition != null)
		{
			return masterRegion.calcMapPos(true, tPlayerRegionPosition.position, out mapPos);
		}
		return masterRegion.calcMapPos(false, pos, out mapPos);
		
	}
	
}
