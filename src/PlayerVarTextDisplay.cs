/*
 * Writes one player or bike value, chosen by playerVariable, into this object's TextMesh each time
 * the object is about to be rendered. For the coin count it also runs a fade. A changed total sets
 * the text and fades this renderer and the listed renderers up to full alpha. Update then fades
 * them back out about a second later, turning the parent toward the main camera while visible.
 * Awake caches the renderer and parent, and Start looks up the player through GlobalState. Restart
 * reads playerObject, so it must run after Start.
 */
using UnityEngine;

// Control variable display text meshes

[System.Serializable]
public class PlayerVarTextDisplay : MonoBehaviour
{
	public Renderer[] renderers;
	
	public bool fadeText = false;
	/// <summary>
	/// 1 while fading in, -1 while fading out, 0 when idle; Update changes alpha only when this is
	/// non-zero.
	/// </summary>
	int fadeDir=0;				// Direction to fade text
	
	playerScript playerObject;
	public PlayerVariable playerVariable;
	BikeState bikeState;
	
	public TextMesh parentTextMesh;
	TextMesh textMesh;
	
	float vel;
	bool gotCurrentPose = false;
	
	public CopLights copLights;
	
	Renderer _renderer;
	
	float alpha = 0;
	float fadeDuration = 0.5f;
	
	int lastCoinTotal=0;
	float lastFadeTime=0;
	
	bool hasBrakes = false;
	Gage gage;
	
	/// <summary>
	/// Gates all of Update's fade work. Only the coin case turns it on, and it goes off when the
	/// fade-out reaches zero or the brakes-and-wheelie check fires.
	/// </summary>
	bool rendering=false;
	
	Transform mainCameraTransform;
	Transform parentTransform;
	
	public virtual void OnWillRenderObject()
	{

		// Unity calls this only while the object is visible to a camera, so the text is refreshed
		// only when it could be seen.
		switch(playerVariable)
		{
			case PlayerVariable.Score:
				textMesh.text = UnityScript.Lang.UnityBuiltins.parseInt(playerObject.score).ToString();
			break;
	
			case PlayerVariable.HighScore:
				textMesh.text = playerObject.hiScore.ToString();	
			break;
		
			case PlayerVariable.StoryHighScore:
				textMesh.text = playerObject.storyHighScore.ToString();
			break;
		
			case PlayerVariable.WheelieTime:
				if(!playerObject.giveWheelieBonus)
					return;
				
				var curWheelieTime = playerObject.CurrentWheelieTime();
				// Times above 0.25 s show with two decimals, e.g. 0.3 shows as "0.30"; otherwise
				// the text is cleared, skipping the assignment when it is already empty.
				if(curWheelieTime > 0.25f && playerObject.doWheelieAchievements)
					textMesh.text = string.Format("{0:0.00}", curWheelieTime);
				else if(textMesh.text!=string.Empty)
					textMesh.text = string.Empty;
			break;
			
			case PlayerVariable.PoseTime:
				var curPoseTime = bikeState.CurrentPoseTime();
				if(curPoseTime > 0.25f)
				{
					textMesh.text = string.Format("{0:0.00}", curPoseTime);
					
					// The pose name is fetched once per pose; the flag resets when the pose time
					// drops to 0.25 s or below, so the next pose writes its own name.
					if(!gotCurrentPose)
					{	
						parentTextMesh.text = bikeState.CurrentPoseName();
						gotCurrentPose = true;
					}
				}
				else
				{
					if(textMesh.text!=string.Empty)
						textMesh.text = string.Empty;
					if(gotCurrentPose)
					{
						gotCurrentPose = false;
						parentTextMesh.text = string.Empty;
					}
				}
			break;
			
			case PlayerVariable.GameTime:
				textMesh.text = string.Format("{0:0.00}", playerObject.playTime);
			break;
			
			case PlayerVariable.CopDistance:
				textMesh.text = string.Format("{0} ft", copLights.distanceFromPlayer);
			break;		
			
			case PlayerVariable.CoinAmount:
			
				// Only update coin count if it has changed
				if(playerObject.coinTotal != lastCoinTotal)
				{
					// While a gage exists and is visible, only the baseline is updated, so no fade
					// starts.
					if(gage && gage.alpha > 0)
					{
						// Just update the display, the game object is updating
						lastCoinTotal = playerObject.coinTotal;
						return;
					}
					
					// Keeps the text up for one second after each change; e.g. a coin at 10.0 s
					// sets 11.0, and Update starts fading out once the level time reaches it.
					lastFadeTime = Time.timeSinceLevelLoad + 1.0f;
					textMesh.text = string.Format("{0}", playerObject.coinTotal);
					
					// A coin that arrives while already fading in leaves fadeDir alone but still
					// pushes lastFadeTime later.
					if(fadeText && fadeDir!=1)
					{
						fadeDir = 1;
						rendering = true;
					}
					
					lastCoinTotal = playerObject.coinTotal;
				}
			break;
		}
	}
	
