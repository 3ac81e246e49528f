/*
 * Trims the menu for this platform and handles the back key. Awake keeps only the second friends
 * radio button, with its label cleared, and destroys the first one and the achievements button.
 * Each frame, Escape is sent to the current back button as an OnFingerUp message, or, when there
 * is none, opens a yes/no quit dialog.
 */
using System;
using System.Collections;
using UnityEngine;


[Serializable]
public class AndroidMenuFixups : MonoBehaviour
{
    public GameObject achievementsButton;

    public RadioButtonController friendsRBController;

    public virtual void Awake()
    {
        // The second button is taken before the array is replaced so it can be put back as the
        // only entry; at least two buttons must be present.
        Button button = this.friendsRBController.buttons[1];
        TextMesh textMesh = button.GetComponent(typeof(TextMesh)) as TextMesh;
        textMesh.text = string.Empty;
        UnityEngine.Object.Destroy(this.friendsRBController.buttons[0].gameObject);
        this.friendsRBController.buttons = new Button[1];
        this.friendsRBController.buttons[0] = button;
        UnityEngine.Object.Destroy(this.achievementsButton);
    }

    public virtual void Start()
    {
    }

    public virtual IEnumerator AskForQuit()
    {
        // Returns if a dialog is already open, so repeated Escape presses do not stack dialogs.
        if (DeviceUtils.IsAlertDialogShowing())
        {
            yield break;
        }
        DeviceUtils.ShowYesNoAlertDialog("Lane Splitter", "Are you sure you want to quit?");
        while (DeviceUtils.IsAlertDialogShowing())
        {
            yield return null;
        }
        // The app quits only on a yes answer; a no answer just ends the coroutine.
        if (DeviceUtils.GetAlertDialogResult())
        {
            Application.Quit();
        }
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Button.currentBackButton)
            {
                Button.currentBackButton.gameObject.SendMessage("OnFingerUp");
            }
            else
            {
                StartCoroutine_Auto(this.AskForQuit());
            }
        }
    }

    public virtual void Main()
    {
    }
}
