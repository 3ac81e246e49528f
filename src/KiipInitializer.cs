using UnityEngine;

/// <summary>
/// Interface to native sessions, warranting successful and easy compilation for export to other platforms.
/// </summary>
/// <remarks>
/// Derived from the interface in KiipUnityExample, make a new class for the custom implementation.
/// </remarks>
public class KiipInitializer : MonoBehaviour  
{
    /// <summary>
    /// The App Key from Kiip.
    /// </summary>
    /// <remarks>
    /// Required on iPhone.
    /// </remarks> 
    public string appKeyIphone = "Enter App Key";

    /// <summary>
    /// The App Secret from Kiip.
    /// </summary>
    /// <remarks>
    /// Required on iPhone.
    /// </remarks> 
    public string appSecretIphone = "Enter App Secret";

    /// <summary>
    /// The App Key from Kiip.
    /// </summary>
    /// <remarks>
    /// Required on Android.
    /// </remarks> 
    public string appKeyAndroid = "Enter App Key";

    /// <summary>
    /// The App Secret from Kiip.
    /// </summary>
    /// <remarks>
    /// Required on Android.
    /// </remarks> 
    public string appSecretAndroid = "Enter App Secret";

    /// <summary>
    /// Should the notification conform to the layout.
    /// </summary>
    /// <remarks>
    /// This should be set to true if you want the notification to auto orient to the layout. For example,
    /// if in Landscape Left, then this allows the notification to go Landscape Left.
    /// </remarks> 
    public bool shouldAutoRotate = true;
    
    /// <summary>
    /// Whether to use a test frequency or not in the specified state.
    /// </summary>
    /// <remarks>
    /// Using in DEBUG or Development Build will force a notification.
    /// </remarks> 
    public bool useTestFrequency = false;

    /// <summary>
    /// Test frequency for notifications.
    /// </summary>
    /// <remarks>
    /// Set to 50 to test notifications. After Development build, set back to 1 which is the default.
    /// </remarks> 
    public int testFrequency = 50;
    
    /// <summary>
    /// The Unity initialization.  
    /// </summary>
    /// <remarks>
    /// This is required for to initialize the kiip session.
    /// </remarks> 
	void Awake()
    {
        // dependant on platform, set your instance variables
#if UNITY_IPHONE
        string appKey = appKeyIphone;
        string appSecret = appSecretIphone;
#else
        string appKey = appKeyAndroid;
        string appSecret = appSecretAndroid;
#endif

        // initialize according to state and options
        if (useTestFrequency && Debug.isDebugBuild)
        {
            Kiip.Initialize(appKey, appSecret, shouldAutoRotate, testFrequency);
        }
        else
        {
            // standard
            Kiip.Initialize(appKey, appSecret, shouldAutoRotate);
        }

        DontDestroyOnLoad(gameObject); // allow overlap from previous scene
    }

    /// <summary>
    /// Raises the app pause event.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Kiip.EndSession();
        }
        else
        {
            Kiip.StartSession();
        }
    }

    /// <summary>
    /// Raises the app quit event.
    /// </summary>
    void OnApplicationQuit()
    {
        Kiip.EndSession();
    }
}
