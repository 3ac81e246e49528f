/*
 * Runs the billboard shown when a magnet is used. Restart plays a charge sound after 0.2 seconds,
 * shows the magnets remaining and holds full opacity for one second before fading out. Update
 * advances fades by one over fadeDuration per unit of GlobalState.deltaTime, and turns the sign
 * toward the camera. It also swings the two magnets in opposite phase and flashes the bolts at
 * random intervals. The object disables itself once a fade down finishes.
 */
using UnityEngine;
using System.Collections;

public class MagnetIndicator : MonoBehaviour 
{
	public TextMesh textMesh;
	public float fadeDuration;
	
	public Renderer[] fadeObjects;
	
	public GameObject magBolt1;
	public GameObject magBolt2;
	
	public playerScript player;
	
	public Transform leftMagnetTransform;
	public Transform rightMagnetTransform;
	
	public AudioSource audioSource;
	public AudioClip magnetChargeSound;
	
	float leftMagnetX;
	float rightMagnetX;
	
	/// <summary>
	/// Cached in Awake.
	/// </summary>
	Renderer _renderer;
	
	float alpha=1;
	
	int fadeDir=0;
	
	bool inFlash=false;
	float nextFlashTime=0;
	float curFlashTime=0;
	
	Transform cameraTransform;
	
	public virtual void Awake()
	{
		_renderer = renderer;
		
		// Rest positions that the swing in Update oscillates around.
		leftMagnetX = leftMagnetTransform.localPosition.x;
		rightMagnetX = rightMagnetTransform.localPosition.x;
		
		cameraTransform = Camera.main.transform;
	}
	
	public virtual IEnumerator PlayMagnetAudio()
	{
		yield return new WaitForSeconds(0.2f);
		audioSource.PlayOneShot(magnetChargeSound);
	}
	
	public virtual IEnumerator Restart()
	{
		StartCoroutine(PlayMagnetAudio());
		
		int magnetsLeft = AppStore.GetLocalItem("Mag01");
		// A count of 0 shows "Last Magnet" and 1 shows the singular form.
		if(magnetsLeft == 0) textMesh.text = "Last Magnet";
		else if(magnetsLeft == 1) textMesh.text = "1 Magnet left";
		else textMesh.text = magnetsLeft.ToString()+" Magnets left";
		
		fadeDir = 0;
		alpha = 1;
		
		// Alpha is reset at once, so a restart during a fade starts fully visible.
		for(var i = 0; i < fadeObjects.Length; i++)
		{
			var c = fadeObjects[i].material.color;
			c.a = 1;
			fadeObjects[i].material.color = c;
		}
		
		// If the player dies during the one-second hold, the object is deactivated, which also
		// stops this coroutine.
		var timeStamp = Time.timeSinceLevelLoad+1;
		while(Time.timeSinceLevelLoad < timeStamp)
		{
			if(!player.isAlive) gameObject.SetActive(false);
			yield return null;
		}
		
		fadeDir=-1;
	}
	
	public virtual void Update() 
	{
		if(fadeDir == -1) //fade down
		{
			// For example, a fadeDuration of 0.5 removes alpha at 2 per unit of delta, so a full
			// fade takes 0.5. Alpha is clamped to 0 and the object is disabled.
			alpha -= GlobalState.deltaTime * (1 / fadeDuration);
			if(alpha < 0) 
			{
				fadeDir = 0;
				alpha = 0;
				gameObject.SetActive(false);
			}
			for(var i = 0; i < fadeObjects.Length; i++)
			{
				var c = fadeObjects[i].material.color;
				c.a = alpha;
				fadeObjects[i].material.color = c;
			}
		}
		else if(fadeDir == 1) //fade up
		{
			alpha += GlobalState.deltaTime * (1 / fadeDuration);
			if(alpha > 1) 
			{
				fadeDir = 0;
				alpha = 1;
			}
			for(var i = 0; i < fadeObjects.Length; i++)
			{
				var c = fadeObjects[i].material.color;
				c.a = alpha;
				fadeObjects[i].material.color = c;
			}
		}
		
		// Faces the sign's front toward the camera.
		transform.forward = -cameraTransform.forward;
		
		// The PI offset puts the magnets in opposite phase. Each swings 0.1 around its rest x at
		// 15 radians per second.
		var leftVal = leftMagnetX + Mathf.Sin(Time.timeSinceLevelLoad * 15) * 0.1f;
		var rightVal = rightMagnetX + Mathf.Sin(Time.timeSinceLevelLoad * 15 + Mathf.PI) * 0.1f;
		
		var localPos = leftMagnetTransform.localPosition;
		localPos.x = leftVal;
		leftMagnetTransform.localPosition = localPos;
		
		localPos = rightMagnetTransform.localPosition;
		localPos.x = rightVal;
		rightMagnetTransform.localPosition = localPos;
		
		// Bolts show for 0.033 to 0.2 seconds, then hide for 0.1 to 0.3 seconds before the next
		// flash.
		if(Time.timeSinceLevelLoad > nextFlashTime)
		{
			if(!inFlash)
			{
				magBolt1.gameObject.SetActive(true);
				magBolt2.gameObject.SetActive(true);
				curFlashTime = Time.timeSinceLevelLoad + Random.Range(0.033f, 0.2f);
				inFlash = true;
			}
			else if(Time.timeSinceLevelLoad > curFlashTime)
			{
				magBolt1.gameObject.SetActive(false);
				magBolt2.gameObject.SetActive(false);
				nextFlashTime = Time.timeSinceLevelLoad + Random.Range(0.1f, 0.3f);
				inFlash = false;
			}
		}
	}
	
	public virtual void FadeUp()
	{
		fadeDir = 1;
	}
	
	public virtual void FadeDown()
	{
		fadeDir = -1;
	}
}
