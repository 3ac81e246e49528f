using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BonusMeter : MonoBehaviour {
    // Public members:
    public BonusMeterStyle style;

    public Transform barScaler; // fills to show value

    public Transform arrow; // moves with value
    public Transform arrowMinPos;
    public Transform arrowMaxPos;
    
    public bool useDuration;
    public float duration;
    
    public bool useLerpSpeed;
    public float lerpSpeed = 1;
    public bool useGameTimeForLerp=true;

    public Transform heroIcon, villainIcon;
    public float minIconScale = 0.5f, maxIconScale = 1;

    public ParticleSystem heroFlash, villainFlash;
    
    public Renderer screenDarken;
    // Mocha only:
    public GameObject[] bonusDots;
    
    // Private members:
    private TransitionFX fx;

    private playerScript player;

    private float timeToHide;

    private float targetValue, displayValue;
    
    private float minRange = 0, maxRange = 1;

    private bool showing = false;

    private bool first=true;
    
    /// <summary>
    /// The renderer referenced by the arrow.
    /// </summary>
    private Renderer arrowRenderer;
    
    /// <summary>
    /// Awakes the specified BonusMeter.
    /// </summary>
    public virtual void Awake() {
        fx = GetComponent(typeof(TransitionFX)) as TransitionFX;
        
        // Cache the player object
        player = GlobalState.GetInstance().playerObject;
        
        if(arrow != null) arrowRenderer = arrow.renderer;
        
        if(screenDarken != null) screenDarken.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the BonusMeter.
    /// </summary>
    public virtual void Show() {
        if(!showing) {
            fx.TransitionIn();
            showing = true;
            
            if(targetValue == maxRange && style == BonusMeterStyle.Mocha) StartCoroutine(ScreenDarken(duration));
        }
        
        timeToHide = Time.timeSinceLevelLoad + duration;
    }

    /// <summary>
    /// Hides the BonusMeter.
    /// </summary>
    public virtual void Hide() {
        
        if(!showing) return;
        
        showing = false;
        fx.TransitionOut();
    }

    /// <summary>
    /// Sets the value of the BonusMeter, optionally showing it.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="show">If set to <c>true</c> show.</param>
    public virtual void SetValue(float value, float _minRange, float _maxRange, bool show) {
        // Set target value:
        targetValue = value;

        minRange = _minRange;
        maxRange = _maxRange;

        // At start, skip lerping straight to target value:
        if(!useLerpSpeed || !show || first) {
            first = false;
            displayValue = targetValue;
            Refresh();

            // Show the depending on the parameter show:
            if(show)
                Show();
            // If we don't update immediately, we don't want to display the update
            // -> value is set to exactly display value.
        } else {
            // We only want to show the BonusMeter if the meter will update. Otherwise:
            if(show)
                Show();
        }
    }
    
    /// <summary>
    /// Darkens the screen for the specified time.
    /// </summary>
    /// <param name="time">The amount of time to keep the screen darkened for</param>
    public virtual IEnumerator ScreenDarken(float time) {
        
        screenDarken.gameObject.SetActive(true);
        
        yield return new WaitForSeconds(time);
        
        screenDarken.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the BonusMeter according to its style.
    /// </summary>
    public virtual void Refresh() {
        switch (style) {
            case BonusMeterStyle.Bar:

                // Display the correct bonus
                float boundedValue = displayValue;
                
                Vector3 newScale = barScaler.localScale;
            
                newScale.x = boundedValue;

                barScaler.localScale = newScale;

                break;
            case BonusMeterStyle.Mocha:
                
                // Enable dots according to bonus level
                for (int i = 0; i < bonusDots.Length; i++) {
                    bonusDots[i].SetActive(displayValue >= i+1);
                }

                break;
            case BonusMeterStyle.Krypton:
                
                // Set arrow position
                float reducedVal = GarletecUtils.PercentageOf(displayValue, minRange,maxRange);
                float newPosX = MathS.LerpUnclamped(arrowMinPos.localPosition.x, arrowMaxPos.localPosition.x, reducedVal);
                
                Vector3 newPos = arrow.localPosition;
                
                newPos.x = newPosX;
            
                arrow.localPosition = newPos;
            
                // Set Superman/Lex scale
                heroIcon.localScale = GarletecUtils.FloatToVector3(MathS.LerpUnclamped(minIconScale, maxIconScale, reducedVal));
                villainIcon.localScale = GarletecUtils.FloatToVector3(MathS.LerpUnclamped(minIconScale, maxIconScale, 1-reducedVal));
                
                // Give appropriate color to arrow
                arrowRenderer.material.color = Color.Lerp(Color.red, Color.green, reducedVal);
                
                if(reducedVal == 1) {
                    
                    // Play flash
                    heroFlash.Clear();
                    heroFlash.Play();
                    heroFlash.audio.Play();
                
                    // Wiggle superman 
                    StartCoroutine(GarletecUtils.CustomWiggleEx(heroIcon, 1, 50, 0.7f));
                
                    // Hide the meter after a second
                    timeToHide = Time.timeSinceLevelLoad + 1;
                    StartCoroutine(player.TransformKrypton(KryptonStatus.Hero));
                    StartCoroutine(ScreenDarken(1));
                    
                } else if(reducedVal == 0) {
                    
                    villainFlash.Clear();
                    villainFlash.Play();
                    villainFlash.audio.Play();
                
                    StartCoroutine(GarletecUtils.CustomWiggleEx(villainIcon, 1, 50, 0.7f));
                    
                    timeToHide = Time.timeSinceLevelLoad + 1;
                    StartCoroutine(player.TransformKrypton(KryptonStatus.Villain));
                    StartCoroutine(ScreenDarken(1));
                }
                break;
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update() {
        // We only want to do stuff if we are actually showing the BonusMeter:
        if(!showing)
            return;

        // If we use a duration, we want to check for when we should hide again:
        if(useDuration && Time.timeSinceLevelLoad >= timeToHide)
            Hide();
        
        // Close the meter if the player is dead
        if(!player.isAlive) Hide();
        
        // See if we have to change the display, and if we have to hide doing it:
        if(useLerpSpeed && !fx.IsTransitioning() && targetValue != displayValue) {
            // By the way, it matters if we want to use game or real time:
            displayValue = Mathf.MoveTowards(displayValue, targetValue, lerpSpeed * (useGameTimeForLerp ? GlobalState.deltaTime : Time.deltaTime));

            // Refresh every frame:
            Refresh();
        }
    }
}
