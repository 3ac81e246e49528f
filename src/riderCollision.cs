/*
 * Drives a thrown rider once a short delay passes: while its body is at or below height 1 it
 * drains the player's speed toward zero and shoves it forward. It plays one random impact sound
 * per landing, and climbing above height 4 re-arms that sound.
 */
using System;
using UnityEngine;

using Boo.Lang.Runtime;

using UnityScript;
using UnityScript.Lang;

[System.Serializable()]
public class riderCollision : MonoBehaviour {
    public AudioClip[] impactSnd;

    private Transform _transform;

    private Rigidbody _rigidbody;

    private bool crashed;

    private int lastCrashSoundTime;

    private AudioSource audioSource;

    private playerScript plyr;

    private float timeToStart;

    private bool onGround;

    private bool canPlayImpact = true;

    public virtual void Start() {
        _transform = transform;
        _rigidbody = rigidbody;
        plyr = GlobalState.GetInstance().playerObject;
        // The 0.25 second delay on the shared game clock keeps FixedUpdate idle until then.
        timeToStart = GlobalState.time + 0.25f;
    }
    public virtual void FixedUpdate() {
        if(GlobalState.time >= timeToStart) {
            int impactSoundIndex = UnityEngine.Random.Range(0, impactSnd.Length);
            // Height 1 counts as ground; each step there cuts speed by deltaTime times 20, so
            // speed 10 with deltaTime 0.02 becomes 9.6, and speed never goes below zero.
            if(_transform.position.y <= 1) {
                plyr.playerSpeed -= GlobalState.deltaTime * 20;
                if(plyr.playerSpeed <= 0) {
                    plyr.playerSpeed = 0;
                }
                if(!onGround) {
                    if(canPlayImpact) {
                        audio.PlayOneShot(impactSnd[impactSoundIndex]);
                        canPlayImpact = false;
                    }
                    onGround = true;
                    _rigidbody.AddForce(new Vector3(0, 0, plyr.playerSpeed * 0.5f), ForceMode.Impulse);
                } else {
                    _rigidbody.AddForce(new Vector3(0, 0, plyr.playerSpeed * 0.25f), ForceMode.Impulse);
                    _rigidbody.AddTorque(new Vector3(plyr.playerSpeed * 0.15f, plyr.playerSpeed * 0.15f, plyr.playerSpeed * 0.15f), ForceMode.Impulse);
                }
            } else {
                onGround = false;
                // A bounce that peaks between 1 and 4 lands again silently.
                if(_transform.position.y > 4) {
                    canPlayImpact = true;
                }
            }
        }
    }
    public virtual void Main() {
    }
}
