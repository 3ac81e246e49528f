/*
 * Runs a tour bus of cheering pom-pom figures. Cheer audio loops from enable. While the bus is at
 * z 5 or less and the player is alive, starting a pose plays happy audio and randomizes the wave
 * speeds. Two seconds after the pose ends, cheering restarts. ThrowPomPom detaches one active
 * pom-pom and flies it to the player, and Update returns it home on arrival. Restart clears all
 * flags and re-shows every pom-pom.
 */
using UnityEngine;
using System.Collections;

public class TourBus : MonoBehaviour
{
	public ParticleEmitter effect;
	public AudioClip happyAudio;
	public AudioClip cheerAudio;
	public playerScript player;
	public Animation[] pomPomAnims;
	public AudioClip pomPomBonusSound;
	public AudioClip[] ohhYeahSounds;
	public AudioClip music;
	
	bool showingPose;
	bool restartCheer;
	float restartCheerTime;
	
	AnimationState[] pomPomAnimStates;
	
	public void Awake()
	{
		// Expects a child named "LoveParticles" holding the particle emitter.
		effect = transform.Find("LoveParticles").particleEmitter;
		player = GameObject.FindWithTag("Player").GetComponent(typeof(playerScript)) as playerScript;
		pomPomAnimStates = new AnimationState[pomPomAnims.Length];
		for(int i = 0; i < pomPomAnimStates.Length; i++)
		{
			// Caches each figure's "Wave" state so its speed can be changed later without lookups.
			pomPomAnimStates[i] = pomPomAnims[i]["Wave"];
		}
	}
	
	public void Restart()
	{
		effect.emit = false;
		showingPose = false;
		restartCheer = false;
		throwPomPom = false;
		player.bikeState.ResetPomPomBonus();
		foreach (Animation pom in pomPomAnims)
			pom.gameObject.SetActive(true);
		Music.GetInstance().StartMusic(music, false, false, 1);
	}
	
	public void OnEnable()
	{
		PlayCheerAudio();
	}
	
	public void OnDisable()
	{
		if(Music.GetInstance().CurrentClip() == music)
			Music.GetInstance().FadeOut();
	}
	
	Transform curThrowPomPom;
	[HideInInspector]
	public bool throwPomPom;
	Vector3 cachedPomPomPos;
	
	public void Update()
	{
		//Move pom pom towards target
		if(throwPomPom)
		{		
			// Moves 0.2 units per frame rather than per second, so flight speed follows frame
			// rate.
			curThrowPomPom.position = Vector3.MoveTowards(curThrowPomPom.position, player.transform.position, 0.2f);
			float dist = Vector3.Distance(curThrowPomPom.position, player.transform.position);
			// On arrival within 0.5 units, the pom-pom is hidden and put back under the bus at the
			// local position saved before the throw.
			if(dist <= 0.5f)
			{
				curThrowPomPom.gameObject.SetActive(false);
				curThrowPomPom.parent = transform;
				curThrowPomPom.localPosition = cachedPomPomPos;
				throwPomPom = false;
			}
		}
		
		//Check if bus in view
		if(transform.position.z > 5 || !player.isAlive)
			return;
				
		//Check if player is doing pose
		if(!showingPose)
		{
			if(player.inPose)
			{
				ShowOffPose();
				showingPose = true;
				restartCheer = false;
			}
		}
		else if(showingPose && !player.inPose)
		{
			showingPose = false;
			// Cheering resumes two seconds after the pose ends, unless a new pose starts first.
			restartCheerTime = GlobalState.time + 2;
			restartCheer = true;
		}
		if(GlobalState.time >= restartCheerTime && !player.inPose && restartCheer)
		{
			PlayCheerAudio();
			restartCheer = false;
		}
	}
	
	public void PlayCheerAudio()
	{
		audio.clip = cheerAudio;
		audio.loop = true;
		audio.Play();
		for(int i = 0; i < pomPomAnimStates.Length; i++)
			pomPomAnimStates[i].speed = 1;
	}
	
	public void ShowOffPose()
	{
		if(happyAudio != null)
		{
			audio.clip = happyAudio;
			audio.loop = false;
			audio.Play();
		}
		// Each figure gets its own speed between 1 and 3, so the waves fall out of step.
		for(int i = 0; i < pomPomAnims.Length; i++)
		{
			float speed = Random.Range(1f, 3f);
			pomPomAnimStates[i].speed = speed;
		}
	}
	
	public void AssignPomPom()
	{
		int index = Random.Range(0, pomPomAnims.Length);
		curThrowPomPom = pomPomAnims[index].transform;
		// Re-rolls until it lands on a pom-pom that is still active in the hierarchy.
		if(!curThrowPomPom.gameObject.activeInHierarchy)
			AssignPomPom();
	}
	
	public IEnumerator ThrowPomPom()
	{
		int index = Random.Range(0, ohhYeahSounds.Length);
		((carBehavior)GetComponent(typeof(carBehavior))).inDriveBy = false;
		Music.GetInstance().StopMusic();
		audio.PlayOneShot(ohhYeahSounds[index]);
		AssignPomPom();
		// Saved before unparenting, because Update restores it once the pom-pom is re-parented.
		cachedPomPomPos = curThrowPomPom.localPosition;
		curThrowPomPom.parent = null;
		throwPomPom = true;
		effect.emit = true;
		// Particles run for two seconds while the pom-pom flies.
		yield return new WaitForSeconds(2);
		effect.emit = false;
		yield return null;
	}
	
}
