/*
 * In Awake, instantiates one child copy of each character prefab with zero local position and
 * rotation and unit scale. On each enable it shows one randomly picked copy and hides the rest.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DrivingCharacter : MonoBehaviour
{
	public GameObject[] characters;

	private int charSelect;

	private GameObject[] instantiatedChars;

	public virtual void Awake()
	{
		instantiatedChars = new GameObject[characters.Length];
		for (var charNum = 0; charNum < characters.Length; charNum++)
		{
			var go = Loader.Instantiate(characters[charNum], Vector3.zero,Quaternion.identity) as GameObject;
			go.transform.parent = transform;
			go.transform.localRotation = Quaternion.Euler(0, 0, 0);
			go.transform.localPosition = new Vector3(0, 0, 0);
			go.transform.localScale = new Vector3(1, 1, 1);
			instantiatedChars[charNum] = go;
		}
	}

	public virtual void OnEnable()
	{
		// The integer Range excludes its maximum, so the pick runs from 0 to Length - 1. With no
		// prefabs it returns 0 and the loop does nothing.
		charSelect = UnityEngine.Random.Range(0, instantiatedChars.Length);
		for (var numChar = 0; numChar < instantiatedChars.Length; numChar++)
		{
			if (numChar != charSelect) {
				instantiatedChars[numChar].SetActive(false);
			} else {
				instantiatedChars[numChar].SetActive(true);
			}
		}
	}

	public virtual void Main()
	{
	}
}
