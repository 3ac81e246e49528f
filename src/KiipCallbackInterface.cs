/// <summary>
/// Interface to native sessions, warranting successful and easy compilation for export to other platforms.
/// </summary>
/// <remarks>
/// Derived from the interface in KiipUnityExample, make a new class for the custom implementation.
/// </remarks>
public interface KiipCallbackInterface 
{
    /// <summary>
    /// The kiip session starting.
    /// </summary>
    /// <remarks>
    /// Triggered when the sessions starts under "Kiip.StartSession" or "Kiip.Initialize".
    /// The data is contained in the params.
    /// </remarks> 
    void OnSessionStart(string rewardId, string title, string message, string position);
    
    /// <summary>
    /// The kiip session ending.
    /// </summary>
    /// <remarks>
    /// Triggered when the sessions ends under "Kiip.EndSession".
    /// </remarks> 
    void OnSessionEnd();

    /// <summary>
    /// Set the user location.
    /// </summary>
    /// <remarks>
    /// Triggered when the sessions ends under "Kiip.setUserLocation".
    /// </remarks> 
    void OnSetUserLocation();

    /// <summary>
    /// When the achievement unlocks.
    /// </summary>
    /// <remarks>
    /// Achievements are integrative with goals in Unity, must tintegrate within the Unity API.
    /// </remarks> 
    void OnUnlockAchievement(string rewardId, string title, string message, string position);
    
    /// <summary>
    /// When the a leaderboard is saved.
    /// </summary>
    /// <remarks>
    /// Leaderboards are integrative with high scores in Unity, must integrate within the Unity API.
    /// </remarks> 
    void OnSaveLeaderboard(string rewardId, string title, string message, string position);

    /// <summary>
    /// When an error has occurred.
    /// </summary>
    /// <remarks>
    /// Triggered when an error ordcurs. Logging is a great way to debug.
    /// </remarks> 
    void OnError(int errorCode, string errorDomain, string errorDescription, int innerErrorCode, string errorMessage);

    /// <summary>
    /// Receiviner content from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional content is sent back to the applicaiton from Kiip. Always
    /// integrate this and never assume the user is registered.
    /// </remarks> 
    void OnReceiveContent(string content, int quantity, string transactionId, string signature);

    /// <summary>
    /// Join a swarm from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when the user is started in a swarm.
    /// </remarks> 
    void OnSwarm(string leaderboardId);

    /// <summary>
    /// Notification will show from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification shows.
    /// Implement with native code only.
    /// </remarks> 
    void OnNotificationWillShow(string rewardId);
    
    /// <summary>
    /// Notification did show from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification shows.
    /// Implement with native code only.
    /// </remarks> 
    void OnNotificationDidShow(string rewardId);

    /// <summary>
    /// Notification will dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification dismiss.
    /// Implement with native code only.
    /// </remarks> 
    void OnNotificationWillDismiss(string rewardId);
    
    /// <summary>
    /// Notification did dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification dismisses.
    /// Implement with native code only.
    /// </remarks> 
    void OnNotificationDidDismiss(string rewardId);
   
    /// <summary>
    /// Notification will show from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification show.
    /// Implement with native code only.
    /// </remarks> 
    void OnFullscreenWillShow(string rewardId);
    
    /// <summary>
    /// Fullscreen did show from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification shows.
    /// Implement with native code only.
    /// </remarks> 
    void OnFullscreenDidShow(string rewardId);

    /// <summary>
    /// Notification will dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification dismiss.
    /// Implement with native code only.
    /// </remarks> 
    void OnFullscreenWillDismiss(string rewardId);
    
    /// <summary>
    /// Fullscreen did dismiss from Kiip.
    /// </summary>
    /// <remarks>
    /// Triggered when promotional notification dismisses.
    /// Implement with native code only.
    /// </remarks> 
    void OnFullscreenDidDismiss(string rewardId);
}
