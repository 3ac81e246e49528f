/*
 * Turns touches into messages sent to scene objects. Each frame it wraps Input touches in MyTouch
 * and raycasts through each one from this object's camera into layerMask. A touch that begins over
 * an object makes that object the focus and records its finger. From then on, only that finger is
 * processed, and it reaches the focus through SendMessage even after it slides off. focusFingerIn
 * records whether the finger is over the focus, so out and re-entry messages are sent only when
 * that changes. HoldInput stops processing, and SetTemporaryFocusAndLayerMask swaps the mask until
 * the focus finger lifts.
 */
using System;
using UnityEngine;

[Serializable]
public class mouseDown : MonoBehaviour
{
	/// <summary>
	/// null when nothing is held; focusFinger is then -1 and focusFingerIn false.
	/// </summary>
	public GameObject focus;
	public int focusFinger = -1;
	public bool focusFingerIn = false;
	
	public MyTouch mouseTouch;
	
	/// <summary>
	/// -1 sets every bit, so all layers are hit.
	/// </summary>
	public LayerMask layerMask = -1;
	public Rect inputZone = new Rect();
	
	//EditorHacks
	public bool enableTouchRegionHack = false;
	public Camera _camera;
	public Vector2 lastTouchPos;
	public int touchRegionFactor = 4;
	
	// Last mouse pos, only relavent for editor
	public Vector3 lastMousePos = Vector3.zero;
	
	/// <summary>
	/// The mask saved by SetTemporaryFocusAndLayerMask, put back when the focus finger's touch
	/// ends.
	/// </summary>
	private LayerMask oldLayerMask;
	private bool isTemporaryFocus = false;
	private bool holdInput;
	
	// Touch event
	public virtual void FocusUp(Vector2 touchPos)
	{
		// DontRequireReceiver lets a focus object with no handler for a message ignore it without
		// an error.
		focus.SendMessage("OnFingerUp",touchPos, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void FocusDown(Vector2 touchPos)
	{
		focus.SendMessage("OnFingerDown",touchPos, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void FocusOut(Vector2 touchPos)
	{
		focus.SendMessage("OnFingerOut",touchPos, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void FocusUpButOut(Vector2 touchPos)
	{
		focus.SendMessage("OnFingerUpButOut",touchPos, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void FocusDrag(Vector2 touchPos, MyTouch touch)
	{
		focus.SendMessage("OnFingerDrag",touchPos, SendMessageOptions.DontRequireReceiver);
		// Sends both the plain position and the whole MyTouch, so receivers can use either one.
		focus.SendMessage("OnFingerDragEx",touch, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void FocusStationary(Vector2 touchPos)
	{
		focus.SendMessage("OnFingerStay",touchPos, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void HoldInput()
	{
		// Update returns at once while set, so focus, focusFinger and focusFingerIn stay as they
		// are.
		holdInput = true;
	}
	
	public virtual void ResumeInput()
	{
		holdInput = false;
	}
	
	// Use this for initialization
	public virtual void Start()
	{
		// The ray source: ScreenPointToRay and pixelRect below use the camera on this same
		// GameObject.
		_camera = GetComponent<Camera>();
		
		mouseTouch = new MyTouch();
		mouseTouch.fingerId = 9999;
		
		holdInput = false;
	}
	
	// Update is called once per frame
	public virtual void Update()
	{
		if (holdInput) return;
		
		// Handle both touch and mouse events with this guy
		MyTouch[] sTouches = new MyTouch[Input.touchCount];
		// Copies the touches into MyTouch values once at the start of the frame.
		for (var cnt = 0; cnt < Input.touchCount; cnt++)
			sTouches[cnt] = new MyTouch(Input.GetTouch(cnt));
		
		for (var i = 0; i < sTouches.Length; i++)
		{
			var touch = sTouches[i];
			
			// If there's a focus and the finger ID's don't match, continue
			if(focus && touch.fingerId != focusFinger){
				continue;
			}
			
			if (enableTouchRegionHack)
			{
				// Only touches in the top 1/touchRegionFactor of the camera rect are kept. For
				// example, with a pixelRect of height 800 starting at 0 and a factor of 4, any
				// touch below y 600 is skipped.
				if (touch.position.y < _camera.pixelRect.yMax - _camera.pixelHeight/ touchRegionFactor)
					continue;
			}
	
			lastTouchPos = touch.position;
			
			RaycastHit hit = new RaycastHit();
			Ray ray = _camera.ScreenPointToRay(touch.position);
			// Infinite range, limited to the layers in layerMask.
			bool didHit = Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask);
			
			// Force target to stay on the target item if focus is alreay set
			if(didHit && focus && hit.transform.gameObject != focus)
				didHit = false;
	
			
			// Handle it
			if (touch.phase == TouchPhase.Began)
			{
				// A Began touch that hits nothing leaves focus unchanged.
				if(didHit){
					focus = hit.transform.gameObject;
					focusFinger = touch.fingerId;
					focusFingerIn = true;
					FocusDown(touch.position);
				}
			}
			
			// Allow focus to continue on even if we hit nothing or missed the focus.
			if(!focus)
				continue;
			
			// Skip if another finger has focus
			if (touch.fingerId != focusFinger)
				continue;
			
			// On lift it sends up if still over the focus. Otherwise, or when the system cancels the
			// touch, it sends out (only if the finger was in) and then up-but-out, and in every case
			// it clears focus afterwards.
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				if (didHit && touch.phase == TouchPhase.Ended)
				{
					FocusUp(touch.position);
				}
				else
				{
					if(focusFingerIn)
						FocusOut(touch.position);
					FocusUpButOut(touch.position);
				}
				
				// When the touch ends, if it's the temporary one, restore the original one.
				if (isTemporaryFocus)
				{
					layerMask = oldLayerMask;
					isTemporaryFocus = false;
				}
				
				// With focus cleared, any finger can take focus again from the next touch.
				focus = null;
				focusFinger = -1;
				focusFingerIn = false;
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				// Coming back over the focus sends FocusDown again, so OnFingerDown arrives on
				// every re-entry and not only on the first press.
				if (didHit)
				{
					// Send touch enter if didn't hit before.
					if(!focusFingerIn){
						focusFingerIn = true;
						FocusDown(touch.position);
					}
				}
				// When a finger leaves while dragging a slider.. keep in mind same thing applies to regular button.
				// Should makes sure that if you drag to the side and leave, keeps position
				else {
					if(focusFingerIn)
						FocusOut(touch.position);
					focusFingerIn = false;
				}
				
				// Drag is sent on every Moved frame whether the finger is over the focus or not.
				FocusDrag(touch.position, touch);
			}
			else if (touch.phase == TouchPhase.Stationary)
			{
				// Sent on every frame the focus finger stays still.
				FocusStationary(touch.position);
			}
		}
	}
	
	public virtual void SetTemporaryFocusAndLayerMask(GameObject _focus, LayerMask _layerMask)
	{
		// focusFinger is left as it is, so the old mask comes back only when a touch from the
		// recorded focusFinger ends.
		focus = _focus;
		oldLayerMask = layerMask;
		layerMask = _layerMask;
		isTemporaryFocus = true;
	}
}
