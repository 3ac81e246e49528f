/*
 * Cycles through StatWindow.scoreTypeNames on OnFingerUp, wrapping to the first name after the
 * last, and passes the chosen index to StatWindow. OnEnable resyncs with the window's current type
 * when an instance exists.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(TextMesh))]
public class ScoreTypeToggle : MonoBehaviour	
{
	private int index;
	
	private TextMesh textMesh;
	
	public virtual void Awake ()
	{
		textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
		textMesh.text = StatWindow.scoreTypeNames[0];
	}

	public virtual void OnEnable () 
	{
		if (StatWindow.GetInstance() == null)
			return;
			
		index = StatWindow.GetInstance().GetScoreType();
		textMesh.text = StatWindow.scoreTypeNames[index];
	}
	
	public virtual void OnFingerUp()
	{
		index++;
		if (index >= StatWindow.scoreTypeNames.Length)
			index = 0;

		textMesh.text = StatWindow.scoreTypeNames[index];			
		StatWindow.GetInstance().SetScoreType(index);
	}
}
