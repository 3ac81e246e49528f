/*
 * A data-only component with no behaviour: names, description text, ability list, image file name,
 * sounds and availability flags for one selectable character.
 */
using UnityEngine;

public class CharDescription : MonoBehaviour {
	
	public string bikeSettingsName = "default";
	public string characterName = "Jake";
	public string textDescription = "Jake Melton has made a lot of mistakes in his life\nbut missing his wedding won't be one of them.";
	public string abilityList = "Wheelie";
	public string jpgImageName = "RedSportBike.jpg";

	public AudioClip selectSound;
	public AudioClip startPlaySound;
	
	public bool comingSoon = false;
	public bool unlockOnFB = false;

	public bool secret = false;
}
