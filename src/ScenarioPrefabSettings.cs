/*
 * Serializable scenario options in which only useAudio starts true and the rest start false or
 * zero.
 */
using System;

[Serializable]
public class ScenarioPrefabSettings
{
    public bool allowLaneChange;
    public bool useLaneSpeed;
    public float speed;
    public bool useAudio;
    public bool disableSlalom;
    public ScenarioPrefabSettings() => useAudio = true;
}
