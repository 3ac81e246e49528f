/*
 * Tints a cone by its type when it is enabled and, when a trigger collision reaches it, gives the
 * player points for that type. OnEnable caches the tagged player's playerScript and sets the
 * color. OnTriggerEnter reads that cached reference, so it does nothing until an enable has found
 * the player.
 */
using System;
using UnityEngine;
[Serializable]
public class ConeType : MonoBehaviour
{
	public GameConeType curConeType = GameConeType.Orange;

	public Color redColor;

	public Color greenColor;

	public float orangePointValue;

	public float redPointValue;

	public float greenPointValue;

	private playerScript plyr;

	public virtual void  OnEnable()
	{
		plyr = ((GameObject.FindWithTag("Player").GetComponent(typeof(playerScript)) as playerScript));
		// None and Orange both reset the color to white, so only Red and Green use the inspector
		// colors.
		switch (curConeType)
		{
			case GameConeType.None:
				renderer.material.color = new Color(1f, 1f, 1f);
				break;
			case GameConeType.Orange:
				renderer.material.color = new Color(1f, 1f, 1f);
				break;
			case GameConeType.Red:
				renderer.material.color = redColor;
				break;
			case GameConeType.Green:
				renderer.material.color = greenColor;
				break;
		}
	}

	public virtual void  OnTriggerEnter()
	{
		if (plyr == null)
		{
			return;
		}
		switch (curConeType)
		{
			case GameConeType.None:
				return;
			case GameConeType.Orange:
				// The cast truncates the float point value, so 9.7 awards 9. The score is placed 2
				// units along x from the cone, with a fixed upward vector.
				plyr.AddScore(
                    (int)orangePointValue, 
                    new Vector3(transform.position.x + 2f, transform.position.y, transform.position.z), 
                    new Vector3(0f, 0.5f, 0f), 
                    BonusType.HazardCone
                );
				break;
			case GameConeType.Red:
				plyr.AddScore(
                    (int)redPointValue, 
                    new Vector3(transform.position.x + 2f, transform.position.y, transform.position.z), 
                    new Vector3(0f, 0.5f, 0f), 
                    BonusType.HazardCone
                );
				break;
			// Green is the only type reported as BonusCone; Orange and Red count as HazardCone.
			case GameConeType.Green:
				plyr.AddScore(
                    (int)greenPointValue, 
                    new Vector3(transform.position.x + 2f, transform.position.y, transform.position.z), 
                    new Vector3(0f, 0.5f, 0f), 
                    BonusType.BonusCone
                );
				break;
		}
	}
	
	public ConeType() {
		this.curConeType = GameConeType.Orange;
	}
}
