/*
 * Moves an oncoming car toward negative z each frame, darkens it while it passes a stretch of
 * road, and hides it once far behind. It plays one pass-by sound and possibly a horn. Restart
 * reactivates a car with a random color and schedules both sounds from level time, and Update
 * checks those times each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class moveCar : MonoBehaviour {

public bool random = true;
public float startMoving;
public bool bikeIsMoving;
public int horn;
public AudioClip honkhorn1;
public AudioClip honkhorn2;
public AudioClip honkhorn3;
public AudioClip honkhorn4;
public AudioClip carPassBy1;
public AudioClip carPassBy2;
public AudioClip carPassBy3;
public AudioClip carPassBy4;
/// <summary>
/// Palette Restart picks from at random; startColor keeps the pick so the darkening can be undone.
/// </summary>
public Color[] carColors = new Color[]{new Color(1, 1, 1), new Color(0.1f, 0.1f, 0.1f), new Color(1, 0.2f, 0.2f), new Color(0.2f, 1, 0.2f), new Color(0.2f, 0.2f, 1), new Color(1, 1, 0), new Color(0.5f, 0.5f, 0.5f)};

public float hornTime;
public bool playedHorn;
public float passByTime;
public bool playedPassBy;

public Color startColor = Color.white;

public virtual void Awake () {
}

public virtual void Restart () {

    gameObject.SetActive(true);

    if (renderer)
        startColor = renderer.material.color = carColors[UnityEngine.Random.Range(0, carColors.Length)];

    // The horn check comes 0.1 to 1 second after a restart, the pass-by sound 0.2 seconds after.
    hornTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(0.1f, 1.0f);
    playedHorn = false;

    passByTime = Time.timeSinceLevelLoad + 0.2f;
    playedPassBy = false;
}

public virtual void Update () {
    float newZ = 0;

    //move on z position
    if (SystemInfo.deviceModel == "iPad")
    {
        // On that device the car moves a fixed 0.664 per frame; elsewhere it moves 40 units per
        // second, about 0.667 per frame at 60 fps.
        newZ = transform.position.z - 0.664f;
    }
    else
    {
        newZ = transform.position.z - 40*Time.deltaTime;
    }
    Vector3 position = transform.position;
    position.z = newZ;
    transform.position = position;

    // Between z -10 and -40 the color eases toward 75% of startColor and elsewhere back to it,
    // moving at most 5 per second as a vector distance.
    if (newZ < -10 && newZ > -40) {
        renderer.material.color = Vector4.MoveTowards(renderer.material.color, startColor * 0.75f, Time.deltaTime*5);
    } else {
        renderer.material.color = Vector4.MoveTowards(renderer.material.color, startColor, Time.deltaTime*5);
    }

    //deactivate if further than -325
    if (transform.position.z < -325) {
        gameObject.SetActive(false);
    }

    //his: setup pass by noises to play across different car audio sources
    if (Time.timeSinceLevelLoad >= passByTime && !playedPassBy) {
        // Range(0, 5) returns 0 to 4, so the fourth clip plays for both 0 and 4.
        int i = UnityEngine.Random.Range(0, 5);
        if (i == 1) {
            audio.PlayOneShot(carPassBy1);
        } else if (i == 2) {
            audio.PlayOneShot(carPassBy2);
        } else if (i == 3) {
            audio.PlayOneShot(carPassBy3);
        } else {
            audio.PlayOneShot(carPassBy4);
        }
        playedPassBy = true;
    }

    //his: setup honking

    if (Time.timeSinceLevelLoad >= hornTime && !playedHorn) {
        // Only 8 or 9 out of 0 to 9 try a horn, a 2 in 10 chance; otherwise playedHorn is set and
        // no horn plays. If k comes out 0, the method returns with playedHorn still false, so the
        // whole roll repeats next frame.
        int j = UnityEngine.Random.Range(0, 10);
        if (j > 7) {
            int k = UnityEngine.Random.Range(0, 5);
            if (k == 1) {
                audio.clip = honkhorn1;
                audio.Play();
            }
            else if (k == 2) {
                audio.clip = honkhorn2;
                audio.Play();
            }
            else if (k == 3) {
                audio.clip = honkhorn3;
                audio.Play();
            }
            else if (k == 4) {
                audio.clip = honkhorn4;
                audio.Play();
            } else {
                playedHorn = false;
                return;
            }
        }
        playedHorn = true;
    }
}

public virtual void Main () {

}
}
