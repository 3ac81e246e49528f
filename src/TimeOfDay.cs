/*
 * Chooses a lighting preset from the current UTC minute, in five-minute slots shifted by an
 * optional random offset. It applies that preset's lightmaps, player and car tint colors, road
 * material colors, night texture swaps and headlight color. A stored preference can force the
 * index. Player and car colors blend toward a fixed tunnel tint on request.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TimeOfDaySetting
{
    public string name;
    public Texture2D[] lightMaps;
    public Color playerMultColor = new Color(1,1,1,1);
    public Color carMultColor = new Color(1,1,1,1);
    public Color headlightColor = new Color(0.6f,0.6f,0.6f,1);
    public int lightsOnPercent;
}

[System.Serializable]
public class TextureSwapInfo
{
	public Material mat;
	public Texture2D defaultTexture;
	public Texture2D nightTexture;
}

[System.Serializable]
public class TimeOfDay : MonoBehaviour
{
    public TimeOfDaySetting[] timeOfDay;
    Color playerMultColor = new Color(1,1,1,1);
    Color carMultColor = new Color(1,1,1,1);
    int currentIndex;
    /// <summary>
    /// Blend target for GetPlayerColor and GetCarMultColor; a tunnelLerp of 1 or more gives this
    /// color exactly.
    /// </summary>
    Color tunnelMultColor = new Color(1,1,0.9f, 1);

	public Material[] materialList;
	public TextureSwapInfo[] textureSwaps;
	
	public Material headlightMaterial;
	
	string forcePrefString = "forceTimeofDay";
	
	int cycleMinuteOffset = 0;
	
	public void Awake()
	{	
        SetTimeOfDayByMinutes(true);
	}
	
	public Color GetPlayerColor(float tunnelLerp)
	{
	    return Color.Lerp(playerMultColor, tunnelMultColor, Mathf.Clamp01(tunnelLerp));
	}
	
	public Color GetCarMultColor(float tunnelLerp)
	{
	    return Color.Lerp(carMultColor, tunnelMultColor, Mathf.Clamp01(tunnelLerp));
	}
	
	public void NextTimeOfDay()
	{
        int nextIndex = (currentIndex + 1) % timeOfDay.Length;
        ApplyTimeOfDay(nextIndex);
	}
	
	public void RandomizeCycleOffset()
	{
	    // Range is 0–19 minutes, which shifts the slot boundaries by up to almost four slots.
	    cycleMinuteOffset = UnityEngine.Random.Range(0, 20);
	    SetTimeOfDayByMinutes(true);
	}
	
	public void SetTimeOfDayByMinutes(bool initial)
	{
        DateTime now = DateTime.UtcNow;
        int totalMinutes = now.Minute;
	    totalMinutes += cycleMinuteOffset;
        // Only the minute of the hour is used. Minute 47 plus offset 8 gives 55 / 5 = 11, and with
        // four presets 11 % 4 = 3.
        int index = (totalMinutes / 5) % timeOfDay.Length;
        // After the first call, work is done only when the slot changes.
        if(initial || currentIndex != index)
        {
	        ApplyTimeOfDay(index);
        }
	}
	
	public void ApplyTimeOfDay(int index)
	{
        if(index < 0 || index >= timeOfDay.Length)
        {
            Debug.LogWarning("Invalid Time of Day index " + index);
            return;
        }
        // The stored value is the index plus one, so the default 0 means no override and 1 forces
        // preset 0.
        int forceValue = PlayerPrefs.GetInt(forcePrefString, 0) - 1;
        if(forceValue >= 0)
            index = forceValue;
	    currentIndex = index;
	    playerMultColor = timeOfDay[index].playerMultColor;
	    carMultColor = timeOfDay[index].carMultColor;
	    LightmapData[] lightData = LightmapSettings.lightmaps;
	    // Replaces only as many slots as both arrays share. Each new LightmapData sets only the
	    // far map, and slots beyond the preset's count keep their old data.
	    for(int i = 0; i < lightData.Length && i < timeOfDay[index].lightMaps.Length; i++)
	    {
	        lightData[i] = new LightmapData();
	        lightData[i].lightmapFar = timeOfDay[index].lightMaps[i];
	    }
	    // Assigned back so the modified array is applied to the scene.
	    LightmapSettings.lightmaps = lightData;
	    UpdateRoadMaterials();
	    if(headlightMaterial != null)
		    headlightMaterial.color = timeOfDay[index].headlightColor;
	}
	
	public void UpdateRoadMaterials()
	{
		for(int i = 0; i < materialList.Length; i++)
		{
			// Road materials take the player tint, written to both the tint property and the main
			// color.
			materialList[i].SetColor("_TintColor", playerMultColor);
			materialList[i].color = playerMultColor;
		}
		
		// Texture swaps treat preset index 3 as night, while IsNight decides by lightsOnPercent
		// instead.
		bool isNight = currentIndex == 3;
		for(int i = 0; i < textureSwaps.Length; i++)
			textureSwaps[i].mat.mainTexture = isNight ? textureSwaps[i].nightTexture : textureSwaps[i].defaultTexture;
	}

    public bool AreLightsOn()
    {
        // Range(0,100) yields 0–99, so a lightsOnPercent of 30 returns true on about 30% of calls.
        return UnityEngine.Random.Range(0, 100) < timeOfDay[currentIndex].lightsOnPercent;
    }

    public bool IsNight()
    {
        return timeOfDay[currentIndex].lightsOnPercent > 50;
    }
}
