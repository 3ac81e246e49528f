using UnityEngine;

/// <summary>
/// Filter for the recursive component walks in GarletecUtils: return false to leave the
/// component out (the walk then also skips that object's children).
/// </summary>
public delegate bool ComponentInclusionTest<T>(T c) where T : Component;
