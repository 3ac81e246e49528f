/*
 * Fills one store row's labels, price, coin, like icon and wrapped description, and animates an
 * upgrade bar with a row of level pips. SetUpgradeLevel records a target width and resets the pips
 * when needed. Update then widens the bar toward that target and lights pips as it passes each
 * fifth.
 */
using UnityEngine;

public class StoreItemPrefab : MonoBehaviour
{
	public Transform _transform;
	public Renderer itemBackground;
	public StoreBuyButton storeBuyButton;
	public TextMesh buyButtonText;
	public TextMesh itemDescription;
	public GameObject coin;
	public Renderer itemIcon;
	public TextMesh itemPrice;
	public GameObject[] upgradeOnLevels;
	public GameObject[] upgradeOffLevels;
	public GameObject itemAmount;
	public DisplayStoreItemAmount itemAmountText;
	public GameObject likeIcon;
	public Transform upgradeBG;
	
	float upgradeBGTargetScale;
	int upgradeLevel;
	int displayLevel;
	
	public void SetInfo(string txt, string price, bool showCoin, string desc, bool showLikeIcon)
	{
		buyButtonText.text = txt;
		itemPrice.text = price;
		coin.SetActive(showCoin);
		itemDescription.text = GarletecUtils.WordWrapText(desc, 50);
		likeIcon.SetActive(showLikeIcon);
	}
	
	public void SetUpgradeLevel(bool enabled, int level)
	{
		// Zeroed first so the disabled branch leaves Update nothing to animate.
		upgradeBGTargetScale = 0;
		if(!enabled)
		{
			upgradeBG.gameObject.SetActive(false);
			// Indexes upgradeOffLevels with the same counter, so both arrays need at least as many
			// entries as upgradeOnLevels.
			for(int i = 0; i < upgradeOnLevels.Length; i++)
			{
				upgradeOnLevels[i].SetActive(false);
				upgradeOffLevels[i].SetActive(false);
			}
			upgradeLevel = 0;
		}
		else
		{
			upgradeBG.gameObject.SetActive(true);
			// Pips are cleared and the bar restarts from zero only on the first enable or a lower
			// level. A higher level keeps the lit pips and grows from the current width.
			if(upgradeLevel == 0 || level < upgradeLevel)
			{
				// Touches exactly five pips, so each array needs at least five entries.
				for(int i = 0; i < 5; i++)
				{
					upgradeOnLevels[i].SetActive(false);
					upgradeOffLevels[i].SetActive(true);
				}
				displayLevel = 0;
				upgradeBG.localScale = new Vector3(0, upgradeBG.localScale.y, upgradeBG.localScale.z);
			}
			upgradeLevel = level;
			// Level 3 gives a target width of 0.6.
			upgradeBGTargetScale = level / 5f;
		}
	}
	
	public void Update()
	{
		if(!upgradeBG.gameObject.activeInHierarchy)
			return;
		
		if(upgradeBGTargetScale != upgradeBG.localScale.x)
		{
			Vector3 scale = upgradeBG.localScale;
			// Moves the width by deltaTime, one unit per second, so an empty-to-full bar takes one
			// second.
			scale.x = Mathf.MoveTowards(upgradeBG.localScale.x, upgradeBGTargetScale, Time.deltaTime);
			upgradeBG.localScale = scale;
			
			// A width of 0.35 gives RoundToInt(1.75) = 2 pips, capped at upgradeLevel. Pips are
			// only switched on here; switching them off happens in SetUpgradeLevel.
			int level = Mathf.Clamp(Mathf.RoundToInt(upgradeBG.localScale.x * 5), 0, upgradeLevel);
			if(level != displayLevel)
			{
				displayLevel = level;
				for(int i = 0; i < level; i++)
				{
					upgradeOnLevels[i].SetActive(true);
					upgradeOffLevels[i].SetActive(false);
				}
			}
		}
	}
}
