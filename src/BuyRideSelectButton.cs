/*
 * Makes a bike card's button grow to 1.25 times its scale and play a sound on finger down, then
 * restore the scale and start the buy-or-select flow on finger up. Start must run before the
 * finger handlers, because it finds the object tagged BikeInventory and takes its controller and
 * AudioSource.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BuyRideSelectButton : MonoBehaviour {

	public Vector3 initialScale;
	public BikeInventoryController bikeInventoryController;
	public AudioClip fingerDownSound;
	public Transform background;
	public GameObject bikeInventory;
	public AudioSource audioSource;

	public virtual void Start() {
		initialScale = transform.localScale;
		bikeInventory = GameObject.FindWithTag("BikeInventory");
		bikeInventoryController = (BikeInventoryController)bikeInventory.GetComponent(typeof (BikeInventoryController));
		audioSource = (AudioSource)bikeInventory.GetComponent(typeof(AudioSource));
	}
	
	public virtual void OnFingerDown () {
		transform.localScale = initialScale * 1.25f;
		audioSource.PlayOneShot(fingerDownSound);
	}
	
	public virtual void OnFingerUp () {
		transform.localScale = initialScale;
		if(bikeInventoryController != null) {
			// Started on the controller, so the coroutine is tied to the controller's object
			// rather than this button.
			bikeInventoryController.StartCoroutine(bikeInventoryController.BuyOrSelectBike());
		}
	}
	
	public virtual void OnFingerOut () {
		transform.localScale = initialScale;

	}
	
	public virtual void OnWillRenderObject() {

	}
	
	public virtual void Update() {

	}
}
