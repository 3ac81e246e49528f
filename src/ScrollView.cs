/*
 * Scrolls a child object inside a fixed rectangle by touch, with eased momentum, rubber-band
 * overshoot at the limits and optional scrollbars. Awake caches transforms and can build a second
 * camera that draws only the scrollViewMask layers. It can also add scrollbars. Start fits that
 * camera to the view's screen rectangle and may derive the scroll limits from the content's
 * bounds. Finger handlers turn drags into changes of scrollCurPos and scrollTargetPos, and turn
 * taps into messages to the item under the finger. Update eases scrollCurPos toward
 * scrollTargetPos, and RefreshScrollView is the one place that moves the content and the bars.
 */
using System;
using UnityEngine;
[Serializable]
public class ScrollView : MonoBehaviour
{
	public Camera guiCamera;

	public bool createClippingCamera;

	public GameObject objToScroll;

	public Scrollbar scrollbarPrefab;

	/// <summary>
	/// One slot per axis (0 = x, 1 = y). A slot stays null when its axis is disabled or no prefab
	/// is set, and RefreshScrollView skips null slots.
	/// </summary>
	private Scrollbar[] scrollbars;

	public float scrollbarThickness;

	public bool autoCreateCollider;

	public bool autoCalculateLimits;

	private Transform objToScrollTransform;

	public LayerMask scrollViewMask;

	public Vector2 viewSize;

	/// <summary>
	/// viewSize times the view's lossy scale, set in Awake. Limits, fitting and the clipping
	/// rectangle use this value, while the collider, scrollbars and bar length use the unscaled
	/// viewSize.
	/// </summary>
	private Vector2 scaledViewSize;

	/// <summary>
	/// Drag distance, as a fraction of screen height, that must be exceeded before a touch counts
	/// as a drag; 0.025 on a 1000-pixel-tall screen is 25 pixels.
	/// </summary>
	public float deadZone;

	public float scrollSensitivity;

	public float scrollTime;

	/// <summary>
	/// Index 0 enables horizontal and index 1 vertical scrolling; by default only vertical is on.
	/// </summary>
	public bool[] movementAxes;

	/// <summary>
	/// Per axis, x is the lowest and y the highest resting scrollCurPos. Dragging may pass them,
	/// but Update eases back inside.
	/// </summary>
	public Vector2[] scrollLimits;

	public Vector3 scrollTargetPos;

	/// <summary>
	/// Current offset in the content's local space; RefreshScrollView places the content at its
	/// negation.
	/// </summary>
	private Vector3 scrollCurPos;

	private Vector2 touchStartPos;

	private Bounds scrollBounds;

	private Plane scrollPlane;

	private Vector3 scrollVel;

	private Camera scrollCamera;

	private Transform scrollCameraTransform;

	private Transform guiCameraTransform;

	private Transform _transform;

	private int dragFrame;

	private bool isDragging;

	/// <summary>
	/// Last camera and view state seen by CalculateClippingRect, so it recomputes only when one of
	/// these changes.
	/// </summary>
	private Vector3 prevGuiCamPos;

	private Quaternion prevGuiCamRot;

	private float prevGuiCamFov;

	private float prevGuiCamOrthoSize;

	private Vector2 prevTouchPos;

	private Rect prevPixelRect;

	private Vector3 prevScrollViewPosition;

	/// <summary>
	/// Item hit on finger down that will receive the matching up message. It is cleared when a drag
	/// starts or the finger lifts.
	/// </summary>
	private GameObject currentScrollItemFocus;

	public ScrollView()
	{
		createClippingCamera = true;
		scrollbarThickness = 1f;
		autoCreateCollider = true;
		viewSize = Vector2.one;
		scaledViewSize = Vector2.one;
		deadZone = 0.025f;
		scrollSensitivity = 10f;
		scrollTime = 0.1f;
		movementAxes = new bool[2] { false, true };
		scrollLimits = new Vector2[2]
		{
			new Vector2(0f, 1000f),
			new Vector2(0f, 1000f)
		};
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Transform transform = base.transform;
		Vector3 lossyScale = transform.lossyScale;
		// Draws the view rectangle from the origin toward +right and +up, scaled the same way as
		// scaledViewSize.
		Vector3 size = new Vector3(lossyScale.x * viewSize.x, lossyScale.y * viewSize.y, 0f);
		Vector3 halfSize = size * 0.5f;
		Vector3 position = transform.position;
		Gizmos.DrawWireCube(position + transform.right * halfSize.x + transform.up * halfSize.y, size);
	}

