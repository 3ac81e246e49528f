/*
 * Shows and hides an offer dialog. Show calls UpdateOffer before activating the dialog, and both
 * the yes and no answers just hide it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FeaturedTapjoyOfferPopup : MonoBehaviour
{
	public GameObject dialog;
	public TextMesh messageText;
	private bool validOffer;
	
	public virtual void Show()
	{
		UpdateOffer();
		dialog.SetActive(true);
	}
	
	public virtual void Hide()
	{
		dialog.SetActive(false);
	}
	
	public virtual void UpdateOffer()
	{
	}
	
	public virtual void YesPressed()
	{
		Hide();
	}
	
	public virtual void NoPressed()
	{
		Hide();
	}
	
	public virtual void Main()
	{
	}
}
