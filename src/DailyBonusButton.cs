/*
 * Shows the daily bonus countdown on a text mesh. Start fills it in, and Update refreshes it
 * whenever level time reaches nextCheckTime.
 */
using UnityEngine;

public class DailyBonusButton : MonoBehaviour
{
	public TextMesh timeText;
	public float refreshSeconds = 30;
	
	float nextCheckTime;
	
	public virtual void Start()
	{
		RefreshTime();
	}
	
	public virtual void Update()
	{
		if(Time.timeSinceLevelLoad >= nextCheckTime)
			RefreshTime();
	}
	
	public virtual void RefreshTime()
	{
		var timeStr = GarletecUtils.FormatTimeMinutes(DailyBonus.GetMinutesLeft(), " ");
		
		// The same minutes string is labelled as time left while the bonus is active, and as the
		// wait for the next bonus otherwise.
		if(DailyBonus.IsActive())
			timeText.text = "time left: "+timeStr;
		else
			timeText.text = "next bonus in: "+timeStr;
	}
}
