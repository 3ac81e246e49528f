using UnityEngine;

/// <summary>
/// Interface to native sessions, warranting successful and easy compilation for export to other platforms.
/// </summary>
/// <remarks>
/// Derived from the interface in KiipUnityExample, make a new class for the custom implementation.
/// </remarks>
public class KiipCallbackProcessor : MonoBehaviour, KiipCallbackInterface  
{
    // default leaderboard "newspaper"
    public const string DEFAULT_LEADERBOARD = "TopScores";
    public static string currentLeaderboard = DEFAULT_LEADERBOARD;
    
    public static bool swarmActivated = false;
    public static bool startup = true;
    public static bool notificationShowing = false;
    public static bool fullscreenShowing = false;
    public static bool suppressNotifications = false;
    public static bool pendingAchievement = false;
    public static bool pendingLeaderboard = false;

    /// <summary>
    /// The kiip session starting.
    /// </summary>
    /// <remarks>
    /// Triggered when the sessions starts under "Kiip.StartSession" or "Kiip.Initialize".
    /// The data is contained in the params.
    /// </remarks> 
    public void OnSessionStart(string rewardId, string title, string message, string position)
    {
        Debug.Log("OnSessionStart rewardId=" + rewardId + " title=" + title + " message=" + message + " position=" + position);
        if (ShouldShowPromo())
        {
            Kiip.ShowLatestPromos();
        }
        KiipLaneSplitterEvents.startup = false;
    }

    public bool ShouldShowPromo()
    {
        if (KiipLaneSplitterEvents.suppressNotifications)
        {
            return false;
        }
        if (KiipLaneSplitterEvents.startup)
        {
            return true;
        }
        return true;
    }
    
    /// <summary>
    /// The kiip session ending.
    /// </summary>
    /// <remarks>
    /// Triggered when the sessions ends under "Kiip.EndSession".
    /// </remarks> 
    public void OnSessionEnd()
    {
        Debug.Log("OnSessionEnd");
    }
    
    /// <summary>
    /// When the location update is explicity called.
    /// </summary>
    /// <remarks>
    /// Triggered when the sessions ends under "Kiip.setUserLocation".
    /// </remarks> 
    public void OnSetUserLocation()
    {
        Debug.Log("OnSetUserLocation");
    }
    
    /// <summary>
    /// When the achievement unlocks.
    /// </summary>
    /// <remarks>
    /// Achievements are integrative with goals in Unity, must tintegrate within the Unity API.
    /// </remarks> 
    public void OnUnlockAchievement(string rewardId, string title, string message, string position)
    {
        Debug.Log("OnUnlockAchievement rewardId=" + rewardId + " title=" + title + " message=" + message + " position=" + position);

        if (KiipLaneSplitterEvents.suppressNotifications || KiipLaneSplitterEvents.notificationShowing)
        {
            pendingAchievement = true;
        }
        else
        {
            Kiip.ShowLatestAchievement();
            pendingAchievement = false;
        }
    }
    
    /// <summary>
    /// When the a leaderboard is saved.
    /// </summary>
    /// <remarks>
    /// Leaderboards are integrative with high scores in Unity, must integrate within the Unity API.
    /// </remarks> 
    public void OnSaveLeaderboard(string rewardId, string title, string message, string position)
    {
        Debug.Log("OnSaveLeaderboard rewardId=" + rewardId + " title=" + title + " message=" + message + " position=" + position);

        if (KiipLaneSplitterEvents.suppressNotifications || KiipLaneSplitterEvents.notificationShowing)
        {
            pendingLeaderboard = true;
        }
        else
        {
            Kiip.ShowLatestLeaderboard();
            pendingLeaderboard = false;
        }
    }

    /// <summary>
    /// Shows the pending notification.
    /// </summary>
    /// <remarks>
    /// Pending notification are awaiting for another notification to go away before showing.
    /// </remarks> 
    public static void ShowPendingNotification()
    {
        if (KiipLaneSplitterEvents.suppressNotifications)
        {
            // do not interrupt
            return;
        }
        else if (pendingLeaderboard)
        {
            Kiip.ShowLatestLeaderboard();
            pendingLeaderboard = false;
        }
        else if (pendingAchievement)
        {
            Kiip.ShowLatestAchievement();
            pendingAchievement = false;
        }
    }
    
