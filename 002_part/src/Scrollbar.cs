/*
 * Lays out a bar made of two end caps and a stretchable middle inside a rectangle given by the
 * view, and slides it along by percentage. SetRegion stores the rectangle so SetBarPosition can
 * redo the layout on each refresh with new percentages. Orientation must be set before the region,
 * because it decides which axis is length and which is thickness.
 */
using System;
using UnityEngine;
[Serializable]
public class Scrollbar : MonoBehaviour
{
	/// <summary>
	/// Assigned by Reset in the editor, so it must be saved on the prefab; ScrollView uses it right
	/// after instantiating.
	/// </summary>
	public Transform _transform;

	public Renderer middleRenderer;

	public ScrollbarOrientation orientation;

	public Transform middle;

	public Transform top;

	public Transform bottom;

	public float size;

	public float handleScale;

	private Transform topHandleTransform;

	private Transform bottomHandleTransform;

	private Vector2 curRegionMin;

	private Vector2 curRegionMax;

	public Scrollbar()
	{
		size = 1f;
		handleScale = 1f;
		curRegionMin = Vector2.zero;
		curRegionMax = Vector2.one;
	}

	public virtual void Reset()
	{
		_transform = base.transform;
	}

	public virtual void SetOrientation(ScrollbarOrientation _orientation)
	{
		orientation = _orientation;
		if (orientation == ScrollbarOrientation.Horizontal)
		{
			// Rotated -90° about z so that the bar's local y, along which the pieces stack, runs
			// along x.
			_transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		}
		else
		{
			_transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
	}

	public virtual void SetRegion(Vector2 _min, Vector2 _max)
	{
		SetRegion(_min, _max, 0f, 1f);
	}

	public virtual void SetRegion(Vector2 _min, Vector2 _max, float barPositionPercent, float barSizePercent)
	{
		curRegionMin = _min;
		curRegionMax = _max;
		Vector2 vector = Vector2.Min(_min, _max);
		Vector2 vector2 = Vector2.Max(_min, _max);
		Vector2 vector3 = vector2 - vector;
		Vector2 vector4 = vector3 * 0.5f;
		Vector2 vector5 = vector + vector4;
		// num is the thickness axis and index the length axis; they swap for horizontal.
		int num = 0;
		int index = 1;
		if (orientation == ScrollbarOrientation.Horizontal)
		{
			num = 1;
			index = 0;
		}
		// Overshoot shortens the bar instead of moving it out of the region: position 1.2 with
		// size 0.5 becomes position 1 and size 0.3.
		if (barPositionPercent > 1f)
		{
			barSizePercent -= barPositionPercent - 1f;
			barPositionPercent = 1f;
		}
		else if (barPositionPercent < 0f)
		{
			barSizePercent += barPositionPercent;
			barPositionPercent = 0f;
		}
		float num2 = handleScale * vector3[num];
		// Each cap is handleScale times the thickness. The middle fills barSizePercent of the
		// remaining length and never goes below zero.
		float num3 = Mathf.Max((vector3[index] - num2 * 2f) * barSizePercent, 0f);
		top.localScale = new Vector3(vector3[num], num2, 1f);
		middle.localScale = new Vector3(vector3[num], num3, 1f);
		bottom.localScale = new Vector3(vector3[num], num2, 1f);
		middle.localPosition = new Vector3(0f, num2, 0f);
		bottom.localPosition = new Vector3(0f, num2 + num3, 0f);
		float num4 = num2 * 2f + num3;
		if (orientation == ScrollbarOrientation.Horizontal)
		{
			// The free length (region length minus bar length) times the percentage gives the
			// offset along the bar's axis. The cross-axis offset is a fixed fraction of half the
			// thickness.
			_transform.localPosition = new Vector3(vector.x + (vector3.x - num4) * barPositionPercent, vector2.y - vector4.y * 1.1f, 0f);
		}
		else
		{
			_transform.localPosition = new Vector3(vector.x + vector4.x * 0.9f, vector.y + (vector3.y - num4) * barPositionPercent, 0f);
		}
	}

	public virtual void SetBarPosition(float barPositionPercent, float barSizePercent)
	{
		SetRegion(curRegionMin, curRegionMax, barPositionPercent, barSizePercent);
	}

	public virtual void Main()
	{
	}
}
