/// <summary>
/// A serializable pair: a character name and its loading screen names.
/// </summary>
[System.Serializable]
public class LoadingScreensForCharacter
{
	public string charName;
	public string[] loadingScreenNames;
}
