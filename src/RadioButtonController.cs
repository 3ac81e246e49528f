using UnityEngine;
using System.Collections;

[System.Serializable]
public class RadioButtonController : MonoBehaviour
{
	public Button[] buttons;
	
	public int defaultButtonIndex=0;
	
	public bool deactivateChildren=true;
	bool firstActivation = false;
	
	Button curSelection;
	
	public virtual void Awake()
	{
		foreach(Button btn in buttons)
		{
			btn.radioButtonController = this;
			btn.radioButton = true;
		}
		
		firstActivation = true;
	}
	
	public virtual void ResetVariableButtons(int curButtonAmount, GameObject buttonParentObject)
	{
		buttons = new Button[curButtonAmount];
		for(int i=0;i<curButtonAmount;i++)
		{
			var mapButton = (Button)(buttonParentObject.transform.Find("LevelObject" + i)).GetComponent(typeof(Button));
			buttons[i] = mapButton;
		}
	}
	
	public virtual IEnumerator ActivateButtons()
	{
		if(firstActivation)
		{
			firstActivation = false;
			yield return new WaitForSeconds(0.1f);	// Fiddle to get scroller scrollBottom() and scrollTop() working to enable/disable buttons on mouse down, they get activated in Scroller::Start() after this gets called, this tiny fix forces it to get called after ::Start()
		}
		
		foreach(Transform child in gameObject.transform)
			child.gameObject.SetActive(true);
		
		if(curSelection)
			SelectRadioButton(curSelection);
		else
			SelectRadioButton(defaultButtonIndex);
	}
	
	public virtual void DeactivateButtons()
	{
		foreach(Transform child in gameObject.transform)
			child.gameObject.SetActive(false);
		
		UnselectRadioButtons(-1);
	}
	
	public virtual void OnEnable()
	{
		// Don't activate buttons for radio buttons, when enabling
		// the parent objects. The radio button that gets selected will
		// handle activation.
		var button = (Button)gameObject.GetComponent(typeof(Button));
		if(button && button.radioButton == true)
			return;
		
		StartCoroutine(ActivateButtons());
	}
	
	public virtual void OnDisable()
	{
		DeactivateButtons();
	}
	
	public virtual void OnRadioSelect()
	{
		StartCoroutine(ActivateButtons());
	}
	
	public virtual void OnRadioUnselect()
	{
		DeactivateButtons();
	}
	
	public virtual void ActivateRadioChildren(GameObject obj, bool activate)
	{
		if(!deactivateChildren)
			return;
		
		foreach(Transform child in obj.transform)
			child.gameObject.SetActive(activate);
	}
	
	public virtual void UnselectRadioButtons(int ignoreIndex)
	{
		for(int i=0;i<buttons.Length;i++)
		{
			if(i==ignoreIndex)
				continue;
			
			if(buttons[i]!=null)
			{
				buttons[i].gameObject.SendMessage("OnRadioUnselect", null, SendMessageOptions.DontRequireReceiver);
				ActivateRadioChildren(buttons[i].gameObject, false);
			}
		}
	}
	
	public virtual void SelectRadioButton(Button btn)
	{
		for(int i=0;i<buttons.Length;i++)
		{
			if(buttons[i]==btn)
			{
				SelectRadioButton(i);
				break;
			}
		}
	}
	
	public virtual void SelectRadioButton(int buttonIndex)
	{
		curSelection = buttons[buttonIndex];
		
		UnselectRadioButtons(buttonIndex);
		buttons[buttonIndex].gameObject.SendMessage("OnRadioSelect");
		// The radio button will activate child objects in it's own OnRadioSelect() function in the parent script
		ActivateRadioChildren(buttons[buttonIndex].gameObject, true);
	}
}
