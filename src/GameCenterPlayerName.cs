/*
 * Shows the authenticated Game Center player's name in the attached TextMesh.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(TextMesh))]
public class GameCenterPlayerName : MonoBehaviour 
{
	float nextUpdateTime = 0;
	
	TextMesh textMesh;
	
	public virtual void Awake()
	{
		textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
	}
		
	public virtual void Update() 
	{
		if(Time.timeSinceLevelLoad < nextUpdateTime) return;
		
		// The one-second wait is set only after a name is shown, so while unauthenticated the text
		// is cleared and rechecked every frame.
		if(GameCenter.IsPlayerAuthenticated()) {
			textMesh.text = GameCenter.GetPlayerName();
			nextUpdateTime = Time.timeSinceLevelLoad + 1;
		}
		else
			textMesh.text = String.Empty;
	}
}