	/// <summary>
	/// Runs after Awake, which has already computed scaledViewSize and created the clipping camera
	/// that these steps need.
	/// </summary>
	public virtual void Start()
	{
		CalculateClippingRect();
		if (autoCalculateLimits)
		{
			AutoCalculateLimits();
		}
	}

	/// <summary>
	/// Turns the content's bounds, in its own local space, into limits: the lower limit is min and
	/// the upper is max minus the view size, so the content's far edge can reach the view's far
	/// edge. Content spanning y 0 to 5 in a view 2 tall gives (0, 3). Content only 1 tall gives (0,
	/// -1), raised to (0, 0), so it cannot scroll. These bounds also replace scrollBounds for bar
	/// length.
	/// </summary>
	public virtual void AutoCalculateLimits()
	{
		Bounds boundsRecursively = GarletecUtils.GetBoundsRecursively(objToScrollTransform);
		Vector3 minCorner = objToScrollTransform.worldToLocalMatrix.MultiplyPoint(boundsRecursively.min);
		Vector3 maxCorner = objToScrollTransform.worldToLocalMatrix.MultiplyPoint(boundsRecursively.max);
		scrollBounds.SetMinMax(Vector3.Min(minCorner, maxCorner), Vector3.Max(minCorner, maxCorner));
		for (int i = 0; i < 2; i++)
		{
			scrollLimits[i] = new Vector2(scrollBounds.min[i], scrollBounds.max[i] - scaledViewSize[i]);
			if (scrollLimits[i].y < scrollLimits[i].x)
			{
				scrollLimits[i].y = scrollLimits[i].x;
			}
			scrollTargetPos[i] = Mathf.Clamp(scrollTargetPos[i], scrollLimits[i].x, scrollLimits[i].y);
		}
		RefreshScrollView();
	}

	/// <summary>
	/// Only sets the target so that b's box becomes visible; Update eases there. Edges are measured
	/// from the current offset. If the far edge lies past the view, the target moves just enough to
	/// bring it in: a far edge at 2.5 in a view 2 wide gives current + 0.5. Otherwise, if the near
	/// edge lies before the view, the target moves to that edge. A box larger than the view ends
	/// with its far edge aligned.
	/// </summary>
	public virtual void ScrollToFitBounds(Bounds b)
	{
		Vector3 minCorner = objToScrollTransform.worldToLocalMatrix.MultiplyPoint(b.min);
		Vector3 maxCorner = objToScrollTransform.worldToLocalMatrix.MultiplyPoint(b.max);
		Vector3 localMin = Vector3.Min(minCorner, maxCorner);
		Vector3 localMax = Vector3.Max(minCorner, maxCorner);
		Vector3 nearEdge = localMin - scrollCurPos;
		Vector3 farEdge = localMax - scrollCurPos;
		for (int i = 0; i < 2; i++)
		{
			if (farEdge[i] > scaledViewSize[i])
			{
				scrollTargetPos[i] = Mathf.Clamp(scrollCurPos[i] + (farEdge[i] - scaledViewSize[i]), scrollLimits[i].x, scrollLimits[i].y);
			}
			else if (nearEdge[i] < 0f)
			{
				scrollTargetPos[i] = Mathf.Clamp(localMin[i], scrollLimits[i].x, scrollLimits[i].y);
			}
		}
	}

