/*
 * Shows the daily bonus countdown and redraws every tile in dayObjects. This happens on Start and
 * again every refreshSeconds of level time.
 */
using UnityEngine;

public class DailyBonusMenu : MonoBehaviour
{
	public TransitionFX visuals;
	
	public TextMesh timeText;
	public DailyBonusDay[] dayObjects;
	
	public float refreshSeconds = 30;
	float nextCheckTime;
	bool isActive=false;
	
	public virtual void Start()
	{
		RefreshDailyBonusMenu();
	}
	
	public virtual void Update()
	{
		if(Time.timeSinceLevelLoad >= nextCheckTime)
			RefreshDailyBonusMenu();
	}
	
	public virtual void RefreshDailyBonusMenu()
	{
		// The next check is scheduled before the work, so redraws stay refreshSeconds apart.
		nextCheckTime = Time.timeSinceLevelLoad + refreshSeconds;
		
		var timeStr = GarletecUtils.FormatTimeMinutes(DailyBonus.GetMinutesLeft(), " ");
		
		if(DailyBonus.IsActive())
			timeText.text = "time left: "+timeStr;
		else
			timeText.text = "next bonus in: "+timeStr;
		
		// Each tile reads DailyBonus again, so all tiles match the countdown text.
		for(var i = 0; i < dayObjects.Length; i++)
		{
			dayObjects[i].RefreshDay();
		}
	}
}
