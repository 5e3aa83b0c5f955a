/*
 * Moving platform that carries the actors standing in its trigger. Actors on the player or enemy
 * layer join a list on enter and leave it on exit. When objTrackPhysics is set, the platform
 * copies that rigidbody's movement each LateUpdate and can turn to face its direction of travel;
 * activating on enter pushes the body forward. Every frame, the platform's change in position and
 * yaw since the last frame is applied to each listed actor.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldPlatform : GameBehaviourPersistent 
{
	public bool activateOnEnter = true;
	public GameObject objTrackPhysics;
	public GameObject objActorLandForce;
	public float activateForce = 3.0f;
	public bool followMoveDirection = true;

	private Transform myTransform;
	/// <summary>
	/// Last seen position of the tracked body; each frame's movement is measured against it.
	/// </summary>
	protected Vector3 lastPosTrackObject;
	
	private List<GameActor> listGameActors = new List<GameActor>();

	private Vector3 lastPos;
	private Vector3 posDelta;
	private float lastY;
	private float deltaY;

	void Awake() 
	{
		myTransform = transform;
		if (objTrackPhysics!=null) {
			lastPosTrackObject = objTrackPhysics.transform.position;
			// The tracked body starts asleep, so it stays put until a trigger push wakes it.
			objTrackPhysics.rigidbody.Sleep();
		}
	}

	public override void onGameInit(InitLevel initLevel) 
	{
		if (initLevel==InitLevel.THREE) {
			if (objTrackPhysics!=null) {
				lastPosTrackObject = objTrackPhysics.transform.position;
			}
			// Baselines are taken from the restored pose, so the first delta is not measured from
			// the zero vector.
			lastPos = myTransform.position;
			lastY = myTransform.rotation.eulerAngles.y;
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.layer!=MyGameMgr.LAYER_PLAYER && other.gameObject.layer!=MyGameMgr.LAYER_ENEMY) {
			return;
		}
		
		GameActor ga = other.GetComponent<GameActor>();
		if (ga==null) {
			return;
		}
		if (!listGameActors.Contains(ga)) {
			listGameActors.Add(ga);
		}
		if (objActorLandForce!=null) {
			// Each qualifying entry gives the landing object a downward impulse of 5.
			objActorLandForce.rigidbody.AddForce(-5*Vector3.up, ForceMode.Impulse);
		}

		if (activateOnEnter) {
			// The activate message travels up the hierarchy and needs no receiver.
			gameObject.SendMessageUpwards(SwipeLook.MSG_ACTIVATE, SendMessageOptions.DontRequireReceiver);
			
			if (objTrackPhysics!=null) {
				// The baseline is reset before the push, so only movement from this point on is
				// copied.
				lastPosTrackObject = objTrackPhysics.transform.position;
				objTrackPhysics.rigidbody.AddForce(myTransform.forward*activateForce, ForceMode.Impulse);
			}

		}
	}
	
	void OnTriggerExit(Collider other) 
	{
		GameActor ga = other.GetComponent<GameActor>();
		if (ga==null) {
			return;
		}
		listGameActors.Remove(ga);
	}
	
	private void LateUpdate()
	{
		// track physics object movement delta
		if (objTrackPhysics!=null && !objTrackPhysics.rigidbody.IsSleeping()) {  // this prevents them from blowing themselves to bits
			posDelta = objTrackPhysics.transform.position - lastPosTrackObject;
			lastPosTrackObject = objTrackPhysics.transform.position;
			
			if (posDelta!=Vector3.zero) {
				myTransform.position += posDelta;
				if (followMoveDirection) {
					// Turns toward the direction of travel at a rate of 3 times deltaTime per
					// frame instead of snapping.
					myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(posDelta.normalized), 3.0f*Time.deltaTime);
				}
			}
		}
		
		// track platform movement delta
		posDelta = myTransform.position - lastPos;
		lastPos = myTransform.position;
		if (posDelta!=Vector3.zero) {
			foreach (GameActor ga in listGameActors) {
				ga.myTransform.position += posDelta;
			}
		}
		
		// track platform rotate delta
		deltaY = lastY - myTransform.rotation.eulerAngles.y;
		lastY = myTransform.rotation.eulerAngles.y;
		if (deltaY!=0) {
			foreach (GameActor ga in listGameActors) {
				if (ga.isPlayer()) {
					// The player turns its look angle; other actors have their transforms rotated.
					ga.asPlayer().getSwipeLook().modifyLookAngle(-deltaY);
				} else {
					ga.myTransform.RotateAround(Vector3.up, -deltaY*Mathf.Deg2Rad);
				}
			}
		}
	}
	
}
