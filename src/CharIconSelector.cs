/*
 * Runs a horizontal carousel of character icons and the info panel for the icon at its centre.
 * Start gathers the child objects named Icon0, Icon1, … and removes secret ones.
 * InitIconTransforms caches their parts, works out the score achievement flags from PlayerPrefs
 * and centres the current bike's icon. Only the first icon's local x is ever moved: AlignIcons
 * lays the rest out from it, and UpdateIconTransforms picks the icon nearest x = 0 and scales and
 * brightens it. Update applies a per-frame velocity that comes from a finger fling or from a
 * SelectNext/SelectPrev target, then snaps onto an icon, with UpdateCharDescription refreshing the
 * text and purchase badges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharIconSelector : MonoBehaviour
{
	public GameObject charSelectScreen;
	public GameObject nextArrow;
	public GameObject prevArrow;

	Vector3 dragStartPos;
	Vector3 lastDragPos;
	/// <summary>
	/// Offset from the touch's world point to the first icon, so the row keeps its place under the
	/// finger instead of jumping to it.
	/// </summary>
	Vector3 dragOffset;
    Transform firstIconTransform;
    Transform lastIconTransform;
    Renderer firstIconRenderer;
    /// <summary>
    /// Depth of the icon plane in front of guiCamera, used as the z for ScreenToWorldPoint so
    /// touches map onto the icons.
    /// </summary>
    float zDistance;
    /// <summary>
    /// Added to the first icon's local x each frame in Update; zero means the row is at rest.
    /// </summary>
    float velocity = 0.0f;
    /// <summary>
    /// Last drag step in world x; OnFingerStay decays it and OnFingerUp turns it into a fling
    /// velocity.
    /// </summary>
    float delta = 0.0f;
    GameObject[] icons;
    Transform[] iconTransforms;
    Renderer[] iconRenderers;
    CharDescription[] iconCharDescs;
    float iconSpacing = 0.005f;
    /// <summary>
    /// Read from the authored scales of icons 0 and 1 in InitIconTransforms.
    /// </summary>
    float iconLargeScale;
    float iconSmallScale;
    /// <summary>
    /// Icons within this local-x distance of the centre grow and brighten.
    /// </summary>
    float iconScalingWindow = 0.15f;
	int centerIcon = -1;
	int oldCenterIcon = -1;
	/// <summary>
	/// -1 means no key-driven target; otherwise the icon index Update scrolls toward.
	/// </summary>
	int targetIcon = -1;
	[HideInInspector] public bool snappingToCenter = false;
	float snapSpeed = 7.0f;
	bool fingerIsDown;
	float fudgeDistance = 0.2f;

    Transform dragReference;

    /// <summary>
    /// Capped at 0.07 s in Update so a long frame cannot overshoot the snap or the fling decay.
    /// </summary>
    float deltaTime = 0.033f;

    AudioSource _audio;
    int autoMoveDir;
    public AudioClip nextIconSound;
    /// <summary>
    /// Time before which the tick sound is not replayed.
    /// </summary>
    float audioSupressionTime;

	float fingerDownTime;
	bool useDragControls;
	int currentSelectedIcon = -1;

	[HideInInspector] public bool playerScore5kAchievementPossible = true;
	[HideInInspector] public bool playerScore10kAchievementPossible = true;
	public Camera guiCamera;

	public TextMesh charName;
	public TextMesh charTextDescription;
	public JPGImage charImage;
	public GameObject charAbilityObj;
	public TextMesh charAbilityList;
	public TextMesh charHighScoreText;
	public GameObject charHighScoreObj;
	public GameObject unlockOnFB;
	public GameObject upgradeNow;
	public GameObject comingSoon;
	public GameObject dailyTrial;
	public TextMesh playsRemaining;
	[HideInInspector] public CharDescription charDesc;

	[ System.NonSerialized]  public static  bool give5kAchievement;
	[ System.NonSerialized]  public static  bool give10kAchievement;
	[HideInInspector] public bool stopCharSelectSound;

    /// <summary>
    /// Walks Icon0, Icon1, … under this transform and returns the shared material of the first icon
    /// whose bikeSettingsName matches the current bike (case-insensitive), or null if none does.
    /// </summary>
    public virtual Material GetCurrentIconMaterial()
	{
        // find the current bike in the icon set so we can
        // get a reference to the material
        string currentBikeSettingsName = BikeSettings.GetBikeSettingsName();
		// The loop stops at the first missing IconN, so the numbering must have no gaps; icons
		// after a gap are never seen.
		for (int i = 0 ; true ; i ++)
		{
			Transform iconTrans = transform.Find("Icon" + i);
			if (iconTrans == null)
				break;
			CharDescription charDesc = iconTrans.GetComponent(typeof(CharDescription)) as CharDescription;

            if (charDesc.bikeSettingsName.ToLower() == currentBikeSettingsName.ToLower())
                return iconTrans.renderer.sharedMaterial;
		}

        return null;
    }

    // Use this for initialization
    public virtual void  Start ()
	{
		if(guiCamera == null)
			guiCamera = Camera.main;
        _audio = charSelectScreen.audio;

		// get the character icons into an array
		List<GameObject> iconList = new List<GameObject>();

		// Same gap-free naming rule as GetCurrentIconMaterial. Secret icons are destroyed and left
		// out, so an index into icons can differ from the N in IconN.
		for(int i = 0 ; true ; i++)
        {
            Transform iconTrans = transform.Find("Icon" + i);
            if(iconTrans == null)
                break;

			CharDescription charDesc = (CharDescription) iconTrans.GetComponent(typeof(CharDescription));
			if(charDesc != null && !charDesc.secret)
			{
				iconList.Add(iconTrans.gameObject);
			}
			else
			{
				if (charDesc.secret)
				{
					Destroy(iconTrans.gameObject);
				}
			}
        }
        icons = iconList.ToArray();
        // InitIconTransforms reads elements 0 and 1, so at least two non-secret icons are needed.
        if (icons.Length == 0) Debug.LogError("No character icons found");
		
		// text areas initial setup
		upgradeNow.SetActive(false);
		unlockOnFB.SetActive(false);
		comingSoon.SetActive(false);
		dailyTrial.SetActive(false);
		
        InitIconTransforms();
    }

    public virtual void  InitIconTransforms ()
	{
        List<Transform> iconTransList = new List<Transform>();
        List<Renderer> iconRendList = new List<Renderer>();
        List<CharDescription> iconDescList = new List<CharDescription>();

        // If this is the first time we've displayed this level
        // then center the icon displayed on screen
        string currentBikeSettingsName = BikeSettings.GetBikeSettingsName();

		// Stays 0 when no icon matches the current bike. The match below is case-sensitive.
		int startCenterIcon = 0;
		int count = 0;

		int average5kScoreCounter = 0;
		int average10kScoreCounter = 0;
		playerScore5kAchievementPossible = true;
		playerScore10kAchievementPossible = true;
		give5kAchievement = false;
		give10kAchievement = false;
		
		foreach(GameObject icon in icons)
		{
            iconTransList.Add(icon.transform);
            iconRendList.Add(icon.renderer);
            CharDescription desc = icon.GetComponent(typeof(CharDescription)) as CharDescription;
            iconDescList.Add(desc);

            if (desc.bikeSettingsName == currentBikeSettingsName)
                startCenterIcon = count;

            count++;
			
			// Keep track of achievement conditions
			if (PlayerPrefs.GetInt("CharHighScore_" + desc.bikeSettingsName) > 5000) average5kScoreCounter++;
			if (PlayerPrefs.GetInt("CharHighScore_" + desc.bikeSettingsName) > 10000) average10kScoreCounter++;
		}
		
		// See if the player qualifies to get an achievement
		if (average5kScoreCounter < 3 || PlayerPrefs.GetInt("ReceivedScoreAchievement5k", 0) == 1) playerScore5kAchievementPossible = false;
		else if (average5kScoreCounter >= 4) give5kAchievement = true;
		if (average10kScoreCounter < 5 || PlayerPrefs.GetInt("ReceivedScoreAchievement10k", 0) == 1) playerScore10kAchievementPossible = false;
		else if (average10kScoreCounter >= 6) give10kAchievement = true;
		
		
		iconTransforms = iconTransList.ToArray();
        iconRenderers = iconRendList.ToArray();
        iconCharDescs = iconDescList.ToArray();

        // Captured before every icon is reset to the small scale below, so icon 0 must be authored
        // large and icon 1 small.
        iconLargeScale = iconTransforms[0].localScale.x;
        iconSmallScale = iconTransforms[1].localScale.x;

        firstIconTransform = iconTransforms[0];
        firstIconRenderer = iconRenderers[0];
        
        lastIconTransform = iconTransforms[iconTransforms.Length - 1];

        // create our stand in position
        GameObject standInPos = new GameObject();
        dragReference = standInPos.transform;
        dragReference.parent = firstIconTransform.parent;
        dragReference.position = firstIconTransform.position;
        dragReference.rotation = firstIconTransform.rotation;

        // A ray from the first icon back along the camera's forward axis, cast to the camera's
        // plane, gives the icons' depth in zDistance.
        Ray findDistRay = new Ray(firstIconTransform.position, -guiCamera.transform.forward);
        Plane camPlane = new Plane(guiCamera.transform.forward, guiCamera.transform.position);
        camPlane.Raycast(findDistRay, out zDistance);

        // set the starting scale for each icon
        foreach (Transform trans in iconTransforms)
            trans.localScale = new Vector3(iconSmallScale, iconSmallScale, iconSmallScale);

        // scale the current icon
        Transform current = iconTransforms[startCenterIcon];
        current.localScale = new Vector3(iconLargeScale, iconLargeScale, iconLargeScale);

        // smush all the icons together
        AlignIcons();

        // move it into the center of the screen
        float centerOffset = current.localPosition.x;
		
        // Shifts every icon by the current icon's offset so it sits at local x = 0; e.g. an offset
        // of -0.6 moves all icons by +0.6.
        foreach(Transform trans in iconTransforms)
        {
			float x = trans.localPosition.x - centerOffset;		
			Vector3 localPos = trans.localPosition;
			localPos.x = x;
			trans.localPosition = localPos;
        }
		
        AlignIcons();
        UpdateIconTransforms();

		UpdateCharDescription(startCenterIcon, true);

		// Synced so Update does not play the tick sound on the first frame.
		oldCenterIcon = centerIcon;
    }

    /// <summary>
    /// Positions every icon after the first from the first icon's local x, going toward negative x.
    /// Icon i's centre is half its width plus iconSpacing past the previous left edge. For example,
    /// first at 0 with extent 0.1 and next extent 0.05 gives x = -0.1, then centre -0.155, then a
    /// left edge of -0.205. Bounds depend on scale, so this must run after any rescale.
    /// </summary>
    public virtual void  AlignIcons ()
	{
		// align the first one
		float x = firstIconTransform.localPosition.x - firstIconRenderer.bounds.extents.x;
		
        // now iterate through and move they to be in the correct spot
        for (int i = 1; i < iconTransforms.Length; i++)
        {
            Renderer r = iconRenderers[i];

			float width = r.bounds.extents.x;
			float newX = x - width - iconSpacing;
			x = newX;
			
			// change x to new x
			Vector3 localPos = iconTransforms[i].localPosition;
			localPos.x = x;
			iconTransforms[i].localPosition = localPos;
			
			// update old x to be for the next iteration
			x = newX - width;
		}
	}

    public virtual void  UpdateIconTransforms ()
	{
        // The centremost test uses a strict <, so on a tie the lower index wins.
        float smallestDistance = 9999.0f;
		
        for (int i = 0; i < iconTransforms.Length; i++)
        {
            Transform t = iconTransforms[i];
            Renderer r = iconRenderers[i];

            float distance = Mathf.Abs(t.localPosition.x);

            // find the centermost icon
            if (distance < smallestDistance)
            {
                smallestDistance = distance;
				centerIcon = i;
            }

            // if the icon is close to the center then scale it up (and make it brighter)
            if (distance < iconScalingWindow)
            {
                // 0 at the centre and 1 at the window's edge. For x = 0.075, lerpVal = 0.5: the
                // scale lands midway and the brightness is 0.5. Brightness never drops below 0.25.
                float lerpVal = Mathf.Abs(t.localPosition.x * (1.0f / iconScalingWindow));
                float scale = Mathf.SmoothStep(iconLargeScale, iconSmallScale, lerpVal);

                t.localScale = new Vector3(scale, scale, scale);
                float color = Mathf.Clamp(1.0f - lerpVal, 0.25f, 1.0f);
                // Renderer.material gives each icon its own material instance, so tinting one does
                // not tint the others.
                r.material.color = new Color(color, color, color, 1.0f);
            }
            else
            {
                t.localScale = new Vector3(iconSmallScale, iconSmallScale, iconSmallScale);
                r.material.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            }

        }
		// Widths changed with the new scales, so the row is re-laid out.
		AlignIcons();
    }

	public virtual void  PlayCharSound ()
	{
		if(charDesc == null)
			return;
		
		// A start-play sound, when set, is played instead of the select sound.
		if (charDesc.startPlaySound != null)
			_audio.PlayOneShot(charDesc.startPlaySound);
		else	
			_audio.PlayOneShot(charDesc.selectSound);
	}
	
	/// <summary>
	/// Plays the select sound of the first icon whose bike name matches, ignoring case; with no
	/// match nothing plays.
	/// </summary>
	public virtual void  PlayCharSound (string bikeSettingsName)
	{
		foreach (CharDescription charDesc in iconCharDescs)
		{
			if (charDesc.bikeSettingsName.ToLower() == bikeSettingsName.ToLower())
			{
				_audio.PlayOneShot(charDesc.selectSound);
				break;
			}
		}
	}
	
	/// <summary>
	/// CharacterLockIcon sends this message upwards when a bike becomes purchased. The badges are
	/// hidden only when that bike is the one on display, but the sound plays in every case;
	/// charDesc must already be set.
	/// </summary>
	public virtual void  BikePurchased (string bikeName)
	{
		if (bikeName.ToLower() == charDesc.bikeSettingsName.ToLower())
		{
			upgradeNow.SetActive(false);
			dailyTrial.SetActive(false);
			unlockOnFB.SetActive(false);
		}

		PlayCharSound(bikeName);
	}
    
	/// <summary>
	/// Presses add up while a move is under way, so from centerIcon 2, two quick presses target 4.
	/// The target is clamped to the last index.
	/// </summary>
	public virtual void  SelectNext ()
	{
        if (targetIcon == -1)
			targetIcon = centerIcon + 1;
		else
			targetIcon ++;
			
		snappingToCenter = true;
		
		if (targetIcon > iconCharDescs.Length - 1)
			targetIcon = iconCharDescs.Length - 1;
	}

    public virtual void  SelectPrev ()
	{
		if (targetIcon == -1)
			targetIcon = centerIcon - 1;
		else
			targetIcon --;

		snappingToCenter = true;

		if (targetIcon < 0)
			targetIcon = 0;
    }

    /// <summary>
    /// Returns early when the description has not changed, so repeated snaps onto the same icon do
    /// not replay the sound. currentSelectedIcon is updated only past this point.
    /// </summary>
    public virtual void  UpdateCharDescription (int iconIndex, bool playSound)
	{
        CharDescription charDesc = iconTransforms[iconIndex].GetComponent(typeof(CharDescription)) as CharDescription;

        // if we switch icons and the char descs are the same don't do anything
        if (charDesc == this.charDesc)
            return;
		
		currentSelectedIcon = iconIndex;		
        this.charDesc = charDesc;
        if (this.charDesc == null)
        {
            Debug.LogError("No CharDescription component on icon");
            return;
        }

		// Update next/previous arrow visibility
		if (prevArrow && nextArrow)
		{
			// Arrows are hidden at the ends of the row.
			if (iconIndex == 0) prevArrow.SetActive(false);
			else prevArrow.SetActive(true);
			if (iconIndex == iconCharDescs.Length - 1) nextArrow.SetActive(false);
			else nextArrow.SetActive(true);
		}
		
		// Update info
		charName.text = charDesc.characterName;
		charTextDescription.text = charDesc.textDescription;
		charAbilityList.text = charDesc.abilityList;
		
		// Update bike high score
		int highScore = PlayerPrefs.GetInt("CharHighScore_" + this.charDesc.bikeSettingsName, 0);
		if (highScore != 0)
		{
			// Deactivating and then reactivating makes OnEnable run again on the object's
			// components.
			charHighScoreObj.SetActive(false);
			charHighScoreObj.SetActive(true);
			charHighScoreText.text = highScore.ToString();
		}
		else 
			charHighScoreObj.SetActive(false);

		charAbilityObj.SetActive(false);
		charAbilityObj.SetActive(true);

		// Update icon image on character screen
		charImage.SetImage(this.charDesc.jpgImageName, true);
		
		// Check into coming soon
		if (this.charDesc.comingSoon)
		{
			upgradeNow.SetActive(false);
			unlockOnFB.SetActive(false);
			dailyTrial.SetActive(false);
			comingSoon.SetActive(true);
			
		}
		else if (!LaneSplitterPurchases.IsBikePurchased(this.charDesc.bikeSettingsName))
		{	
			if (DailyTrial.IsTrialAllowed(this.charDesc.bikeSettingsName))
			{
				dailyTrial.SetActive(true);
				playsRemaining.text = "Plays Left : " + DailyTrial.GetTrialsRemaining();
				upgradeNow.SetActive(false);
				unlockOnFB.SetActive(false);
			}
			else if (this.charDesc.unlockOnFB) 
			{
				unlockOnFB.SetActive(true);
				upgradeNow.SetActive(false);
				dailyTrial.SetActive(false);
			}
			else 
			{
				upgradeNow.SetActive(true);
				unlockOnFB.SetActive(false);
				dailyTrial.SetActive(false);
			}
			comingSoon.SetActive(false);
		}
		else
		{
			dailyTrial.SetActive(false);
			upgradeNow.SetActive(false);
			comingSoon.SetActive(false);
			unlockOnFB.SetActive(false);
		}
		
        // stopCharSelectSound is set by CharSelectScreen.Open when the store is shown.
        if (playSound && this.charDesc.selectSound && !stopCharSelectSound)
            _audio.PlayOneShot(this.charDesc.selectSound);
    }

    public virtual void  Update ()
	{
		deltaTime = Mathf.Min(Time.deltaTime, 0.07f);
        if (velocity != 0)
        {
            // Only the first icon moves; UpdateIconTransforms re-aligns the others from it.
            firstIconTransform.localPosition = new Vector3(firstIconTransform.localPosition.x + velocity, firstIconTransform.localPosition.y, firstIconTransform.localPosition.z);
            UpdateIconTransforms();
			
			if (!snappingToCenter)
			{
				// A free fling loses deltaTime*0.15 per frame. At 30 fps, 0.025 drops by about
				// 0.005 a frame, so it dies out in about five frames, then snapping starts and the
				// panel updates.
				velocity = Mathf.MoveTowards(velocity, 0, deltaTime * 0.15f);
				if (Mathf.Abs(velocity) < 0.001f)
				{
					velocity = 0;
					snappingToCenter = true;
					UpdateCharDescription(centerIcon, true);
				}
			}
        }
		
		if (useDragControls)
		{
			if (snappingToCenter)
			{	
				float currentLocalX = iconTransforms[centerIcon].localPosition.x;
				float distance = Mathf.Abs(currentLocalX);
				if (distance > 0.001f)
				{
					// The move we're going to do to see if its ok
					velocity = -currentLocalX * Mathf.Clamp01(deltaTime * snapSpeed);
				}
				else
				{
					snappingToCenter = false;
				}
			}
		}
		else // allow key presses to cause scrolling
		{
			// Key mode: the same easing, but toward targetIcon, which is cleared on arrival.
			if (targetIcon != -1)
			{
				float currentLocalX = iconTransforms[targetIcon].localPosition.x;
				float distance = Mathf.Abs(currentLocalX);
				if (distance > 0.001f)
				{
					// The move we're going to do to see if its ok
					velocity = -currentLocalX * Mathf.Clamp01(deltaTime * snapSpeed);
				}
				else
				{
					targetIcon = -1;
					snappingToCenter = false;
				}
			}
		}

        // Plays the tick sound when the centremost icon changes, at most once every 0.07 s.
        if (centerIcon != oldCenterIcon)
        {
            if (Time.timeSinceLevelLoad > audioSupressionTime)
            {
                _audio.PlayOneShot(nextIconSound);
                audioSupressionTime = Time.timeSinceLevelLoad + 0.07f;
            }

            oldCenterIcon = centerIcon;
        }
    }

	public virtual bool  IsSwitching ()
	{
        // True while a key-driven target is set and differs from the icon whose description is
        // shown.
        return targetIcon != -1 && targetIcon != currentSelectedIcon;
    }
	
	public virtual bool  IsInsideRange ()
	{
        // The row runs toward negative x, so this holds while the centre point lies over the row;
        // outside it the row is overscrolled.
        return firstIconTransform.localPosition.x >= 0 && lastIconTransform.localPosition.x <= 0;
    }

    /// <summary>
    /// Stops any motion and snapping, and records the offset so dragging moves the row relative to
    /// where it was touched.
    /// </summary>
    public virtual void  OnFingerDown (Vector2 touchPos)
	{
		if (useDragControls)
		{
			velocity = 0;
			snappingToCenter = false;
			fingerIsDown = true;
			
			delta = 0;
			Vector3 pos = guiCamera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, zDistance));
			
			dragOffset = firstIconTransform.position - pos;
			lastDragPos = pos + dragOffset;
			
			dragReference.position = firstIconTransform.position;
			fingerDownTime = Time.timeSinceLevelLoad;
		}
    }

	public virtual void  OnFingerDrag (Vector2 touchPos)
	{
		if (useDragControls)
		{
			// lets kill off the auto scrolling
			autoMoveDir = 0;
			
			Vector3 worldPos = guiCamera.ScreenToWorldPoint (new Vector3(touchPos.x, touchPos.y, zDistance));
						
			worldPos = worldPos + dragOffset;

			delta = worldPos.x - lastDragPos.x;
			
			// keep track of how fast and in what direction the last update is
			lastDragPos = worldPos;
			
			// always do the standin icon motion
			dragReference.position = new Vector3(worldPos.x, dragReference.position.y, dragReference.position.z);
			
			// While overscrolled the row moves at half the drag step, giving a rubber-band feel.
			if (IsInsideRange())
				firstIconTransform.position = new Vector3((firstIconTransform.position.x + delta), firstIconTransform.position.y, firstIconTransform.position.z);
			else
				firstIconTransform.position = new Vector3((firstIconTransform.position.x + (delta * 0.5f)), firstIconTransform.position.y, firstIconTransform.position.z);
			
			UpdateIconTransforms();
			
		}
    }

    public virtual void  OnFingerStay (Vector2 touchPos)
	{
		if (useDragControls)
		{
			// Holding the finger still decays delta at 4 units per second, so a pause before
			// release weakens the fling.
			delta = Mathf.MoveTowards(delta, 0, deltaTime * 4);
		}
    }

	public virtual void  OnFingerUpButOut (Vector2 touchPos)
	{
		if (useDragControls)
		{
			OnFingerUp(touchPos);
		}
    }

    public virtual void  OnFingerUp (Vector2 touchPos)
	{
		if (useDragControls)
		{
			fingerIsDown = false;
			if (IsInsideRange())
			 	velocity = Mathf.Clamp(-delta * deltaTime * 10, -0.025f, 0.025f);
			else
				velocity = 0;
			
			// A near-zero fling is replaced by a minimal one and snapping starts, so the row still
			// settles onto an icon.
			if (Mathf.Abs(velocity) < 0.001f)
			{
				velocity = Mathf.Sign(-delta) * 0.001f;
				snappingToCenter = true;
			}
		}
    }
}
