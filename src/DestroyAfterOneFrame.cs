/*
 * Destroys its own game object one frame after Start by yielding once in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterOneFrame : MonoBehaviour
{
	void Start() 
	{
		StartCoroutine(DoIt());
    }

    IEnumerator DoIt()
    {
        yield return 0;
		Destroy(gameObject);
    }
}
