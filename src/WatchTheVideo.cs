/*
 * Opens a fixed video web page when the finger is lifted on this object.
 */
using System;
using UnityEngine;

[Serializable]
public class WatchTheVideo : MonoBehaviour {

public virtual void OnFingerUp() {
    Application.OpenURL("http://www.youtube.com/watch?v=pqTPDwdTq3k");
}

public virtual void Main () {

}
}
