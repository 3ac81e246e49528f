using System;

using UnityEngine;

[Serializable]
public class StopFreeTrial : MonoBehaviour
{
    private TextMesh textMesh;

    private float nextRefreshTime;

    public override void Awake()
    {
        textMesh = (TextMesh)GetComponent(typeof(TextMesh));
    }

    public override void Refresh()
    {
        if (!LaneSplitterPurchases.HasChosenFreeHero())
        {
            collider.enabled = false;
            textMesh.text = " ";
            return;
        }

        collider.enabled = true;

        if (FAADNetwork.optedIn)
        {
            textMesh.text = "Free offer opt out";
        }
        else if (LaneSplitterPurchases.HasChosenFreeHero())
        {
            textMesh.text = "Free offer opt in";
        }
    }

    public override void OnBecameVisible()
    {
        Refresh();
    }

    public override System.Collections.IEnumerator OnFingerUp()
    {
        if (FAADNetwork.optedIn)
        {
            IOSUtils.ShowYesNoAlertDialog("Opt Out", "Do you want to opt out of the free hero promotion?  You can opt back in at any time.");
        }
        else
        {
            IOSUtils.ShowYesNoAlertDialog("Opt In", "Do you want to opt back in to the free hero promotion?");
        }

        while (IOSUtils.IsAlertDialogShowing())
        {
            yield return null;
        }

        if (!IOSUtils.GetAlertDialogResult())
        {
            yield break;
        }

        FAADNetwork.optedIn = !FAADNetwork.optedIn;
        Refresh();
    }

    public override void OnEnable()
    {
        Refresh();
    }

    public override void Main()
    {
    }
}