	/// <summary>
	/// Caches the transforms that Start and the finger handlers use, so guiCamera and objToScroll
	/// must be assigned before it runs.
	/// </summary>
	public virtual void Awake()
	{
		_transform = base.transform;
		guiCameraTransform = guiCamera.transform;
		objToScrollTransform = objToScroll.transform;
		if (createClippingCamera)
		{
			GameObject cameraObject = new GameObject();
			scrollCamera = (Camera)cameraObject.AddComponent(typeof(Camera));
			// The extra camera copies the GUI camera, draws after it and draws only the
			// scrollViewMask layers; CalculateClippingRect later shrinks it to the view rectangle.
			scrollCamera.CopyFrom(guiCamera);
			scrollCamera.depth = guiCamera.depth + 1;
			scrollCamera.cullingMask = (int)scrollViewMask;
			scrollCameraTransform = scrollCamera.transform;
			scrollCameraTransform.parent = _transform;
		}
		if (autoCreateCollider)
		{
			BoxCollider boxCollider = gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
			boxCollider.size = new Vector3(viewSize.x, viewSize.y, 0f);
			// Centred at half the size, so the collider covers the rectangle from the origin as
			// the gizmo draws it, and sits slightly toward -z.
			boxCollider.center = new Vector3(boxCollider.size.x / 2f, boxCollider.size.y / 2f, -0.1f);
		}
		Vector3 lossyScale = _transform.lossyScale;
		scaledViewSize = new Vector3(lossyScale.x * viewSize.x, lossyScale.y * viewSize.y, 0f);
		// Until AutoCalculateLimits replaces them, the scroll bounds equal the limits;
		// RefreshScrollView divides viewSize by their size to get bar length.
		scrollBounds.SetMinMax(new Vector3(scrollLimits[0].x, scrollLimits[1].x, 0f), new Vector3(scrollLimits[0].y, scrollLimits[1].y, 0f));
		scrollbars = new Scrollbar[2];
		if (!(scrollbarPrefab != null))
		{
			return;
		}
		for (int i = 0; i < 2; i++)
		{
			if (movementAxes[i])
			{
				// One bar per enabled axis, parented to the view and moved onto the content's
				// layer.
				Scrollbar scrollbar = Loader.Instantiate(scrollbarPrefab) as Scrollbar;
				scrollbar._transform.parent = _transform;
				GarletecUtils.SetLayerRecursively(scrollbar._transform, objToScroll.layer);
				switch (i)
				{
				case 0:
					scrollbar.SetOrientation(ScrollbarOrientation.Horizontal);
					// The horizontal bar takes the band scrollbarThickness wide at the high-y edge
					// of the view; the vertical bar takes the band at the high-x edge.
					scrollbar.SetRegion(new Vector2(0f, viewSize.y - scrollbarThickness), new Vector2(viewSize.x, viewSize.y));
					break;
				case 1:
					scrollbar.SetOrientation(ScrollbarOrientation.Vertical);
					scrollbar.SetRegion(new Vector2(viewSize.x - scrollbarThickness, 0f), new Vector2(viewSize.x, viewSize.y));
					break;
				}
				scrollbars[i] = scrollbar;
			}
		}
	}

	public virtual void Reset()
	{
		base.transform.localEulerAngles = new Vector3(180f, 0f, 0f);
	}

	/// <summary>
	/// Clamps each edge of a normalised viewport rectangle into 0..1, so off-screen parts do not
	/// skew the height ratio used for zoom.
	/// </summary>
	public virtual Rect ClampRect(Rect rect)
	{
		return new Rect
		{
			xMin = Mathf.Clamp01(rect.xMin),
			xMax = Mathf.Clamp01(rect.xMax),
			yMin = Mathf.Clamp01(rect.yMin),
			yMax = Mathf.Clamp01(rect.yMax)
		};
	}

