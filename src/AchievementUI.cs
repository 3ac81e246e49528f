/*
 * Queues pop-up banners for achievements and reports completed achievements to GameCenter and
 * through PlayerSession.SaveKiipMoment. Awake indexes the inspector-set descriptors by id, works
 * out how long one banner occupies the screen, and hides the banner parts. ShowLocalAchievement
 * reserves the next free time slot, waits for it, then runs DoShowAchievement. That coroutine
 * fills in title, text and icon, scrolls the banner in through the required UIScrollingElement,
 * holds it, scrolls it back and hides it. ReportCompletedAchievements walks the descriptors and
 * uses the didReport flags so later calls skip sends already made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementDesc
{
    public string achievementId;

    public Texture2D achievementIcon;

    public Material achievementMtl;

    public string achievementTitle;

    public string achievementText;

    /// <summary>
    /// ReportCompletedAchievements acts only on descriptors where this is true.
    /// </summary>
    [HideInInspector]
    public bool completed;

    public string notes;

    public bool disabled;

    public bool isKiipAchievement;

    internal bool didReportToGC;

    internal bool didReportToKiip;
}

[Serializable]
[RequireComponent(typeof(UIScrollingElement))]
public class AchievementUI : MonoBehaviour
{
    public TextMesh titleText;

    public TextMesh descText;

    public Renderer icon;

    public GameObject bg;

    public AchievementDesc[] achievementDescs;

    public float achievementScrollDuration;

    public float achievementStayDuration;

    public AudioClip achievementSound;

    public AudioSource audioSource;

    /// <summary>
    /// Time.timeSinceLevelLoad at which the last queued banner's slot ends; each new request is
    /// placed after it.
    /// </summary>
    private float nextAchievementShowTime;

    private Dictionary<string, AchievementDesc> achievementDict;

    private float achievementTotalDuration;

    private UIScrollingElement scrolling;

    /// <summary>
    /// Count of banner runs in progress; the parts stay visible while it is above zero, so
    /// overlapping runs keep the banner shown until the last one ends.
    /// </summary>
    private int showingAchievement;

    public AchievementUI()
    {
        this.achievementScrollDuration = 0.5f;
        this.achievementStayDuration = 4f;
    }

    public virtual void Awake()
    {
        // One slot is scroll in, stay, scroll out, plus a 0.4 s gap; with the defaults that is 0.5
        // * 2 + 4 + 0.4 = 5.4 seconds.
        this.achievementTotalDuration = this.achievementScrollDuration * 2 + this.achievementStayDuration + 0.4f;
        this.achievementDict = new Dictionary<string, AchievementDesc>();
        AchievementDesc[] descs = this.achievementDescs;
        for (int index = 0; index < descs.Length; index++)
        {
            AchievementDesc desc = descs[index];
            // Descriptors with an empty id are left out of the lookup; a repeated non-empty id
            // makes Dictionary.Add throw here.
            if (desc.achievementId == string.Empty)
            {
                continue;
            }
            this.achievementDict.Add(desc.achievementId, desc);
        }
        this.scrolling = this.GetComponent(typeof(UIScrollingElement)) as UIScrollingElement;
        // The scroller gets the same duration that went into the slot length, so the queued start
        // times line up with the real animation.
        this.scrolling.scrollDuration = this.achievementScrollDuration;
        this.UpdateVisibility();
    }

    private void UpdateVisibility()
    {
        bool visible = this.showingAchievement > 0;
        this.icon.gameObject.SetActive(visible);
        this.descText.gameObject.SetActive(visible);
        this.titleText.gameObject.SetActive(visible);
        this.bg.SetActive(visible);
    }

    public virtual IEnumerator PlayAchievementSound()
    {
        // The sound starts 0.2 s after the banner begins rather than together with it.
        yield return new WaitForSeconds(0.2f);
        this.audioSource.PlayOneShot(this.achievementSound);
    }

    private IEnumerator DoShowAchievement(AchievementDesc achievement)
    {
        StartCoroutine_Auto(this.PlayAchievementSound());
        // The counter goes up and the parts are shown before the text, icon and scrolling are set
        // up.
        this.showingAchievement++;
        this.UpdateVisibility();
        this.titleText.text = achievement.achievementTitle;
        this.descText.text = achievement.achievementText;
        // A material takes priority over a plain texture; its texture, offset and scale are all
        // copied so one cell of a shared atlas can be shown. With neither set, the icon keeps
        // whatever texture it showed last.
        if (achievement.achievementMtl != null)
        {
            this.icon.material.mainTexture = achievement.achievementMtl.mainTexture;
            this.icon.material.mainTextureOffset = achievement.achievementMtl.mainTextureOffset;
            this.icon.material.mainTextureScale = achievement.achievementMtl.mainTextureScale;
        }
        else if (achievement.achievementIcon != null)
        {
            this.icon.material.mainTexture = achievement.achievementIcon;
            this.icon.material.mainTextureOffset = Vector2.zero;
            this.icon.material.mainTextureScale = Vector2.one;
        }
        this.scrolling.finishedScrolling = false;
        StartCoroutine_Auto(this.scrolling.DoScroll());
        // Polls once per frame until the scroller reports that the scroll-in is done.
        while (!this.scrolling.finishedScrolling)
        {
            yield return null;
        }
        yield return new WaitForSeconds(this.achievementStayDuration);
        StartCoroutine_Auto(this.scrolling.DoScrollBack());
        while (!this.scrolling.finishedScrolling)
        {
            yield return null;
        }
        // The counter goes down only after the scroll-back completes, so the parts are hidden only
        // once the banner is off screen.
        this.showingAchievement--;
        this.UpdateVisibility();
    }

    public virtual void ShowAchievement(string achievementId)
    {
        AchievementDesc achievement;
        if (!this.achievementDict.TryGetValue(achievementId, out achievement) || achievement.disabled || achievement.completed)
        {
            return;
        }
        achievement.completed = true;
        StartCoroutine_Auto(this.ShowLocalAchievement(achievement));
    }

    public virtual IEnumerator ShowLocalAchievement(AchievementDesc achievement)
    {
        float oldNextAchievementShowTime = this.nextAchievementShowTime;
        // If the last slot has already ended, the new slot starts now; otherwise it is appended.
        // Example: at time 10 with the queue ending at 12, the end moves to 17.4 and this banner
        // waits 2 s.
        if (!(this.nextAchievementShowTime > Time.timeSinceLevelLoad))
        {
            this.nextAchievementShowTime = Time.timeSinceLevelLoad + this.achievementTotalDuration;
        }
        else
        {
            this.nextAchievementShowTime += this.achievementTotalDuration;
        }
        // The wait uses the end time captured before the update, so this banner starts where the
        // previous slot ended; if that time has already passed, there is no real delay.
        yield return new WaitForSeconds(oldNextAchievementShowTime - Time.timeSinceLevelLoad);
        StartCoroutine_Auto(this.DoShowAchievement(achievement));
    }

    public virtual void ReportCompletedAchievements()
    {
        AchievementDesc[] descs = this.achievementDescs;
        for (int index = 0; index < descs.Length; index++)
        {
            AchievementDesc desc = descs[index];
            if (!desc.completed)
            {
                continue;
            }
            // Descriptors with isKiipAchievement set and not yet marked go to
            // PlayerSession.SaveKiipMoment. The flag is set only inside its callback, and only
            // while this component's GameObject still exists.
            if (desc.isKiipAchievement && !desc.didReportToKiip)
            {
                PlayerSession.SaveKiipMoment(desc.achievementId, delegate
                {
                    if (this.gameObject)
                    {
                        desc.didReportToKiip = true;
                    }
                });
            }
            // Both the local flag and GameCenter's own record are checked, so an achievement
            // already completed there is not sent again; the report passes 100 as the progress
            // value.
            if (!desc.didReportToGC && !GameCenter.IsAchievementCompleted(desc.achievementId))
            {
                GameCenter.ReportAchievement(desc.achievementId, 100f);
                desc.didReportToGC = true;
            }
        }
    }

    public virtual void Main()
    {
    }
}
