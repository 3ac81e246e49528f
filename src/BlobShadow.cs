/*
 * Spawns a flat shadow from a prefab under this object and, each frame, sizes it to the object's
 * renderer bounds and places it at height 0.1 beneath the object or an optional key transform. The
 * shadow fades as the object rises above it.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour {

	private Transform _transform;
	private Renderer _renderer;

	private GameObject shadowObject;	
	private Renderer shadowObjectRenderer;	
	private Transform shadowObjectTransform;

	public GameObject shadowPrefab;
	public Vector2 shadowSize = Vector2.one;
	public float shadowStrength = 1;
	public float attenuationScale = 1;
	public Transform keyOffTransform;
	public Vector3 keyOffset = Vector3.zero;
	public bool shadowFollowsParentObject = true;
    private Vector3 initialScale;
    public bool scaleXAxis = true;
    public bool scaleYAxis = true;		
    public bool setEulerToZero = false;		

	private float shadowAlpha = 1;
	private bool didStart = false;
	
	
	public void OnEnable()
	{
	}
	
	public void Awake()
	{
		if( shadowObject == null ) {
			SetupShadowObject();
		}
		didStart = true;
	}
	
	public void OnDisable()
	{
		
	}	
	
	public void SetupShadowObject()
	{
		_transform = transform;
		_renderer = renderer;
		// The shadow is parented to this transform, but Update overwrites its position and
		// rotation each frame.
		shadowObject = Loader.Instantiate(shadowPrefab,transform.position,Quaternion.Euler(-90,0,0)) as GameObject;
		shadowObject.transform.parent = transform;
		shadowObjectRenderer = shadowObject.renderer;
		shadowObjectTransform = shadowObject.transform;
		shadowAlpha = shadowObjectRenderer.material.color.a;
		// The X and Z footprint of the bounds, scaled by shadowSize. Update falls back to these
		// values for any axis whose scaling is turned off.
		initialScale = new Vector3( _renderer.bounds.size.x * shadowSize.x, _renderer.bounds.size.z * shadowSize.y, 0.001f);
		var tColor = shadowObjectRenderer.material.color;
		// The shadow starts fully transparent until the first Update sets its alpha. The prefab's
		// own alpha is kept as the maximum.
		tColor.a = 0;
		shadowObjectRenderer.material.color = tColor;
        if( setEulerToZero ) shadowObject.transform.localEulerAngles = new Vector3(0.0f,0.0f,0.0f);
	}	
	
	public void Update()
	{
		if( shadowObjectTransform == null ) return;
        float newScaleX = scaleXAxis ? _renderer.bounds.size.x * shadowSize.x : initialScale.x;
        float newScaleY = scaleYAxis ? _renderer.bounds.size.z * shadowSize.y : initialScale.y;
		shadowObjectTransform.localScale = new Vector3( newScaleX, newScaleY, 0.001f);
		float modelMaxSize = Mathf.Max(_renderer.bounds.size.x,_renderer.bounds.size.z) * attenuationScale;
		float distY = 0;
		
		if( keyOffTransform ) {
			// Height above the shadow, floored at a tiny positive value so it is never zero or
			// negative.
			distY = Mathf.Max( (keyOffTransform.position.y + keyOffset.y) - shadowObjectTransform.position.y, 0.00001f);
			shadowObjectTransform.position = new Vector3( keyOffTransform.position.x + keyOffset.x, 0.1f, keyOffTransform.position.z + keyOffset.z);
		}
		else {			
			distY = Mathf.Max(_renderer.bounds.min.y - shadowObjectTransform.position.y, 0.00001f);
			shadowObjectTransform.position = new Vector3(_renderer.bounds.center.x, 0.1f, _renderer.bounds.center.z);
		}
		
		
		// With modelMaxSize 2, a height of 0.5 and strength 1, the attenuation is 0.75. At a
		// height of 2 or more it reaches 0 and the shadow vanishes.
		float attenuation = Mathf.Clamp( (1 - distY / modelMaxSize) * shadowStrength,0,1);
		float newAlpha = attenuation * shadowAlpha;
		var tColor = shadowObjectRenderer.material.color;
		tColor.a = newAlpha;
		shadowObjectRenderer.material.color = tColor;
		
		// Keeps the shadow lying flat while turning with the object's yaw.
		if( shadowFollowsParentObject ) shadowObjectTransform.eulerAngles = new Vector3(270,_transform.eulerAngles.y,0);
	}
}
