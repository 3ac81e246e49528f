/*
 * Sets up the main menu background camera. It sizes an orthographic camera to the screen in pixels
 * and picks the SupportedResolution entry whose portrait aspect is closest to the device's. If
 * that match isn't exact, it narrows to entries within 0.1 of that aspect and takes the one
 * nearest in height. The choice then sets the car camera's field of view, or disables that camera
 * if the aspect is too far off, and names the background JPG to load. Fog is on for the scene but
 * is switched off only while this camera renders.
 */
using UnityEngine;

[System.Serializable]
public class SupportedResolution
{
    public float w;
    public float h;
    public float sceneFov;

    public bool droid;
    public bool ios;
}

[System.Serializable]
public class MainMenuBG : MonoBehaviour
{
    public JPGImage jpgCard;
    public string backgroundImageBaseName;
    public string backgroundImageType;
    public SupportedResolution[] supportedResolutions;
    public Camera carCam;

    bool fogEnabled;

    public void Awake()
    {
        // fog needs to be on
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(62.0f/255.0f, 113.0f/255.0f, 168.0f/255.0f);

        // With the half height as the orthographic size, one world unit covers one screen pixel.
        camera.orthographicSize = Screen.height / 2;
        camera.transform.localScale = new Vector3(Screen.width, Screen.height, 1);

        float width = camera.pixelWidth;
        float height = camera.pixelHeight;
        float minSide = Mathf.Min(width, height);
        float maxSide = Mathf.Max(width, height);

        SupportedResolution bestRes = null;

        // Taking the smaller side as width gives portrait numbers whichever way the device is
        // held.
        Vector2 currentResolution = new Vector2(minSide, maxSide);
        float targetAspect = GarletecUtils.GetPortraitAspectRatio();

        float minDiff = 99999;
        int minDiffIndex = -1;
        bool foundMatch = false;

        #region Find closest map matching aspect ratio of screen

        float curAspect;
        float diff;
        
        // Only entries flagged droid are considered; entry 0 is the fallback if none qualify.
        var onlyUseDroid = true;
        var onlyUseIOS = false;
        
        bestRes = supportedResolutions[0];
        foreach (SupportedResolution res in supportedResolutions)
        {
            if (onlyUseDroid && !res.droid)
                continue;
            
            if (onlyUseIOS && !res.ios)
                continue;
            
            if (currentResolution.Equals(new Vector2(res.w, res.h)))
            {
                bestRes = res;
                foundMatch = true;
                minDiff = 0.0f;
                break;
            }            
            
            // Aspect is height over width, so an entry with h 1920 and w 1080 gives about 1.778.
            curAspect = res.h / res.w;
            diff = Mathf.Abs(targetAspect - curAspect);

            // The strict comparison keeps the earliest entry when two entries tie.
            if (diff >= minDiff)
                continue;

            minDiff = diff;
            bestRes = res;
        }

        #endregion

        // didn't find a match for apsect ratio, so we're choosing
        // the height that's closest to the screen's height
        if (!foundMatch)
        {
            // Pass two: among droid entries within 0.1 of the chosen aspect, take the one whose h
            // is nearest the camera's pixel height.
            float bestResAspect = bestRes.h / bestRes.w;
            float cMinDiffHeight = 99999;

            // look through resolutions that are similar by asp ratio
            // find which has height like real device height
            foreach (SupportedResolution res in supportedResolutions)
            {                
                if (onlyUseDroid && !res.droid)
                    continue;
                
                if (onlyUseIOS && !res.ios)
                    continue;
                
                curAspect = res.h / res.w;
                if (Mathf.Abs(bestResAspect - curAspect) >= 0.1f)
                    continue;

                float hDiff = Mathf.Abs(height - res.h);
                if (hDiff >= cMinDiffHeight)
                    continue;

                cMinDiffHeight = (int) hDiff;
                bestRes = res;
            }
        }

        // use the correct fov for the camera that best matches aspect ratio
        if (carCam)
        {
            // minDiff still holds the first pass's aspect gap; a gap over 0.05 turns the car
            // camera off instead of using the entry's fov.
            if (minDiff > 0.05f)
                carCam.enabled = false;
            else
                carCam.fieldOfView = bestRes.sceneFov;
        }

        // For h 1920 and w 1080, the name is the base name, then "1920x1080", a dot and the image
        // type.
        jpgCard.SetImage(backgroundImageBaseName + Mathf.FloorToInt(bestRes.h).ToString() + "x" +
            Mathf.FloorToInt(bestRes.w).ToString() + "." + backgroundImageType, true);
    }

    public void OnPreRender()
    {
        // turn off fog to paint main menu BG
        fogEnabled = RenderSettings.fog;
        RenderSettings.fog = false;
    }
	
	public void OnPostRender()
	{
        RenderSettings.fog = fogEnabled;
	}
}
