/*
 * Drives a motorcycle's engine, wheelie and voice sounds and the rider's pose animations and bonus
 * meter. Gameplay code reports events through the On*, Accelerate, Deaccel, DoPose and StopPose
 * calls, which set bikeSoundState or doPose. Each frame, Update first advances the pose state
 * through UpdatePose and then steps the sound state machine. Engine sound alternates between two
 * audio sources so SwitchAudioSource can crossfade between them, with curAudioSource set to the
 * one fading in. One-shots go to staticAudioSource and voice lines to voiceAudioSource. Restart
 * finds the sources, loads clips and voice lines from BikeSettings and starts the takeoff sound.
 */
using System;
using UnityEngine;

[Serializable]
public class BikeState : MonoBehaviour {
    public AudioSource audioSource1;
    public AudioSource audioSource2;
    public AudioSource staticAudioSource;
    public AudioSource voiceAudioSource;
    public AudioSource curAudioSource;
    public AudioClip wheelieStartSound;
    public AudioClip wheelieLoopSound;
    public AudioClip deaccelerateSound;
    public AudioClip suspensionShockSound;
    public AudioClip motorcycleLoopSound;
    public AudioClip motorcycleTakeoffSound;
    public AudioClip accellerateSound;
    public AudioClip jumpSound;
    public AudioClip landSound;
    public AudioClip brakeSound;
    public AudioClip revSound;
    /// <summary>
    /// Seconds after the wheelie start one-shot before the WheelieUp state switches to looping
    /// wheelieLoopSound.
    /// </summary>
    public float wheelieBlipDelay;
    /// <summary>
    /// Pitch-adjusted length of the clip last started on curAudioSource. Update compares the time
    /// since curTime against it to start the next clip crossfadeTime seconds before this one ends.
    /// </summary>
    public float curAudioClipLength;
    public float curTime;
    public turnAndLean tal;
    public playerScript plyr;
    public GlobalState globalState;
    private GameObject curMeterObj;
    public TextMesh curMeterMultiplierText;
    private bool playedBlip;
    private bool inWheelieLoop;
    /// <summary>
    /// When true, Update skips the sound state machine but still runs UpdatePose. NoSound, the
    /// start of the engine loop and Jump set it, and most event calls clear it.
    /// </summary>
    private bool stopUpdate;
    public BikeSoundState bikeSoundState;
    public float crossfadeTime;
    private float percent;
    public float pitchMultiplier;
    private float startingSpeed;
    private bool doingWheelie;
    private bool usesWheelieAnimations;
    private Animation curCharacterAnimation;
    private BikeSettings bikeSettings;
    /// <summary>
    /// Pose bundles from the story mode settings. curAnimationBundle indexes the one in use.
    /// </summary>
    private WheeliePoseAnimationBundle[] curPoseAnimations;
    private int curAnimationBundle;
    private float wheelieDownAnimationLength;
    private float wheelieStartTime;

    /// <summary>
    /// A pose runs None, then Start (start clip), then Loop, then End (end clip), then back to
    /// None, driven by UpdatePose.
    /// </summary>
    enum PoseState
    {
        None,
        Start,
        Loop,
        End
    };

    private PoseState poseState;
    /// <summary>
    /// Game time at which the current start or end clip finishes.
    /// </summary>
    private float poseAnimEndTime;
    private float poseStartTime;
    [HideInInspector]
    public bool inPose;
    private bool crashed;
    private bool doPose;
    private int curGameMode;

