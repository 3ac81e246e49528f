/*
 * Scoring, speed and end-of-run logic for the player. AddScoreEx is the central entry point: each
 * bonus type updates its own combo counter, passes points to IncrementScoreVar and spawns floating
 * texts whose shown values are scaled by curBonusMult. The Reset methods and CheckSlalomObject end
 * combos. PlayerSpeedLogic moves playerSpeed toward a target chosen from busted, frenzy, boost and
 * wheelie state, and StartBoost and SetBoostAmount drive the boost phases. The remaining methods
 * end story levels, award level tiers, handle first-aid continues, restart runs and write high
 * scores and the local top-ten table to PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

public partial class playerScript : MonoBehaviour
{
    /// <summary>
    /// Awards nothing while dead or while giveBonuses is off. Points passed to IncrementScoreVar
    /// are the unscaled values; only the displayed strings are multiplied by curBonusMult. The
    /// pitch formula 1 + (combo - 1) * 0.05 raises the sound a semitone-like step per combo, so
    /// combo 3 plays at 1.1, and most branches cap it at combo 10, giving 1.45.
    /// </summary>
    public virtual void AddScoreEx(int baseScore, Vector3 pos, Vector3 vel, BonusType curBonusType, string bonusText)
    {
        if (!isAlive) return;
        if (!giveBonuses) return;
        int points = 0;
        // Two texts are taken from the pool for every award, even for types that show none. The
        // one placed one unit lower carries the combo label, and the one at pos shows plain
        // points.
        FloatingText3D floatingText3D = this.GetFloatingText(pos + new Vector3(0, -1, 0));
        FloatingText3D floatingText = this.GetFloatingText(pos);
        floatingText3D._transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        floatingText._transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        if (curBonusType == BonusType.Bonus)
        {
            this.IncrementScoreVar(baseScore);
            this.scoreAddText.StartBonus(string.Format("+{0}", baseScore * this.curBonusMult), null, false, 0.0f);
        }
        else if (curBonusType == BonusType.Wheelie)
        {
            if (this.wheelie && this.giveWheelieBonus)
            {
                ++this.curWheelieCombo;
                // The combo is capped at wheelieBonusMaxCombo. For example, combo 3 with
                // wheelieBonusIncrement 50 gives 150 bonus points on top of the car score scaled
                // by carPassMultiplier.
                int combo = MathS.Min(this.curWheelieCombo, this.wheelieBonusMaxCombo);
                points = combo * this.wheelieBonusIncrement;
                baseScore *= this.carPassMultiplier;
                this.IncrementScoreVar(baseScore + points);
                this.pitch = (float)(1.0 + ((double)combo - 1.0) * 0.0500000007450581);
                floatingText3D.SetText(string.Format("{0}+{1}", bonusText, points * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 1f, new Color(0.5f, 1f, 0.5f), true, 0.2f, this.bigPointSound, this.pitch, 0.1f);
                this.scoreAddText.StartBonus(string.Format("+{0}", points * this.curBonusMult), null, false, 0.0f);
                floatingText.SetText(string.Format("{0}", baseScore * this.curBonusMult), new Vector3(0.0f, 2f, 0.0f), 1f, Color.white, true, 0.3f, this.smallPointSound, 1f, 0.0f);
            }
        }
        else if (curBonusType == BonusType.Jump)
        {
            ++this.curJumpCombo;
            if (this.jumpingCharacterType == JumpingCharacterType.DrMocha)
            {
                // The Dr Mocha factor is 0.5 + 0.5 * combo, clamped to the range 1 to 2. Combo 1
                // gives 1.0, combo 2 gives 1.5, and combo 3 or more gives double baseScore. Other
                // characters scale linearly, so combo 4 gives 4 * baseScore.
                float comboFactor = 0.5f + this.curJumpCombo * 0.5f;
                double clamp = MathS.Clamp(comboFactor, 1f, 2f);
                points = (int)((double)baseScore * clamp);
            }
            else
                points = this.curJumpCombo * baseScore;
            this.curJumpScore += points;
            this.IncrementScoreVar(points);
            Vector3 localPosition = floatingText3D._transform.localPosition;
            // Each further jump in a combo pushes its label back by 0.25 along z, so successive
            // labels don't overlap.
            localPosition.z = floatingText3D._transform.localPosition.z - (float)((double)(this.curJumpCombo - 1) * 0.25);
            floatingText3D._transform.localPosition = localPosition;
            this.pitch = (float)(1.0 + ((double)MathS.Min(this.curJumpCombo, 10) - 1.0) * 0.0500000007450581);
            floatingText3D.SetText(string.Format("{0}+{1}", bonusText, points * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 1f, new Color(0.5f, 1f, 0.5f), true, 0.2f, this.bigPointSound, this.pitch, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", points * this.curBonusMult), null, false, 0.0f);
            if (this.jumpingCharacterType == JumpingCharacterType.Megan)
            {
                ++this.meganJumpTotal;
                // The achievement fires only on the exact 100th counted jump, not on every jump
                // after it.
                if (this.meganJumpTotal == 100)
                    this.achievementUI.ShowAchievement("MeganJump100");
            }
        }
        else if (curBonusType == BonusType.JumpTrick)
        {
            ++this.curJumpCombo;
            // Tricks always scale linearly with the shared jump combo, whatever the character.
            int trickPoints = this.curJumpCombo * baseScore;
            this.curJumpScore += trickPoints;
            this.IncrementScoreVar(trickPoints);
            Vector3 localPosition = floatingText3D._transform.localPosition;
            localPosition.z = floatingText3D._transform.localPosition.z - (float)((this.curJumpCombo - 1) * 0.25);
            floatingText3D._transform.localPosition = localPosition;
            this.pitch = (float)(1.0 + ((double)MathS.Min(this.curJumpCombo, 10) - 1.0) * 0.0500000007450581);
            floatingText3D.SetText(string.Format("{0}+{1}", bonusText, trickPoints * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 1f, new Color(0.5f, 1f, 0.5f), true, 0.2f, this.bigPointSound, this.pitch, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", trickPoints * this.curBonusMult), null, false, 0.0f);
        }
        else if (curBonusType == BonusType.LandedJump)
        {
            this.IncrementScoreVar(baseScore);
            floatingText3D.SetText(string.Format("{0}+{1}", bonusText, baseScore * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 1f, new Color(0.5f, 1f, 0.5f), true, 0.2f, null, 1f, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", baseScore * this.curBonusMult), null, false, 0.0f);
        }
        else if (curBonusType == BonusType.EnemyMotoNeutralized)
        {
            points = baseScore;
            this.IncrementScoreVar(points);
            this.pitch = 1f;
            floatingText3D.SetText(string.Format("{0}+{1}", bonusText, points * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 1f, new Color(0.5f, 1f, 0.5f), true, 0.2f, this.bigPointSound, this.pitch, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", points * this.curBonusMult), null, false, 0.0f);
            // enemiesNeutralized is read here, not incremented. Counts up to 5 show progress as "n
            // / 5", and higher counts show a running number.
            if (this.enemiesNeutralized <= 5)
                this.bonusText.StartBonus("Enemy " + this.enemiesNeutralized + " / 5\n + " + points * this.curBonusMult, this.lanesplitSound, false, 0.0f);
            else
                this.bonusText.StartBonus("Enemy #" + this.enemiesNeutralized + "\n + " + points * this.curBonusMult, this.lanesplitSound, false, 0.0f);
            // Only the fifth enemy grants the one-off 250-coin reward.
            if (this.enemiesNeutralized == 5)
            {
                int coinBonus = 250;
                this.coinTotal += coinBonus;
                this.bonusText.StartBonus("Nice Job!\n+" + coinBonus + " coins", this.megaCoinPickupSound, false, 0.0f);
            }
        }
        else if (curBonusType == BonusType.RocketPickup)
        {
            this.IncrementScoreVar(baseScore);
            // Raises the label by 0.5 and shows only bonusText, in orange. The score added still
            // appears in scoreAddText.
            Vector3 localPosition = floatingText3D._transform.localPosition;
            localPosition.y += 0.5f;
            floatingText3D._transform.localPosition = localPosition;
            floatingText3D.SetText(string.Format("{0}", bonusText), new Vector3(0.0f, 1.2f, 0.0f), 1f, new Color(1f, 0.5f, 0.1f), true, 0.2f, null, 1f, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", baseScore * this.curBonusMult), null, false, 0.0f);
        }
        else if (curBonusType == BonusType.Slalom)
        {
            ++this.curSlalomCombo;
            // The base is doubled once the wheelie has lasted more than one second. For example,
            // combo 2 with base 100 gives 200 normally and 400 during a 1.5-second wheelie.
            points = !this.wheelie || (double)GlobalState.time - (double)this.wheelieStartTime <= 1.0 ? this.curSlalomCombo * baseScore : this.curSlalomCombo * (baseScore * 2);
            this.IncrementScoreVar(points);
            this.pitch = (float)(1.0 + ((double)MathS.Min(this.curSlalomCombo, 10) - 1.0) * 0.0500000007450581);
            floatingText3D.SetText(string.Format("{0}+{1}", bonusText, points * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 0.5f, new Color(0.5f, 1f, 0.5f), true, 0.2f, this.bigPointSound, this.pitch, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", points * this.curBonusMult), null, false, 0.0f);
        }
        else if (curBonusType == BonusType.BonusCone)
        {
            ++this.curConeCombo;
            // The multiplier stops growing at 10 cones, but curConeCombo keeps counting.
            points = MathS.Min(this.curConeCombo, 10) * baseScore;
            this.IncrementScoreVar(points);
            this.pitch = (float)(1.0 + ((double)MathS.Min(this.curConeCombo, 10) - 1.0) * 0.0500000007450581);
            floatingText3D.SetText(string.Format("{0}+{1}", bonusText, points * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 0.5f, new Color(0.5f, 1f, 0.5f), true, 0.2f, this.bigPointSound, this.pitch, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", points * this.curBonusMult), null, false, 0.0f);
        }
        else if (curBonusType == BonusType.HazardCone)
        {
            // The hazard label shows baseScore without curBonusMult. A negative value here is
            // caught by the clamp at the end, which keeps score from dropping below zero.
            this.IncrementScoreVar(baseScore);
            floatingText3D.SetText(baseScore.ToString(), new Vector3(0.0f, 1.2f, 0.0f), 0.5f, Color.white, true, 0.2f, this.hazardConeSound, 1f, 0.1f);
        }
        else if (curBonusType == BonusType.Car)
        {
            baseScore *= this.carPassMultiplier;
            this.IncrementScoreVar(baseScore);
            floatingText.SetText(string.Format("{0}", baseScore * this.curBonusMult), new Vector3(0.0f, 2f, 0.0f), 1f, Color.white, true, 0.3f, this.smallPointSound, 1f, 0.0f);
        }
        else if (curBonusType == BonusType.Gift)
        {
            ++this.curGiftCombo;
            // The achievement fires on exactly the eighth gift of a combo, and the multiplier is
            // capped at 8 after that.
            if (this.curGiftCombo == 8)
                this.achievementUI.ShowAchievement("MaxGiftBonus");
            points = MathS.Min(this.curGiftCombo, 8) * baseScore;
            this.IncrementScoreVar(points);
            this.pitch = (float)(1.0 + ((double)MathS.Min(this.curGiftCombo, 8) - 1.0) * 0.0500000007450581);
            floatingText3D.SetText(string.Format("{0}+{1}", bonusText, points * this.curBonusMult), new Vector3(0.0f, 1.2f, 0.0f), 0.5f, new Color(0.5f, 1f, 0.5f), true, 0.2f, this.bigPointSound, this.pitch, 0.1f);
            this.scoreAddText.StartBonus(string.Format("+{0}", points * this.curBonusMult), null, false, 0.0f);
            this.StartCoroutine_Auto(this.bikeState.PlayVoiceDialog(VocalSampleType.GiftPickup));
            ++this.totalGiftsThisCycle;
        }
        else if (curBonusType == BonusType.Coin)
        {
            // Coin sounds are limited to one per 0.125 seconds, unless the new coin is worth more
            // than the last coin that played.
            if (GlobalState.time >= this.coinSoundSupressionStamp || baseScore > this.lastCoinValue)
            {
                if (baseScore == 1)
                    this.audioSource.PlayOneShot(this.coinPickupSmallSound);
                else if (baseScore == 2)
                    this.audioSource.PlayOneShot(this.coinPickupMediumSound);
                else
                    this.audioSource.PlayOneShot(this.coinPickupLargeSound);
                this.coinSoundSupressionStamp = GlobalState.time + 0.125f;
                this.lastCoinValue = baseScore;
            }
            // The magnet multiplier applies only while traffic is magnetized, and the result is
            // truncated. For example, 10 coins plus 1 coin with a multiplier of 1.5 gives 11, not
            // 11.5.
            this.coinTotal = (int)((double)this.coinTotal + (double)baseScore * (!this.globalState.trafficDir.isMagnetized ? 1.0 : (double)this.magnetMultiplier));
            if (this.scoreForCoinAmount > 0)
                this.IncrementScoreVar(baseScore * this.scoreForCoinAmount);
        }
        else if (curBonusType == BonusType.MegaCoin)
        {
            this.coinTotal += baseScore;
            this.audioSource.PlayOneShot(this.megaCoinPickupSound);
        }
        else if (curBonusType == BonusType.DailyBonusCoin)
        {
            this.coinTotal += baseScore;
            this.audioSource.PlayOneShot(this.megaCoinPickupSound);
            this.bonusText.StartBonus(string.Format("Daily Bonus!\n+{0} coins", baseScore), this.lanesplitSound, false, 0.0f);
        }
        else if (curBonusType == BonusType.DailyBonusFirstAid)
        {
            // The daily first-aid bonus uses baseScore as the kit count stored locally under
            // FirstAid01.
            AppStore.StoreLocalItem("FirstAid01", baseScore);
            this.audioSource.PlayOneShot(this.megaCoinPickupSound);
            this.bonusText.StartBonus(string.Format("Daily Bonus!\n+{0} first aid kit", baseScore), this.lanesplitSound, false, 0.0f);
        }
        if (this.score < 0)
            this.score = 0;
        // Clears the field curBonusType, not the parameter of the same name.
        this.curBonusType = BonusType.None;
    }

    public virtual void AddScore(int baseScore, Vector3 pos, Vector3 vel, BonusType curBonusType)
    {
        this.AddScoreEx(baseScore, pos, vel, curBonusType, string.Empty);
    }

    public virtual void ResetGiftBonus()
    {
        this.curGiftCombo = 0;
    }

    public virtual void ResetConeBonus()
    {
        this.curConeCombo = 0;
    }

    public virtual void ResetSlalomBonus()
    {
        this.curSlalomCombo = 0;
        this.lastCarPassSide = CarPassSide.None;
    }

    /// <summary>
    /// The honk text is parented to the camera, so it moves with the view. The floating text shows
    /// the raw honkScore, while scoreAddText shows it scaled by curBonusMult.
    /// </summary>
    public virtual void AddHornHonkScore(int honkScore, Vector3 pos, Vector3 vel)
    {
        if (!this.isAlive) return;
        if (!this.giveBonuses) return;
        this.IncrementScoreVar(honkScore);
        this.scoreAddText.StartBonus(string.Format("+{0}", honkScore * this.curBonusMult), null, false, 0.0f);
        this.audioSource.PlayOneShot(this.bigPointSound);
        FloatingText3D floatingText3D = this.GetFloatingText(pos + new Vector3(0, -1, 0));
        Transform transform = floatingText3D._transform;
        transform.parent = this.cameraTransform;
        transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        floatingText3D.SetText(string.Format("+{0}", honkScore), new Vector3(0.0f, 1.2f, 0.0f), 1f, new Color(0.5f, 1f, 0.5f), true, 0.2f, null, 1f, 0.1f);
    }

    /// <summary>
    /// Passing on the same side twice resets the slalom combo, and alternating sides builds it.
    /// Left, Right, Left scores combos 1, 2 and 3; Left then Left scores nothing on the second
    /// pass. lastCarPassSide is set afterwards in both cases, overriding the None that
    /// ResetSlalomBonus writes.
    /// </summary>
    public virtual void CheckSlalomObject(CarPassSide side, Vector3 pos, float points)
    {
        if (side == this.lastCarPassSide)
            this.ResetSlalomBonus();
        else
            this.AddScore((int)points, new Vector3(pos.x + 2f, pos.y, pos.z), new Vector3(0, 0.5f, 0), BonusType.Slalom);
        this.lastCarPassSide = side;
    }

    public virtual void PassedCar(carBehavior car, CarPassSide side, bool passedOnShoulder)
    {
        // Only the run counter and the total counter change here.
        ++this.carsPassed;
        ++this.totalCarsPassed;
    }

    public virtual void SyncAnim()
    {
        // The run animation speed is playerSpeed / 30, with a floor of 0.4. A speed of 60 gives
        // 2.0, and any speed below 12 stays at 0.4. Nothing is changed while doSlam is set.
        float animSpeed = this.playerSpeed / 60f * 2f;
        if (!this.doSlam)
            this.kryptonRun.speed = MathS.Max(0.4f, animSpeed);
    }

    /// <summary>
    /// This runs in two stages. First a target speed is chosen: busted, then frenzy, then boost,
    /// otherwise the base speed. Then an acceleration is chosen, with flight, boost, jump and
    /// wheelie overriding the start-of-game rates. playerSpeed then moves toward the target by
    /// acceleration * deltaTime without overshooting it. The boost slow-down phase sets the speed
    /// directly and returns early.
    /// </summary>
    public virtual void PlayerSpeedLogic()
    {
        float targetSpeed = this.speed;
        float acceleration = this.accel;
        if (this.busted)
        {
            // A busted player rolls at 15 until reaching x <= -3 or while the witch is flying, and
            // then the target is 0.
            targetSpeed = !(this._transform.position.x <= -3f) && !this.witchFlying ? 15f : 0.0f;
        }
        else if (this.inFrenzy)
        {
            targetSpeed = 60f;
        }
        else
        {
            if (this.boostState == BoostState.Boosting)
            {
                targetSpeed = 120f;
                // Boosting holds the target at 120 until boostSlowStartTime and then switches to
                // the slow-down phase.
                if (GlobalState.time >= this.boostSlowStartTime)
                    this.boostState = BoostState.SlowingDown;
            }
            else if (this.boostState == BoostState.SlowingDown)
            {
                // Progress runs from 0 to 1 over boostSlowDuration. With a 4-second duration, 2
                // seconds in gives 0.5, which puts the speed halfway from 120 to the base speed
                // and the shield effect at 0.5. Once progress reaches 1, the boost turns off.
                double slowDownProgress = ((double)GlobalState.time - (double)this.boostSlowStartTime) / (double)this.boostSlowDuration;
                this.playerSpeed = MathS.Lerp(120f, targetSpeed, (float)slowDownProgress);
                if (slowDownProgress >= 1.0)
                    this.SetBoostAmount(false, 0.0f);
                else
                    this.SetBoostAmount(true, (float)(1.0 - slowDownProgress));
                if (this.syncAnimationToPlayerSpeed)
                    this.SyncAnim();
                return;
            }
        }
        if (this.syncAnimationToPlayerSpeed)
        {
            this.SyncAnim();
            // Below speed 28, the start-up acceleration grows with the target. A target above 50
            // triples startOfGameAccel, and a target of 35 or below uses it unchanged.
            acceleration = this.startOfGameAccel * 2f;
        }
        else if (this.playerSpeed < 28f)
        {
            acceleration = this.startOfGameAccel;
            if (targetSpeed > 50f)
                acceleration = this.startOfGameAccel * 3f;
            else if (targetSpeed > 45f)
                acceleration = this.startOfGameAccel * 2.5f;
            else if (targetSpeed > 40f)
                acceleration = this.startOfGameAccel * 2f;
            else if (targetSpeed > 35f)
                acceleration = this.startOfGameAccel * 1.5f;
        }
        if (this.isFlying)
        {
            acceleration = 40f;
        }
        else
        {
            if (this.boostState == BoostState.Boosting)
            {
                acceleration = 40f;
            }
            else if (this.inJump)
            {
                // An acceleration of zero holds the speed constant for the length of a jump.
                acceleration = 0.0f;
            }
            else if (this.wheelie)
            {
                if (this.wheelieSpeed > targetSpeed)
                {
                    targetSpeed = this.wheelieSpeed;
                    // With burst enabled, the wheelie reaches its speed in burstDuration. For
                    // example, wheelieSpeed 50, speed 30 and a burst of 0.5 gives 40 per second.
                    acceleration = !this.usesBurst ? this.wheelieAccel : (this.wheelieSpeed - this.speed) / this.burstDuration;
                }
                else if (this.hasBrakes && this.wheelieSpeed < targetSpeed)
                {
                    // Braking wheelies aim for 75% of the current speed, but never below 26.
                    float brakingSpeed = this.playerSpeed * 0.75f;
                    targetSpeed = brakingSpeed > 26f ? brakingSpeed : 26f;
                    acceleration = this.wheelieAccel;
                }
            }
            else if (this.playerSpeed > targetSpeed)
                acceleration = this.usesBurst && GlobalState.time < this.nextWheelieTime ? (this.wheelieSpeed - targetSpeed) / this.wheelieCooldownDuration : this.decel;
        }
        if (this.playerSpeed < targetSpeed)
            this.playerSpeed = MathS.Min(this.playerSpeed + acceleration * GlobalState.deltaTime, targetSpeed);
        else if (this.playerSpeed > targetSpeed)
            this.playerSpeed = MathS.Max(this.playerSpeed - acceleration * GlobalState.deltaTime, targetSpeed);
        if (this.useWheelieSpeedGage && (this.wheelie || this.playerSpeed > targetSpeed))
            this.gage.SetPercent((this.playerSpeed - 28f) / (this.wheelieSpeed - 28f), false);
        if (busted) return;
        // setTimeStamp is cleared whenever the speed is off target outside a wheelie. It is set
        // once when the target is reached, and finishingWheelie is cleared at that same moment.
        if (this.playerSpeed != targetSpeed && !this.wheelie && !this.finishingWheelie)
            this.setTimeStamp = false;
        else
        {
            if (this.playerSpeed != targetSpeed) return;
            if (this.finishingWheelie)
                this.finishingWheelie = false;
            if (this.setTimeStamp) return;
            this.setTimeStamp = true;
        }
    }

    public virtual void SetSpeed(float _speed)
    {
        this.speed = _speed;
    }

    public virtual void OnCollisionEnter(Collision other)
    {
        // Contacts are counted only after death, so applyFriction holds the number of colliders
        // touching the body while it is dead.
        if (this.isAlive) return;
        ++this.applyFriction;
    }

    public virtual void OnCollisionExit(Collision other)
    {
        if (this.isAlive) return;
        --this.applyFriction;
    }

    public virtual void TurnAllTriggersSolid()
    {
        // FindObjectsOfType returns only active objects, so colliders on inactive objects keep
        // their trigger setting.
        GameObject[] gameObjectArray = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        int index = 0;
        for (int length = gameObjectArray.Length; index < length; ++index)
        {
            if (gameObjectArray[index].collider)
                gameObjectArray[index].collider.isTrigger = false;
        }
    }

    public virtual void SubmitScoreAndAchievements()
    {
        this.iscore = UnityBuiltins.parseInt(this.score);
        // Story mode keeps a separate best score for each level and bike in PlayerPrefs and
        // submits nothing online. Other modes update hiScore, submit the run to the global handler
        // with a hash of the lower-cased bike name, and report achievements.
        if (this.curGameMode == (int)GameMode.Story)
        {
            int storedHighScore = PlayerPrefs.GetInt("StoryHighScore" + this.curGameLevel + this.bikeSettingsName, 0);
            if ((double)this.score > (double)storedHighScore)
            {
                this.storyHighScore = (int)this.score;
                PlayerPrefs.SetInt("StoryHighScore" + this.curGameLevel + this.bikeSettingsName, (int)this.score);
            }
            else
                this.storyHighScore = storedHighScore;
        }
        else
        {
            if (this.iscore > this.hiScore)
                this.hiScore = this.iscore;
            this.StartCoroutine_Auto(this.globalScoreHandler.SubmitScore(this.iscore, (int)this.playTime, UnityBuiltins.parseInt(this.longestWheelieDur), this.hiScore, StringHash.Of(BikeSettings.GetBikeSettingsName().ToLower()), UnityBuiltins.parseInt(this.longestWheelie), false));
            if (this.canJump && this.jumpingCharacterType == JumpingCharacterType.Megan)
            {
                PlayerPrefs.SetInt("MeganSemisJumped", this.meganSemisJumped);
                PlayerPrefs.SetInt("MeganJumpTotal", this.meganJumpTotal);
            }
            this.achievementUI.ReportCompletedAchievements();
        }
    }

    public virtual void EndStoryLevel()
    {
        this.DisableNailWarnings();
        this.endingLevel = true;
        this.levelPassedUI.SetActive(true);
        this.FinishWheelie();
        this.bikeState.StopAllSound();
        this.lastSpeed = this.playerSpeed;
        this.StartCoroutine_Auto(this.FinalizeGame());
        this.CalculateBonusAmount();
        this.passedFinishlineSpeed = this.playerSpeed;
        this.passedFinishline = true;
        this.playerSpeed = 0;
        this.isAlive = false;
        this.setSpeed = false;
        // A level is unlocked only when the level just beaten is the highest unlocked one and a
        // next level exists. For example, level 2 with curMaxLevel 3 and five levels raises
        // curMaxLevel to 4 and saves it.
        if (this.curGameLevel + 1 != this.curMaxLevel || this.curGameLevel + 1 >= this.storyModeSettings.storyLevelSettings.Length)
            return;
        ++this.curMaxLevel;
        this.bonusText.StartBonus("New Level Unlocked!", this.levelUnlockedSound, true, 5.2f);
        PlayerPrefs.SetInt("CurrentMaxLevel" + this.bikeSettingsName, this.curMaxLevel);
    }

    public virtual void CalculateBonusAmount()
    {
        // calculateBonusAmount is false when the qualify amounts could not be parsed, and then no
        // award is given.
        if (!this.calculateBonusAmount)
        {
            Debug.LogError("Could not calculate bonus amount due to variable 'qualify amounts' on " + this.bikeSettingsName + " not properly set or formatted");
        }
        else
        {
            // Tiers are 3 at or above curAwardQualifyAmount2, 2 at or above amount 1, and 1
            // otherwise. The stored award only ever rises, but curAwardAmount takes this run's
            // tier. A run at tier 1 after an earlier tier 3 shows 1 and leaves 3 saved.
            if (this.score >= this.curAwardQualifyAmount2)
            {
                if (this.curAwardAmount < 3)
                    PlayerPrefs.SetInt("AwardsEarned" + this.bikeSettingsName + this.curGameLevel, 3);
                this.curAwardAmount = 3;
            }
            else if (this.score >= this.curAwardQualifyAmount1)
            {
                if (this.curAwardAmount < 2)
                    PlayerPrefs.SetInt("AwardsEarned" + this.bikeSettingsName + this.curGameLevel, 2);
                this.curAwardAmount = 2;
            }
            else
            {
                if (this.curAwardAmount < 1)
                    PlayerPrefs.SetInt("AwardsEarned" + this.bikeSettingsName + this.curGameLevel, 1);
                this.curAwardAmount = 1;
            }
            this.levelEndAward.SetCurrentAward(this.curAwardAmount);
        }
    }

    public virtual void PlayNextLevel()
    {
        // On the last level CurrentLevel is left unchanged, so the restart plays the same level
        // again.
        if (this.curGameLevel + 1 < this.storyModeSettings.storyLevelSettings.Length)
            PlayerPrefs.SetInt("CurrentLevel", this.curGameLevel + 1);
        this.RestartGame();
    }

    public virtual void PullOver()
    {
        this.pullOver = true;
        // The pull-over start time and x position are saved so later code can move the bike from
        // that point. A weaker camera follow of 0.3 is used while pulling over.
        this.pullOverStartTime = GlobalState.time;
        this.pullOverStartPos = this._transform.position.x;
        this.cameraFollowStrength = 0.3f;
        this.bikeState.OnBusted();
    }

    public virtual void ShowFirstAidKitUI()
    {
        this.FirstAidKitUI.SetKitCount(AppStore.GetLocalItem("FirstAid01"), this.firstAidKitsNeeded);
        this.FirstAidKitUI.Show();
    }

    /// <summary>
    /// Tries to spend the required kits. If there are too few and at most 100 are needed, the game
    /// pauses and asks for the smallest pack that covers the need: 10, 25 or 100. It then waits
    /// while the purchase is pending and tries again. Each success doubles the price, capped at 64,
    /// so the sequence is 1, 2, 4 and so on up to 64.
    /// </summary>
    public virtual IEnumerator OnUseFirstAidKit()
    {
        bool consumedKits = AppStore.ConsumeLocalItem("FirstAid01", this.firstAidKitsNeeded);
        if (!consumedKits && this.firstAidKitsNeeded <= 100)
        {
            GlobalState.GetInstance().PausePurchase(true);
            // One frame passes after the pause, before the purchase request is made.
            yield return null;
            if (this.firstAidKitsNeeded <= 10)
                AppStore.RequestPurchase("firstaid.10");
            else if (this.firstAidKitsNeeded <= 25)
                AppStore.RequestPurchase("firstaid.25");
            else
                AppStore.RequestPurchase("firstaid.100");
            while (AppStore.purchasePending)
                yield return null;
            GlobalState.GetInstance().PausePurchase(false);
            GlobalState.GetInstance().ShowPausePurchaseUI(false);
            yield return null;
            consumedKits = AppStore.ConsumeLocalItem("FirstAid01", this.firstAidKitsNeeded);
        }
        if (consumedKits)
        {
            this.firstAidKitsNeeded *= 2;
            if (this.firstAidKitsNeeded > 64)
                this.firstAidKitsNeeded = 64;
            this.FirstAidKitUI.Hide();
            this.StartCoroutine_Auto(this.ContinueGame(false, true));
        }
        else
            this.audioSource.PlayOneShot(this.overheatedFailedWheelieSound);
    }

    public virtual void OnDeclineFirstAidKit()
    {
        Debug.Log("Finalize Game");
        this.FirstAidKitUI.Hide();
        this.StartCoroutine_Auto(this.FinalizeGame());
    }

    public virtual void ConsumeBoostItem(string itemId, float boostTime)
    {
        // A new boost can't start while one is running or slowing down, and no item is used up in
        // that case.
        if (this.boostState != BoostState.None)
            return;
        bool flag = AppStore.ConsumeLocalItem(itemId, 1);
        if (!flag)
            return;
        this.StartBoost(boostTime);
    }

    public virtual void StartBoost(float boostTime)
    {
        // Starting a boost ends any wheelie, except for Dr Mocha. The boost lasts boostTime at
        // full speed, then slows down over 4 seconds.
        if (this.jumpingCharacterType != JumpingCharacterType.DrMocha)
            this.FinishWheelie();
        this.boostState = BoostState.Boosting;
        this.boostSlowDuration = 4f;
        this.boostSlowStartTime = GlobalState.time + boostTime;
        this.SetBoostAmount(true, 1f);
    }

    public virtual void SetBoostAmount(bool on, float alpha)
    {
        if (!on)
        {
            this.boostState = BoostState.None;
            this.boostShieldFx.SetState(this.boostState, 0.0f);
            this.StopConstantShake();
        }
        else
        {
            // SmoothStep eases the fade, so the shield and the shake (at most 0.1 on each axis)
            // fall slowly at the ends and faster in the middle.
            float boostAlpha = Mathf.SmoothStep(0.0f, 1f, alpha);
            this.boostShieldFx.SetState(this.boostState, boostAlpha);
            float shakeRange = boostAlpha * 0.1f;
            this.SetConstantShake(new Vector3(shakeRange, shakeRange, shakeRange), Vector3.zero);
        }
    }

    public virtual void RestartGame()
    {
        this.StartCoroutine(this.RestartGameCo());
    }

    public virtual IEnumerator RestartGameCo()
    {
        Music.GetInstance().StopMusic();
        this.achievementUI.ReportCompletedAchievements();
        this.CommitLocalStatsToPlayerPrefs();
        // Time runs almost frozen during the reset, and one frame passes at that scale before and
        // after the reset work. Normal speed comes back only after a garbage collection and the
        // second frame.
        Time.timeScale = 1E-05f;
        yield return null;
        if (this.witchIsActive)
        {
            BikeSettings.Cleanup();
            this.witchIsActive = false;
        }
        this.didSurviveThisGame = false;
        this.countDownObject.StartCountdown(true);
        GlobalState.GetInstance().timeOfDay.RandomizeCycleOffset();
        this.kryptonStatus = KryptonStatus.Krypton;
        // The player is spawned before Restart and the subsystem restarts. Cone handler, cop
        // lights, warning icon and shock icon are reset only if they are present.
        this.SpawnPlayer();
        BikeSettings bikeSettings = BikeSettings.GetBikeSettings();
        if (bikeSettings.character == CurrentCharacter.ScaryHarry)
            this.bikeState.ResetBonus();
        this.Restart();
        this.globalState.roadDir.Restart();
        this.diffProg.Restart();
        if (this.coneHandler != null)
            this.coneHandler.Restart();
        this.globalState.Restart();
        if (this.copLights != null)
            this.copLights.Restart();
        if (this.warningIcon != null)
            this.warningIcon.Restart();
        this.nailWarningLeft.fltTireAudio.Restart();
        if (this.shockIcon && this.shockIcon.gameObject.activeInHierarchy)
            this.shockIcon.Restart();
        System.GC.Collect();
        yield return null;
        Time.timeScale = 1f;
    }

    public virtual IEnumerator ContinueGame(bool helmetWasEquipped, bool wasFirstAid)
    {
        // A continue takes about 8 seconds after a crash, or about 6.5 seconds after first aid,
        // which skips the first pause. Helmet rescue takes priority over the first-aid and
        // survived banners. The cars are hidden and the player respawns, and continuing stays true
        // for 5.15 seconds after the respawn.
        this.continuing = true;
        this.copLights.gameObject.SetActive(false);
        this.globalState.trafficDir.PartTraffic();
        if (!wasFirstAid)
            yield return new WaitForSeconds(1.4f);
        if (helmetWasEquipped)
            this.savedByHelmetUI.SetActive(true);
        else if (wasFirstAid)
            this.savedByFirstAidUI.SetActive(true);
        else
            this.survivedUI.SetActive(true);
        yield return new WaitForSeconds(1.4f);
        this.globalState.trafficDir.HideAllCars();
        this.SpawnPlayer();
        this.globalState.trafficDir.ContinueScenarios();
        this.copLights.RestartCop();
        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(0.15f);
        yield return new WaitForSeconds(4f);
        this.continuing = false;
        this.continueDistance = false;
    }

    /// <summary>
    /// Inserts score into a ten-place table stored in PlayerPrefs. Empty slots read as -1, so any
    /// score of 0 or more can fill them. A new score goes above the first entry it strictly beats,
    /// so ties rank below older scores, and later entries move down one place, with the tenth
    /// dropping off. For example, [500, 300, 100, -1…] plus 200 becomes [500, 300, 200, 100, -1…].
    /// </summary>
    public virtual void CommitLocalScore(int score)
    {
        LocalScore[] storedScores = new LocalScore[10];
        LocalScore[] newScores = new LocalScore[10];
        int i = 0;
        int j = 0;
        for (i = 0; i < 10; ++i)
        {
            string nameKey = "PlayerName" + UnityBuiltins.parseInt(i + 1);
            string scoreKey = "Score" + UnityBuiltins.parseInt(i + 1);
            storedScores[i] = new LocalScore();
            storedScores[i].playerName = PlayerPrefs.GetString(nameKey, NameField.GetDefaultNameChange());
            storedScores[i].score = PlayerPrefs.GetInt(scoreKey, -1);
            newScores[i] = new LocalScore();
        }
        for (i = 0; i < 10; ++i)
        {
            if (score > storedScores[i].score)
            {
                newScores[i].score = score;
                newScores[i].playerName = PlayerPrefs.GetString("Player Name", NameField.GetDefaultNameChange());
                this.lastLocalIndex = i;
                break;
            }
            newScores[i] = storedScores[i];
        }
        // When no entry is beaten, i ends at 10 and this loop does nothing. The table is written
        // back unchanged and lastLocalIndex is left as it was.
        for (j = i + 1; j < 10; ++j)
            newScores[j] = storedScores[j - 1];
        for (i = 0; i < 10; ++i)
        {
            PlayerPrefs.SetString("PlayerName" + UnityBuiltins.parseInt(i + 1), newScores[i].playerName);
            PlayerPrefs.SetInt("Score" + UnityBuiltins.parseInt(i + 1), newScores[i].score);
        }
    }

    public virtual void NameChanged()
    {
        // Names are updated only after the run has ended. The saved local entry is renamed only if
        // this run placed in the table and the stats were committed.
        if (this.isAlive)
            return;
        if (this.globalScoreHandler)
            this.StartCoroutine_Auto(this.globalScoreHandler.ResubmitScore());
        if (this.lastLocalIndex == -1 || !this.didUpdateStats)
            return;
        PlayerPrefs.SetString("PlayerName" + UnityBuiltins.parseInt(this.lastLocalIndex + 1), PlayerPrefs.GetString("Player Name", NameField.GetDefaultNameChange()));
    }
}
