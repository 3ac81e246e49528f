/*
 * One Facebook user as the Graph API lists them: the id and the display name.
 */
public class FacebookUserInfo
{
	public string fbId;
	public string name;
}
