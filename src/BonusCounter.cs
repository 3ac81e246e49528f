/*
 * Plays a bonus-multiplier sequence. ExecuteBonus runs as a coroutine: it spawns up to
 * maxBonusAmount copies of a bonus object in a row under this transform, then pops them one at a
 * time while a text mesh counts up from 2X at a rising audio pitch. After the last pop the text
 * flies toward moveToObj and shrinks, a sound plays, and the final multiplier is sent to
 * coinCounter as a MultiplyCoins message. Awake hides the text and caches its starting x scale,
 * which every scale animation treats as full size.
 */
using UnityEngine;
using System.Collections;

public class BonusCounter : MonoBehaviour
{
#region #### STATICS ####
	/// <summary>
	/// Holds one audio pitch multiplier per pop, from 1 up to 2, indexed by pop number. With eight
	/// entries, the sequence depends on there being at most eight bonus objects.
	/// </summary>
	private static float[] majorScale = new float[8];
#endregion ///


#region Public Variables
	public GameObject bonusOffsetObj;
	public GameObject coinCounter;
	public GameObject moveToObj;
	public Camera guiCamera;
	public TextMesh multiplierText;
	public float bonusObjSpacing = 0.1f;
	public float bonusObjScale = 0.4f;
	public int maxBonusAmount = 4;
	public AudioClip multiplySound;
#endregion /// END PUBLIC VARIABLE DECLARATIONS


#region Private Variables
	private GameObject multiplierFX;
	private float initialMultiplierScaleX;
	private Vector3 startScale;
	private Vector3 startPos;
	private int bonusObjAmount;
#region Transient
	private GameObject[] bonusObjs;
#endregion ///
#endregion /// END PRIVATE VARIABLE DECLARATIONS


#region Functions
	void Awake()
	{
		// Removes this object's own renderer component; the spawned children and the text keep
		// theirs.
		Destroy(renderer);

		// The text stays hidden until the pop sequence begins, one second after spawning.
		multiplierText.renderer.enabled = false;
		multiplierFX = multiplierText.gameObject;
		initialMultiplierScaleX = multiplierFX.transform.localScale.x;

		majorScale[0] = 1f;
		majorScale[1] = 1.123f;
		majorScale[2] = 1.257f;
		majorScale[3] = 1.33f;
		majorScale[4] = 1.5f;
		majorScale[5] = 1.68f;
		majorScale[6] = 1.892f;
		majorScale[7] = 2f;
	}

	void OnEnable()
	{
		multiplierText.text = string.Empty;
	}