    /// Sound
    private bool hasBrakes;
    /// <summary>
    /// Maps each vocal sample type to its clips and percent chance. Restart rebuilds it.
    /// </summary>
    private System.Collections.Generic.Dictionary<VocalSampleType,VoiceInfo> voiceDict;
    private VocalSampleType vocalSampleType;
    private AudioClip[] voiceGiftPickupSound;
    private AudioClip[] voiceJump;
    private int voiceJumpChance;
    private AudioClip[] voiceLand;
    private int voiceLandChance;
    private AudioClip[] voicePulledOver;
    private int voicePulledOverChance;
    private AudioClip[] voiceNailWarningSound;
    private int voiceNailWarningChance;
    private AudioClip[] voiceNailDeathSound;
    private int voiceNailDeathChance;
    private AudioClip[] voiceRocketBoostSound;
    private int voiceRocketBoostChance;
    private AudioClip[] voiceRocketPickupSound;
    private int voiceRocketPickupChance;
    private AudioClip[] voiceRocketBoostFinishedSound;
    private int voiceRocketBoostFinishedChance;
    private AudioClip[] voiceCrashSound;
    private int voiceCrashChance;
    private AudioClip[] voiceJumpBonusSound;
    private int voiceJumpBonusChance;
    private int losingStreak;
    private float totalPoseTime;
    private bool isFrozen;
    private float oldAudio1Vol;
    private float oldAudio2Vol;
    [HideInInspector]
    public int poseMultiplier;
    [HideInInspector]
    public TourBus curTourBus;
    // got the bonus meter for the current pose
    [HideInInspector]
    public bool gotPoseBonus;

    public BikeState()
    {
        pitchMultiplier = 0.003f;
        // The speed at which UpdatePitch gives a pitch of exactly 1.
        startingSpeed = 28.0f;
        poseState = PoseState.None;
    }

    public void Start()
    {
        curGameMode = PlayerPrefs.GetInt("GameMode", (int)GameMode.Survival);
        ResetBonus();
        totalPoseTime = 0;
    }

    public void ResetBonus()
    {
        poseMultiplier = 0;
    }

    public void StopPose()
    {
        doPose = false;
        plyr.wheelieRepressed = false;
    }

    public void DoPose()
    {
        doPose = true;
    }

