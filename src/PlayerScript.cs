/*
 * Holds the rider's runtime state for a game session: score, speed, wheelie and jump flags,
 * pickups, achievement counters, and references to UI, audio and effects. FixedUpdate applies
 * physics forces only once the player is no longer alive, so a crash tumbles the bike through its
 * rigidbody. LaneSplitLogic compares the rider's x position with the traffic lane positions and,
 * when both neighbouring lanes are occupied, calls GiveLaneSplitBonus, which builds a timed combo
 * and scores through IncrementScoreVar scaled by curBonusMult. ConsumeItem sends store item ids to
 * the helmet coroutine, the boost routine or the first aid coroutine. Cooldowns such as the lane
 * split check and the cone sound all read GlobalState.time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;

// This script handles the player's various discrete actions:  steering, 
// speed up, possible slow down, jump, wheelie, and various other things.


[Serializable]


public partial class playerScript : MonoBehaviour
{

    // Various GUI elements
    public StoreItemHandler storeItemHandler;
    public CharacterReselect storeButton;
    public GameObject[] itemButtons;
    public ShieldFX boostShieldFx;
    public GameObject megaCoinPickupFX;
    public GameObject rocketPartPickupFX;
    public GameObject savedByHelmetUI;
    public GameObject savedByFirstAidUI;
    public GameObject survivedUI;

    public bool useMouseInput = false;
    // Use touch controls
    public bool touchControls = false;

    /// <summary>
    /// Read by FixedUpdate, KudosEx and CurrentWheelieTime: forces apply only when this is false,
    /// and delayed kudos and wheelie time are dropped or reported as 0 when it is false.
    /// </summary>
    public bool isAlive = true;

    public bool enableWheelieBob = true;

    // Give bonuses for doing stuff and that we had stored with the final result
    public GlobalState globalState;

    [HideInInspector]
    public GlobalScoreHandler globalScoreHandler;

    // For nail deaths
    public GameObject leftShoulder;
    public GameObject rightShoulder;
    public BoxCollider sidewallCollisionLeft;
    public BoxCollider sidewallCollisionRight;
    public GameObject roadCollision;
    public float sidewallCollisionLeftX;
    public float sidewallCollisionRightX;
    public NailWarning nailWarningLeft;
    public NailWarning nailWarningRight;
    public float nailDeathTime = 3;

    // Jump bonus stuff
    public Vector3 jumpBonusPosition;


    // Bike state manipulation
    public BikeState bikeState;
    public FloatingText3D floatingText;
    public FloatingText3D[] floatingTextPool;
    public uint floatingTextIndex;
    public AchievementUI achievementUI;
    public GameObject endGameUI;
    public GameObject regularPlayAgain;
    public GameObject bustedText;
    public GameObject levelPassedUI;
    public GameObject endGameUINoCash;

    // Graphical user interface stuff
    public GameObject inGameScoreObj;
    public UIScrollingElement yourScoreUI;
    public TextMesh yourScoreText;
    public TextMesh scoreNumText;
    public TextMesh endGameHighScoreText;
    public BonusMultiplierUI bonusMultiplierUI;

    public FirstAidScreen FirstAidKitUI;

    public Transform riderReference;
    public Transform bikeReference;
    public GameObject animatedRider;
    public Transform animatedRiderTransform;


    public BonusText scoreAddText;
    public BonusText kudosText;
    public BonusText bonusText;
    public CopLights copLights;
    public GameObject swarmModeText;

    // Anything else

    private Camera mainCamera;

    /// <summary>
    /// Kept as a float so fractional gains add up; IncrementScoreVar scales what it adds by
    /// curBonusMult, while CheckConeScore adds raw speed times delta time with no multiplier.
    /// </summary>
    public float score = 0.0f;
    public float playTime = 0.0f;
    public float distanceTraveled = 0.0f;
    public float scenarioDistanceTraveled = 0.0f;
    [HideInInspector]
    public float jumpStartDistance = 0.0f;
    // The score that was counted when this jump was started. 
    // When the jump is over, the saved jump score is alway less than this.
    private float curJumpScore = 0.0f;

    public int hiScore = 0;
    public int continueCountdown = 10;

    public float playerSpeed = 0.0f;
    public float wheeliePitch = 40.0f;
    private float nextWheelieTime = 0.0f;

    public bool invincible;

    /// <summary>
    /// When false, LaneSplitLogic returns at once, so no lane split bonuses are checked or given.
    /// </summary>
    public bool giveBonuses = true;

    public bool distanceBasedScore;
    /// <summary>
    /// Treated as a flag: any nonzero value turns on the falling slowdown forces in FixedUpdate.
    /// </summary>
    public int applyFriction;

    public float turnSpeed = 1.0f;
    // How fast we can turn left and right

    public float zmax = 2.0f;
    // The maximum z position that we can move up to
    public float zmin;
    // Replaced with private curz for true zmin

    public bool fastGear = true;
     
    public bool wheelie = false;
    public bool wheelieButtonDown = false;
    [HideInInspector]
    public bool wheelieRepressed = true;
    private bool suspensionCrunching;
    private float suspensionDownTime;


    public float wheelieSpeed = 50.0f;
    public float wheelieAccel = 40.0f;
    public float decel = 7.0f;
    public float startOfGameAccel = 3.5f;
    public float speed = 35.0f;
    public float accel = 7.0f;
    public GameObject gameOverScore;
    public Type powerCube = typeof(GameObject);
    public turnAndLean tal;
    public difficultyProgression diffProg;


    public bool nailDeath = false;
    public float nailDeathCounter = 0.0f;
    /// <summary>
    /// When set, FixedUpdate pushes up and spins the rigidbody on every physics step after death.
    /// </summary>
    public bool crashForce;
    /// <summary>
    /// Only matters when applyFriction is nonzero; it then adds the speed-scaled push and spin in
    /// FixedUpdate.
    /// </summary>
    public bool bikeFriction;
    public int gameTime;

    private float lastSpeed = 0.0f;

    public float wheelieDur;
    public float totalWheelieDur;

    public float longestWheelieDur;
    public float longestWheelie;
    public int bestJump;

    public int laneSplits;

    public GameObject pauseButton;

    public Countdown countDownObject;

    public int playerHasWheelied = 0;

	public AudioClip[] witchLaughSounds;
	public AudioClip[] copEatingSounds;
	public AudioClip thunderSound;
	public AudioClip coinPickupSmallSound;
	public AudioClip coinPickupMediumSound;
	public AudioClip coinPickupLargeSound;
	public AudioClip rocketPickupSound;
	public AudioClip rocketPickedUpAllSound;
	public AudioClip multiplierPickupSound;
	public AudioClip multiplierEndSound;
	public AudioClip smallPointSound;
	public AudioClip bigPointSound;
	public AudioClip hazardConeSound;
	public AudioClip lanesplitSound;
	public AudioClip lanesplitComboSound;
	public AudioClip crashsnd;
	public AudioClip gameOverSound;
	public AudioClip newHighScoreSound;
	public AudioClip haloweenGameOverSound;
	public AudioClip levelPassedSound;
	public AudioClip poppedTire;
	public AudioClip hornHonkSound;
	public AudioClip countdownSound;
	public AudioClip levelUnlockedSound;
	public AudioClip coneScoreSound;
	public AudioClip bustedSound;
	public AudioClip continueSound;
	public AudioClip helmetPopSound;
	public AudioClip overheatedFailedWheelieSound;
	public AudioClip megaCoinPickupSound;
	public AudioSource pitchedAudioSource;
	public AudioSource audioSource;
	public AudioSource staticAudioSource;
   
    /// <summary>
    /// Cleared by PoseLogic whenever it stops the pose.
    /// </summary>
    [HideInInspector]
    public bool inPose;

    public TextMesh calibrationText;
    public bool doCalibration = true;
    private bool performingCalibration = false;

    public GameObject instantDeathButton;

    [HideInInspector]
	public bool inJump = false;
    [HideInInspector]
    public bool isFlying = false;
    [HideInInspector]
    public int storyHighScore;

    public LevelEndAward levelEndAward;
    /// <summary>
    /// Minimum gap in seconds between cone score sounds in CheckConeScore; at 0.1 the sound plays
    /// at most about ten times a second however often scoring happens.
    /// </summary>
    public float coneSoundSupressionTime = 0.1f;

    public ConeHandler coneHandler;

    [HideInInspector]
    public int coinTotal = 0;
    public int magnetUpgradeLevel = 0;
    public float coinRemainder = 0;
    public GameObject kryptonLandEffect;
    public CharSelectScreen charSelectScreenPrefab;

    public UiCoinCounter uiCoinCounter;

    public Transform speechBubblePos;

	// For Achievements
	private int curWheelieCombo = 0;
    private int curJumpCombo = 0;
    private int curSlalomCombo = 0;
    private int curConeCombo = 0;
    private int curGiftCombo = 0;

    public bool giveWheelieBonus = true;
    private int wheelieBonusIncrement = 5;
    private int wheelieBonusMaxCombo = 10;

	public bool doWheelieAchievements = true;

    private int curGameLevel;
    private int curGameMode;
    private bool endingLevel;
    private bool jumpUpdate;
	
    private GameObject bikeCollision;

    private Animation animatedBikeAnimation;

    private bool landing = false;
    private Animation riderAnimations;

    private float calibration;
    private Matrix4x4 calibrationMatrix;

    private bool usesAnimatedBike = false;
    private GameObject animatedBikeModel;
    private Transform animatedBikeMover;
    private bool hasTrickAnimations = false;

    private ShadowPlane shadowPlane;
    private Projector shadowProjector;

    // Ragdoll falling rider
    private GameObject ragdollRider;
    private GameObject ragdollInstance;

    private GameObject highResBike;
    private GameObject bikeHeadlight;
    private GameObject animatedBikeHeadlight;
    private Transform highResBikeTransform;

    private Renderer riderRenderer;

    private Vector3 vel = Vector3.zero;
    private Vector3 oldpos = Vector3.zero;
    private int motost = 1;
    private bool setSpeed = true;
	private int controls = 1;

    private float curz;
    // A private variable for zmin that we just copy it to on start

    // for wheelie button simulation
    private float wheelieStartTime, wheelieEndTime;

    private float nextWheelieBonus = 0;

    private bool ff = true;

    // compass vars
    private Vector2 iphoneAccel = Vector2.zero;
    private Vector2 iphoneAccelTarget = Vector2.zero;
    private Vector3 initialPos;
    private Quaternion initialRot;

    private Vector2 iphoneCalibration;

    /// <summary>
    /// LaneSplitLogic does nothing before this time; it is pushed 2 seconds ahead only after a
    /// bonus is given, so a failed check tries again on the next call.
    /// </summary>
    private float nextLanesplitCheck;
    /// <summary>
    /// Time of the last lane split; if the next one comes more than 4 seconds later,
    /// GiveLaneSplitBonus resets the combo.
    /// </summary>
    private float lastLanesplitTime;
    /// <summary>
    /// Combo count, 0 between combos; each split raises it first, so the first split of a combo is
    /// 1 and the score is 25 times this value.
    /// </summary>
    private int lanesplitMultiplier = 0;

    // When the wheelie starts tell the camera it started so it zooms properly
    private float wheelieStart = 0.0f;

    private int gameStartTime;
    private int gameEndTime;

    // The cached transform of this object.
    [HideInInspector]
    public Transform _transform;
    private Rigidbody _rigidbody;
    private Transform cameraTransform;

    private float leftShoulderPos;
    private float rightShoulderPos;


    private float crashForceMultiplierMin;
    private float crashForceMultiplierMax;

    private bool pitchDown = false;
    private float pitchPercent;
    private float wheeliePitchTime;
    private float wheeliePitchStartTime;
    private float wheelieBlipTime;

    public float playerFrontPos;
    public float playerRearPos;

    private bool wheelieIsUnstable = true;
    private bool useWheelieSpeedGage = false;
    private bool useBalanceCycle = false;
    private float cachedWheeliePitchTime;

    private float crashTime;

    private bool hasHornCapability;
    private bool hasWheelieCapability = true;

    private float nextHornTime;
    private float hornActiveTime;

    // Used for achievements, tracking double taps
    private int lastTouchCount = 0;

    // enable lower sensitivity controls
    private bool lowSensitivity = false; 

    private bool achv_test;
    private bool achv_p10000;
    private bool achv_p15000;
    private bool achv_p20000;
    private bool achv_p30000;
    private bool achv_flattire;

    private int shoulderPassCount = 0;
    private CarPassSide lastCarPassSide;
    [HideInInspector]
    public bool brokeSlalom = false;

    // Achievements
    [HideInInspector]
    public int carsPassed;
    private int totalCarsPassed;
    private int chain10k;
    private int chain15k;
    private int chain20k;

    private float longestPlaytime;
    private float totalPlaytime;
    private float lastPlaytime;
    private float averagePlaytime;
    private int totalGamesPlayed;
    private int totalScore;
    private int averageScore;

    private bool didUpdateStats = false;
   
    private int lastLocalIndex = -1;

    // Backflip, allows for faster pose controls
    private float poseSensitivity;
    private float pitch;
    private int jumpComboScore;


    // It's ok to jump again.
    private bool canJump;


    private string curJumpAnim = "Jumping";
    private string curLandAnim = "Landing";

    private float sensitivity;
    private float wheelieSensitivity;
    private bool doWheelieEaseInOut = false;
    private float curWheelieSensitivity;
    // The most sensitive our controls can be, means we can turn quickly from a wheelie
    private float wheelieMaxSensitivity = 10;
    // The linear interpolation amount until it reaches the max sensitivity
    private float wheelieStability = 5;
    private float wheelieMaxStability = 5;

    // Wheelie change values
    private bool wheelieChangeOverTime = false;
    private float wheelieChangeDuration = 0;
    private float wheelieEaseInOut = 0;

    // Do not allow max speed to decrease while wheelie ends
    private float maxAccelTarget;

    public bool busted = false;

    private float pullOverStartTime = 0.0f;
    private float pullOverStartPos = 0.0f;

    public WarningIcon warningIcon;
    public GameObject gageObject;
    public Gage gage;
    public ShockIcon shockIcon;

    private float jumpSensitivity;
    private int curMaxLevel;
    // The name of the bike file being used at the current time
    private string bikeSettingsName = "default";
    private StoryModeSettings storyModeSettings;
    private int curAwardAmount;
    private float curAwardQualifyAmount1;
    private float curAwardQualifyAmount2;
    private bool calculateBonusAmount;
    private float passedFinishlineSpeed = 0.0f;
    private bool passedFinishline = false;
    /// <summary>
    /// Timestamp before which CheckConeScore stays silent; set to the play time plus
    /// coneSoundSupressionTime.
    /// </summary>
    private float coneSoundSupression;
    private BonusType curBonusType = BonusType.None;
    private bool setTimeStamp;
    private StoryLevelSettings curStoryLevel;

    private bool finishingWheelie = false;
    // Exhaust effects
    private ParticleEmitter normalExhaustEffect;
    private ParticleEmitter wheelieExhaustEffect;
    private ParticleEmitter overheatEffect;
    private JetpackEffect hoverEffect;

    private CameraShakeParams constantShake;
    private CameraShakeState shake;
    private CameraZoomState zoom;
    private bool allowZoomFX = false;
    private float camFov;

    // Allow camera shake on wheelie
    private bool cameraShakeOnWheelie = false;
    private CameraShakeParams cameraShakeOnWheelieParams;
    private bool constantShakeOnWheelie = false;
    private CameraShakeParams constantShakeOnWheelieParams;

    private bool cameraZoomOnWheelie = false;
    private float cameraZoomOnWheelieValue = 1.0f;
    private float cameraZoomOnWheelieDuration = 0.5f;

    /// <summary>
    /// Static, so one value is shared by every instance of this class, and marked not to be
    /// serialized.
    /// </summary>
    [NonSerialized]
    public static float smoothDeltaTime;
    [HideInInspector]
    public bool hasBrakes = false;
    private bool canOverheat = false;
    private float overheatSpeed = 0;
    private float overheatCooldownSpeed = 0;
    private float overheatPercent = 0;
    private float overheatRecoveryDuration;
    private float overheatStartCooldownTime = 0;
    private float overheatCooldownWaitDuration = 0;
    private bool overheated = false;

    private float wheelieCooldownDuration = 0.5f;

    private GameObject brakeLight;

    private bool usesBurst = false;
    private float burstDuration;
    private bool burstCanEndEarly = false;

    private float burstEndTime = 0;
    private float burstCompletionPercent = 0;

    private bool hasThrottleAnimation = false;

    private bool pullOver = false;
    [HideInInspector]
    public AnimationState leanLeft;
    [HideInInspector]
    public AnimationState leanRight;
    private AnimationState kryptonRun;

    private bool hasLeanAnimations = false;
    private float leanAnimMaxAngle = 15;

    [HideInInspector]
    public JumpingCharacterType jumpingCharacterType;
    private bool syncAnimationToPlayerSpeed = false;

    private bool checkForKryptonLand = false;

    private float wheelieEndDist = 0;

    private float curZoomValue = 0;

    private float cameraFollowVel = 0;
    private float cameraFollowX = 0;
    private float cameraFollowStrength = 0;

    private bool gotGoodJump = false;

    // For Platform/Option1 =============================================================== achievements
	private int iscore;

    private AchievementDesc newHighScore;
    private bool setNewHighScore;
    private int charHighScore;
    private bool firstTimePlayingCurChar = false;

    private int evadedCopsTotal;
    private int bustedTotal;
    private float fastestEvadeTime;
    
    private int totalGiftsThisCycle;
    private int totalGifts;
    
    private int enemiesNeutralizedTotal;
    private int enemiesNeutralized;

    // Do distance-based stuff
    private float distancePointMultiplier = 1;

    // Input handling
    private bool wasTouching = false;
    private float wasTouchingPos = 0;
    private int wasTouchingId = 0;

    private float touchReleaseTime = 0;

    private float oldAccel = 0;
    private int wheelieFingerId = -1;

    private int meganJumpTotal;
    private int meganSemisJumped;
    private bool possibleToMeet5kScoreAchievement;
    private bool possibleToMeet10kScoreAchievement;

    private bool set5kPref = false;
    private bool set10kPref = false;

    // was in a backflip
    private bool inBackflip = false;

    // Rosie Collection
    private bool riderIsJohnny = false;
    public Transform spinningCoinUi;

    [HideInInspector]
    public int burgerAmount;
    [HideInInspector]
    public int roseAmount;
    [HideInInspector]
    public int boosterPieceAmount;


    // Helmet
    public TextMesh helmText;
    public TextMesh helmText2;

    private int helmetAmount = 0;
    private Helmet helmet;
    private Transform helmetTransform;
    private HeadFinder headFinder;
    private HeadFinder ragdollHeadFinder;
    /// <summary>
    /// Set by ApplyHelmet before the slide starts and by PlaceHelmetOnHead; ApplyHelmet exits at
    /// once while it is true, so a second call never uses up another helmet item.
    /// </summary>
    private bool helmetEquipped = false;

    private Transform gunTransform;
    private bool gunEquipped = false;
    private Renderer muzzleRenderer;
    private Renderer muzzleRenderer2;

    private float coinSoundSupressionStamp = 0;

    /// <summary>
    /// Set by PlaceHelmetOnHead when it shrinks the head's hair bones to fit under the helmet.
    /// </summary>
    private bool scaleHairForHelmet = false;
    public PlayerVarTextDisplay coinPlayerVarTextDisplay;
    private bool isMagnetized = false;
    private bool didShowAds = false;
    private bool continueDistance = false;
    [HideInInspector]
    public bool continuing = false;

    public MagnetIndicator magnetIndicator;

    private GameObject motorcycleCop;
    private carBehavior motorcycleBehavior;
    private CopLights motorcycleCopLights;

    private string tutorialText = "Touch for special ability!";

    [HideInInspector]
    public bool witchIsActive = false;
    private float witchEndTime = 0;
    [HideInInspector]
    public bool witchFlying = false;
    public bool allowWitch;
    private float curPlayerSpeed;

    private AudioClip[] cackleSounds;

    public Transform guiCamera;
    
    private bool hasBustedImmunity = false;
    [HideInInspector]
    public bool pullOut = false;

    private bool withstandsSideClip = false;

    private float cornerClipCushion = 0;
    private float maxSideClipVelocity = 0;
    [HideInInspector]
    public bool executeCornerImpact = false;
    private float impactTime = 0;
    private float curImpactVelocity = 0;
    private float impactWobbleTime = 0;
    private float wobbleStartDir = 0;

    private int curWobbleDir = 0;
    private float curAmplitude = 0;
    private float curFrequency = 0;

    private bool executeSideImpact = false;
    private bool firstImpact = false;
    private float impactVelocity = 0;
    private float curRotation = 0;
    private float sideClipBufferTime = 0;

    public GameObject sideClipEffect;

    public AudioClip[] sideClipSounds;

    public AudioClip[] skidSounds;


    // Krypton Stuff
    private float cycle = 0;

    public SwipeHandler swipeHandler;
    private bool doSlam = false;

    private AnimationState kryptonLeanLeft;
    private AnimationState kryptonLeanRight;

    private float weightPercent = 0;
    private float slamTime = 0;
    private SlamDirection curKryptonLeanState;
    private bool cycleBack = false;
    private bool kryptonSlide = false;

    private TransitionFX muhahaEffect;
    private TransitionFX powEffect;
    public TrailRenderer slamEffect;
    private Vector3 slamEffectCachedPos;
    private float jumpFactor;

    private AudioClip kryptonLandSound;
    private bool jumpSlam = false;

    private bool holdJumpEffect = false;
    private float jumpEffectTime = 0;

    [HideInInspector]
    public bool isPlaying = false;
    private BonusMeter bonusMeter;

    private float carsSlammed = 0;

    private GameObject curGlowEffect;
    private Renderer charRenderer;
    private Renderer ragdollRenderer;

    private KryptonStatus kryptonStatus;
    private bool inFrenzy = false;
    [HideInInspector]
    public bool helicopterChase = false;

    private float kryptonTransformStartTime;
    private float kryptonTransformEndTime;
    private AudioClip[] slamSounds;
    private bool setKryptonFadeTime = false;
    private float fadeEndTime;
    private Helicopter helicopter;

    private Material kryptonGlowMaterialBlack;
    private Material kryptonGlowMaterialGreen;
    private Material kryptonDefaultMaterial;
    private Material kryptonVillainMaterial;

    private Vector3 cameraPosAdjust = Vector3.zero;
    private Vector3 cameraAngleAdjust = Vector3.zero;

    private AudioClip[] goodSmash;
    private AudioClip[] evilSmash;

    private GameObject kryptonVillainTransformFX;
    private GameObject kryptonHeroTransformFX;

    private AudioClip heroMusic;
    private AudioClip flySound;

    private int carPassMultiplier;
    private int scoreForCoinAmount;

    // Chance to keep player alive
    private int survivalChance = 0;

    // Keep track of helmet for ad purposes
    private bool keptHelmet;

    private float magnetMultiplier;

    private int lastCoinValue = 0;

    private int numPlays = 0;

    [HideInInspector]
    public BoostState boostState = BoostState.None;
    private float boostSlowStartTime = 0;
    private float boostSlowDuration = 0;

    private bool didSurviveThisGame = false;

    private float nextKryptonJumpTime = 0;

    private int lastPhysicsGroundFrame = 0;
    private float lastPhysicsGroundValue;

    // For random bike wobbling
    private float wobbleNextPickTargetTime;
    private Vector3 wobblePosOffset = Vector3.zero;
    private Vector3 wobbleAngleOffset = Vector3.zero;
    private Vector3 wobblePosTarget = Vector3.zero;
    private Vector3 wobbleAngleTarget = Vector3.zero;
    private Vector3 wobblePosVelocity = new Vector3(1, 1, 1);
    private Vector3 wobbleAngleVelocity = new Vector3(1, 1, 1);
    private Vector3 wobblePosRange = new Vector3(0.17f, 0.17f, 0);
    private Vector3 wobbleAngleRange = new Vector3(4.5f, 4.5f, 9);
    private Vector3 initialHighResBikePosition;
    private Vector3 initialHighResBikeAngles;

    private float bonusScoreMultiple = 1;
    private float bonusScoreMultiplierDuration = 0;
    private float bonusScoreMultiplierEndTime = 0;
    /// <summary>
    /// Factor on added score: IncrementScoreVar multiplies by it, and GiveLaneSplitBonus multiplies
    /// the shown amount by it so the text matches what was added.
    /// </summary>
    private float curBonusMult = 1;

    public GameObject bonusMultFX;

    private int firstAidKitsNeeded = 1;

    private float tunnelColorLerp = 0;
    private float tunnelColorLerpTarget = 0;

    private float timeForGunShot = 0.45f;
    private float gunShotCountdown = 0.45f;
    private AudioClip gunShotSound;
    private NikitaState nikitaState = NikitaState.Driving;

    [HideInInspector]
    public ContinueState continueState = ContinueState.Countdown;

    private Vector3 basePos;
    private Vector3 baseEulers;

    private int bounceZoomIdx = 0;

    private int tutorialNum = 0;
	
	// Rigidbody (crashed into stuff physics)
    public virtual void FixedUpdate() {
        if (isAlive) {
            return;
        }

        if (crashForce) {
            // A constant upward push of 5 applied at the object's own position, so it lifts
            // without adding spin; the spin comes from the random torque on the y and z axes after
            // it.
            _rigidbody.AddForceAtPosition(new Vector3(0, 5, 0), _transform.position);

            _rigidbody.AddTorque(0, UnityEngine.Random.Range(-100, -200), UnityEngine.Random.Range(100, 200));
        }

        // Falling deccel
        if (applyFriction != 0) {
            if (playerSpeed <= 0)
                return;

            if (bikeFriction) {
                // The upward part is random between 0 and the current speed and the forward part
                // equals the speed, so a faster crash is thrown harder; at speed 30 the force is
                // (0, 0 to 30, 30).
                _rigidbody.AddForce(new Vector3(0, UnityEngine.Random.Range(0, playerSpeed * 1), playerSpeed * 1));
                _rigidbody.AddTorque(0, UnityEngine.Random.Range(-100, -200), UnityEngine.Random.Range(100, 200));
            }
        }

    }

    /// <summary>
    /// Tests for equality, so the achievement shows only when this is called while the count is
    /// exactly 10, not at higher counts.
    /// </summary>
    public virtual void CheckRoseAchievement() {
        if (roseAmount == 10)
            achievementUI.ShowAchievement("Collect10Roses");
    }

    /// <summary>
    /// Same exact-10 test as the rose check, for burgers.
    /// </summary>
    public virtual void CheckBurgerAchievement() {
        if (burgerAmount == 10)
            achievementUI.ShowAchievement("Collect10Burgers");
    }

    /// <summary>
    /// Every score gain through here is scaled by the current bonus multiplier; with curBonusMult
    /// 2, adding 50 raises score by 100.
    /// </summary>
    public virtual void IncrementScoreVar(float scoreToAdd) {
        score += scoreToAdd * curBonusMult;
    }

    /// <summary>
    /// Builds a lane split combo: each split within 4 seconds of the last raises the multiplier.
    /// Example: a split at time 10 gives multiplier 1, shows "Lane Split!" and scores 25; another
    /// at 12 gives 2, "Split 2X", 50; a third at 13 gives 3, unlocks LaneSplit1 and scores 75. A
    /// split at 20 resets the count and starts again at 1.
    /// </summary>
    public virtual void GiveLaneSplitBonus() {
        laneSplits++;

        // Checked against the previous split's time before lastLanesplitTime is overwritten; a gap
        // of exactly 4 seconds still keeps the combo.
        if (GlobalState.time - lastLanesplitTime > 4) {
            lanesplitMultiplier = 0;
        }

        lastLanesplitTime = GlobalState.time;
        lanesplitMultiplier++;

        if (lanesplitMultiplier == 1) {
            bonusText.StartBonus("Lane Split!", lanesplitSound, false, 0);
        }
        else {
            // Equality test, so the achievement is offered once per combo, when it reaches 3, and
            // not again at 4 or more.
            if (lanesplitMultiplier == 3) // Get an achievement if it is 3
                achievementUI.ShowAchievement("LaneSplit1");

            bonusText.StartBonus(("Split " + lanesplitMultiplier) + "X", lanesplitComboSound, false, 0);
        }

        // Base amount before the multiplier; IncrementScoreVar applies curBonusMult, and the text
        // below applies it again only for display, so multiplier 3 with curBonusMult 2 scores 150
        // and shows "+150".
        int increase = 25 * lanesplitMultiplier;

        IncrementScoreVar(increase);

        scoreAddText.StartBonus("+" + (increase * curBonusMult), null, false, 0);
    }

    // Check to see if we are between lanes
    public virtual void LaneSplitLogic() {
        if (!giveBonuses)
            return;

        if (inJump)
            return;

        // Cooldown set after the last bonus, so sitting in one gap yields at most one bonus every
        // 2 seconds.
        if (GlobalState.time < nextLanesplitCheck) return;

        // Check First lane
        if (_transform.position.x < globalState.trafficDir.lanePositions[0] &&
            _transform.position.x > globalState.trafficDir.lanePositions[1]) {
            // Both lanes on either side of the gap must be marked occupied (nonzero); an empty
            // neighbouring lane gives nothing and leaves the cooldown unset.
            if (globalState.playerLanesOccupied[0] != 0 &&
                globalState.playerLanesOccupied[1] != 0) {
                GiveLaneSplitBonus();
                nextLanesplitCheck = GlobalState.time + 2.0f;
            }
        }
        else if (_transform.position.x < globalState.trafficDir.lanePositions[1] &&
            _transform.position.x > globalState.trafficDir.lanePositions[2]) {
            // Only the gaps between lanes 0 and 1 and between lanes 1 and 2 are tested; these
            // bands are only non-empty when lanePositions decreases from index 0 to index 2.
            if (globalState.playerLanesOccupied[1] != 0 &&
                globalState.playerLanesOccupied[2] != 0) {
                GiveLaneSplitBonus();
                nextLanesplitCheck = GlobalState.time + 2.0f;
            }
        }
    }

	/// <summary>
	/// Shows a kudos message after a delay at the normal text scale of 1.0 by starting KudosEx as a
	/// coroutine.
	/// </summary>
	public virtual void Kudos( float delay, string text )
	{
		StartCoroutine(KudosEx(delay, text, 1.0f));
	}


    /// <summary>
    /// Waits the delay, then drops the message if the player died while waiting, so no praise shows
    /// over a crash.
    /// </summary>
    public virtual IEnumerator KudosEx(float delay, string text, float scale) {
        yield return new WaitForSeconds(delay);

        if (!isAlive) yield break;

		kudosText.AdjustTextScale(scale);
        kudosText.StartBonus(text, null, false, 0);
    }

    /// <summary>
    /// Seconds since the wheelie began, measured on GlobalState.time; gives 0 when the player is
    /// dead or not in a wheelie, so callers need no separate check.
    /// </summary>
    public virtual float CurrentWheelieTime() {
        if (!isAlive || !wheelie) return 0;

        return GlobalState.time - wheelieStartTime;
    }

    /// <summary>
    /// Returns nothing; the result goes into wheeliePitchTime. Does nothing when wheelie bob is
    /// off.
    /// </summary>
    public virtual void GetCurrentWheelieBalanceCycleTime() {
        if (!enableWheelieBob) return;

        // Get a value from 0 to 1 depending on at time in a cycle for the wheelie balancing
        // 0.24f is the time it takes to play a complete cycle
        wheeliePitchTime = ((cachedWheeliePitchTime / pitchedAudioSource.pitch) - 0.24f) / 2.0f;
    }



    public virtual void SetPoseSensitivity(float sens) {
        poseSensitivity = sens;
    }



    /// <summary>
    /// Adds speed times this frame's delta time, not scaled by curBonusMult, so each call adds the
    /// distance covered in one frame.
    /// </summary>
    public virtual void CheckConeScore() {
        score += playerSpeed * GlobalState.deltaTime;

        // Throttles the sound only, not the score: a sound at time 5.00 holds off the next until
        // 5.10 with the default gap, while score keeps adding on every call.
        if (GlobalState.time > coneSoundSupression) {
            audioSource.PlayOneShot(coneScoreSound);
            coneSoundSupression = GlobalState.time + coneSoundSupressionTime;
        }
    }

    /// <summary>
    /// Snaps the helmet onto the head bone with zeroed local position and rotation and unit scale,
    /// so it takes the bone's transform; this is also the last step of ApplyHelmet's slide.
    /// </summary>
    public virtual void PlaceHelmetOnHead() {
        helmetEquipped = true;

        // align and scale helmet to head
        helmetTransform.parent = headFinder.headBone;
        helmetTransform.localPosition = Vector3.zero;
        helmetTransform.localEulerAngles = Vector3.zero;
        helmetTransform.localScale = Vector3.one;
        helmet.helmetRenderer.enabled = true;

        // shrink hair so it still shows underneath the helmet
        if (headFinder.hairBones.Length > 0) {
            scaleHairForHelmet = true;
            for (int i = 0; i < headFinder.hairBones.Length; i++) {
                headFinder.hairBones[i].localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
        }

        // Turns off the helmet's own rotation once it is on the head.
        helmet.rotateHelmet = false;

        keptHelmet = false;
    }

    /// <summary>
    /// Coroutine that uses up one "Helm01" item and slides the helmet onto the head. It ends early,
    /// using nothing, when a helmet is already on or the current character is AgentNikita, and ends
    /// with nothing shown when consuming the item fails.
    /// </summary>
    public virtual IEnumerator ApplyHelmet() {
        if (helmetEquipped)
            yield break;

        var bikeSettings = BikeSettings.GetBikeSettings();

        if (bikeSettings.character == CurrentCharacter.AgentNikita)
            yield break;

        // First use the equipped item
        bool success = AppStore.ConsumeLocalItem("Helm01", 1);
        if (!success)
            yield break;

        // Set before the slide so calls made during the animation stop at the first check instead
        // of consuming a second item.
        helmetEquipped = true;

        // lerp helmet from offscreen to head
        helmetTransform.parent = headFinder.headBone;
        helmet.helmetRenderer.enabled = true;

        // Vector3.MoveTowards moves 30 units per second of delta time and lands exactly on the
        // target, so the loop ends with the helmet at the bone's origin, one step per frame.
        while (helmetTransform.localPosition != Vector3.zero) {
            helmetTransform.localPosition = Vector3.MoveTowards(helmetTransform.localPosition, Vector3.zero, GlobalState.deltaTime * 30);
            yield return null;
        }

        // sound effect!!
        audioSource.PlayOneShot(helmetPopSound);

        // Runs after the slide to reset rotation and scale, shrink the hair and clear keptHelmet.
        PlaceHelmetOnHead();
    }

    /// <summary>
    /// Only AimLeft and AimRight do anything; any other state leaves the gun where it is. Both
    /// hands use the same offset and differ only in the z rotation, 90 on the left and 270 on the
    /// right.
    /// </summary>
    public virtual void PlaceGunInHand(NikitaState gunState) {
        if (gunState == NikitaState.AimLeft) {
            gunTransform.parent = headFinder.leftHand;
            gunTransform.localPosition = new Vector3(-0.2f, 0.02f, 0.0f);
            gunTransform.localEulerAngles = new Vector3(0.0f, 90.0f, 90.0f);
            gunTransform.localScale = Vector3.one;
            gunTransform.gameObject.renderer.enabled = true;
        }
        if (gunState == NikitaState.AimRight) {
            gunTransform.parent = headFinder.rightHand;
            gunTransform.localPosition = new Vector3(-0.2f, 0.02f, 0.0f);
            gunTransform.localEulerAngles = new Vector3(0.0f, 90.0f, 270.0f);
            gunTransform.localScale = Vector3.one;
            gunTransform.gameObject.renderer.enabled = true;
        }
    }

    /// <summary>
    /// Hides the gun and both muzzle renderers, but only when a gun is equipped.
    /// </summary>
    public virtual void HideGun() {
        if (gunEquipped) {
            gunTransform.gameObject.renderer.enabled = false;
            muzzleRenderer.enabled = false;
            muzzleRenderer2.enabled = false;
        }
    }

    /// <summary>
    /// Dispatches a store item id to its effect; ids other than the four listed are ignored. The
    /// helmet and first aid run as coroutines over several frames, while the two boosts call
    /// ConsumeBoostItem directly with amounts of 10 and 25.
    /// </summary>
    public virtual void ConsumeItem(string itemId) {
        if (itemId == "Helm01") {
            StartCoroutine(ApplyHelmet());
        }
        else if (itemId == "SmallBoost") {
            ConsumeBoostItem(itemId, 10f);
        }
        else if (itemId == "BigBoost") {
            ConsumeBoostItem(itemId, 25f);
        }
        else if (itemId == "FirstAid01") {
            StartCoroutine(OnUseFirstAidKit());
        }
    }

    /// <summary>
    /// Only ends poses and never starts one: within 1.5 units of the road centre a pose survives
    /// only while the trick zone is active, and farther out it is always stopped.
    /// </summary>
    public virtual void PoseLogic() {
        if (System.Math.Abs(_transform.position.x) <= 1.5f) {
            if (!globalState.trafficDir.trickZoneActive) {
                bikeState.StopPose();
                inPose = false;
            }
        }
        else {
            bikeState.StopPose();
            inPose = false;
        }
    }
}
