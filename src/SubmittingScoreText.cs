/*
 * Shows a looping "Submitting" dot animation until another component sets submitted. It then shows
 * "Score Submitted", wiggles once after scrolling ends, and hides itself three seconds after the
 * text changed. The object hides at once when auto-submit is off or the mode is Story.
 */
using UnityEngine;

public class SubmittingScoreText : MonoBehaviour
{
	TextMesh textMesh;
	float finishTime;
	public bool submitted;
	float startTime;
	bool wiggled;
	UIScrollingElement scrolling;
	bool autoSubmit = true;
	int curGameMode;
	
	public void Awake()
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		scrolling = (UIScrollingElement)GetComponent(typeof(UIScrollingElement));
		// The game mode is read once per instance, while the auto-submit preference is re-read on
		// every enable.
		curGameMode = PlayerPrefs.GetInt("GameMode", (int)GameMode.Survival);
	}
	
	public void OnEnable()
	{
		autoSubmit = PlayerPrefs.GetInt("AutoSubmit", 1) != 0;
		submitted = false;
		wiggled = false;
	}
	
	public void Update()
	{
		if(!autoSubmit || curGameMode == (int)GameMode.Story)
		{
			gameObject.SetActive(false);
		}
		else if(submitted)
		{
			if(textMesh.text != "Score Submitted")
			{
				// Runs only on the frame the text first changes, so the three-second countdown
				// starts once.
				finishTime = Time.timeSinceLevelLoad + 3;
				textMesh.text = "Score Submitted";
			}
			else if(scrolling.finishedScrolling && !wiggled)
			{
				// Clears any leftover rotation so the wiggle starts from upright.
				transform.localEulerAngles = Vector3.zero;
				StartCoroutine(GarletecUtils.Wiggle(transform));
				wiggled = true;
			}
			else if(Time.timeSinceLevelLoad >= finishTime)
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			// Advances three steps per second over six states: at 1.5 s, 4 % 6 = 4 gives five
			// dots, and the cycle repeats every two seconds.
			int dots = (int)(Time.timeSinceLevelLoad * 3) % 6;
			switch(dots)
			{
				case 0: textMesh.text = "Submitting."; break;
				case 1: textMesh.text = "Submitting.."; break;
				case 2: textMesh.text = "Submitting..."; break;
				case 3: textMesh.text = "Submitting...."; break;
				case 4: textMesh.text = "Submitting....."; break;
				case 5: textMesh.text = "Submitting......"; break;
			}
		}
	}
}
