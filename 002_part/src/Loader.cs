using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Loader : MonoBehaviour
{
    public virtual IEnumerator Start()
    {
        AppStore.InitWithProductHandler("LaneSplitterPurchases");
        IOSUtils.ShowActivityIndicator(true);
        yield return null;
        GameCenter.Start();
        Application.LoadLevel(1);
    }

    public virtual void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
            Application.Quit();
    }

    public virtual void Main()
    {
    }
}
