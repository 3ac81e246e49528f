/*
 * Moves this object so that it sits against a side or corner of another renderer's world bounds,
 * offset by padding. Start caches the renderer and transform that the two-argument Snap uses, so
 * Start must run before any snap. The named-side Snap picks min, middle or max for each axis, and
 * the axis Snap turns those choices into a new position.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode()]
public class SnapToEdge : MonoBehaviour
{
	public SnapSide snapSide;

	public bool snapOnStart = true;

	public bool snapOnUpdate;

	public bool snapToMyEdge = true;

	public Vector2 padding;

	public Renderer objectToSnapTo;

	private Transform _transform;

	private Renderer _renderer;

	public virtual void Start()
	{
		_renderer = renderer;
		_transform = transform;
		if (snapOnStart)
			Snap();
	}

	public virtual void Update()
	{
		// Outside play mode in the editor, this snaps every frame whatever snapOnUpdate says, so
		// the placement follows edits.
		if (snapOnUpdate || Application.isEditor && !Application.isPlaying)
			Snap();
	}

	public virtual void Snap()
	{
		switch (snapSide)
		{
			case SnapSide.TopLeft:
				Snap(AxisSide.Min, AxisSide.Max);
				break;
			case SnapSide.Left:
				Snap(AxisSide.Min, AxisSide.Middle);
				break;
			case SnapSide.BottomLeft:
				Snap(AxisSide.Min, AxisSide.Min);
				break;
			case SnapSide.Bottom:
				Snap(AxisSide.Middle, AxisSide.Min);
				break;
			case SnapSide.BottomRight:
				Snap(AxisSide.Max, AxisSide.Min);
				break;
			case SnapSide.Right:
				Snap(AxisSide.Max, AxisSide.Middle);
				break;
			case SnapSide.TopRight:
				Snap(AxisSide.Max, AxisSide.Max);
				break;
			case SnapSide.Top:
				Snap(AxisSide.Middle, AxisSide.Max);
				break;
		}
	}

	public virtual void Snap(AxisSide xSide, AxisSide ySide)
	{
		if (objectToSnapTo == null)
			return;
		float xSnapPosition = 0;
		float ySnapPosition = 0;
		float xMultiplier = 0;
		float yMultiplier = 0;
		var bound = objectToSnapTo.bounds;
		switch (xSide)
		{
			case AxisSide.Min:
				// On a Min side the padding is subtracted, so positive padding moves the object
				// outward on every side; Middle adds it as a plain offset.
				xSnapPosition = bound.min.x - padding.x;
				xMultiplier = -1;
				break;
			case AxisSide.Middle:
				xSnapPosition = bound.center.x + padding.x;
				xMultiplier = 0;
				break;
			case AxisSide.Max:
				xSnapPosition = bound.max.x + padding.x;
				xMultiplier = 1;
				break;
		}
		switch (ySide)
		{
			case AxisSide.Min:
				ySnapPosition = bound.min.y - padding.y;
				yMultiplier = -1;
				break;
			case AxisSide.Middle:
				ySnapPosition = bound.center.y + padding.y;
				yMultiplier = 0;
				break;
			case AxisSide.Max:
				ySnapPosition = bound.max.y + padding.y;
				yMultiplier = 1;
				break;
		}
		if (snapToMyEdge)
		{
			var myBounds = _renderer.bounds;
			// With target max.x 5, padding.x 1 and my extents.x 2, Max gives 5 + 1 + 2 = 8, so my
			// left edge lands at 6.
			xSnapPosition += myBounds.extents.x * xMultiplier;
			ySnapPosition += myBounds.extents.y * yMultiplier;
		}
		// The z value is kept, so only x and y change.
		_transform.position = new Vector3(xSnapPosition, ySnapPosition, _transform.position.z);
	}
}
