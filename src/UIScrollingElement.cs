/// <summary>
/// Slides a UI element along one local axis, from a start coordinate to an end coordinate captured
/// from its placed position in Awake. On enable it snaps that axis to the start value and, if
/// scrollOnStart is set, runs DoScroll, which waits yieldOnStartTime and then animates to the end.
/// DoScrollBack runs the reverse. Both use the Scroll coroutine, which sets finishedScrolling on
/// arrival. OnDisable snaps to the end value and clears the flag.
/// </summary>
[System.Serializable]
public class UIScrollingElement : UnityEngine.MonoBehaviour
{
    public float yieldOnStartTime;
    public bool scrollOnStart;
    /// <summary>
    /// 0, 1 and 2 select x, y and z; in Awake and OnDisable, any other value makes the Vector3
    /// indexer throw.
    /// </summary>
    public int scrollAxis;
    public float scrollStartPos;
    public float scrollDuration;
    public bool scrollSmooth;
    [UnityEngine.HideInInspector]
    public bool finishedScrolling;
    [UnityEngine.HideInInspector]
    public float scrollEndPos;

    public UIScrollingElement()
    {
        scrollOnStart = true;
        scrollDuration = 0.15f;
        scrollSmooth = true;
    }

    public virtual void Awake()
    {
        // Awake runs before the first OnEnable, so this reads the placed position before OnEnable
        // overwrites the axis with scrollStartPos.
        scrollEndPos = this.transform.localPosition[scrollAxis];
    }

    public virtual void SetScrollEndPos(float newPos)
    {
        scrollEndPos = newPos;
    }

    public virtual System.Collections.IEnumerator DoScroll()
    {
        yield return new UnityEngine.WaitForSeconds(yieldOnStartTime);

        yield return StartCoroutine_Auto(Scroll(scrollAxis, scrollStartPos, scrollEndPos, scrollDuration, scrollSmooth));
    }

    public virtual System.Collections.IEnumerator DoScrollBack()
    {
        yield return StartCoroutine_Auto(Scroll(scrollAxis, scrollEndPos, scrollStartPos, scrollDuration, scrollSmooth));
    }

    public virtual void OnEnable()
    {
        switch (scrollAxis)
        {
        	case 0:
        	{
        		var cp = this.transform.localPosition;
        		cp.x = scrollStartPos;
        		this.transform.localPosition = cp;
        		break;
        	}
        	
        	case 1:
        	{
        		var cp = this.transform.localPosition;
        		cp.y = scrollStartPos;
        		this.transform.localPosition = cp;
        		break;
        	}
        	
        	case 2:
        	{
        		var cp = this.transform.localPosition;
        		cp.z = scrollStartPos;
        		this.transform.localPosition = cp;
        		break;
        	}
        	
        	default:
        	break;
        }

        if (scrollOnStart) StartCoroutine_Auto(DoScroll());
    }

    public virtual void OnDisable()
    {
        var cp = this.transform.localPosition;
        // Leaves the element at its resting position while disabled.
        cp[scrollAxis] = scrollEndPos;
        this.transform.localPosition = cp;

        finishedScrolling = false;
    }

    public virtual System.Collections.IEnumerator Scroll(int axis, float start, float end, float duration, bool smooth)
    {
        finishedScrolling = false;

        var startTime = UnityEngine.Time.timeSinceLevelLoad;

        while (true)
        {
            // Example: duration 0.15 and 0.075 seconds elapsed give t = 0.5, so SmoothStep or Lerp
            // from 0 to 100 gives 50.
            var t = UnityEngine.Mathf.Clamp((UnityEngine.Time.timeSinceLevelLoad - startTime) / duration, 0, 1f);

            float p;
            if (smooth)
                p = UnityEngine.Mathf.SmoothStep(start, end, t);
            else
                p = UnityEngine.Mathf.Lerp(start, end, t);

            switch (axis)
            {
            	case 0:
            	{
            		var cp = this.transform.localPosition;
            		cp.x = p;
            		this.transform.localPosition = cp;
            		break;
            	}
            	
            	case 1:
            	{
            		var cp = this.transform.localPosition;
            		cp.y = p;
            		this.transform.localPosition = cp;
            		break;
            	}
            	
            	case 2:
            	{
            		var cp = this.transform.localPosition;
            		cp.z = p;
            		this.transform.localPosition = cp;
            		break;
            	}
            	
            	default:
            	break;
            }

            // Exits only after a frame where t reached 1, so the final write is exactly the end
            // value.
            if (!(t < 1f))
                break;

            yield return null;
        }

        finishedScrolling = true;
    }
}
