/*
 * Listens to Kiip callbacks for the life of the app. Reward content for the "LaneSplitterCoins"
 * moment is passed to AppStore as coins. Showing or dismissing a modal sets the static showing
 * flags and tells PlayerSession, so the game pauses around the full-screen view.
 */
using UnityEngine;
using System;

public class KiipLaneSplitterEvents : MonoBehaviour
{
    public const string DEFAULT_LEADERBOARD = "TopScores";
    public static string currentLeaderboard = DEFAULT_LEADERBOARD;
    public static bool swarmActivated;
    public static bool notificationShowing;
    public static bool fullscreenShowing;
    public static bool suppressNotifications;
    public static bool startup = true;
    
    void Awake ()
    {
        // The handlers below are never removed, so this object is kept across scene loads to keep
        // receiving Kiip events.
        DontDestroyOnLoad(gameObject);
        
        Kiip.onContentEvent += new Action<Kiip.Content> (OnReceiveContent);
        Kiip.onShowModalEvent += new Action (OnFullscreenDidShow);
        Kiip.onDismissModalEvent += new Action (OnFullscreenDidDismiss);
        Kiip.onShowPoptartEvent += new Action (OnShowPoptart);
        Kiip.onDismissPoptartEvent += new Action (OnDismissPoptart);
    }
    
    public void OnReceiveContent(Kiip.Content content)
    {
        // Content for any other moment is ignored, and quantity is passed to AppStore unchanged.
        if (content.momentId == "LaneSplitterCoins") { AppStore.EarnedKiipCurrency(content.quantity); }
    }
    
    public void OnFullscreenDidShow()
    {
        fullscreenShowing = true;
        notificationShowing = true;
        PlayerSession.OnShowInterstitial();

        GameObject objGameScene = GameObject.Find("GameScene");
        // Only a scene with a GameScene object is paused, and DontRequireReceiver keeps the call
        // silent when nothing there handles it.
        if(objGameScene != null){
            objGameScene.SendMessage ("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public void OnFullscreenDidDismiss()
    {
        fullscreenShowing = false;
        notificationShowing = false;
        PlayerSession.OnClosedInterstitial();
    }
    
    public void OnShowPoptart() {}
    
    public void OnDismissPoptart() {}
}
