/*
 * Downloads a news page chosen by device model and stores its text in PlayerPrefs under GameNews,
 * clearing HasReadNews whenever the text differs from the stored copy. While news is unread and
 * some text is stored, Update wiggles the object every three seconds. OnFingerUp opens the page,
 * records its URL for a web view and marks the news read, which stops the wiggling.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NewsButton : MonoBehaviour	
{
	private string newsUrlIPhone = "http://news.example/LaneSplitter/ingamenews_iphone_2_0.html";
	private string newsUrlIPad = "http://news.example/LaneSplitter/ingamenews_ipad_2_0.html";
		
	private bool newsShowing;
	private TextMesh textMesh;
	private float nextWiggleTime;
	private bool hasReadNews = true;
	private string newsUrl = string.Empty;

	// Use this for initialization
	public virtual IEnumerator Start () 
	{
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));

		// A missing key reads as 0, so news counts as unread until OnFingerUp first runs.
		hasReadNews = PlayerPrefs.GetInt("HasReadNews", 0) == 1;

		if (SystemInfo.deviceModel == "iPad")
			newsUrl = newsUrlIPad;
		else
			newsUrl = newsUrlIPhone;

		WWW w = new WWW(newsUrl);
		yield return w;
		// On a failed download the stored text and the read flag stay as they were.
		if (!string.IsNullOrEmpty(w.error))
			yield break;
		
		print("Downloaded news\n");
		if (PlayerPrefs.GetString("GameNews", string.Empty) != w.text)
		{
			PlayerPrefs.SetString("GameNews", w.text);
			PlayerPrefs.SetInt("HasReadNews", 0);
			hasReadNews = false;
		}
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		// nextWiggleTime starts at 0, so the first wiggle comes at once; a wiggle at 10 s sets the
		// next for 13 s.
		if (!hasReadNews && PlayerPrefs.HasKey("GameNews") && Time.timeSinceLevelLoad>=nextWiggleTime)
		{
			StartCoroutine(GarletecUtils.Wiggle(transform));
			nextWiggleTime = Time.timeSinceLevelLoad + 3f;
		}
	}

	public virtual void OnFingerUp()
	{
		PlayerPrefs.SetString("WebViewURL", newsUrl);
		PlayerPrefs.SetInt("ShowWebView", 1);
		Application.OpenURL(newsUrl);
		newsShowing = true;
			
		PlayerPrefs.SetInt("HasReadNews", 1);
		hasReadNews = true;
	}
}
