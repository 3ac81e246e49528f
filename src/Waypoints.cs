/*
 * Moves this object between the local positions of waypoint transforms over timeToTravel seconds,
 * pushing each departed index on a stack so moves can be walked back. Each move runs as a
 * coroutine, and a newer move bumps a shared counter that stops any older one mid-flight.
 * Listeners get OnWaypointReached only when a move finishes without being superseded. On enable
 * the object resets to waypoint 0 and can then move to waypoint 1 on its own.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Waypoints : MonoBehaviour {
	[HideInInspector]
	public bool isMoving;
	public AudioClip soundOnMove;
	public float timeToTravel = 0.15f;
	private int moveCount;
	public Transform[] waypoints;
	[HideInInspector]
	public int curWaypoint;
	private Transform _transform;
	public bool startAtFirstWaypoint = true;
	public bool moveToSecondWaypointOnStart = true;
	public float yieldOnStartTime;
	public bool moveSmooth = true;
	public GameObject[] waypointListeners;
	private System.Collections.Generic.Stack<int> history = new System.Collections.Generic.Stack<int>();

	public void MoveToWaypoint(int index, bool suppressSound) {
		StartCoroutine(MoveToWaypointCo(index, suppressSound));
	}

	public IEnumerator MoveToWaypointCo(int index, bool suppressSound) {
		// Indices at or beyond the array length, or equal to the current one, do nothing and
		// record no history.
		if (index < waypoints.Length && index != curWaypoint) {
			Transform t = waypoints[index];
			history.Push(curWaypoint);
			curWaypoint = index;

			yield return StartCoroutine(MoveToPos(t.localPosition, timeToTravel, suppressSound));
			// A superseded move leaves isMoving true here, so only the last move notifies
			// listeners.
			if (!isMoving)
				NotifyListeners();
		}
	}

	//move to the most recent waypoint stored within our history
	public IEnumerator MoveToPreviousWaypoint(bool suppressSound) {
		if (history.Count > 0) {
			// Popping pushes nothing back, so repeated calls keep walking back through history.
			curWaypoint = history.Pop();
			Transform t = waypoints[curWaypoint];

			yield return StartCoroutine(MoveToPos(t.localPosition, timeToTravel, suppressSound));
			if (!isMoving)
				NotifyListeners();
		}
	}

	public IEnumerator MoveToPos(Vector3 end, float timeToTravel, bool suppressSound) {
		isMoving = true;
		moveCount++;
		if (soundOnMove && !suppressSound) {
			audio.PlayOneShot(soundOnMove);
		}

		var myMoveCount = moveCount;
		var startTime = Time.timeSinceLevelLoad;
		var start = transform.localPosition;

		while (true) {
			// A newer call has incremented moveCount, so this move quits and leaves isMoving true
			// for that newer move.
			if (moveCount != myMoveCount) {
				yield break;
			}
			// Progress runs from 0 to 1. For example, 0.075 seconds into a 0.15 second move gives
			// t = 0.5.
			float t = Mathf.Clamp((Time.timeSinceLevelLoad - startTime) / timeToTravel, 0.0f, 1.0f);
			Vector3 p = new Vector3();
			if (moveSmooth) {
				p.x = Mathf.SmoothStep(start.x, end.x, t);
				p.y = Mathf.SmoothStep(start.y, end.y, t);
				p.z = Mathf.SmoothStep(start.z, end.z, t);
			} else {
				p.x = Mathf.Lerp(start.x, end.x, t);
				p.y = Mathf.Lerp(start.y, end.y, t);
				p.z = Mathf.Lerp(start.z, end.z, t);
			}
			_transform.localPosition = p;
			if (t < 1.0f) {
				yield return null;
			} else {
				break;
			}
		}
		isMoving = false;
	}

	public IEnumerator DoInitialMove() {
		yield return new WaitForSeconds(yieldOnStartTime);
		yield return StartCoroutine(MoveToWaypointCo(1, true));
	}

	public void OnEnable() {
		history.Clear();
		curWaypoint = 0;
		if (startAtFirstWaypoint && waypoints.Length > 0) {
			_transform.localPosition = waypoints[0].localPosition;
			NotifyListeners();
		}
		if (moveToSecondWaypointOnStart) {
			StartCoroutine(DoInitialMove());
		}
	}

	public void NotifyListeners() {
		foreach (GameObject listener in waypointListeners) {
			listener.SendMessage("OnWaypointReached", this, SendMessageOptions.DontRequireReceiver);
		}
		// Reaching index 4 also opens the store.
		if (curWaypoint == 4) {
			TapjoyLaneSplitter.OnOpenStore();
		}
	}

	public void Awake() {
		_transform = transform;
	}

	public void Start() {}
}
