using UnityEngine;
using System.Collections;

/// <summary>
/// The garage panel of the menu. It slides vertically like ScrollTextUi: ScrollUp moves it up out of
/// the way for the story map, ScrollDown moves it down by the given distance when a ride starts.
/// </summary>
[System.Serializable]
public class GarageObject : ScrollTextUi
{
	public float scrollUpDistance = 0.7f;

	public new virtual IEnumerator ScrollUp()
	{
		float y = transform.localPosition.y;
		return ScrollY(y, y + scrollUpDistance, 0.15f, true);
	}

	public virtual void ScrollDown(float distance)
	{
		float y = transform.localPosition.y;
		StartCoroutine(ScrollY(y, y - distance, 0.15f, true));
	}
}
