/*
 * Shows a scrollable two-column list of names and scores in an immediate-mode GUI area placed
 * between two world-space marker transforms. DisplayScoresFromNetwork picks a source and either
 * fills the shared scores array at once from PlayerPrefs or starts a coroutine that fills it from
 * an HTTP score service, Facebook friends or Game Center. OnGUI reads that same array every frame,
 * so each coroutine first puts a placeholder row in it. Finger callbacks accumulate drag distance
 * and fling velocity, which OnGUI applies to the scroll position. Drawing happens only while
 * uiActive is nonzero and the parent UI has signalled activation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StatWindow : MonoBehaviour {

/////////////
//  Variables

public Transform windowTopLeft;
public Transform windowBtmRight;
/// <summary>
/// Current scroll offset; OnGUI adds the frame's drag or fling delta to its y before handing it to
/// the scroll view.
/// </summary>
public Vector2 scrollPosition = Vector2.zero;
public GUISkin guiSkin;
public Vector2 lastPosition = Vector2.zero;
/// <summary>
/// Drag distance accumulated since the last OnGUI frame; OnGUI clears it after applying it, and
/// finger events reset it.
/// </summary>
public Vector2 deltaPos = Vector2.zero;
public float decelTime = 1.0f;

public Font smallFont;
public Font medFont;
public Font largeFont;

/// <summary>
/// Set by ActivatingUI and DeactivatingUI; OnGUI draws nothing while false.
/// </summary>
public bool parentActive;
/// <summary>
/// Counter raised by each DisplayScoresFromNetwork call and lowered by RefreshStats just before it
/// re-displays; OnGUI draws only while it is nonzero.
/// </summary>
public int uiActive = 0;

/// <summary>
/// Holds the first instance to run Awake; later instances do not replace it.
/// </summary>
[NonSerialized]
static StatWindow myInstance;

string scoreUrl = "http://scores.example";

/// <summary>
/// Rows drawn by OnGUI; each filler assigns a new array, so drawing sees either a placeholder row
/// or a finished list.
/// </summary>
public PlayerScore[] scores;
public ScoreNetwork scoreNetwork;
/// <summary>
/// Display labels indexed by score type, 0 and 1.
/// </summary>
[NonSerialized]
public static String[] scoreTypeNames = { "Top Scores", "Longest Wheelies" };

/// <summary>
/// Row heights in pixels for the small, medium and large fonts; OnGUI picks one per frame from the
/// screen width.
/// </summary>
public int smallTextHeight = 18;
public int medTextHeight = 26;
public int largeTextHeight = 36;

TouchPhase previousTouchPhase;
int previousTouchCount;

/// <summary>
/// Sent in the global request URL; the Local branch treats the value "stats" as a request for the
/// statistics list instead of the saved top scores.
/// </summary>
string scoreRange;

/// <summary>
/// Last finger position seen, so each drag event adds only the movement since the previous event.
/// </summary>
Vector2 oldDragPos;
/// <summary>
/// Per-second change applied to scrollVelocity.y during a fling; its sign is opposite to the
/// velocity so it slows it down.
/// </summary>
float decel;
/// <summary>
/// Pixels added to the scroll offset each frame during a fling; zero means no fling.
/// </summary>
Vector2 scrollVelocity;

/// <summary>
/// 0 selects top scores and 1 wheelie times; it goes into each request and decides how the score
/// column is formatted.
/// </summary>
int scoreType = 0;

public virtual void Awake () {
    if (!myInstance)
        myInstance = this;
}

public static StatWindow GetInstance () {
    return myInstance;
}

public virtual void ActivatingUI () {
    parentActive = true;
}

public virtual void DeactivatingUI () {
    parentActive = false;
}

// 0 = High Score
// 1 = Longest Wheelie
public virtual void SetScoreType (int _scoreType) {
    scoreType = _scoreType;

    // Reloads the current source so the list matches the new type.
    RefreshStats();
}

// 0 = High Score
// 1 = Longest Wheelie
public virtual int GetScoreType () {
    return scoreType;
}

/// <summary>
/// Coroutine that fetches rows for the current type and range from the score service, showing a
/// placeholder row while the request runs. The reply is read as rows split by '|' and each row as
/// score,name; e.g. "500,Ann|300,Bob" gives "1. Ann" with 500 and "2. Bob" with 300, in the order
/// the server sent them. Any row without exactly two fields replaces the whole list with a single
/// Error row.
/// </summary>
public virtual IEnumerator FillGlobalScores () {
    string scoreReqStr;

    scoreReqStr = string.Empty;
    scores = new PlayerScore[1];
    scores[0] = new PlayerScore();
    scores[0].playerName = "Loading...";
    scores[0].score = string.Empty;

    int i;
    // scoreReqStr is empty here, so the query carries only type and range.
    string url = scoreUrl+"/getscores.php?type="+scoreType+"&range="+scoreRange+scoreReqStr;

    WWW www = new WWW(url);
    yield return www;

    if (!string.IsNullOrEmpty(www.error))
        scores[0].playerName = "Error retrieving scores";
    else {
        if (scoreNetwork == ScoreNetwork.Global) {

            // Replies shorter than three characters count as an empty list and ones starting with
            // "error" as a server error; the length check comes first so Substring never runs on
            // text shorter than five characters.
            if (www.text.Length < 3)
                scores[0].playerName = string.Empty;
            else if (www.text.Length >= 5 && www.text.Substring(0, 5) == "error")
                scores[0].playerName = "Error";
            else {

                // "|"[0] is the char '|', which selects the Split overload taking chars.
                string[] rows = www.text.Split("|"[0]);
                i = 0;

                if (rows.Length == 0) {
                    scores[0].playerName = string.Empty;
                } else {

                    scores = new PlayerScore[rows.Length];
                    foreach (string curRow in rows) {

                        string[] cols = curRow.Split(","[0]);
                        if (cols.Length == 2) {
                            scores[i] = new PlayerScore();
                            scores[i].playerName = (i+1)+". "+cols[1];

                            // Type 1 values arrive as an integer time and go through
                            // GarletecUtils.FormatTime; any other type assigns no score text.
                            if (scoreType == 0)
                                scores[i].score = cols[0];
                            else if (scoreType == 1)
                                scores[i].score = GarletecUtils.FormatTime(Int32.Parse(cols[0]));
                        } else {
                            scores = new PlayerScore[1];
                            scores[0] = new PlayerScore();
                            scores[0].playerName = "Error";
                            scores[0].score = string.Empty;
                            yield break;
                        }
                        i++;
                    }
                    yield return null;
                }
            }
        }
    }
}

/// <summary>
/// Orders by descending sortId: the result is positive when b is larger, which puts b first. E.g.
/// a=100 and b=250 give 150, so b sorts ahead of a.
/// </summary>
public virtual int ScoreCompareFunc (PlayerScore a, PlayerScore b) {
    return (b.sortId - a.sortId);
}

/// <summary>
/// Coroutine that shows friends' scores. Without a connection it shows a three-row message and
/// stops. Otherwise it waits for friend data, sends the local user id plus every friend id to the
/// score service, maps each returned id back to a name, sorts by sortId descending and numbers the
/// rows. An id that is neither the local user nor a known friend, or a row without exactly two
/// fields, replaces the list with a single error row.
/// </summary>
public virtual IEnumerator FillFacebookScores () {

    if (!FacebookLaneSplitter.IsConnected()) {

        scores = new PlayerScore[3];
        for (int i = 0; i < 3; i++) {
            scores[i] = new PlayerScore();
            scores[i].playerName = string.Empty;
            scores[i].score = string.Empty;
        }

        scores[0].playerName = "Not connected.";

        scores[2].playerName = "Use Options Menu -> Facebook Connect";
        yield break;

    } else {

        scores = new PlayerScore[1];
        scores[0] = new PlayerScore();
        scores[0].score = string.Empty;
        scores[0].playerName = "Loading...";

        FacebookLaneSplitter.RequestFriendData(false);

        // Waits here one frame at a time until FacebookLaneSplitter reports the friend request
        // finished.
        while (FacebookLaneSplitter.IsRequestingFriendData()) {
            yield return null;
        }
    }

    string userIdString = FacebookLaneSplitter.GetLocalUserId();
    // The id list starts with the local user so the player's own score comes back alongside the
    // friends'; e.g. user 1 with friends 2 and 3 gives fbids=1,2,3.
    string fbIdString = userIdString;

    for (int i = 0; i < FacebookLaneSplitter.GetNumFriends(); i++) {
        FacebookUserInfo fbFriendInfo = FacebookLaneSplitter.GetFriendData(i);
        fbIdString = fbIdString + "," + fbFriendInfo.fbId;
    }

    string scoreReqStr = "&range=friends&fbids=" + fbIdString;

    string url = scoreUrl+"/getscores.php?type="+scoreType+scoreReqStr;
    Debug.Log ("Request scores using URL: " + url + "\n");

    WWW www = new WWW(url);
    yield return www;

    if (!string.IsNullOrEmpty(www.error)) {
        scores[0].playerName = "Error retrieving scores";

    } else if (www.text.Length < 3) {
        scores[0].playerName = string.Empty;

    } else if (www.text.Length >= 5 && www.text.Substring(0, 5) == "error") {
        scores[0].playerName = "Error retrieving scores";
    } else {

        string[] rows = www.text.Split("|"[0]);
        int i = 0;

        if (rows.Length == 0) {
            scores[0].playerName = string.Empty;

        } else {

            Dictionary<string, string> fbIdToNameDict = FacebookLaneSplitter.MakeFriendIDToNameDict();

            scores = new PlayerScore[rows.Length];

            foreach (string curRow in rows) {

                string[] colValues = curRow.Split(","[0]);

                if (colValues.Length == 2) {
                
                    // placeholder score that will be filled with data
                    scores[i] = new PlayerScore();

                    string playerNameVal = null;
                    // A row whose id equals the local user shows the player's own name; other ids
                    // are looked up in the friend id-to-name map.
                    if (colValues[1] == userIdString) {
                        scores[i].playerName = FacebookLaneSplitter.GetUserName(true);

                    } else if (fbIdToNameDict.TryGetValue(colValues[1], out playerNameVal)) {
                        scores[i].playerName = playerNameVal;

                    } else {
                        // FB ID was returned, but not found in the database
                        scores = new PlayerScore[1];
                        scores[0] = new PlayerScore();
                        scores[0].playerName = "Error retrieving scores";
                        yield break;
                    }

                    // sortId keeps the raw integer so sorting is numeric rather than by the
                    // formatted text.
                    if (scoreType == 0) {
                        scores[i].sortId = int.Parse(colValues[0]);
                        scores[i].score = colValues[0];

                    } else if (scoreType == 1) {
                        scores[i].sortId = int.Parse(colValues[0]);
                        scores[i].score = GarletecUtils.FormatTime (scores[i].sortId);
                    }

                } else {

                    // error
                    scores = new PlayerScore[1];
                    scores[0] = new PlayerScore();
                    scores[0].playerName = "Error retrieving scores";
                    yield break;
                }
                i++;
            }

            // sort scores
            if (scores.Length > 1) {
                // Sorting happens before numbering so the rank prefixes follow the sorted order.
                Array.Sort(scores, ScoreCompareFunc);
            }

            // add numbers to score list
            for (i = 0; i < scores.Length; i++) {
                scores[i].playerName = ((i+1) + ". ") + scores[i].playerName;
            }

            yield return null;
        }
    }
}

/// <summary>
/// Coroutine that loads friends' scores from Game Center for the current type, using the TopScores
/// board for type 0 and LongestWheelies otherwise. It stops with a message if Game Center is
/// unavailable, then waits each frame until the player is signed in and the scores have loaded.
/// Rows keep Game Center's order and are numbered after filling; for any type other than 0 the
/// score is read as an integer time and formatted.
/// </summary>
public virtual IEnumerator FillGameCenterScores () {

    scores = new PlayerScore[1];
    scores[0] = new PlayerScore();
    scores[0].score = string.Empty;
    
    if (!GameCenter.IsAvailable ())
    {
        scores[0].playerName = "Not available";
        yield break;
    }

    if (!GameCenter.IsPlayerAuthenticated ()) {
        scores[0].playerName = "Not connected";

        // Can wait indefinitely for sign-in; DisplayScoresFromNetwork stops this coroutine when
        // another source is chosen.
        while (!GameCenter.IsPlayerAuthenticated())
            yield return null;
    }
    
    scores[0].playerName = "Loading...";

    if (scoreType == 0)
        GameCenter.LoadFriendsScores ("TopScores");
    else
        GameCenter.LoadFriendsScores ("LongestWheelies");

    while (!GameCenter.AreFriendsScoresLoaded ())
        yield return null;
    
    if (GameCenter.HasFriendsScoresError ()) {
        scores[0].playerName = "Error";
    } else {
        scores = new PlayerScore[GameCenter.GetNumFriendsScores()];
        for (int i = 0; i < scores.Length; i++) {
            scores[i] = new PlayerScore ();
            scores[i].playerName = GameCenter.GetFriendName (i);
            if (scoreType == 0)
                scores[i].score = GameCenter.GetFriendScore (i);

            else
                scores[i].score = GarletecUtils.FormatTime (Int32.Parse (GameCenter.GetFriendScore (i)));
        }
        // Called only after every row has been copied out of GameCenter.
        GameCenter.DoneWithFriendsScores ();

        for (int i = 0; i < scores.Length; i++) {
            scores[i].playerName = ((i+1) + ". ") + scores[i].playerName;
        }
        yield return null;
    }
}

/// <summary>
/// Entry point for showing a list. It stores the source and range that RefreshStats later reuses,
/// and stops any filler still running so a late reply cannot overwrite the new list. It then resets
/// the scroll, raises uiActive and starts the matching filler. StopCoroutine by name only affects
/// coroutines started with StartCoroutine using the same string, which is how all three fillers are
/// started here.
/// </summary>
public virtual void DisplayScoresFromNetwork (ScoreNetwork _scoreNetwork, string _scoreRange) {
    scoreNetwork = _scoreNetwork;
    scoreRange = _scoreRange;

    // stop any pending scoreboard loading
    StopCoroutine ("FillGlobalScores");
    StopCoroutine ("FillGameCenterScores");
    StopCoroutine ("FillFacebookScores");

    // Each new list opens scrolled to the top with no fling in progress.
    scrollPosition.y = 0;

    uiActive++;

    scrollVelocity = Vector2.zero;

    switch (scoreNetwork) {
    case ScoreNetwork.Local:
        if (scoreRange == "stats")
            FillLocalStats();
        else
            FillLocalScores();
        break;
    case ScoreNetwork.Global:
        StartCoroutine ("FillGlobalScores");
        break;
    case ScoreNetwork.GameCenter:
        StartCoroutine ("FillGameCenterScores");
        break;
    case ScoreNetwork.Facebook:
        StartCoroutine ("FillFacebookScores");
        break;
    }
}

/// <summary>
/// Reads up to ten saved entries from the keys Score1 to Score10 and PlayerName1 to PlayerName10,
/// stopping at the first missing score, which reads as the -1 default. E.g. Score1 and Score2 set
/// but Score3 missing gives two rows even if Score4 exists. A missing name shows as "Your Name".
/// </summary>
public virtual void FillLocalScores () {

    int i = 0;

    // count number of scores
    int scoreCount = 0;
    for (i=0;i<10;i++) {
        if (PlayerPrefs.GetInt("Score"+(i+1), -1) == -1) {
            break;
        } else
            scoreCount++;
    }

    // create vars for n scores
    scores = new PlayerScore[scoreCount];

    // fill vars for n scores
    for (i=0;i<scoreCount;i++) {
        scores[i] = new PlayerScore();
        scores[i].playerName = string.Empty+(i+1)+". "+PlayerPrefs.GetString("PlayerName"+(i+1), "Your Name");
        scores[i].score = string.Empty+(PlayerPrefs.GetInt("Score"+(i+1), -1));
    }
}

/// <summary>
/// Builds a fixed sixteen-row statistics list from PlayerPrefs, each key reading as zero when
/// absent. Time values go through GarletecUtils.FormatTime, and some rows add a unit suffix such as
/// pts, x or s.
/// </summary>
public virtual void FillLocalStats () {
    scores = new PlayerScore[16];

    // high score
    scores[0] = new PlayerScore();
    scores[0].score = PlayerPrefs.GetInt("High Score", 0).ToString();
    scores[0].playerName = "High Score";

    // last score
    scores[1] = new PlayerScore();
    scores[1].score = PlayerPrefs.GetInt("LastScore", 0).ToString();
    scores[1].playerName = "Last Score";

    // average score
    scores[2] = new PlayerScore();
    scores[2].score = PlayerPrefs.GetInt("AverageScore", 0).ToString();
    scores[2].playerName = "Average Score";

    // longest wheelie
    scores[3] = new PlayerScore();
    // LongestWheelie is read as a float, unlike the playtime keys, which are read as ints.
    scores[3].score = GarletecUtils.FormatTime(PlayerPrefs.GetFloat("LongestWheelie", 0.0f));
    scores[3].playerName = "Longest Wheelie";

    // best jump
    scores[4] = new PlayerScore();
    scores[4].score = PlayerPrefs.GetInt ("BestJump", 0) + "pts";
    scores[4].playerName = "Best Jump";

    // total games played
    scores[5] = new PlayerScore();
    scores[5].score = PlayerPrefs.GetInt ("TotalGamesPlayed", 0).ToString ();
    scores[5].playerName = "Total Games Played";

    // total playtime
    scores[6] = new PlayerScore();
    scores[6].score = GarletecUtils.FormatTime(PlayerPrefs.GetInt("TotalPlaytime", 0));
    scores[6].playerName = "Total Playtime";
    
    // last playtime
    scores[7] = new PlayerScore();
    scores[7].score = GarletecUtils.FormatTime(PlayerPrefs.GetInt("LastPlaytime", 0));
    scores[7].playerName = "Last Playtime";

    // longest playtime
    scores[8] = new PlayerScore();
    scores[8].score = GarletecUtils.FormatTime(PlayerPrefs.GetInt("LongestPlaytime", 0));
    scores[8].playerName = "Longest Playtime";
    
    // average playtime
    scores[9] = new PlayerScore();
    scores[9].score = GarletecUtils.FormatTime(PlayerPrefs.GetInt("AveragePlaytime", 0));
    scores[9].playerName = "Average Playtime";

    // cars passed
    scores[10] = new PlayerScore();
    scores[10].score = PlayerPrefs.GetInt ("CarsPassed", 0).ToString ();
    scores[10].playerName = "Cars Passed";

    // evaded the cops
    scores[11] = new PlayerScore();
    scores[11].score = PlayerPrefs.GetInt ("EvadedCops", 0)+"x";
    scores[11].playerName = "Evaded The Cops";
    
    // busted
    scores[12] = new PlayerScore();
    scores[12].score = PlayerPrefs.GetInt ("BustedByCops", 0)+"x";
    scores[12].playerName = "Busted";

    // fastest evade time
    scores[13] = new PlayerScore();
    // "f1" keeps one decimal place, e.g. 3.456 shows as 3.5s.
    scores[13].score = PlayerPrefs.GetFloat ("FastestEvadeTime", 0.0f).ToString ("f1")+"s";
    scores[13].playerName = "Fastest Evade Time";

    // total gifts
    scores[14] = new PlayerScore();
    scores[14].score = PlayerPrefs.GetInt ("TotalGifts", 0).ToString ();
    scores[14].playerName = "Total Gifts Received";

    // enemies neutralized
    scores[15] = new PlayerScore();
    scores[15].score = PlayerPrefs.GetInt ("EnemiesNeutralized", 0).ToString ();
    scores[15].playerName = "Enemies Neutralized";
}

/// <summary>
/// Reloads the current source. The decrement offsets the increment inside DisplayScoresFromNetwork,
/// so a refresh leaves uiActive unchanged.
/// </summary>
public virtual void RefreshStats () {
    uiActive--;
    DisplayScoresFromNetwork(scoreNetwork, scoreRange);
}

/// <summary>
/// A new touch cancels any fling and starts drag tracking from this point.
/// </summary>
public virtual void OnFingerDown (Vector2 touchPos) {
    oldDragPos = touchPos;
    deltaPos = Vector2.zero;
    scrollVelocity = Vector2.zero;
}

/// <summary>
/// Adds only the movement since the last event, so OnGUI can apply the summed drag once per frame.
/// </summary>
public virtual void OnFingerDrag (Vector2 touchPos) {
    deltaPos += (touchPos - oldDragPos);

    scrollVelocity = Vector2.zero;
    oldDragPos = touchPos;
}

/// <summary>
/// A finger held still stops the list and drops pending drag, so a later lift does not fling.
/// </summary>
public virtual void OnFingerStay (Vector2 touchPos) {

    scrollVelocity = Vector2.zero;
    deltaPos = Vector2.zero;
    oldDragPos = touchPos;
}

/// <summary>
/// Turns the movement since the last drawn frame into a fling when it exceeds 15 pixels vertically.
/// Velocity is clamped to ±20 per frame, and decel is 0.35 of it in the opposite direction, per
/// second. E.g. deltaPos.y of 30 gives velocity 20 and decel -7, so OnGUI brings it to zero in
/// about 2.9 seconds.
/// </summary>
public virtual void OnFingerUp (Vector2 touchPos) {

    deltaPos += (touchPos - oldDragPos);

    if (MathS.Abs(deltaPos.y) > 15) {
        scrollVelocity.x = 0;
        scrollVelocity.y = MathS.Clamp(deltaPos.y, -20.0f, 20.0f);

        decel = -scrollVelocity.y * (0.35f);
    }
    deltaPos = Vector2.zero;
    oldDragPos = touchPos;
}

/// <summary>
/// Lifting outside the control is handled the same as a normal lift.
/// </summary>
public virtual void OnFingerUpButOut (Vector2 touchPos) {
    OnFingerUp(touchPos);
}

/// <summary>
/// Draws the list only while it is active. Font and row height follow screen width: 700 and up is
/// large, 480 to 699 medium, below that small. The view rectangle comes from projecting the two
/// marker transforms through the main camera and flipping y, because screen points count from the
/// bottom and GUI coordinates from the top. Only rows overlapping the visible range are labelled,
/// each split 65/35 between name and score.
/// </summary>
public virtual void OnGUI () {

    if (uiActive == 0 || !parentActive)
        return;

    Font scrollFont = null;
    float textHeight = 0;

    // select font based on screen size
    if (Screen.width >= 700) {
        textHeight = largeTextHeight;
        scrollFont = largeFont;
    } else if (Screen.width >= 480) {
        textHeight = medTextHeight;
        scrollFont = medFont;
    } else {
        textHeight = smallTextHeight;
        scrollFont = smallFont;
    }

    GUIStyle scoreStyle = new GUIStyle ();
    scoreStyle.alignment = TextAnchor.MiddleRight;
    scoreStyle.font = scrollFont;
    scoreStyle.normal.textColor = Color.white;

    GUIStyle playerStyle = new GUIStyle ();
    playerStyle.alignment = TextAnchor.MiddleLeft;
    playerStyle.font = scrollFont;
    playerStyle.normal.textColor = Color.white;

    GUI.skin = guiSkin;

    Vector3 guiTopLeft = Camera.main.WorldToScreenPoint(windowTopLeft.position);
    Vector3 guiBtmRight = Camera.main.WorldToScreenPoint(windowBtmRight.position);
    guiTopLeft.y = Screen.height - guiTopLeft.y;
    guiBtmRight.y = Screen.height - guiBtmRight.y;

    float myDeltaY = deltaPos.y;
    // A fling adds its velocity this frame and then changes by decel; once the sign flips, the
    // velocity is set to zero so the scroll never reverses.
    if (scrollVelocity.y != 0) {
        myDeltaY += scrollVelocity.y;
        Vector2 prevScrollVelocity = scrollVelocity;
        scrollVelocity.y += decel * Time.deltaTime;
        if (Mathf.Sign(prevScrollVelocity.y) != Mathf.Sign(scrollVelocity.y))
            scrollVelocity.y = 0;
    }

    // begin scrollview
    scrollPosition = GUI.BeginScrollView(new Rect(guiTopLeft.x, guiTopLeft.y, guiBtmRight.x-guiTopLeft.x, guiBtmRight.y-guiTopLeft.y), new Vector2(scrollPosition.x, scrollPosition.y+myDeltaY), new Rect(0, 0, (guiBtmRight.x-guiTopLeft.x), textHeight*scores.Length));
    // Drag is consumed here so the same movement is not applied on the next frame.
    deltaPos = Vector2.zero;

    float w = guiBtmRight.x-guiTopLeft.x;

    // set visible height positions
    Vector2 visBounds = new Vector2(scrollPosition.y, scrollPosition.y + (guiBtmRight.y-guiTopLeft.y));

    // set array positions
    float pY = 0;


    for (int i=0;i<scores.Length;i++) {

        // if object falls inside visible bounds
        if (pY+textHeight >= visBounds[0] && pY <= visBounds[1]) {

            GUI.Label(new Rect(0, pY, w*0.65f, textHeight), scores[i].playerName, playerStyle);
            GUI.Label(new Rect(w*0.65f, pY, w*0.35f, textHeight), scores[i].score, scoreStyle);

        }
        pY += textHeight;
    }
    GUI.EndScrollView();
}

public virtual void Main () {

}
}
