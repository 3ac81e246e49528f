/*
 * Draws one day tile of the daily bonus calendar from DailyBonus state. Start draws it once, and
 * DailyBonusMenu redraws it through RefreshDay.
 */
using UnityEngine;

public class DailyBonusDay : MonoBehaviour 
{
	public int day=0;
	public MeshRenderer background;
	public GameObject check;
	
	public TextMesh amountText;
	public TextMesh dayText;
	public GameObject todayLabel;
	public GameObject coin;
	public GameObject coinFree;
	
	public GameObject firstAidKit;
	
	public Material grayedMaterial;
	public Material defaultMaterial;
	
	bool isActive = false;
	
	public virtual void Start()
	{
		RefreshDay();
	}
	
	public virtual void RefreshDay()
	{
		var dayIndex = DailyBonus.GetCurrentDayIndex();
		var isToday = (dayIndex == day);
		var isFirstAid = DailyBonus.IsBonusFirstAid(day);
		
		// Days at or above the streak count are grayed and show their amount with a free coin. For
		// example, with 3 days in a row, days 0 to 2 show the check and coin, and day 3 onward is
		// grayed.
		var grayed = day >= DailyBonus.GetDaysInARow();
		
		// Day is zero-based, so day 0 is labelled Day 1.
		dayText.text = "Day "+(day + 1);
		todayLabel.SetActive(isToday);
		dayText.gameObject.SetActive(!isToday);
		check.SetActive(!grayed);
		amountText.gameObject.SetActive(grayed && !isFirstAid);
		amountText.text = DailyBonus.GetBonusAmount(day).ToString();
		background.material = grayed ? grayedMaterial : defaultMaterial;
		
		firstAidKit.SetActive(isFirstAid);
		coinFree.SetActive(grayed && !isFirstAid);
		coin.SetActive(!grayed && !isFirstAid);
	}
}
