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
		Vector2 regionMin = Vector2.Min(_min, _max);
		Vector2 regionMax = Vector2.Max(_min, _max);
		Vector2 regionSize = regionMax - regionMin;
		Vector2 halfRegionSize = regionSize * 0.5f;
		Vector2 regionCenter = regionMin + halfRegionSize;
		// thicknessAxis and lengthAxis swap for horizontal.
		int thicknessAxis = 0;
		int lengthAxis = 1;
		if (orientation == ScrollbarOrientation.Horizontal)
		{
			thicknessAxis = 1;
			lengthAxis = 0;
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
		float capLength = handleScale * regionSize[thicknessAxis];
		// Each cap is handleScale times the thickness. The middle fills barSizePercent of the
		// remaining length and never goes below zero.
		float middleLength = Mathf.Max((regionSize[lengthAxis] - capLength * 2f) * barSizePercent, 0f);
		top.localScale = new Vector3(regionSize[thicknessAxis], capLength, 1f);
		middle.localScale = new Vector3(regionSize[thicknessAxis], middleLength, 1f);
		bottom.localScale = new Vector3(regionSize[thicknessAxis], capLength, 1f);
		middle.localPosition = new Vector3(0f, capLength, 0f);
		bottom.localPosition = new Vector3(0f, capLength + middleLength, 0f);
		float barLength = capLength * 2f + middleLength;
		if (orientation == ScrollbarOrientation.Horizontal)
		{
			// The free length (region length minus bar length) times the percentage gives the
			// offset along the bar's axis. The cross-axis offset is a fixed fraction of half the
			// thickness.
			_transform.localPosition = new Vector3(regionMin.x + (regionSize.x - barLength) * barPositionPercent, regionMax.y - halfRegionSize.y * 1.1f, 0f);
		}
		else
		{
			_transform.localPosition = new Vector3(regionMin.x + halfRegionSize.x * 0.9f, regionMin.y + (regionSize.y - barLength) * barPositionPercent, 0f);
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
