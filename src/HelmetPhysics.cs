/*
 * Spins a helmet about its Y axis at 360 degrees per second while rotateHelmet holds, then turns
 * it into a physics body that bounces along the ground near y 1. Once startPhysics is set and the
 * collider centre has fallen to y <= 1, Update calls FirstCollision, which adds a Rigidbody,
 * knocks the helmet sideways and upward, and arms FixedUpdate after half a second. FixedUpdate
 * then treats each ground contact with an impact sound, a bounce and a forward push scaled by the
 * player's speed. Restart returns the helmet to its starting state so it can be reused.
 */
using UnityEngine;

[System.Serializable]
public class HelmetPhysics : MonoBehaviour
{
    private bool allowPhysics;
    private playerScript plyr;
    public AudioClip[] impactSnd;

    private Transform _transform;
    private Rigidbody _rigidbody;
    private Collider _collider;
    /// <summary>
    /// Level time before which FixedUpdate does nothing; it is set 0.5 s after the first collision
    /// and 0.25 s after each ground bounce.
    /// </summary>
    private float timeToStart;
    private AudioSource _audio;
    private bool onGround;
    /// <summary>
    /// Re-armed only when the helmet rises above y 4, so a run of low bounces plays the impact
    /// sound once.
    /// </summary>
    private bool canPlayImpact = true;
    private int startLayer;
    private int soundIndex;
    private float pitch;
    private Transform cameraTransform;
    public bool startPhysics;
    public bool rotateHelmet;

    public virtual void Start()
    {
        rotateHelmet = true;
        plyr = GlobalState.GetInstance().playerObject;
        // The collider stays off until the first collision, the same state Restart returns to.
        _collider.enabled = false;
    }

    public virtual void Update()
    {
        // Reads the bounds of the disabled collider; startPhysics is cleared so this fires once
        // per release.
        if(startPhysics && _collider.bounds.center.y <= 1)
        {
            FirstCollision();
            startPhysics = false;
            _collider.enabled = true;
        }

        if(rotateHelmet)
        {
            // Destroy takes effect at the end of the frame, so the rotation below still runs this
            // frame.
            if(!plyr.isAlive)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
            float newYaw = _transform.localEulerAngles.y + 360 * Time.deltaTime;

            Vector3 angles = _transform.localEulerAngles;

            angles.y = newYaw;
            _transform.localEulerAngles = angles;
        }
    }

    public virtual void FirstCollision()
    {
        _collider.isTrigger = false;
        gameObject.layer = 13;
        _rigidbody = (gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody);
        _rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        // sideForce is 3 to 8 in size; the int Range(0, 100) gives 0 to 99, so values 51 to 99 (49
        // of 100) make it negative.
        float sideForce = UnityEngine.Random.Range(3f, 8f);

        int coinFlip = UnityEngine.Random.Range(0, 100);

        if(coinFlip > 50)
        {
            sideForce *= -1;
        }
        _rigidbody.AddForce(new Vector3(sideForce, UnityEngine.Random.Range(8f, 10f), UnityEngine.Random.Range(-2f, -3f)), ForceMode.Impulse);
        // Integer Range(-5, 5) gives -5 to 4 on each axis.
        _rigidbody.AddTorque(new Vector3((float) UnityEngine.Random.Range(-5, 5), (float) UnityEngine.Random.Range(-5, 5), (float) UnityEngine.Random.Range(-5, 5)), ForceMode.Impulse);
        if(impactSnd.Length > 0)
        {
            soundIndex = UnityEngine.Random.Range(0, impactSnd.Length);
            pitch = UnityEngine.Random.Range(1f, 1.5f);
            _audio.pitch = pitch;
            _audio.PlayOneShot(impactSnd[soundIndex]);
        }
        allowPhysics = true;
        // The half-second delay keeps FixedUpdate from treating the starting position near y 1 as
        // a landing.
        timeToStart = Time.timeSinceLevelLoad + 0.5f;
    }

    public virtual void Restart()
    {
        // Rigidbody is removed so the next release adds a fresh one.
        gameObject.layer = startLayer;
        if(_rigidbody)
        {
            UnityEngine.Object.Destroy(_rigidbody);
        }
        _collider.enabled = false;
        allowPhysics = false;
        timeToStart = 0;
        canPlayImpact = true;
        onGround = false;
        startPhysics = false;
    }

    public virtual void Awake()
    {
        _audio = audio;
        _transform = transform;
        _collider = collider;
        startLayer = gameObject.layer;
        // Position is reset to the origin before anything else runs.
        _transform.position = Vector3.zero;
        cameraTransform = Camera.main.transform;
    }

    public virtual void FixedUpdate()
    {
        if(!allowPhysics)
        {
            return;
        }
        if(Time.timeSinceLevelLoad < timeToStart)
        {
            return;
        }
        soundIndex = UnityEngine.Random.Range(0, impactSnd.Length);
        if(_collider.bounds.center.y <= 1)
        {
            if(!onGround)
            {
                if(canPlayImpact && impactSnd.Length > 0)
                {
                    pitch = UnityEngine.Random.Range(1f, 1.5f);
                    _audio.pitch = pitch;
                    _audio.PlayOneShot(impactSnd[soundIndex]);
                    canPlayImpact = false;
                }
                onGround = true;
                // The upward impulse is 80% of the current vertical speed; at playerSpeed 20 the
                // forward push and each torque component are 3.
                _rigidbody.AddForce(new Vector3(0, (MathS.Abs(_rigidbody.velocity.y * 0.8f)), (plyr.playerSpeed * 0.15f)), ForceMode.Impulse);
                _rigidbody.AddTorque(new Vector3((plyr.playerSpeed * 0.15f), (plyr.playerSpeed * 0.15f), (plyr.playerSpeed * 0.15f)), ForceMode.Impulse);
                // A short delay keeps the bounce from registering as another contact on the next
                // steps.
                timeToStart = Time.timeSinceLevelLoad + 0.25f;
                return;
            }
            else
            {
                // While it stays low, every later physics step adds a smaller forward push, 5% of
                // player speed.
                _rigidbody.AddForce(new Vector3(0, 0, (plyr.playerSpeed * 0.05f)), ForceMode.Impulse);
                return;
            }
        }
        else
        {
            onGround = false;
        }
        if(_transform.position.y > 4f)
        {
            canPlayImpact = true;
        }
    }

    public virtual void Main()
    {
    }
}
