using UnityEngine;

[System.Serializable]
public partial class KeepTransformForward : MonoBehaviour
{
	Transform cameraTransform;
	Vector3 curEulerAngles;

    public void Update()
    {
		//the reason we can't use localRotation (which would be cleaner) is because some particles custom setups are
		//saved relative to the particle's forward at the time.
		transform.eulerAngles = curEulerAngles;
    }

	public void Awake()
	{
		cameraTransform = Camera.main.transform;
		curEulerAngles = transform.localEulerAngles;//save local rotation to manually set in the local scope
	}
}
