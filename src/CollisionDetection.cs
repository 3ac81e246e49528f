using UnityEngine;

[System.Serializable]
public class CollisionDetection : MonoBehaviour {
	
	// Tags of GameObject to send message to
	public string[] objectsToSendMessageTag;
	
	// Message to send to object
	public string[] tagMessages;
	
	// Send messages using BroadcastMessage instead of SendMessage
	public bool broadcastMessage;
    
    public bool destroyOnCollision;
	
	// Disable obstacle collider
	public bool disableCollision;
	
	// Disable time
	public float disableTime;
	
	// Only react to colliders with a specific tag
	public bool checkForSpecificTag;
	public string colliderTag;
	
	// At what time the collided happened
	private float collisionHitTime;
	
	// GameObject reference
	private GameObject currentGameObject;

    /// <summary>
    /// OnTriggerEnter callback.
    /// </summary>
    /// <param name="other">Collision</param>
    public virtual void OnTriggerEnter(Collider other) {
		
		// Check to see if the collided object has the correct tag:
		if(checkForSpecificTag && other.gameObject.tag != colliderTag) {
			return;
		}
		
		// Time of collision:
		collisionHitTime = Time.timeSinceLevelLoad;
		
		disableCollision = true;
		
		if(objectsToSendMessageTag == null || tagMessages == null || objectsToSendMessageTag.Length != tagMessages.Length)
			return;
		
		for(int i = 0; i < objectsToSendMessageTag.Length; ++i) {
			currentGameObject = GameObject.FindWithTag(objectsToSendMessageTag[i]);
			
			if(broadcastMessage)
				currentGameObject.BroadcastMessage(tagMessages[i], 0f, SendMessageOptions.DontRequireReceiver);
			else
				currentGameObject.SendMessage(tagMessages[i], 0f, SendMessageOptions.DontRequireReceiver);
			
		}
        
        if(destroyOnCollision) Destroy(gameObject);
	}

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update() {
		if(disableCollision) {
			// Iff collsion enabled and time passed;
			collider.isTrigger = false;
			
			if(Time.timeSinceLevelLoad - collisionHitTime > 0.5f) {
				collider.isTrigger = true;
				disableCollision = false;
			}
		}
	}
}