    public void Restart()
    {
        // Disable sounds
        bikeSoundState = BikeSoundState.NoSound;

        // Initialze sounds
        bikeSettings = BikeSettings.GetBikeSettings();
        // Capacity is the number of VocalSampleType names. If bikeSettings is null the table stays
        // empty, so PlayVoiceDialog finds nothing to play.
        voiceDict = new System.Collections.Generic.Dictionary<VocalSampleType,VoiceInfo>(System.Enum.GetNames(typeof(VocalSampleType)).Length);
        if( bikeSettings != null ){
            wheelieStartSound = bikeSettings.wheelieStartSound;
            wheelieLoopSound = bikeSettings.wheelieLoopSound;
            deaccelerateSound = bikeSettings.deaccelerateSound;
            suspensionShockSound = bikeSettings.suspensionShockSound;
            motorcycleLoopSound = bikeSettings.motorcycleLoopSound;
            motorcycleTakeoffSound = bikeSettings.motorcycleTakeoffSound;
            accellerateSound = bikeSettings.accellerateSound;
            wheelieBlipDelay = bikeSettings.wheelieBlipDelay;
            revSound = bikeSettings.revSound;
            hasBrakes = bikeSettings.hasBrakes;

            voiceDict.Add(VocalSampleType.GiftPickup,new VoiceInfo(bikeSettings.voiceGiftPickupSound, bikeSettings.voiceGiftPickupChance));
            voiceDict.Add(VocalSampleType.Jump,new VoiceInfo(bikeSettings.voiceJumpSound, bikeSettings.voiceJumpChance));
            voiceDict.Add(VocalSampleType.Land,new VoiceInfo(bikeSettings.voiceLandSound, bikeSettings.voiceLandChance));
            voiceDict.Add(VocalSampleType.PulledOver,new VoiceInfo(bikeSettings.voicePulledOverSound, bikeSettings.voicePulledOverChance));
            voiceDict.Add(VocalSampleType.NailWarningVocals,new VoiceInfo(bikeSettings.voiceNailWarningSound, bikeSettings.voiceNailWarningChance));
            voiceDict.Add(VocalSampleType.NailDeathVocals,new VoiceInfo(bikeSettings.voiceNailDeathSound, bikeSettings.voiceNailDeathChance));
            voiceDict.Add(VocalSampleType.RocketBoost,new VoiceInfo(bikeSettings.voiceRocketBoostSound, bikeSettings.voiceRocketBoostChance));
            voiceDict.Add(VocalSampleType.RocketPickup,new VoiceInfo(bikeSettings.voiceRocketPickupSound, bikeSettings.voiceRocketPickupChance));
            voiceDict.Add(VocalSampleType.RocketBoostFinished,new VoiceInfo(bikeSettings.voiceRocketBoostFinishedSound, bikeSettings.voiceRocketBoostFinishedChance));
            voiceDict.Add(VocalSampleType.Crash,new VoiceInfo(bikeSettings.voiceCrashSound, bikeSettings.voiceCrashChance));
            voiceDict.Add(VocalSampleType.JumpBonus,new VoiceInfo(bikeSettings.voiceJumpBonusSound, bikeSettings.voiceJumpBonusChance));

            // Stays hidden until NextPoseMultiplier shows the first multiplier.
            curMeterMultiplierText.gameObject.SetActive(false);

            jumpSound = bikeSettings.jumpSound;
            landSound = bikeSettings.landSound;
        }

        // Stops whatever the previously assigned sources were playing before they are looked up
        // again.
        if( audioSource1 ) audioSource1.Stop();
        if( audioSource2 ) audioSource2.Stop();
        if( staticAudioSource ) staticAudioSource.Stop();
        doPose = false;
        audioSource1 = audio;
        audioSource2 = (AudioSource)GameObject.FindWithTag("AudioSource2").GetComponent(typeof(AudioSource));
        staticAudioSource = (AudioSource)GameObject.FindWithTag("StaticAudioSource").GetComponent(typeof(AudioSource));
        // Pitch is reset to 1 so the length computed for the takeoff clip below is its real
        // length.
        audioSource1.pitch = 1.0f;
        audioSource2.pitch = 1.0f;
        staticAudioSource.pitch = 1.0f;
        playedBlip = false;
        inWheelieLoop = false;
        stopUpdate = false;

        curAudioSource = audioSource1;
        curAudioSource.volume = 1.0f;
        curAudioSource.clip = motorcycleTakeoffSound;

        curAudioSource.Play();
        curTime = GlobalState.time;
        curAudioClipLength = motorcycleTakeoffSound.length/curAudioSource.pitch;


        poseState = PoseState.None;
        crashed = false;
        inPose = false;
        poseAnimEndTime = 0;
        wheelieStartTime = 0;
        totalPoseTime = 0;

        gotPoseBonus = false;

        // Pose animations are only used with an animated rider and settings that enable them.
        // Otherwise the pose calls that index curPoseAnimations have no data.
        if( plyr.animatedRider != null && bikeSettings != null && bikeSettings.storyModeSettings.riderUsesWheelieAnimations ){
            usesWheelieAnimations = true;
            curCharacterAnimation = plyr.animatedRider.animation;
            curPoseAnimations = bikeSettings.storyModeSettings.riderPoseAnimations;
            StartCoroutine( AddCurrentAnimations() );
        }

        // Starting here lets Update crossfade from takeoff into the accelerate clip as takeoff
        // nears its end.
        bikeSoundState = BikeSoundState.Start;

    }

    /// <summary>
    /// Seconds since StartPose. It returns 0 when crashed, not posing, or without wheelie
    /// animations.
    /// </summary>
    public float CurrentPoseTime()
    {
        if( crashed ) return 0;
        if( inPose && usesWheelieAnimations ) {
            return GlobalState.time - poseStartTime;
        }
        return 0;
    }

    public string CurrentPoseName()
    {
        if( crashed ) return string.Empty;
        if( inPose && usesWheelieAnimations ) {
            return curPoseAnimations[curAnimationBundle].poseName;
        }
        return string.Empty;
    }

