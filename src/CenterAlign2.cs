using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Center align.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class CenterAlign2 : MonoBehaviour {
    /// <summary>
    /// The spacing between the items.
    /// </summary>
    public float spacing;

    /// <summary>
    /// The last active child count for optimization.
    /// </summary>
    private int lastActiveChildCount = -1;
    
    /// <summary>
    /// Caches own transform.
    /// </summary>
    private Transform _transform;

    /// <summary>
    /// The currently active children.
    /// </summary>
    private List<Transform> activeChildren = new List<Transform>(2);

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update() {
        
        //Cache transform when needed
        if(_transform == null) _transform = transform;
        
        // Gather active children into list
        activeChildren.Clear();

        foreach(Transform obj in _transform) {
            if(obj.gameObject.activeSelf) {
                
                // Check for any TransitionFX
                TransitionFX fx;
                fx = obj.GetComponentInChildren<TransitionFX>();
                
                // If there is a TransitionFX, only use it when it has already Transitioned In
                if(fx == null || fx.didTransitionIn || !Application.isPlaying) {
                    activeChildren.Add(obj);
                }
            }
        }

        // Realign items when the active count changed, or always in the editor
        if(activeChildren.Count != lastActiveChildCount || !Application.isPlaying) {
            // Calculate the min x
            float minX = -(spacing * (activeChildren.Count - 1)) / 2;

            // Move all items according to their index
            foreach(Transform t in activeChildren) {

                Vector3 tempPos = t.localPosition;
                tempPos.x = minX;
                t.localPosition = tempPos;

                // Increment minX for next option:
                minX += spacing;
            }

            // Record our last list size for optimization
            lastActiveChildCount = activeChildren.Count;
        }
    }
}
