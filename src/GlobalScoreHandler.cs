/*
 * Sends a finished run's score to a web server through coroutines. Start reads the auto-submit
 * preference and requests a session id. SubmitScore reports to leaderboards, then skips the upload
 * unless a best stored in PlayerPrefs is beaten. It waits for the session id, posts the form, and
 * retries every 15 s on network errors. On success it stores the six values so ResubmitScore can
 * send them again; status exposes progress to other code.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class GlobalScoreHandler : MonoBehaviour
{
	private string scoreSubmissionUrl;
	private string sessionId;
	private int[] lastScore;
	private bool hasSubmittedScore;
	private bool autoSubmit;
	[HideInInspector]
	public ScoreSubmitStatus status;
	
	public GlobalScoreHandler ()
	{
		this.scoreSubmissionUrl = "http://lanesplitterscores.example";
		// Empty means no id yet; SubmitScore keeps waiting while it stays empty.
		this.sessionId = string.Empty;
		// Slot 0 holds the score and slots 1 to 5 the five game states, in argument order.
		this.lastScore = new int[6];
	}
	
	public virtual void Start ()
	{
		this.status = ScoreSubmitStatus.None;
		// A default of 1 means submission is on unless the player turned it off.
		this.autoSubmit = PlayerPrefs.GetInt("AutoSubmit", 1) != 0;
		this.StartCoroutine(this.GetSessionId());
	}
	
	public virtual  IEnumerator GetSessionId ()
	{
		if (!this.autoSubmit) {
			yield break;
		}
		this.status = ScoreSubmitStatus.WaitingForSessionId;
		WWW www = new WWW(this.scoreSubmissionUrl + "/getuniqueid.php");
		yield return www;
		// Any reply without an error is stored verbatim as the id. An empty reply still sets
		// GotSessionId but keeps SubmitScore's wait loop running.
		if (www.error == null) {
			this.sessionId = www.text;
			this.status = ScoreSubmitStatus.GotSessionId;
		}
		else {
			this.status = ScoreSubmitStatus.ErrorGettingSessionId;
		}
	}
	
	public virtual  IEnumerator SubmitScore ( int score, int gamestate0, int gamestate1, int gamestate2, int gamestate3, int gamestate4, bool resubmitting )
	{
		UnityEngine.Debug.Log("SubmitScore()");
		int numTries = 0;
		if (!this.autoSubmit) {
			UnityEngine.Debug.Log("Submit is turned off");
			this.status = ScoreSubmitStatus.None;
			yield break;
		}
		// Bests already submitted, kept across sessions; gamestate1 is the value compared as the
		// wheelie.
		int highestScoreSubmitted = PlayerPrefs.GetInt("HighestScoreSubmitted", 0);
		int highestWheelieSubmitted = PlayerPrefs.GetInt("HighestWheelieSubmitted", 0);
		int highestFacebookScoreSubmitted = PlayerPrefs.GetInt("HighestFBScoreSubmitted", 0);
		int highestFacebookWheelieSubmitted = PlayerPrefs.GetInt("HighestFBWheelieSubmitted", 0);
		// A resubmission skips the leaderboard reports and the best check, since these values
		// already passed them.
		if (!resubmitting) {
			GameCenter.ReportScore(score, "TopScores");
			GameCenter.ReportScore(gamestate1, "LongestWheelies");
			PlayerSession.SaveKiipMoment(KiipLaneSplitterEvents.currentLeaderboard, score);
			KiipLaneSplitterEvents.currentLeaderboard = "TopScores";
			KiipLaneSplitterEvents.swarmActivated = false;
			bool shouldSubmit = false;
			// Either local best being beaten is enough: a score of 500 against a stored 400
			// submits even with a lower wheelie.
			if (score > highestScoreSubmitted || gamestate1 > highestWheelieSubmitted) {
				shouldSubmit = true;
			}
			if (FacebookLaneSplitter.IsConnected()) {
				if (score > highestFacebookScoreSubmitted || gamestate1 > highestFacebookWheelieSubmitted) {
					shouldSubmit = true;
				}
			}
			if (!shouldSubmit) {
				this.status = ScoreSubmitStatus.None;
				UnityEngine.Debug.Log("Suppressed score submission");
				yield break;
			}
		}
		GlobalState.GetInstance().scoreSubmitText.gameObject.SetActive(true);
		// A resubmit while the id is pending or failed is dropped; first-time submissions go on to
		// wait for it.
		if (resubmitting && (this.status == ScoreSubmitStatus.WaitingForSessionId || this.status == ScoreSubmitStatus.ErrorGettingSessionId)) {
			yield break;
		}
		// The loop ends only once a request returns no error and non-empty text. Each attempt that
		// leaves the id empty is followed by a 15 s pause.
		while (this.status == ScoreSubmitStatus.ErrorGettingSessionId || this.sessionId == string.Empty) {
			UnityEngine.Debug.Log("Still waiting for session id...");
			yield return this.StartCoroutine(this.GetSessionId());
			if (this.sessionId == string.Empty) {
				yield return new WaitForSeconds(15);
			}
		}
		this.status = ScoreSubmitStatus.Submitting;
		numTries = 0;
		// A reply of "1" means accepted. Other text without an error is a rejection that stops
		// without retrying. A network error sets SubmitError, waits 15 s and retries with a
		// freshly built form.
		for (; ; ) {
			UnityEngine.Debug.Log("Sending score to server...");
			WWWForm form = new WWWForm();
			string playerName = PlayerPrefs.GetString("Player Name", NameField.GetDefaultNameChange());
			form.AddField("name", playerName);
			form.AddField("gameId", this.sessionId);
			form.AddField("score", score);
			form.AddField("state0", gamestate0);
			form.AddField("state1", gamestate1);
			form.AddField("state2", gamestate2);
			form.AddField("state3", gamestate3);
			form.AddField("state4", gamestate4);
			form.AddField("ver", DeviceUtils.GetBundleVersion());
			if (FacebookLaneSplitter.IsConnected()) {
				form.AddField("fbId", FacebookLaneSplitter.GetLocalUserId());
			}
			form.AddField("userId", SystemInfo.deviceUniqueIdentifier);
			WWW w = new WWW(this.scoreSubmissionUrl + "/submitscore.php", form);
			yield return w;
			if (w.error == null && w.text == "1") {
				this.hasSubmittedScore = true;
				this.lastScore[0] = score;
				this.lastScore[1] = gamestate0;
				this.lastScore[2] = gamestate1;
				this.lastScore[3] = gamestate2;
				this.lastScore[4] = gamestate3;
				this.lastScore[5] = gamestate4;
				this.status = ScoreSubmitStatus.Success;
				// Stored bests are only raised, never lowered.
				if (score > highestScoreSubmitted) {
					PlayerPrefs.SetInt("HighestScoreSubmitted", score);
				}
				if (gamestate1 > highestWheelieSubmitted) {
					PlayerPrefs.SetInt("HighestWheelieSubmitted", gamestate1);
				}
				if (FacebookLaneSplitter.IsConnected()) {
					if (gamestate2 > highestFacebookScoreSubmitted) {
						PlayerPrefs.SetInt("HighestFBScoreSubmitted", gamestate2);
					}
					if (gamestate1 > highestFacebookWheelieSubmitted) {
						PlayerPrefs.SetInt("HighestFBWheelieSubmitted", gamestate1);
					}
				}
				UnityEngine.Debug.Log("Score submitted successfully");
				break;
			}
			if (w.error == null) {
				UnityEngine.Debug.Log(string.Format("Score server rejected score: {0}", w.text));
				break;
			}
			UnityEngine.Debug.Log(string.Format("www error: {0}", w.error));
			numTries++;
			this.status = ScoreSubmitStatus.SubmitError;
			yield return new WaitForSeconds(15);
		}
		// Reached after success or rejection, not while still retrying.
		GlobalState.GetInstance().scoreSubmitText.submitted = true;
	}
	
	public virtual  IEnumerator ResubmitScore ()
	{
		// Hides the submit text and waits one frame before restarting with the stored values;
		// SubmitScore shows the text again.
		GlobalState.GetInstance().scoreSubmitText.gameObject.SetActive(false);
		yield return null;
		this.StartCoroutine(this.SubmitScore(this.lastScore[0], this.lastScore[1], this.lastScore[2], this.lastScore[3], this.lastScore[4], this.lastScore[5], true));
	}
	
	public virtual void Main ()
	{
	}
}
