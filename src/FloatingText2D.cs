/*
 * Its Update and Main bodies are empty, so attaching it adds no behavior.
 */
using UnityEngine;

[System.Serializable]
public class FloatingText2D : MonoBehaviour
{
    public virtual void Update()
    {
	}
    
    public virtual void Main() {}
}