    /// <summary>
    /// When an error has occurred.
    /// </summary>
    /// <remarks>
    /// Triggered when an error ordcurs. Logging is a great way to debug.
    /// </remarks> 
    public void OnError(int errorCode, string errorDomain, string errorDescription, int innerErrorCode, string errorMessage)
    {
        Debug.Log(
            "OnError errorCode=" + errorCode
            + " errorDomain=" + errorDomain
            + " errorDescription=" + errorDescription
            + " innerErrorCode=" + innerErrorCode
            + " errorMessage=" + errorMessage
        );
    }
    
    /// <summary>
    /// Receiviner content from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional content is sent back to the applicaiton from Kiip. Always
    /// integrate this and never assume the user is registered.
    /// </remarks> 
    public void OnReceiveContent(string content, int quantity, string transactionId, string signature)
    {
        Debug.Log("OnReceiveContent content=" + content + " quantity=" + quantity + " transactionId=" + transactionId + " signature=" + signature);

        if (content == "LaneSplitterCoins")
        {
            AppStore.EarnedKiipCurrency(quantity);
        }
    }

    /// <summary>
    /// Join a swarm from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when the user is started in a swarm; starts the game on the swarm's leaderboard.
    /// </remarks> 
    public void OnSwarm(string leaderboardId)
    {
        Debug.Log("OnSwarm leaderboardId=" + leaderboardId);

        KiipLaneSplitterEvents.currentLeaderboard = leaderboardId;

        // set this to alert the auto close of the character menu to start game
        KiipLaneSplitterEvents.swarmActivated = true;
        GameObject charScreen = GameObject.Find("CharSelectScreen(Clone)");
        if (charScreen == null)
        {
            GameObject playText = GameObject.Find("PlayText");
            if (playText != null)
            {
                playText.SendMessage("OnFingerUp");
            }
            else
            {
                // busted at select screen, do this
                GameObject reselectIcon = GameObject.Find("CharacterReselectIcon");
                if (reselectIcon != null)
                {
                    reselectIcon.SendMessage("OnFingerUp");
                }
            }
        }
    }

    /// <summary>
    /// Notification will show from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification show.
    /// Implement with native code only.
    /// </remarks> 
    public void OnNotificationWillShow(string rewardId)
    {
        Debug.Log("OnNotificationWillShow rewardId=" + rewardId);
    }

    /// <summary>
    /// Notification did show from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification shows.
    /// Implement with native code only.
    /// </remarks> 
    public void OnNotificationDidShow(string rewardId)
    {
        Debug.Log("OnNotificationDidShow rewardId=" + rewardId);

        KiipLaneSplitterEvents.notificationShowing = true;
    }

    /// <summary>
    /// Notification will dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification dismiss.
    /// Implement with native code only.
    /// </remarks> 
    public void OnNotificationWillDismiss(string rewardId)
    {
        Debug.Log("OnNotificationWillDismiss rewardId=" + rewardId);
    }
    
    /// <summary>
    /// Notification did dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification dismisses.
    /// Implement with native code only.
    /// </remarks> 
    public void OnNotificationDidDismiss(string rewardId)
    {
        Debug.Log("OnNotificationDidDismiss rewardId=" + rewardId);

        KiipLaneSplitterEvents.notificationShowing = false;

        ShowPendingNotification();
    }
    
    public void OnFullscreenWillShow(string rewardId)
    {
        Debug.Log("OnFullscreenWillShow rewardId=" + rewardId);
    }
    
    /// <summary>
    /// Fullscreen did show from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when the promo shows, this should be set to suspend the game.
    /// </remarks> 
    public void OnFullscreenDidShow(string rewardId)
    {
        Debug.Log("OnFullscreenDidShow rewardId=" + rewardId);

        KiipLaneSplitterEvents.fullscreenShowing = true;
        KiipLaneSplitterEvents.notificationShowing = true;

        GameObject gameScene = GameObject.Find("GameScene");
        if (gameScene != null)
        {
            gameScene.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    /// <summary>
    /// Fullscreen will dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when the promo is about to dismiss.
    /// Implement with native code only.
    /// </remarks> 
    public void OnFullscreenWillDismiss(string rewardId)
    {
        Debug.Log("OnFullscreenWillDismiss rewardId=" + rewardId);
    }
    
    /// <summary>
    /// Fullscreen did dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when the promo dismisses, this should be set to unfreeze the game.
    /// </remarks> 
    public void OnFullscreenDidDismiss(string rewardId)
    {   
        Debug.Log("OnFullscreenDidDismiss rewardId=" + rewardId);
        
        KiipLaneSplitterEvents.fullscreenShowing = false;
        KiipLaneSplitterEvents.notificationShowing = false;

        ShowPendingNotification();
    }
}
