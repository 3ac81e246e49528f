/*
 * Keeps child objects shown only while the Game Center player is authenticated. Start hides them
 * all and Update rechecks once per second of level time. In the editor both steps are skipped, so
 * children keep their scene state.
 */
using UnityEngine;

public class GameCenterObserver : MonoBehaviour
{
	public float nextCheckTime = 0f;
	
	private GameObject parentObj;
	
	public virtual void Update()
	{
		if(Application.isEditor)
			return;
		
		if(Time.timeSinceLevelLoad >= nextCheckTime) 
		{
			for(int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(GameCenter.IsPlayerAuthenticated());
			nextCheckTime = Time.timeSinceLevelLoad + 1;
		}
	}
	
	public virtual void Start()
	{
		if(!Application.isEditor)
		{
			for(int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(false);
		}
	}
}
