/// <summary>
/// Advertising networks the game can name, with None meaning no network.
/// </summary>
public enum AdNetwork
{
	None,
	Admob,
	Tapjoy,
	Kiip,
	UnityAds
}
