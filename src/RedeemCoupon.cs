/*
 * Collects a coupon code on touch and hands it to PlayerSession's redeem coroutine. In the editor
 * the inspector code is sent at once. On devices OnFingerUp opens the system keyboard, and Update
 * polls it until it is done.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class RedeemCoupon : MonoBehaviour
{
	public TouchScreenKeyboard keyboard;

	public string editorCouponCode;

	public virtual void  OnFingerUp()
	{
		if ((Application.isEditor))
		{
			RedeemEditorCoupon();
			return;
		}
		if ((Application.platform == RuntimePlatform.IPhonePlayer))
		{
			TouchScreenKeyboard.hideInput = false;
		}
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, "Enter Coupon Code");
	}
	
	public virtual void  Redeem(string code)
	{
		StartCoroutine(PlayerSession.DoRedeemCoupon(code));
	}
	
	public virtual void  RedeemEditorCoupon()
	{
		Redeem(editorCouponCode);
	}
	
	public virtual void  Update()
	{
		if (!RuntimeServices.EqualityOperator(keyboard, null) && keyboard.done)
		{
			Redeem(keyboard.text);
			// Clearing the reference means each keyboard session redeems only once.
			keyboard = null;
		}
	}
	public RedeemCoupon() {
	}
}