    public System.Collections.IEnumerator AddCurrentAnimations()
    {
        // Registers each bundle's three clips under their own names, so the CrossFade calls that
        // use those names can find them.
        yield return new WaitForSeconds(0.05f);
        for( int i = 0; i < curPoseAnimations.Length; i++ ) {
            curCharacterAnimation.AddClip(curPoseAnimations[i].startAnimation,curPoseAnimations[i].startAnimation.name);
            curCharacterAnimation.AddClip(curPoseAnimations[i].loopAnimation,curPoseAnimations[i].loopAnimation.name);
            curCharacterAnimation.AddClip(curPoseAnimations[i].endAnimation,curPoseAnimations[i].endAnimation.name);
        }
    }

    /// <summary>
    /// Picks a random bundle, enters the Start state and plays its start clip. It relies on
    /// curPoseAnimations and curCharacterAnimation from Restart's animation branch.
    /// </summary>
    public void StartPose()
    {
        // pick a random pose animation
        curAnimationBundle = UnityEngine.Random.Range(0,curPoseAnimations.Length);

        if( curPoseAnimations[curAnimationBundle].duringWheelie ) {
            plyr.StartPoseWheelie();
        }

        staticAudioSource.PlayOneShot(revSound);
        plyr.SetPoseSensitivity(curPoseAnimations[curAnimationBundle].poseSensitivity);
        inPose = true;
        poseState = PoseState.Start;
        poseStartTime = GlobalState.time;
        curCharacterAnimation.CrossFade(curPoseAnimations[curAnimationBundle].startAnimation.name);
        poseAnimEndTime = GlobalState.time+curPoseAnimations[curAnimationBundle].startAnimation.length;



        // only do the bonus meter if you haven't taken it yet
        if( !gotPoseBonus ) {
            // Shows the meter at the progress already earned. For example, 2 s of earlier posing
            // shows 2/5 = 0.4.
            plyr.SetBonusMeterValue( Mathf.Clamp01(totalPoseTime / 5), 0, 1, true);
        }
    }

    /// <summary>
    /// Replays the takeoff clip and hands off to the Start state, as Restart does, without
    /// resetting anything else.
    /// </summary>
    public void StartAgain()
    {
        bikeSoundState = BikeSoundState.Start;
        curAudioSource.clip = motorcycleTakeoffSound;
        curAudioSource.Play();
    }


    public void LoopPose()
    {
        poseState = PoseState.Loop;
        curCharacterAnimation.CrossFade(curPoseAnimations[curAnimationBundle].loopAnimation.name);
    }

    /// <summary>
    /// Plays the end clip and records when it finishes so UpdatePose can return to driving. It also
    /// undoes the wheelie started for the pose, if any.
    /// </summary>
    public void EndPose()
    {
        poseState = PoseState.End;
        doPose = false;
        curCharacterAnimation.CrossFade(curPoseAnimations[curAnimationBundle].endAnimation.name);
        poseAnimEndTime = GlobalState.time+curPoseAnimations[curAnimationBundle].endAnimation.length;
        // only turn off the bonus meter if you haven't taken it yet
        if( !gotPoseBonus ) plyr.HideBonusMeter();

        if( curPoseAnimations[curAnimationBundle].duringWheelie ) plyr.EndPoseWheelie();
    }

