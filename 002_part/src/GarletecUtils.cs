using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GarletecUtils : MonoBehaviour
{
    public static string FormatTime(float t)
    {
        int minutes;
        int hours;
        int days;
        int seconds;
        seconds = (int)(t % (float)60);
        minutes = (int)(t / (float)60 % (float)60);
        hours = (int)(t / (float)3600 % (float)24);
        days = (int)(t / (float)86400);
        string s = string.Empty;
        if (days == 0)
        {
            if (hours == 0)
            {
                if (minutes == 0)
                {
                    s = RuntimeServices.op_Addition(s, RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, seconds), "s"));
                }
                else
                {
                    s = RuntimeServices.op_Addition(s, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, minutes), "m"), seconds), "s"));
                }
            }
            else
            {
                s = RuntimeServices.op_Addition(s, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, hours), "h"), minutes), "m"), seconds), "s"));
            }
        }
        else
        {
            s = RuntimeServices.op_Addition(s, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, days), "d"), hours), "h"), minutes), "m"), seconds), "s"));
        }
        return s;
    }

    public static bool ShouldUseBigFont()
    {
        bool flag;
        flag = Screen.height > 480;
        if (!flag)
        {
            flag = Screen.width > 480;
        }
        return flag;
    }

    public static IEnumerator CustomWiggle(Transform tr, float duration, float speed)
    {
        float scale = 1f;
        float localTime = 0f;
        Vector3 startScale = tr.localScale;
        Vector3 originalEulers = tr.eulerAngles;
        while (localTime < duration)
        {
            localTime = localTime + Time.deltaTime;
            float percent = 1f - localTime / duration;
            scale = 1f + Mathf.Sin(localTime * speed) * percent * 0.2f;
            float spin = Mathf.Sin(localTime * speed * 0.5f) * percent * 2f;
            tr.localScale = startScale * scale;
            float newZ = spin + originalEulers.z;
            Vector3 eulers = tr.eulerAngles;
            eulers.z = newZ;
            tr.eulerAngles = eulers;
            yield return null;
        }
        tr.localScale = startScale;
        tr.eulerAngles = originalEulers;
    }

    public static IEnumerator Wiggle(Transform tr)
    {
        float scale = 1f;
        float localTime = 0f;
        Vector3 startScale = tr.localScale;
        float duration = 1f;
        Vector3 originalEulers = tr.eulerAngles;
        while (localTime < duration)
        {
            localTime = localTime + Time.deltaTime;
            float percent = 1f - localTime / duration;
            scale = 1f + Mathf.Sin(localTime * 30f) * percent * 0.2f;
            float spin = Mathf.Sin(localTime * 15f) * percent * 2f;
            tr.localScale = startScale * scale;
            float newZ = spin + originalEulers.z;
            Vector3 eulers = tr.eulerAngles;
            eulers.z = newZ;
            tr.eulerAngles = eulers;
            yield return null;
        }
        tr.localScale = startScale;
        tr.eulerAngles = originalEulers;
    }

    public static IEnumerator LongWiggle(Transform tr)
    {
        float scale = 1f;
        float localTime = 0f;
        Vector3 startScale = tr.localScale;
        float duration = 3f;
        Vector3 originalEulers = tr.eulerAngles;
        while (localTime < duration)
        {
            localTime = localTime + Time.deltaTime;
            float percent = 1f - localTime / duration;
            scale = 1f + Mathf.Sin(localTime * 20f) * percent * 0.2f;
            float spin = Mathf.Sin(localTime * 10f) * percent * 2f;
            tr.localScale = startScale * scale;
            float newZ = spin + originalEulers.z;
            Vector3 eulers = tr.eulerAngles;
            eulers.z = newZ;
            tr.eulerAngles = eulers;
            yield return null;
        }
        tr.localScale = startScale;
        tr.eulerAngles = originalEulers;
    }

    public static string WordWrapText(string inputString, int lineLength)
    {
        int lastSpace;
        int wordCount;
        int newlineIndex;
        if (lineLength != 0)
        {
            int lineStart = 0;
            int lineEnd = 0;
            int nextLineStart = 0;
            string s = string.Empty;
            for (int i = 0; i < UnityScript.Lang.Extensions.get_length(inputString); i++)
            {
                if (i >= lineEnd)
                {
                    if (i != 0)
                    {
                        s = RuntimeServices.op_Addition(s, "\n");
                    }
                    lineStart = nextLineStart;
                    i = lineStart;
                    if (i >= inputString.Length)
                    {
                        break;
                    }
                    lastSpace = i;
                    wordCount = 0;
                    newlineIndex = inputString.IndexOfAny(new char[] { '\n' }, i + 1);
                    if (newlineIndex == -1)
                    {
                        newlineIndex = inputString.Length;
                    }
                    if (newlineIndex - lineStart <= lineLength)
                    {
                        lineEnd = newlineIndex;
                        nextLineStart = newlineIndex + 1;
                    }
                    else
                    {
                        while (true)
                        {
                            int nextSpace = inputString.IndexOfAny(new char[] { ' ' }, lastSpace + 1);
                            if (nextSpace == -1)
                            {
                                nextSpace = inputString.Length;
                            }
                            if (nextSpace - lineStart >= lineLength)
                            {
                                if (wordCount == 0)
                                {
                                    lineEnd = lineStart + lineLength;
                                    nextLineStart = lineEnd;
                                }
                                else
                                {
                                    lineEnd = lastSpace;
                                    nextLineStart = lineEnd + 1;
                                    while (nextLineStart < inputString.Length)
                                    {
                                        if (!char.IsWhiteSpace(inputString[nextLineStart]))
                                        {
                                            break;
                                        }
                                        nextLineStart++;
                                    }
                                }
                                break;
                            }
                            else if (nextSpace == inputString.Length)
                            {
                                break;
                            }
                            else
                            {
                                lastSpace = nextSpace;
                                wordCount++;
                            }
                        }
                    }
                }
                char character = inputString[i];
                s = RuntimeServices.op_Addition(s, character);
            }
            return s;
        }
        else
        {
            return inputString;
        }
    }

    public static void StoreTransformInDictRecursively(Transform transformRoot, Dictionary<string, Transform> dict)
    {
        dict.Add(transformRoot.name, transformRoot);
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transformRoot);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
            {
                current = RuntimeServices.Coerce(current, typeof(Transform));
            }
            Transform child = (Transform)current;
            GarletecUtils.StoreTransformInDictRecursively(child, dict);
            UnityRuntimeServices.Update(enumerator, child);
        }
    }

    public static void AssignTransformFromDictRecursively(Transform transformRoot, Dictionary<string, Transform> dict)
    {
        IEnumerator enumerator;
        Transform source = null;
        if (dict.TryGetValue(transformRoot.name, out source))
        {
            transformRoot.localPosition = source.localPosition;
            transformRoot.localRotation = source.localRotation;
            transformRoot.localScale = source.localScale;
        }
        enumerator = UnityRuntimeServices.GetEnumerator(transformRoot);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
            {
                current = RuntimeServices.Coerce(current, typeof(Transform));
            }
            Transform child = (Transform)current;
            GarletecUtils.AssignTransformFromDictRecursively(child, dict);
            UnityRuntimeServices.Update(enumerator, child);
        }
    }

    public static void CopyTransformHeirarchy(Transform sourceTransformRoot, Transform destTransformRoot)
    {
        Dictionary<string, Transform> transforms = new Dictionary<string, Transform>();
        GarletecUtils.StoreTransformInDictRecursively(sourceTransformRoot, transforms);
        GarletecUtils.AssignTransformFromDictRecursively(destTransformRoot, transforms);
    }

    public virtual void Main()
    {
    }
}
