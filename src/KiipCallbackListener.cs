using UnityEngine;

/// <summary>
/// Receives callbacks from the native library.
/// </summary>
/// <remarks>
/// Derived from the example in KiipUnityExample.
/// </remarks>
public class KiipCallbackListener : MonoBehaviour 
{
    private static bool activeSessionExists = false; // denotes started session

    public static bool ActiveSessionExists
    {
        get
        {
            return activeSessionExists;
        }

    }

    // set this to target your own callback processor class instead of KiipCallbackProcessor
    private static KiipCallbackInterface callbackProcessor = null;

    // delimiter used to parse strings from the native side
    private static string[] intermediaryDataDelimiter = null;

    void Awake()
    {
        // attach object reference to callback implementation
        callbackProcessor = (KiipCallbackInterface)GameObject.Find("KiipCallbackProcessor").GetComponent (typeof(KiipCallbackInterface));

        // build a string array with the native code data delimiter string, 
        // pass this string to split native code strings
        intermediaryDataDelimiter = new string[] {Kiip.GetIntermediaryDataDelimiterKiip()};
    }
    
    void OnNotificationWillShow(string rewardId)
    {
        callbackProcessor.OnNotificationWillShow(rewardId);
    }
    
    void OnNotificationDidShow(string rewardId)
    {
        callbackProcessor.OnNotificationDidShow(rewardId);
    }
    
    void OnNotificationWillDismiss(string rewardId)
    {
        callbackProcessor.OnNotificationWillDismiss(rewardId);
    }
    
    void OnNotificationDidDismiss(string rewardId)
    {
        callbackProcessor.OnNotificationDidDismiss(rewardId);
    }
    
    void OnFullscreenWillShow(string rewardId)
    {
        callbackProcessor.OnFullscreenWillShow(rewardId);
    }
    
    void OnFullscreenDidShow(string rewardId)
    {
        callbackProcessor.OnFullscreenDidShow(rewardId);
    }
    
    void OnFullscreenWillDismiss(string rewardId)
    {
        callbackProcessor.OnFullscreenWillDismiss(rewardId);
    }
    
    void OnFullscreenDidDismiss(string rewardId)
    {
        callbackProcessor.OnFullscreenDidDismiss(rewardId);
    }
    
    void OnSessionStart(string nativeCodeDataString)
    {
        activeSessionExists = true; // set flag (SIDE NOTE: StartSession may not always be called after EndSession)

        string rewardId, title, message, position;
        parseResource(nativeCodeDataString, out rewardId, out title, out message, out position);

        callbackProcessor.OnSessionStart(rewardId, title, message, position);
    }
    
    void OnSessionEnd()
    {
        activeSessionExists = false; // clear flag

        callbackProcessor.OnSessionEnd();
    }
    
    void OnSetUserLocation()
    {
        callbackProcessor.OnSetUserLocation();
    }

    void OnUnlockAchievement(string nativeCodeDataString)
    {
        string rewardId, title, message, position;
        parseResource(nativeCodeDataString, out rewardId, out title, out message, out position);

        callbackProcessor.OnUnlockAchievement(rewardId, title, message, position);
    }

    void OnSaveLeaderboard(string nativeCodeDataString)
    {
        string rewardId, title, message, position;
        parseResource(nativeCodeDataString, out rewardId, out title, out message, out position);
        callbackProcessor.OnSaveLeaderboard(rewardId, title, message, position);
    }
     
    void OnError(string nativeCodeDataString)
    {
        int errorCode, innerErrorCode;
        string errorDomain, errorDescription, errorMessage;
        parseError(nativeCodeDataString, out errorCode, out errorDomain, out errorDescription, out innerErrorCode, out errorMessage);

        callbackProcessor.OnError(errorCode, errorDomain, errorDescription, innerErrorCode, errorMessage);
    }

    void OnReceiveContent(string nativeCodeDataString)
    {
        string content;
	    int quantity;
	    string transactionId, signature;
        parseContent(nativeCodeDataString, out content, out quantity, out transactionId, out signature);

        callbackProcessor.OnReceiveContent(content, quantity, transactionId, signature);
    }

    void OnSwarm(string leaderboardId)
    {
        callbackProcessor.OnSwarm(leaderboardId);
    }

    private static void parseResource(string nativeCodeDataString, out string rewardId, out string title, out string message, out string position)
    {
        rewardId = null;
        title = null;
        message = null;
        position = null;
        if (nativeCodeDataString == null || nativeCodeDataString.Length <= 0)
        {
            return;
        }

        // extract strings from the native code in order
        string[] subString = nativeCodeDataString.Split(intermediaryDataDelimiter, System.StringSplitOptions.None);
        rewardId = subString[0];
        title = subString[1];
        message = subString[2];
        position = subString[3];
    }

    private static void parseContent(string nativeCodeDataString, out string content, out int quantity, out string transactionId, out string signature)
    {
        content = null;
	    quantity = 0;
	    transactionId = null;
	    signature = null;

        // extract strings from the native code in order
        string[] subString = nativeCodeDataString.Split(intermediaryDataDelimiter, System.StringSplitOptions.None);
        content = subString[0];
	    quantity = int.Parse(subString[1]);
	    transactionId = subString[2];
	    signature = subString[3];
    }

    private static void parseError(string nativeCodeDataString, out int errorCode, out string errorDomain, out string errorDescription, out int innerErrorCode, out string errorMessage)
    {
        errorCode = -1;
        errorDomain = null;
        errorDescription = null;
        innerErrorCode = -1;
        errorMessage = null;

        if (nativeCodeDataString == null || nativeCodeDataString.Length <= 0)
        {
            return;
        }

        // extract strings from the native code in order
        string[] subString = nativeCodeDataString.Split(intermediaryDataDelimiter, System.StringSplitOptions.None);
        errorCode = int.Parse(subString[0]);
        errorDomain = subString[1];
        errorDescription = subString[2];

        // inner fields may not always have data (note: because of strict typing from native to unity, 
        // an empty string instead of a null need to be assigned to these fields)
        if (subString.Length > 3 && !string.IsNullOrEmpty(subString[3]))
        {
            innerErrorCode = int.Parse(subString[3]);
        }

        if (subString.Length > 4 && !string.IsNullOrEmpty(subString[4]))
        {
            errorMessage = subString[4];
        }
    }
}