	public IEnumerator ExecuteBonus(int bonusAmount, GameObject bonusObj)
	{
		// Clamps the count so the row, the pitch table index and the final multiplier all stay
		// within the configured maximum.
		if(bonusAmount > maxBonusAmount)
		{
			bonusAmount = maxBonusAmount;
		}
		
		//Reposition
		if(bonusAmount > 1)
		{
			Vector3 curPosition = bonusOffsetObj.transform.localPosition;
			// Shifts the row's offset object left by half the row width. For example, spacing 0.1
			// and 4 objects give x = -0.2.
			curPosition.x = ((bonusObjSpacing*bonusAmount)/2f)*-1;
			bonusOffsetObj.transform.localPosition = curPosition;
		}
		else
		{
			Vector3 curPosition = bonusOffsetObj.transform.localPosition;
			curPosition.x = 0f;
			bonusOffsetObj.transform.localPosition = curPosition;
		}

		//Create inits
		bonusObjAmount = bonusAmount;
		bonusObjs = new GameObject[bonusObjAmount];

		//Init bonus objects
		for(int i = 0; i < bonusAmount; i++)
		{
			bonusObjs[i] = Instantiate(bonusObj, Vector3.zero, Quaternion.Euler(0f,0f,0f)) as GameObject;
			bonusObjs[i].transform.parent = transform;
			bonusObjs[i].layer = 8;
			// Each object is placed one spacing further left than the one before: 0, -0.1, -0.2
			// and so on for a spacing of 0.1.
			bonusObjs[i].transform.localPosition = new Vector3(bonusObjSpacing*-i, 0, 0);
			bonusObjs[i].transform.localEulerAngles = Vector3.zero;
			bonusObjs[i].transform.localScale = new Vector3(bonusObjScale,bonusObjScale,bonusObjScale);
		}

		yield return new WaitForSeconds(1f);

		int curBonusNumb = 0;

		multiplierText.renderer.enabled = true;

		while(curBonusNumb < bonusObjAmount)
		{
			ParticleEmitter curEffect = bonusObjs[curBonusNumb].GetComponent<ParticleEmitter>();
			if(curEffect)
				curEffect.enabled = true;

			bonusObjs[curBonusNumb].renderer.enabled = false;

			// The text jumps to the object being popped, so the multiplier appears where each
			// object disappears.
			multiplierText.transform.position = bonusObjs[curBonusNumb].transform.position;
			// The label is the pop index plus 2, so four objects read 2X, 3X, 4X and 5X.
			multiplierText.text = string.Format("{0}X",curBonusNumb+2);

			audio.pitch = majorScale[curBonusNumb];
			audio.Play();

			// The last pop keeps the text at full size, wiggles it and holds it for 0.75 s instead
			// of shrinking it.
			if(curBonusNumb == bonusObjAmount-1)
			{
				// Restores full size, because the earlier pops left the scale at zero.
				multiplierText.transform.localScale = new Vector3(initialMultiplierScaleX, initialMultiplierScaleX, initialMultiplierScaleX);
				StartCoroutine(GarletecUtils.Wiggle(multiplierText.transform));
				yield return new WaitForSeconds(0.75f);
			}
			else
			{
				bool scalingDown = true;
				float timeStamp = Time.timeSinceLevelLoad + 0.5f;

				while(scalingDown)
				{
					// Runs from 1 down to 0 over half a second. For example, 0.25 s in, the text
					// is at half scale. Only x and y are changed; z keeps its value.
					float lerpPercent = Mathf.Clamp01((timeStamp - Time.timeSinceLevelLoad)/0.5f);
					Vector3 multiplierScale = multiplierText.transform.localScale;					
					multiplierScale.x = lerpPercent*initialMultiplierScaleX;
					multiplierScale.y = lerpPercent*initialMultiplierScaleX;
					multiplierText.transform.localScale = multiplierScale;
					if(lerpPercent <= 0f)
					{
						scalingDown = false;
					}
					yield return 0;
				}
			}
			Destroy(bonusObjs[curBonusNumb]);

			curBonusNumb ++;
		}

		float percent = 0f;
		Vector3 startPos = multiplierText.transform.position;
		Vector3 startScale = multiplierText.transform.localScale;

		// Percent grows by three times the frame time, so the move takes about 0.3 s. It stops at
		// 0.9, so the text is hidden before it fully reaches the target or zero scale.
		while(percent < 0.9f)
		{
			// The target centre is read every frame, so the text follows moveToObj if it moves.
			multiplierText.transform.position = Vector3.Lerp(startPos, moveToObj.renderer.bounds.center, percent);
			multiplierText.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, percent);
			percent += Time.deltaTime*3f;
			percent = Mathf.Clamp01(percent);
            yield return 0;
		}

		audio.pitch = 1f;
		audio.PlayOneShot(multiplySound);
		multiplierText.renderer.enabled = false;
		// After the loop, curBonusNumb equals the object count, so this sends count + 1. That
		// matches the last label shown (4 objects send 5). With zero objects it sends 1.
		coinCounter.SendMessage("MultiplyCoins", curBonusNumb+1, SendMessageOptions.DontRequireReceiver);
	}
#endregion /// FUNCTIONS
}
