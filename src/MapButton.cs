/*
 * Tapping this map button passes buttonNumber to the StoryPlayButton found by tag in Start,
 * selecting that level.
 */
using UnityEngine;

[System.Serializable]
public class MapButton : MonoBehaviour
{
    public int buttonNumber;
    private StoryPlayButton storyPlayButton;

    public virtual void Start()
    {
        storyPlayButton = (GameObject.FindWithTag("StoryPlayButton").GetComponent(typeof(StoryPlayButton)) as StoryPlayButton);
    }

    public virtual void OnFingerUp()
    {
        storyPlayButton.SetLevel(buttonNumber);
    }

    public virtual void Main()
    {
    }
}
