/*
 * Toggles opt-in for the free hero promotion through a button whose label and collider follow the
 * FAADNetwork.optedIn flag. Refresh runs on enable and whenever the object becomes visible. The
 * finger-up coroutine shows a yes/no dialog, waits a frame at a time until it closes, and flips
 * the flag only on a yes answer.
 */
using System;

using UnityEngine;

[Serializable]
public class StopFreeTrial : MonoBehaviour
{
    private TextMesh textMesh;

    private float nextRefreshTime;

    public void Awake()
    {
        textMesh = (TextMesh)GetComponent(typeof(TextMesh));
    }

    public void Refresh()
    {
        // Until a free hero has been chosen, the button is hidden: its label is blank and its
        // collider is off, so it can't be tapped.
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

    public void OnBecameVisible()
    {
        Refresh();
    }

    public System.Collections.IEnumerator OnFingerUp()
    {
        if (FAADNetwork.optedIn)
        {
            DeviceUtils.ShowYesNoAlertDialog("Opt Out", "Do you want to opt out of the free hero promotion?  You can opt back in at any time.");
        }
        else
        {
            DeviceUtils.ShowYesNoAlertDialog("Opt In", "Do you want to opt back in to the free hero promotion?");
        }

        while (DeviceUtils.IsAlertDialogShowing())
        {
            yield return null;
        }

        if (!DeviceUtils.GetAlertDialogResult())
        {
            yield break;
        }

        // Flipping the flag and then refreshing swaps the label between opt out and opt in.
        FAADNetwork.optedIn = !FAADNetwork.optedIn;
        Refresh();
    }

    public void OnEnable()
    {
        Refresh();
    }

    public void Main()
    {
    }
}
