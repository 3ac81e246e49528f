using UnityEngine;

[System.Serializable]
public class CarHorn : MonoBehaviour {
    public AudioClip[] hornSnd;
    
    private int horn;
    
    private AudioSource _audio;
    private bool honkHorn = false;
    
    private float hornTime;
    
    private playerScript plyr;

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update() {
        if (honkHorn && Time.timeSinceLevelLoad > hornTime) {
            horn = Random.Range(0, 18);
            if (horn <= 3)
                _audio.PlayOneShot(hornSnd[horn]);
            
            honkHorn = false;
        }
    }
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
    public virtual void Awake() {
        _audio = audio;
        honkHorn = false;
        plyr = GameObject.FindWithTag("Player").GetComponent(typeof(playerScript)) as playerScript;
    }
    
    /// <summary>
    /// Raises the enable event.
    /// </summary>
    public virtual void OnEnable() {
        honkHorn = true;
        if (plyr.playerSpeed > 50)
            hornTime = 0;
        else
            hornTime = Time.timeSinceLevelLoad + Random.Range(0f, 50 / plyr.playerSpeed);
    }
    
    /// <summary>
    /// Pauses the audio source.
    /// </summary>
    public virtual void PauseAudio() {
        _audio.Pause();
    }
    
    /// <summary>
    /// Resumes the audio source.
    /// </summary>
    public virtual void ResumeAudio() {
        _audio.Play();
    }
}
