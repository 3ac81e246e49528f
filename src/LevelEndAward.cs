/*
 * Lights up to three bonus coins: with awardAmount 2, BonusObj0 and BonusObj1 get the on material
 * and BonusObj2 the off one.
 */
using UnityEngine;

[System.Serializable]
public partial class LevelEndAward : MonoBehaviour
{
	public Material coinOnMaterial;
	public Material coinOffMaterial;
	
	public void SetCurrentAward(int awardAmount)
	{
		for(int i = 0; i < 3; i++)
		{
			Transform trans = transform.Find("BonusObj" + i);
			trans.gameObject.SetActive(true);
			if(awardAmount - 1 >= i)
				trans.gameObject.renderer.material = coinOnMaterial;
			else
				trans.gameObject.renderer.material = coinOffMaterial;
		}
	}
}
