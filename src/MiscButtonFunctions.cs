/*
 * Sets the behaviour of a misc menu button from functionType: GetMoreCoins opens the free coin
 * offers when released, and ViewFeaturedApp is blanked and made untappable each time it is
 * enabled.
 */
using UnityEngine;

[System.Serializable]
public class MiscButtonFunctions : MonoBehaviour
{
    public TextMesh textMesh;
    public MiscButtonFunctionType functionType;

    public virtual void Awake()
    {
        // This overwrites any TextMesh assigned in the inspector with the one on this object.
        textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
    }
    
    public void OnEnable()
    {
        if (functionType == MiscButtonFunctionType.ViewFeaturedApp)
        {
            // hide the text
            textMesh.text = "";
            // turn off the collider
            collider.enabled = false;
        }
    }
    

    public void OnFingerUp()
    {
        switch (functionType)
        {            
            case MiscButtonFunctionType.GetMoreCoins:
                PlayerSession.ViewFreeCoinOffers();
                break;
                
            case MiscButtonFunctionType.ViewFeaturedApp:
                break;
            default:
                break;
        }
    }
}
