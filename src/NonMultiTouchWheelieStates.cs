/*
 * Three wheelie states, numbered 0 to 2, for non-multitouch input.
 */
using System;

using Boo.Lang.Runtime;

using UnityEngine;

[Serializable]
public enum NonMultiTouchWheelieStates
{
    NoWheelie = 0,

    Wheelie = 1,

    WheelieTrick = 2,
}
