/*
 * Holds inspector-set references to a character's head, hair and hand bones.
 */
using System;
using UnityEngine;

[Serializable]
public class HeadFinder : MonoBehaviour
{
public Transform headBone;
public Transform[] hairBones;
public Transform leftHand;
public Transform rightHand;
}