	/// <summary>
	/// The view's origin and far corner are projected to screen pixels, put into min/max order and
	/// intersected with the GUI camera's pixel rectangle. The camera is disabled when the result
	/// lies wholly off screen. The cached state is not updated in that case, so the test repeats
	/// every frame.
	/// </summary>
	public virtual void CalculateClippingRect()
	{
		if (!createClippingCamera)
		{
			return;
		}
		if (!(guiCameraTransform.position == prevGuiCamPos) || !(guiCameraTransform.rotation == prevGuiCamRot) || guiCamera.fieldOfView != prevGuiCamFov || guiCamera.orthographicSize != prevGuiCamOrthoSize || guiCamera.pixelRect != prevPixelRect || !(_transform.position == prevScrollViewPosition))
		{
			Vector3 position = _transform.position;
			Vector3 screenOrigin = guiCamera.WorldToScreenPoint(position);
			Vector3 screenFarCorner = guiCamera.WorldToScreenPoint(position + _transform.right * scaledViewSize.x + _transform.up * scaledViewSize.y);
			Vector2 screenMin = new Vector2(Mathf.Min(screenFarCorner.x, screenOrigin.x), Mathf.Min(screenFarCorner.y, screenOrigin.y));
			Vector2 screenMax = new Vector2(Mathf.Max(screenFarCorner.x, screenOrigin.x), Mathf.Max(screenFarCorner.y, screenOrigin.y));
			Rect pixelRect = new Rect
			{
				xMin = Mathf.Max(screenMin.x, guiCamera.pixelRect.xMin),
				yMin = Mathf.Max(screenMin.y, guiCamera.pixelRect.yMin),
				xMax = Mathf.Min(screenMax.x, guiCamera.pixelRect.xMax),
				yMax = Mathf.Min(screenMax.y, guiCamera.pixelRect.yMax)
			};
			scrollCamera.pixelRect = pixelRect;
			if (scrollCamera.rect.xMin >= 1f || scrollCamera.rect.yMin >= 1f || scrollCamera.rect.xMax <= 0f || scrollCamera.rect.yMax <= 0f)
			{
				scrollCamera.enabled = false;
				return;
			}
			scrollCamera.enabled = true;
			Rect scrollViewport = ClampRect(scrollCamera.rect);
			Rect guiViewport = ClampRect(guiCamera.rect);
			if (scrollCamera.isOrthoGraphic)
			{
				// Zooms by the ratio of viewport heights so the content keeps its size on screen:
				// orthographic size 5 with a view half the GUI camera's height becomes 2.5.
				scrollCamera.orthographicSize = guiCamera.orthographicSize * (scrollViewport.height / guiViewport.height);
			}
			else
			{
				scrollCamera.fieldOfView = guiCamera.fieldOfView * (scrollViewport.height / guiViewport.height);
			}
			// The centre of the clipped rectangle is unprojected at the GUI camera's distance from
			// the view plane. The clipping camera is then placed that far back along its forward
			// axis, so it centres on the same world point.
			Vector2 clippedCenter = new Vector2(pixelRect.xMin + pixelRect.width * 0.5f, pixelRect.yMin + pixelRect.height * 0.5f);
			scrollPlane.SetNormalAndPosition(_transform.forward, position);
			float distanceToPoint = scrollPlane.GetDistanceToPoint(guiCameraTransform.position);
			Vector3 centerWorldPos = guiCamera.ScreenToWorldPoint(new Vector3(clippedCenter.x, clippedCenter.y, distanceToPoint));
			scrollCameraTransform.position = centerWorldPos - scrollCameraTransform.forward * distanceToPoint;
			prevGuiCamPos = guiCameraTransform.position;
			prevGuiCamRot = guiCameraTransform.rotation;
			prevGuiCamFov = guiCamera.fieldOfView;
			prevGuiCamOrthoSize = guiCamera.orthographicSize;
			prevPixelRect = new Rect(guiCamera.pixelRect.xMin, guiCamera.pixelRect.yMin, guiCamera.pixelRect.width, guiCamera.pixelRect.height);
			prevScrollViewPosition = _transform.position;
		}
	}

