/*
 * Shows "Log Out" or "Connect" on a social-login button and toggles the connection on tap.
 */
using UnityEngine;

[System.Serializable]
public class ConnectFacebook : MonoBehaviour
{
	private bool isConnected = false;
	private bool didLogIn = false;
	
	private TextMesh textMesh;
	
    public virtual void Update()
    {
		// Polls the connection every frame so the label follows logins and logouts started
		// elsewhere.
		isConnected = FacebookLaneSplitter.IsConnected();
		if ((!isConnected && didLogIn) || isConnected)
			textMesh.text = "Log Out";
		else
			textMesh.text = "Connect";
	}
	
    public virtual void Start() { textMesh = (TextMesh)GetComponent(typeof(TextMesh)); }
    
    public virtual void OnFingerUp()
    {
		// The action is chosen from the label text, so it relies on Update having set that text.
		if (textMesh.text == "Log Out")
			FacebookLaneSplitter.Disconnect();
		else
			FacebookLaneSplitter.Connect(false);
	}
    
    public virtual void Main() {}
}
