/*
 * Shows coloured warning strips on three lanes plus a warning text. SetLaneWarnings gives each
 * Hazard or Bonus lane its material at zero alpha and shows the text. Update then fades the strips
 * in at four alpha units per second. After DisableLaneWarnings(false) marks them deactivating,
 * Update fades them out and then hides them. ShowTrickForBusLane shows only the middle lane with
 * the bus material. DisableLaneWarnings(true) hides everything at once and resets alpha and lane
 * types, which Awake, Start and Restart all rely on. Index loops assume lanes holds at least three
 * entries.
 */
using System;
using UnityEngine;

[Serializable]
public class WarningIcon : MonoBehaviour
{
    public GameObject warningTextObj;
    public GameObject[] lanes;
    /// <summary>
    /// Renderer of each lane, cached in Awake by lane index.
    /// </summary>
    private Renderer[] renderers;
    private AnimatedUv[] animatedUVs;
    public bool flashWarning;
    public float flashSpeed;
    public Material hazardLaneMaterial;
    public Material bonusLaneMaterial;
    public Material busTrickLaneMaterial;
    public Color textColor;
    public playerScript plyr;
    private TextMesh warningText;
    private Renderer warningTextRenderer;
    private float timeStamp;
    /// <summary>
    /// One warning type per lane index 0–2, read by Update to pick each strip's target opacity.
    /// </summary>
    public LaneTypes[] laneWarningTypes;
    public bool lanesAreActive;
    private bool lanesAreDeactivating;
    /// <summary>
    /// Shared fade level from 0 to 1, applied to every shown strip.
    /// </summary>
    private float alpha;
    public WarningIcon()
    {
        flashWarning = true;
        flashSpeed = 2f;
    }
    public virtual void Update()
    {
        // Nothing is animated until a Hazard or Bonus lane, or the bus trick, has set
        // lanesAreActive.
        if (!lanesAreActive) return;
        if (lanesAreDeactivating)
        {
            if (!(alpha <= 0.0))
            {
                // At 4 per second, a full fade-out takes 0.25 s, about 0.067 per frame at 60 fps.
                alpha -= GlobalState.deltaTime * 4f;
                if (!(alpha > 0.0))
                {
                    alpha = 0f;
                    // Returns after hiding so the loop below does not recolour lanes that were
                    // just deactivated.
                    DisableLaneWarnings(true);
                    return;
                }
            }
        }
        else if (!(alpha >= 1.0))
        {
            alpha += GlobalState.deltaTime * 4f;
            if (!(alpha <= 1.0)) alpha = 1f;
        }
        for (int laneIndex = 0; laneIndex < 3; laneIndex++)
        {
            LaneTypes laneType = laneWarningTypes[laneIndex];
            if (laneType == LaneTypes.Hazard)
            {
                Color color = renderers[laneIndex].material.color;
                // Scales the material asset's own alpha, so a hazard alpha of 0.8 at fade level
                // 0.5 gives 0.4.
                color.a = alpha * hazardLaneMaterial.color.a;
                renderers[laneIndex].material.color = color;
            }
            else if (laneType == LaneTypes.Bonus)
            {
                Color color = renderers[laneIndex].material.color;
                color.a = alpha * bonusLaneMaterial.color.a;
                renderers[laneIndex].material.color = color;
            }
            else if (laneType == LaneTypes.Bus)
            {
                Color color = renderers[laneIndex].material.color;
                // Bus strips use a fixed maximum opacity of 0.5, and lanes of type None are left
                // untouched.
                color.a = alpha * 0.5f;
                renderers[laneIndex].material.color = color;
            }
        }
    }
    public virtual void Awake()
    {
        // All-None defaults keep Update's lookups valid before any warning is set.
        laneWarningTypes = new LaneTypes[]{LaneTypes.None, LaneTypes.None, LaneTypes.None};
        renderers = new Renderer[3];
        animatedUVs = new AnimatedUv[3];
        for (int laneIndex = 0; laneIndex < 3; laneIndex++)
        {
            renderers[laneIndex] = lanes[laneIndex].renderer;
            animatedUVs[laneIndex] = lanes[laneIndex].GetComponent(typeof(AnimatedUv)) as AnimatedUv;
        }
        warningText = warningTextObj.GetComponent(typeof(TextMesh)) as TextMesh;
        warningTextRenderer = warningTextObj.GetComponent(typeof(Renderer)) as Renderer;
        // Starts with every lane and the text hidden.
        DisableLaneWarnings(true);
    }
    public virtual void Start() => Restart();
    public virtual void Restart() => DisableLaneWarnings(true);
    public virtual LaneTypes[] CheckLaneType(LaneTypes[] laneTypes)
    {
        // Any array that is not exactly three long becomes all None, which hides every lane.
        if (laneTypes == null || laneTypes.Length != 3)
            return new LaneTypes[]{LaneTypes.None, LaneTypes.None, LaneTypes.None};
        return laneTypes;
    }
    public virtual void SetLaneWarnings(LaneTypes[] myLaneTypes, string myWarningText, bool isJump)
    {
        // The text takes textColor's hue but is forced fully opaque.
        warningTextRenderer.material.color = textColor;
        Color opaqueTextColor = warningTextRenderer.material.color;
        opaqueTextColor.a = 1f;
        warningTextRenderer.material.color = opaqueTextColor;
        laneWarningTypes = CheckLaneType(myLaneTypes);
        // lanesAreActive turns back on only if some lane is Hazard or Bonus. A Bus entry passed
        // here leaves that lane's active state as it was, and alpha is not reset, so fading
        // resumes from its current level.
        lanesAreActive = lanesAreDeactivating = false;
        for (int laneIndex = 0; laneIndex < 3; laneIndex++)
        {
            LaneTypes warningType = laneWarningTypes[laneIndex];
            if (warningType == LaneTypes.None) lanes[laneIndex].SetActive(false);
            else if (warningType == LaneTypes.Hazard)
            {
                renderers[laneIndex].material = hazardLaneMaterial;
                Color laneColor = renderers[laneIndex].material.color;
                laneColor.a = 0f;
                renderers[laneIndex].material.color = laneColor;
                lanes[laneIndex].SetActive(true);
                lanesAreActive = true;
            }
            else if (warningType == LaneTypes.Bonus)
            {
                renderers[laneIndex].material = bonusLaneMaterial;
                Color laneColor = renderers[laneIndex].material.color;
                laneColor.a = 0f;
                renderers[laneIndex].material.color = laneColor;
                lanes[laneIndex].SetActive(true);
                lanesAreActive = true;
            }
        }
        warningText.text = myWarningText;
        timeStamp = GlobalState.time;
        if (warningTextObj != null) warningTextObj.SetActive(true);
        // Jump warnings also notify the player script.
        if (isJump) plyr.JumpComingUp();
    }
    public virtual void ShowTrickForBusLane()
    {
        // Only the middle lane is shown, starting transparent and fading in through Update with
        // the Bus type.
        renderers[1].material = busTrickLaneMaterial;
        Color color = renderers[1].material.color;
        color.a = 0f;
        renderers[1].material.color = color;
        lanes[0].SetActive(false);
        lanes[1].SetActive(true);
        lanes[2].SetActive(false);
        lanesAreActive = true;
        laneWarningTypes = new LaneTypes[]{LaneTypes.None, LaneTypes.Bus, LaneTypes.None};
        lanesAreDeactivating = false;
    }
    public virtual void DisableLaneWarnings(bool immediate)
    {
        // Without immediate, this only flags the fade-out that Update performs; the text is hidden
        // at once in both cases.
        lanesAreDeactivating = true;
        if (warningTextObj != null) warningTextObj.SetActive(false);
        if (immediate)
        {
            for (int laneIndex = 0; laneIndex < lanes.Length; laneIndex++) lanes[laneIndex].SetActive(false);
            lanesAreActive = false;
            lanesAreDeactivating = false;
            alpha = 0f;
            laneWarningTypes = new LaneTypes[]{LaneTypes.None, LaneTypes.None, LaneTypes.None};
        }
    }
}
