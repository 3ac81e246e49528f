/*
 * Shows the player's score as text that counts up at 1000 points per second until it reaches
 * playerObject.score. When GarletecUtils asks for it, a larger font is used.
 */
using UnityEngine;

[System.Serializable]
public class Score : MonoBehaviour
{
    public GUIText _guiText;
    public playerScript playerObject;
    public float scoreCounter;
    public Font bigFont;
    public Material bigMtl;

    public virtual void Start()
    {
        _guiText = guiText;
        if(GarletecUtils.ShouldUseBigFont())
        {
            _guiText.font = bigFont;
            _guiText.material = bigMtl;
        }
    }

    public virtual void Update()
    {
        scoreCounter += Time.deltaTime * 1000;
        // Clamps so the display never passes the real score; if the score drops, the display drops
        // with it at once.
        if(scoreCounter > playerObject.score)
        {
            scoreCounter = playerObject.score;
        }
        int displayedScore = (int) scoreCounter;
        _guiText.text = displayedScore.ToString();
    }

    public virtual void Main()
    {
    }
}
