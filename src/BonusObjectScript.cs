using UnityEngine;

[System.Serializable]
public class BonusObjectScript : MonoBehaviour {
    public bool usePlayerSpeed;
    public float playerSpeedMultiplier;
    public float forwardForce;
    public Vector3 spinForces;
    public float deactivateOnPos;
    public GiftPickup giftPickup;
    public Animation anim;
    public bool allowFreeze;

    private Vector3 velocity;

    private playerScript plyr;

    private bool frozen;

    /// <summary>
    /// Start this instance.
    /// </summary>
    public virtual void Start() {
        // Cache the player object:
        plyr = GlobalState.GetInstance().playerObject;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update() {
        
        if(allowFreeze) {
            // Are we still frozen?
            if(Time.timeSinceLevelLoad < plyr.globalState.freezeEndTime) {
                
                // Stop animation if we are not already frozen
                if(!frozen) {
                    anim.Stop();
                    frozen = true;
                }
                
                return;
            } else {
            
                // Resume animation:
                if(frozen) {
                    frozen = false;
                    anim.Play();
                }
            }
        
        }
        // check to see if we overshot the bonus
        if(transform.position.z >= deactivateOnPos) {
            
            // Set respective boolean to false:
            if(giftPickup.pickupType == PickupType.BonusFrenzy)
                plyr.globalState.trafficDir.spawnedFrenzy = false;
            else if(giftPickup.pickupType == PickupType.BonusMagnet)
                plyr.globalState.trafficDir.spawnedMagnet = false;
            else if(giftPickup.pickupType == PickupType.BonusScoreMultiplier)
                plyr.globalState.trafficDir.spawnedMultiplier = false;
            
            gameObject.SetActive(false);
            return;
        }

        // set velocity
        if (usePlayerSpeed)
            velocity = new Vector3(0, 0, plyr.playerSpeed * playerSpeedMultiplier);
        else
            velocity = new Vector3(0, 0, forwardForce);

        // move bonus
        transform.position += velocity * GlobalState.deltaTime;

        // rotate bonus
        transform.eulerAngles += spinForces * GlobalState.deltaTime;
    }
}