	public virtual void Restart()
	{
		
		lastFadeTime = 0;
		lastCoinTotal = playerObject.coinTotal;	// Make the text object sleep until next coin is picked up
		rendering = false;
		
		// The camera and gage are cached only for the coin display, the one case that turns
		// rendering on.
		if(playerVariable == PlayerVariable.CoinAmount)
		{
			mainCameraTransform = Camera.main.transform;
			if(playerObject.hasBrakes)
			{
				gage = playerObject.gage;
				hasBrakes = true;
			}
			else
				hasBrakes = false;
		}
		
		// Every renderer starts fully transparent, so the text stays hidden until the next coin.
		var col = _renderer.material.color;
		col.a = 0;
		_renderer.material.color = col;
		
		foreach(var rend in renderers)
		{
			col = rend.material.color;
			col.a = 0;
			rend.material.color = col;
		}
	}
	
	public virtual void Awake()
	{
		_renderer = renderer;
		parentTransform = transform.parent;
	}
	
	public virtual void Update()
	{
		// Failsafe in case the wheelie status never updates, like when
		// the player bikes right off of the level into the void.
		if(hasBrakes && playerObject.wheelie && rendering)
		{
			// Hides the text at once with no fade; alpha and fadeDir keep their current values.
			rendering = false;
			
			var col = _renderer.material.color;
			col.a = 0;
			_renderer.material.color = col;
			
			foreach(var rend in renderers)
			{
				col = rend.material.color;
				col.a = 0;
				rend.material.color = col;
			}
		}

		if(!rendering)
			return;
		
		if(fadeText && Time.timeSinceLevelLoad >= lastFadeTime)
			fadeDir=-1;
		
		// Points the parent's forward axis opposite the camera's while any alpha remains.
		if(alpha > 0)
			parentTransform.forward = -mainCameraTransform.forward;
		
		if(fadeDir==-1)
		{
			// Alpha falls by deltaTime / fadeDuration each frame, so 1 to 0 takes 0.5 s; with a
			// 1/60 s step each frame removes about 0.033.
			alpha -= GlobalState.deltaTime * (1/fadeDuration);
			if(alpha < 0)
			{
				// Clamps at zero, ends the fade and stops Update's work until another coin.
				fadeDir = 0;
				alpha=0;
				
				rendering = false;
			}
			
			var col = _renderer.material.color;
			col.a = alpha;
			_renderer.material.color = col;
			
			foreach(var rend in renderers)
			{
				col = rend.material.color;
				col.a = alpha;
				rend.material.color = col;
			}
		}
		else if(fadeDir==1)
		{
			alpha += GlobalState.deltaTime * (1/fadeDuration);
			if(alpha > 1)
			{
				// Fade-in stops at 1 but leaves rendering on, so the fade-out can begin once
				// lastFadeTime passes.
				fadeDir=0;
				alpha=1;
			}
			
			var col = _renderer.material.color;
			col.a = alpha;
			_renderer.material.color = col;
			
			foreach(var rend in renderers)
			{
				col = rend.material.color;
				col.a = alpha;
				rend.material.color = col;
			}
		}
	}
	
	public virtual void Start()
	{
		// Disable parents text to make scene editing simpler, mostly
		// useful for editing the velocity parent text
		if(parentTextMesh!=null)
			parentTextMesh.text = string.Empty;
		
		// Get the text mesh attached to this game object
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		
		// Get the player script
		playerObject = GlobalState.GetInstance().playerObject;
		bikeState = GlobalState.GetInstance().playerObject.bikeState;
		
		// In Story mode a HighScore display shows the story high score instead; the stored
		// GameMode defaults to Survival.
		if(PlayerPrefs.GetInt("GameMode", (int)GameMode.Survival) == (int)GameMode.Story)
		{
			if(playerVariable == PlayerVariable.HighScore)
				playerVariable = PlayerVariable.StoryHighScore;
		}
	}
}
