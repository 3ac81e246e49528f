/*
 * Animates moving the coins earned in a run into the displayed coin total. OnEnable resets state
 * and starts StartCounting, which reads the player's coin count and waits 2.5 seconds. For
 * ScaryHarry with a pose multiplier it also waits on a bonus tally, ended only when MultiplyCoins
 * clears tallyingBonus. It then picks a drain rate and clears stopCashCount. Update then shifts
 * coins from earnedCoins to totalCoins each frame with a ticking sound until none remain, and
 * FinalizeCash (also run on a finger tap) shows the summed result. While stopCashCount is set,
 * Update instead watches the stored TotalCoins value and refreshes the display when it changes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UiCoinCounter : MonoBehaviour
{
    public TextMesh coinAmountText;
    public TextMesh coinAddText;
    public playerScript player;
    public AudioClip countSound;
    public AudioClip cashInSound;
    public AudioSource audioSource;
    public UIScrollingElement uiScroller;
    public BonusCounter bonusCounter;
    public GameObject pomPomBonusObj;
    public AchievementUI achievementUI;
    public UIScrollingElement highScoreScroller;
    /// <summary>
    /// Displayed running total, reloaded from the stored TotalCoins item in Restart and increased
    /// as earned coins drain into it.
    /// </summary>
    private int totalCoins;
    /// <summary>
    /// Coins still waiting to be added, shown after a plus sign.
    /// </summary>
    private int earnedCoins;
    private float soundTime;
    private bool playedCashSound;
    private bool stopCashCount;
    private int finalCoinAmount;
    private int countdownSpeed;
    private BikeSettings bikeSettings;
    private bool tallyingBonus;
    /// <summary>
    /// Coins per second moved from earnedCoins to totalCoins, chosen once in StartCounting.
    /// </summary>
    private int deductFactor;
    public UiCoinCounter() => countdownSpeed = 150;
    public virtual void Start()
    {
        bikeSettings = BikeSettings.GetBikeSettings();
        tallyingBonus = false;
    }
    public virtual void OnFingerDown()
    {
        // A tap while counting is already stopped does nothing.
        if (stopCashCount) return;
        FinalizeCash();
    }
    public virtual void FinalizeCash()
    {
        stopCashCount = true;
        if (!playedCashSound)
        {
            audioSource.PlayOneShot(cashInSound);
            playedCashSound = true;
        }
        playedCashSound = true;
        // Coins already moved sit in totalCoins and the rest in earnedCoins, so their sum is the
        // same whenever the tap lands, e.g. 300 moved plus 200 pending shows 500 more than the
        // start.
        finalCoinAmount = earnedCoins + totalCoins;
        coinAmountText.text = finalCoinAmount.ToString();
        coinAddText.gameObject.SetActive(false);
        StartCoroutine(GarletecUtils.Wiggle(coinAmountText.transform));
    }
    public virtual void Restart()
    {
        totalCoins = AppStore.GetLocalItem("TotalCoins");
        tallyingBonus = false;
        bikeSettings = BikeSettings.GetBikeSettings();
    }
    public virtual void OnEnable()
    {
        // Keeps Update from draining during StartCounting's delay.
        stopCashCount = true;
        playedCashSound = false;
        soundTime = 0f;
        earnedCoins = 0;
        StartCoroutine(StartCounting());
    }
    public virtual IEnumerator MultiplyCoins(int factor)
    {
        // For example 40 pending coins with factor 3 become +120, and clearing tallyingBonus after
        // 0.8 s releases the wait in StartCounting.
        earnedCoins *= factor;
        coinAmountText.text = totalCoins.ToString();
        coinAddText.text = "+" + earnedCoins.ToString();
        yield return new WaitForSeconds(0.8f);
        tallyingBonus = false;
    }
    public virtual IEnumerator StartCounting()
    {
        earnedCoins = player.coinTotal;
        coinAmountText.text = totalCoins.ToString();
        coinAddText.text = "+" + earnedCoins.ToString();
        // With nothing earned, counting stays stopped, so Update only tracks changes to the stored
        // total.
        if (earnedCoins <= 0)
        {
            stopCashCount = true;
            finalCoinAmount = totalCoins;
            coinAddText.gameObject.SetActive(false);
            yield break;
        }
        coinAddText.gameObject.SetActive(true);
        if (bikeSettings.character == CurrentCharacter.ScaryHarry && earnedCoins > 0)
        {
            yield return new WaitForSeconds(2.5f);
            if (player.bikeState.poseMultiplier > 0)
            {
                tallyingBonus = true;
                // The bonus runs as its own coroutine, and this one then polls tallyingBonus once
                // per frame.
                StartCoroutine(bonusCounter.ExecuteBonus(player.bikeState.poseMultiplier, pomPomBonusObj));
                while (tallyingBonus) yield return null;
            }
        }
        else yield return new WaitForSeconds(2.5f);
        if (stopCashCount && earnedCoins > 0)
        {
            // From 101 to 499 coins the rate equals the count, so draining takes about one second.
            // At 100 or fewer the rate is 100 per second, so 50 coins take half a second. At 500
            // or more it is 500 per second, so 2000 coins take about four seconds.
            if (earnedCoins < 500 && earnedCoins > 100) deductFactor = earnedCoins;
            else if (earnedCoins <= 100) deductFactor = 100;
            else deductFactor = 500;
            stopCashCount = false;
        }
    }
    public virtual void Update()
    {
        if (stopCashCount)
        {
            // Only refreshes when nothing is pending and the stored total differs from what is
            // shown.
            if (earnedCoins == 0 && totalCoins != AppStore.GetLocalItem("TotalCoins"))
            {
                totalCoins = AppStore.GetLocalItem("TotalCoins");
                coinAmountText.text = totalCoins.ToString();
                audioSource.PlayOneShot(cashInSound);
                StartCoroutine(GarletecUtils.Wiggle(coinAmountText.transform));
            }
        }
        else if (earnedCoins <= 0) FinalizeCash();
        else
        {
            // Moves at least one coin per frame. For example, at 60 fps with rate 500, 0.0167 ×
            // 500 ≈ 8.3, which truncates to 8.
            int amount = (int)MathS.Max(1f, Time.deltaTime * deductFactor);
            // Caps the step at what remains, so earnedCoins stops at zero and the next Update
            // calls FinalizeCash.
            if (earnedCoins - amount < 0) amount = earnedCoins;
            earnedCoins -= amount;
            totalCoins += amount;
            coinAmountText.text = totalCoins.ToString();
            coinAddText.text = "+" + earnedCoins.ToString();
            // Plays the tick at most once every 0.064 seconds, however high the frame rate.
            if (!(Time.timeSinceLevelLoad < soundTime))
            {
                audioSource.PlayOneShot(countSound);
                soundTime = Time.timeSinceLevelLoad + 0.064f;
            }
            // Runs on every counting frame once the total reaches one million, so ShowAchievement
            // can be called repeatedly.
            if (totalCoins >= 1000000) achievementUI.ShowAchievement("HighRoller");
        }
    }
}
