/*
 * Sets global frame timing on Awake, logs the version string and device identifier, and quits the
 * application while Escape is held.
 */
using System;

using Boo.Lang.Runtime;

using UnityEngine;

[Serializable]
public class LaneSplitterInit : MonoBehaviour
{
    public void PrintVersion()
    {
        Debug.Log(RuntimeServices.op_Addition("Lane Splitter Version: ", GetVersion()));
        Debug.Log(RuntimeServices.op_Addition("Lane Splitter UserId: ", SystemInfo.deviceUniqueIdentifier));
    }

    public static string GetVersion()
    {
        var hardCodedVersion = string.Empty;

        hardCodedVersion = GetVersionPrefix();

        // The fixed prefix is joined directly to the bundle version with no separator.
        return RuntimeServices.op_Addition(hardCodedVersion, DeviceUtils.GetBundleVersion());
    }

    public static string GetVersionPrefix()
    {
        return "Google";
    }

    public void Awake()
    {
        Application.targetFrameRate = 60;
        // A fixed physics step of 0.05 s gives 20 steps per second, and maximumDeltaTime caps one
        // frame's step at 0.1 s.
        Time.fixedDeltaTime = 50 / 1000.0f;
        Time.maximumDeltaTime = 100 / 1000.0f;
        PrintVersion();
    }

    public void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void Main()
    {
    }
}