	/// <summary>
	/// Raycasts through whichever camera draws the content, limited to the scrollViewMask layers,
	/// and returns the object hit or null.
	/// </summary>
	public virtual GameObject HitTest(Vector2 touchPos)
	{
		RaycastHit hitInfo = default(RaycastHit);
		Ray ray = ((!createClippingCamera) ? guiCamera.ScreenPointToRay(touchPos) : scrollCamera.ScreenPointToRay(touchPos));
		if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, (int)scrollViewMask))
		{
			return hitInfo.transform.gameObject;
		}
		return null;
	}

	public virtual void HitTestFingerDown(Vector2 touchPos)
	{
		currentScrollItemFocus = HitTest(touchPos);
		if (currentScrollItemFocus)
		{
			currentScrollItemFocus.SendMessage("OnFingerDown", touchPos, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Sends OnFingerUp only if the finger lifts over the same item it went down on, otherwise
	/// OnFingerUpButOut, then forgets the item.
	/// </summary>
	public virtual void HitTestFingerUp(Vector2 touchPos)
	{
		if (!currentScrollItemFocus)
		{
			return;
		}
		GameObject hitObject = HitTest(touchPos);
		if (hitObject == currentScrollItemFocus)
		{
			currentScrollItemFocus.SendMessage("OnFingerUp", touchPos, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			currentScrollItemFocus.SendMessage("OnFingerUpButOut", touchPos, SendMessageOptions.DontRequireReceiver);
		}
		currentScrollItemFocus = null;
	}

	/// <summary>
	/// Cancels the touch: the focused item gets OnFingerUpButOut and any drag ends.
	/// </summary>
	public virtual void OnFingerUpButOut(Vector2 touchPos)
	{
		if (currentScrollItemFocus)
		{
			currentScrollItemFocus.SendMessage("OnFingerUpButOut", touchPos, SendMessageOptions.DontRequireReceiver);
		}
		currentScrollItemFocus = null;
		isDragging = false;
	}

	/// <summary>
	/// Both anchors are reset here, so the dead-zone test and the first drag delta are measured
	/// from this point.
	/// </summary>
	public virtual void OnFingerDown(Vector2 touchPos)
	{
		touchStartPos = touchPos;
		prevTouchPos = touchPos;
		HitTestFingerDown(touchPos);
	}

	/// <summary>
	/// A tap ends with a hit test. A drag only ends, because its item was already cancelled when
	/// the drag began.
	/// </summary>
	public virtual void OnFingerUp(Vector2 touchPos)
	{
		if (!isDragging)
		{
			HitTestFingerUp(touchPos);
		}
		else
		{
			isDragging = false;
		}
	}

	/// <summary>
	/// While the finger rests, each axis inside its limits pulls the target toward the current
	/// offset at 2 units per second, so momentum from earlier movement fades.
	/// </summary>
	public virtual void OnFingerStay()
	{
		dragFrame = Time.frameCount;
		for (int i = 0; i < 2; i++)
		{
			if (scrollCurPos[i] >= scrollLimits[i].x && scrollCurPos[i] <= scrollLimits[i].y)
			{
				scrollTargetPos[i] = Mathf.MoveTowards(scrollTargetPos[i], scrollCurPos[i], Time.deltaTime * 2f);
			}
		}
	}

	/// <summary>
	/// Before a drag starts, movement from the touch start, with a locked axis's component zeroed,
	/// must exceed deadZone. After that, each call applies the delta between the previous and
	/// current touch.
	/// </summary>
	public virtual void OnFingerDragEx(MyTouch touch)
	{
		if (!isDragging)
		{
			Vector2 dragOffset = touch.position - touchStartPos;
			if (!movementAxes[0])
			{
				dragOffset.x = 0f;
			}
			else if (!movementAxes[1])
			{
				dragOffset.y = 0f;
			}
			// Dividing by screen height makes the threshold independent of resolution.
			float dragFraction = dragOffset.magnitude / (float)Screen.height;
			if (!(dragFraction > deadZone))
			{
				return;
			}
			// Anchors the first delta at the current touch, so the dead-zone distance itself is
			// not scrolled.
			prevTouchPos = touch.position;
		}
		isDragging = true;
		Camera camera = ((!createClippingCamera) ? guiCamera : scrollCamera);
		float distanceToPoint = scrollPlane.GetDistanceToPoint(camera.transform.position);
		Vector3 prevWorldPos = camera.ScreenToWorldPoint(new Vector3(prevTouchPos.x, prevTouchPos.y, distanceToPoint));
		Vector3 curWorldPos = camera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, distanceToPoint));
		// Previous minus current, in content-local space: scrollCurPos moves against the finger,
		// so the content at -scrollCurPos follows it.
		Vector3 localDelta = objToScrollTransform.worldToLocalMatrix.MultiplyVector(prevWorldPos - curWorldPos);
		prevTouchPos = touch.position;
		// Once dragging, the pressed item is cancelled so that releasing does not trigger it.
		if (currentScrollItemFocus)
		{
			currentScrollItemFocus.SendMessage("OnFingerUpButOut", touch.position, SendMessageOptions.DontRequireReceiver);
			currentScrollItemFocus = null;
		}
		dragFrame = Time.frameCount;
		for (int i = 0; i < 2; i++)
		{
			if (!movementAxes[i])
			{
				continue;
			}
			if (scrollCurPos[i] < scrollLimits[i].x || scrollCurPos[i] > scrollLimits[i].y)
			{
				// Outside the limits the content moves at half rate, and the target becomes the
				// nearest limit so that release springs back.
				localDelta[i] = localDelta[i] * 0.5f;
				scrollCurPos[i] += localDelta[i];
				scrollTargetPos[i] = Mathf.Clamp(scrollCurPos[i], scrollLimits[i].x, scrollLimits[i].y);
				scrollVel[i] = (scrollTargetPos[i] - scrollCurPos[i]) * viewSize[i] * scrollSensitivity;
			}
			else
			{
				scrollCurPos[i] += localDelta[i];
				// Inside the limits the target is thrown ahead for momentum. A delta of 0.02 with
				// viewSize 1 and sensitivity 10 puts it 0.2 ahead, with a starting velocity of 2
				// for SmoothDamp.
				scrollTargetPos[i] = scrollCurPos[i] + localDelta[i] * viewSize[i] * scrollSensitivity;
				scrollVel[i] = (scrollTargetPos[i] - scrollCurPos[i]) * viewSize[i] * scrollSensitivity;
			}
		}
		RefreshScrollView();
	}

	/// <summary>
	/// Each bar gets its position as the offset's percentage within the limits, and its length as
	/// viewSize over the scroll bounds' size. A view half the content's size gives a half-length
	/// middle.
	/// </summary>
	public virtual void RefreshScrollView()
	{
		objToScrollTransform.localPosition = -scrollCurPos;
		for (int i = 0; i < 2; i++)
		{
			if (!(scrollbars[i] == null))
			{
				float barPositionPercent = GarletecUtils.PercentageOf(scrollCurPos[i], scrollLimits[i].x, scrollLimits[i].y);
				float barSizePercent = viewSize[i] / scrollBounds.size[i];
				scrollbars[i].SetBarPosition(barPositionPercent, barSizePercent);
			}
		}
	}

	public virtual void Update()
	{
		CalculateClippingRect();
		// Easing is skipped while dragging, and once the offset exactly equals the target.
		if (isDragging || scrollCurPos == scrollTargetPos)
		{
			return;
		}
		if (movementAxes[0])
		{
			// scrollVel carries the drag's velocity into the ease, and scrollTime sets roughly how
			// long SmoothDamp takes to arrive.
			scrollCurPos.x = Mathf.SmoothDamp(scrollCurPos.x, scrollTargetPos.x, ref scrollVel.x, scrollTime);
		}
		if (movementAxes[1])
		{
			scrollCurPos.y = Mathf.SmoothDamp(scrollCurPos.y, scrollTargetPos.y, ref scrollVel.y, scrollTime);
		}
		for (int i = 0; i < 2; i++)
		{
			// If easing carried the offset past a limit, the target is reset to that limit so the
			// following frames pull back.
			if (scrollCurPos[i] < scrollLimits[i].x || !(scrollCurPos[i] <= scrollLimits[i].y))
			{
				scrollTargetPos[i] = Mathf.Clamp(scrollCurPos[i], scrollLimits[i].x, scrollLimits[i].y);
			}
		}
		RefreshScrollView();
	}

	public virtual void Main()
	{
	}
}
