/*
 * OnFingerUp calls GameCenter.ShowAchievements and keeps no state of its own.
 */
using UnityEngine;

[System.Serializable]
public class ShowAchievementsButton : MonoBehaviour	
{

	public virtual void OnFingerUp()
	{
		GameCenter.ShowAchievements();
	}
}
