/*
 * Awards the KryptonFly achievement when the first road contact comes at least two seconds after
 * Start.
 */
using UnityEngine;

[System.Serializable]
public partial class KryptonAchievement : MonoBehaviour
{
	bool hit;
	float startTime;

	public void Start()
	{
		startTime = Time.timeSinceLevelLoad;
	}

	public void OnCollisionEnter(Collision other)
	{
		// Only the first road hit is timed; collisions with other tags return early and leave hit
		// false.
		if (!hit)
		{
			if (!other.collider.CompareTag("RoadCollision"))
				return;
			print("Krypton air time: " + (Time.timeSinceLevelLoad - startTime));
			hit = true;
			
			if(Time.timeSinceLevelLoad - startTime >= 2.0f)
			{
			
			GameObject achievementHudHook = GameObject.FindWithTag("AchievementUI");
			AchievementUI achievementHUD = (AchievementUI)achievementHudHook.GetComponent(typeof(AchievementUI));
			achievementHUD.ShowAchievement("KryptonFly");
			}
		}
	}
}
