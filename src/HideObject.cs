/*
 * Keeps its game object inactive by deactivating it on Awake and on every re-enable.
 */
using UnityEngine;

[System.Serializable]
public partial class HideObject : MonoBehaviour
{
	public void Awake()
	{
		gameObject.SetActive(false);
	}
	
	public void OnEnable()
	{
		gameObject.SetActive(false);
	}
}
