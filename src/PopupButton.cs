/*
 * On OnFingerUp, hides popupObj when closeButton is set; otherwise shows it.
 */
using UnityEngine;

[System.Serializable]
public class PopupButton : MonoBehaviour	
{
	public GameObject popupObj;
	public bool closeButton = true;
	
	public virtual void OnFingerUp()
	{
		popupObj.SetActive(closeButton?false:true);
	}
}
