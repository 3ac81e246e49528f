/*
 * Turns one touch into a player slam or jump. OnFingerDown records the start and seeds the running
 * totals, and each OnFingerDrag adds the distance moved since the previous event. OnFingerUp
 * treats the mean step as swipe speed and ignores slow swipes. The swipe's angle from vertical
 * then picks a sideways slam or a vertical jump.
 */
using UnityEngine;

public class SwipeHandler : MonoBehaviour
{
	float deltaSum;
	int deltaCount;
	float curSwipeVelocity;
	float curSwipeLength;
	Vector2 lastTouchPos2D;
	Vector2 curTouchPos2D;
	Vector2 firstTouchPos2D;
	playerScript player;
	
	public void Restart()
	{
		deltaSum = 0;
		deltaCount = 0;
		curSwipeVelocity = 0;
		curSwipeLength = 0;
		lastTouchPos2D = Vector2.zero;
		curTouchPos2D = Vector2.zero;
		firstTouchPos2D = Vector2.zero;
	}
	
	public void Start()
	{
		player = GlobalState.GetInstance().playerObject;
	}
	
	public void OnFingerUp(Vector2 touchPos)
	{
		// Example: seed 0.1 plus drags of 6 and 10 over 3 counts gives about 5.37, which is
		// clamped to 4–50 and passes the threshold of 5.
		curSwipeVelocity = Mathf.Clamp(deltaSum / deltaCount, 4f, 50f);
		curSwipeLength = Vector2.Distance(firstTouchPos2D, touchPos);
		Vector2 swipeDir = touchPos - firstTouchPos2D;
		// The vertical reference follows the swipe's own up or down sign, so the angle stays
		// within 0–90. At 45 or more the swipe counts as mainly horizontal.
		Vector2 verticalDir = touchPos.y < firstTouchPos2D.y ? new Vector2(0, -1) : Vector2.up;
		float angle = Vector2.Angle(swipeDir, verticalDir);
		if(curSwipeVelocity >= 5f)
		{
			if(angle >= 45)
				DoSideAction(touchPos);
			else
				DoJumpAction(touchPos);
		}
		lastTouchPos2D = touchPos;
	}
	
	public void OnFingerDrag(Vector2 touchPos)
	{
		curTouchPos2D = touchPos;
		deltaSum += Vector2.Distance(lastTouchPos2D, curTouchPos2D);
		deltaCount++;
		lastTouchPos2D = touchPos;
	}
	
	public void OnFingerDown(Vector2 touchPos)
	{
		firstTouchPos2D = lastTouchPos2D = curTouchPos2D = touchPos;
		// The seed value and count of one keep the division in OnFingerUp defined even when no
		// drag happened.
		deltaSum = 0.1f;
		deltaCount = 1;
	}
	
	public void DoSideAction(Vector2 curTouchPos)
	{
		// Direction comes only from the start and end positions, not from the drag path.
		if(firstTouchPos2D.x < curTouchPos.x)
			player.KryptonSlam(curSwipeVelocity, SlamDirection.Right);
		else
			player.KryptonSlam(curSwipeVelocity, SlamDirection.Left);
	}
	
	public void DoJumpAction(Vector2 curTouchPos)
	{
		if(firstTouchPos2D.y < curTouchPos.y)
			player.KryptonJump(curSwipeVelocity, SlamDirection.Up);
		else
			player.KryptonJump(curSwipeVelocity, SlamDirection.Down);
	}
}