    /// <summary>
    /// Called every frame from Update. While doPose is set it starts or advances the pose and fills
    /// the bonus meter. Otherwise it winds any pose down through End.
    /// </summary>
    public void UpdatePose()
    {
        if( doPose ) {
            switch(poseState) {
                // A new pose request during the End state starts a fresh pose straight away,
                // cutting the end clip short.
                case PoseState.None:
                case PoseState.End:
                    StartPose();
                    break;
                case PoseState.Start:
                    if( GlobalState.time >= poseAnimEndTime ) {
                        LoopPose();
                    }
                    break;
                case PoseState.Loop:
                    break;                
            }
            // totalPoseTime carries across separate poses until ResetPomPomBonus or Restart. A 3 s
            // pose then a 2 s pose fill the meter (5/5 = 1) and award one multiplier step, after
            // which no more time accumulates.
            if( !gotPoseBonus ) {
                totalPoseTime += GlobalState.deltaTime;
                float bonusMeterValue = Mathf.Clamp01( totalPoseTime/5.0f );
                plyr.SetBonusMeterValue( bonusMeterValue, 0, 1, true);
                if( bonusMeterValue >= 1 ){
                    gotPoseBonus = true;
                    NextPoseMultiplier();
                }
            }
        }
        else {
            // Cleared at once, so CurrentPoseTime and CurrentPoseName report no pose even while
            // the end clip still plays.
            inPose = false;
            switch( poseState ) {
                case PoseState.Start:
                    EndPose();
                    break;
                case PoseState.Loop:
                    EndPose();
                    break;
                case PoseState.End:
                    // Only after the end clip finishes does the rider return to the "Driving"
                    // clip, with the lean components re-enabled.
                    if( GlobalState.time >= poseAnimEndTime ) {
                        curCharacterAnimation.CrossFade("Driving");
                        plyr.leanLeft.enabled = true;
                        plyr.leanRight.enabled = true;

                        poseState = PoseState.None;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Raises the multiplier by one, hides the meter, starts the tour bus coroutine and shows the
    /// multiplier as text, e.g. "x2".
    /// </summary>
    public void NextPoseMultiplier()
    {
        poseMultiplier++;
        plyr.HideBonusMeter();
        StartCoroutine(curTourBus.ThrowPomPom());
        curMeterMultiplierText.text = "x"+poseMultiplier;
        curMeterMultiplierText.gameObject.SetActive(true);
    }
    /// <summary>
    /// Lets the meter fill again for the next bonus. ResetBonus, by contrast, only zeroes
    /// poseMultiplier.
    /// </summary>
    public void ResetPomPomBonus()
    {
        gotPoseBonus = false;
        totalPoseTime = 0;
    }

	// Update is called once per frame
    public void Update()
    {
        // Runs before the stopUpdate check so poses keep advancing while engine sound is halted.
        UpdatePose();
        if( stopUpdate ) return;
        switch( bikeSoundState ) { 
            // Silences all three sources once, then halts the machine until an event call clears
            // stopUpdate.
            case BikeSoundState.NoSound:
                audioSource1.Stop();
                audioSource2.Stop();
                staticAudioSource.Stop();
                audioSource1.loop = false;
                audioSource2.loop = false;
                stopUpdate = true;
                break;
            case BikeSoundState.Start: // bike engine starts up medium rumbling
                // With a 3 s takeoff clip and crossfadeTime 0.5, this fires 2.5 s after the clip
                // started.
                if( GlobalState.time - curTime > curAudioClipLength-crossfadeTime ) {
                    // StartCoroutine runs SwitchAudioSource up to its first yield before
                    // returning, so curAudioSource already points at the other source when the
                    // next lines give it a clip.
                    StartCoroutine( SwitchAudioSource() );
                    curAudioSource.clip = accellerateSound;
                    curAudioSource.Play();
                    curTime = GlobalState.time;
                    curAudioClipLength = accellerateSound.length/curAudioSource.pitch;
                    bikeSoundState = BikeSoundState.MotoLoop;
                }
                break;
            case BikeSoundState.MotoLoop: // bike engine continues rumbling
                if( GlobalState.time - curTime > curAudioClipLength-crossfadeTime ) {
                    // The loop clip replaces the current clip on the same source without a
                    // crossfade. The state stays MotoLoop, but stopUpdate stops further checks.
                    stopUpdate = true;
                    curTime = GlobalState.time;
                    
                    curAudioSource.clip = motorcycleLoopSound;
                    curAudioSource.loop = true;
                    curAudioSource.Play();

                    // Lowers the looping engine to half volume over 2.5 s.
                    StartCoroutine( DropLoopVolume() );
                }
                break;
            case BikeSoundState.WheelieUp:
                // Three phases: on the first frame, play the start one-shot (plus the brake sound
                // when hasBrakes is set). After wheelieBlipDelay, enter the loop. From then on,
                // crossfade a new wheelieLoopSound each time the last one nears its end.
                if( !playedBlip ) {
                    curTime = GlobalState.time;
                    staticAudioSource.PlayOneShot(wheelieStartSound);
                    if( hasBrakes ) {
                        staticAudioSource.PlayOneShot(brakeSound);
                    }
                    playedBlip = true;
                }
                else if( GlobalState.time - curTime > wheelieBlipDelay && !inWheelieLoop ) {
                    inWheelieLoop = true;
                    // A length of 0 makes the next branch's check true on the following frame, so
                    // the first loop clip starts at once.
                    curAudioClipLength = 0;
                    curTime = GlobalState.time;
                }
                else if( inWheelieLoop && GlobalState.time - curTime > curAudioClipLength-crossfadeTime ) {
                    curTime = GlobalState.time;
                    curAudioClipLength = wheelieLoopSound.length/curAudioSource.pitch;
                    StartCoroutine( SwitchAudioSource() );

                    curAudioSource.clip = wheelieLoopSound;
                    curAudioSource.Play();
                }
                break;
            // Runs for a single frame. It plays the landing shock, crossfades into accelerate or
            // deaccelerate depending on hasBrakes, and then lets MotoLoop take over.
            case BikeSoundState.WheelieDown:
                if( suspensionShockSound != null ) staticAudioSource.PlayOneShot(suspensionShockSound);
                StartCoroutine( SwitchAudioSource() );
                if( bikeSettings.hasBrakes ) {
                    curAudioSource.clip = accellerateSound;
                    curAudioSource.Play();
                    curAudioClipLength = accellerateSound.length/curAudioSource.pitch;
                }
                else {
                    curAudioSource.clip = deaccelerateSound;
                    curAudioSource.Play();
                    curAudioClipLength = deaccelerateSound.length/curAudioSource.pitch;
                }

                curTime = GlobalState.time;
                bikeSoundState = BikeSoundState.MotoLoop;
                break;
            // Like WheelieDown and Accelerate, this crossfades in one clip and hands off to
            // MotoLoop, which starts the engine loop as that clip ends.
            case BikeSoundState.Deaccelerate:
                StartCoroutine( SwitchAudioSource() );
                curAudioSource.clip = deaccelerateSound;
                curAudioSource.Play();
                curTime = GlobalState.time;
                curAudioClipLength = deaccelerateSound.length/curAudioSource.pitch;
                bikeSoundState = BikeSoundState.MotoLoop;
                break;
            case BikeSoundState.Accelerate:
                StartCoroutine( SwitchAudioSource() );
                curAudioSource.clip = accellerateSound;
                curAudioSource.Play();
                curTime = GlobalState.time;
                curAudioClipLength = accellerateSound.length/curAudioSource.pitch;
                bikeSoundState = BikeSoundState.MotoLoop;
                break;
            case BikeSoundState.Jump:
                // Without a jump clip, stopUpdate is not set and this state does nothing each
                // frame until another event changes it.
                if( jumpSound != null ) {
                    staticAudioSource.PlayOneShot(jumpSound);
                    curTime = GlobalState.time;
                    curAudioClipLength = jumpSound.length/curAudioSource.pitch;
                    stopUpdate = true;
                }
                break;
            case BikeSoundState.Land:
                if( landSound != null ) staticAudioSource.PlayOneShot(landSound);
                // When plyr.wheelie is set, the state is not changed here and is left to
                // FinishWheelie.
                if( plyr.wheelie ) plyr.FinishWheelie();
                else bikeSoundState = BikeSoundState.MotoLoop;
                break;
            // Crossfades into deaccelerate, starts the volume drop, and goes on to BustedStop.
            // BustedStop switches to NoSound once the clip's pitch-adjusted length has passed.
            case BikeSoundState.Busted:
                StartCoroutine( SwitchAudioSource() );
                curAudioSource.clip = deaccelerateSound;
                curAudioSource.Play();
                StartCoroutine( DropLoopVolume() );
                
                curTime = GlobalState.time;
                curAudioClipLength = deaccelerateSound.length/curAudioSource.pitch;
                bikeSoundState = BikeSoundState.BustedStop;
                break;
            case BikeSoundState.BustedStop:
                if( GlobalState.time - curTime > curAudioClipLength ) {
                    bikeSoundState = BikeSoundState.NoSound;
                }
                break;                                                                            
            default:
                break;                                                                                                                                         
        }
    }

    /// <summary>
    /// Crossfades linearly from the current source to the other over crossfadeTime. With
    /// crossfadeTime 0.5, both volumes are 0.5 after 0.25 s. The target is made current
    /// immediately, before the first yield.
    /// </summary>
    public System.Collections.IEnumerator SwitchAudioSource()
    {
        float startTime = GlobalState.time;
        if( curAudioSource == audioSource1 ) {
            curAudioSource = audioSource2;
            audioSource2.volume = 0;

            audioSource1.volume = 1;
            for(;;) {
                percent = MathS.Min((GlobalState.time-startTime)/crossfadeTime,1);
                audioSource1.volume = 1 - percent;
                audioSource2.volume = percent;
                // Once the outgoing volume is near zero, the volumes are snapped to exactly 0 and
                // 1 and the fade ends.
                if( audioSource1.volume <= 0.001f ) {
                    audioSource2.volume = 1;
                    audioSource1.volume = 0;
                    break;
                }
                yield return null;
            }
        }
        else {
            curAudioSource = audioSource1;
            audioSource1.volume = 0;

            audioSource2.volume = 1;
            for(;;) {
                percent = MathS.Min((GlobalState.time-startTime)/crossfadeTime,1);
                audioSource2.volume = 1 - percent;
                audioSource1.volume = percent;
                if( audioSource2.volume <= 0.001f ) {
                    audioSource1.volume = 1;
                    audioSource2.volume = 0;
                    break;
                }                
                yield return null;
            }
        }
    }

    /// <summary>
    /// Fades curAudioSource from 1 toward 0 over 5 s and stops at 0.5, which it reaches after 2.5
    /// s. If the state leaves MotoLoop, Busted and BustedStop first, it restores full volume and
    /// stops.
    /// </summary>
    public System.Collections.IEnumerator DropLoopVolume()
    {
        float timeStamp = GlobalState.time;
        for(;;) {
            percent = MathS.Min(  (GlobalState.time-timeStamp)/5.0f,1);
            curAudioSource.volume = 1 - percent;
            if( bikeSoundState != BikeSoundState.MotoLoop && bikeSoundState != BikeSoundState.Busted && bikeSoundState != BikeSoundState.BustedStop ) {
                curAudioSource.volume = 1.0f;
                yield break;
            }
            if( curAudioSource.volume <= 0.5f ) {
                curAudioSource.volume = 0.5f;
                yield break;
            }
            yield return null;
        }
    }

    public void StopVocalAudio()
    {
        voiceAudioSource.Stop();
    }

    /// <summary>
    /// Plays a random clip for the sample type after 0.5 s, with the chance stored in voiceDict.
    /// While the player is not alive, only PulledOver lines play.
    /// </summary>
    public System.Collections.IEnumerator PlayVoiceDialog(VocalSampleType vocalSample)
    {
        // player might be dead (pulledOver) so no vocal samples should be played
        if( plyr.isAlive || vocalSample == VocalSampleType.PulledOver ) {
            // see if there are any sounds for this vocalSample
            VoiceInfo voiceInfo = null;
            bool hasInfo = voiceDict.TryGetValue(vocalSample, out voiceInfo);
            if( hasInfo ) {
                // see if there are samples and if we should play one (percentage chance)
                if( UnityEngine.Random.Range(0,100) < voiceInfo.chance ) {
                    yield return new WaitForSeconds(0.5f); // wait about 1/2 second before playing a vocal clip
                    // Any line already playing is cut off so lines never overlap, even when no
                    // clip follows.
                    voiceAudioSource.Stop();
                    if( voiceInfo.sounds != null && voiceInfo.sounds.Length > 0 ) {
                        AudioClip sndClip = voiceInfo.sounds[UnityEngine.Random.Range(0,voiceInfo.sounds.Length)];
                        if( sndClip != null )
                            voiceAudioSource.PlayOneShot(sndClip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 to numb-1, because the integer Range excludes its max.
    /// </summary>
    public int GetRandomNumber(int numb)
    {
        return UnityEngine.Random.Range(0,numb);
    }

    public void StopAllSound()
    {
        // Clearing stopUpdate lets the NoSound case run on the next frame, which stops every
        // source.
        stopUpdate = false;
        bikeSoundState = BikeSoundState.NoSound;
    }

    public void PauseAudio()
    {
        curAudioSource.Pause();
    }

    public void ResumeAudio()
    {
        curAudioSource.Play();
    }

    /// <summary>
    /// Stops the sources and silences the machine. A pose in progress is dropped straight to None,
    /// without its end clip, and its meter is hidden.
    /// </summary>
    public void OnCrashed()
    {
        crashed = true;
        BikeStateChanged();
        bikeSoundState = BikeSoundState.NoSound;
        if( inPose ) {
            poseState = PoseState.None;
            doPose = false;
            plyr.HideBonusMeter();
        }
    }

    public void OnBusted()
    {
        StopPose();
        bikeSoundState = BikeSoundState.Busted;
        stopUpdate = false;
    }

    /// <summary>
    /// Re-rolls the pose bundle when animations are used and restarts the WheelieUp sequence from
    /// its first-frame one-shot.
    /// </summary>
    public void OnWheelie()
    {                                                                  
        if( usesWheelieAnimations ) curAnimationBundle = UnityEngine.Random.Range(0,curPoseAnimations.Length);
        wheelieStartTime = GlobalState.time;
        doingWheelie = true;
        BikeStateChanged();
        bikeSoundState = BikeSoundState.WheelieUp;
    }

    /// <summary>
    /// Clears stopUpdate because a preceding Jump may have halted the machine.
    /// </summary>
    public void OnLand()
    {
        bikeSoundState = BikeSoundState.Land;
        stopUpdate = false;
    }

    public void OnJump()
    {
        bikeSoundState = BikeSoundState.Jump;
        doingWheelie = false;
        BikeStateChanged();
    }

    public void WheelieOff()
    {
        doingWheelie = false;
        BikeStateChanged();
        bikeSoundState = BikeSoundState.WheelieDown;
    }

    /// <summary>
    /// Pitch follows speed every call, but during a wheelie the wheelie sound is left running
    /// instead of switching to the accelerate clip.
    /// </summary>
    public void Accelerate()
    {
        UpdatePitch();
       	if( doingWheelie ) return;
        BikeStateChanged();
        bikeSoundState = BikeSoundState.Accelerate;
    }

    public void Deaccel()
    {
        UpdatePitch();
       	if( doingWheelie ) return;
        BikeStateChanged();
        bikeSoundState = BikeSoundState.Deaccelerate;
    }

    /// <summary>
    /// Stops all three sources and clears the wheelie flags so the next state starts its sequence
    /// from the beginning.
    /// </summary>
    public void BikeStateChanged()
    {
        stopUpdate = false;
        inWheelieLoop = false;
        playedBlip = false;
        curAudioSource.loop = false;
        audioSource1.Stop();
        audioSource2.Stop();
        staticAudioSource.Stop();
    }

    public void SetStartingSpeed(float s)
    {
        startingSpeed = s;
    }

    public void UpdatePitch()
    {
        // With the defaults (pitchMultiplier 0.003, startingSpeed 28), a speed of 38 gives 1 + 10
        // × 0.003 = 1.03, and a speed of 18 gives 0.97.
        float p = 1.0f + (plyr.speed - startingSpeed) * pitchMultiplier;

        tal.curPitch = p;
        audioSource1.pitch = p;
        audioSource2.pitch = p;
        staticAudioSource.pitch = p;
    }
}
