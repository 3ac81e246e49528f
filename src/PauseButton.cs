/*
 * Pauses the game on tap through the assigned GlobalState.
 */
using UnityEngine;

[System.Serializable]
public class PauseButton : MonoBehaviour
{
	public GameObject pauseMenu;
	public GlobalState glblState;

    public virtual void OnFingerUp() { glblState.PauseGame(false); }

    public virtual void Main() {}
}
