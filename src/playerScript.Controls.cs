    /*
     * Runs the player's bike each frame. It reads touch or button input to start and end wheelies,
     * poses, the horn and the special jumps, then applies lane steering, shoulder hazards and
     * camera offsets. WheelieLogic is the hub: it refreshes the wheelie button edge, runs
     * DoingWheelieLogic or PostWheelieLogic, and then starts or ends the wheelie. StartWheelie and
     * FinishWheelie switch the exhaust, camera and cooldown state that the per-frame methods later
     * read. Timers are absolute GlobalState.time stamps (nextWheelieTime, nextHornTime,
     * burstEndTime and others) that are compared each frame rather than counted down.
     * PlayerSteeringLogic reads the flags the other methods set, such as wheelie, inJump, inPose,
     * nailDeath and busted, to choose how input moves the bike.
     */
    using System.Collections;
    using UnityEngine;

    public partial class playerScript : MonoBehaviour
    {
        /// <summary>
        /// Maps the bike's roll to two lean blend weights in the 0 to 1 range, so only one side is
        /// weighted at a time; outside the Driving state both are cleared.
        /// </summary>
        public virtual void LeanLogic()
        {
            // localEulerAngles reports z in the 0 to 360 range, so a left lean arrives as a large
            // angle such as 350 and is folded back to a negative one below.
            float curAngle = _transform.localEulerAngles.z;
            
            if (nikitaState == NikitaState.Driving)
            {
                if (curAngle > 180) //Lean Left
                {
                    // Example with leanAnimMaxAngle 20: an angle of 350 becomes -10, which gives
                    // leanLeft a weight of 0.5; anything past -20 is clamped, so the weight never
                    // exceeds 1.
                    curAngle = Mathf.Max(curAngle - 360, -leanAnimMaxAngle);
                    leanRight.weight = 0;
                    leanLeft.weight = -curAngle / leanAnimMaxAngle;
                }
                else //Lean Right
                {
                    // Angles from 0 to 180 count as a right lean; the clamp keeps the weight at
                    // most 1, e.g. 30 with a maximum of 20 gives 1.
                    curAngle = Mathf.Min(curAngle, leanAnimMaxAngle);
                    leanRight.weight = curAngle / leanAnimMaxAngle;
                    leanLeft.weight = 0;
                }
            }
            else
            {
                leanRight.weight = 0;
                leanLeft.weight = 0;
            }
        }

        /// <summary>
        /// Each argument switches one particle emitter; Ignore leaves that emitter as it is, and an
        /// emitter reference that fails Unity's bool test is skipped.
        /// </summary>
        public virtual void SetBikeFX(BikeFXState normalExhaustState, BikeFXState wheelieExhaustState, BikeFXState overheatEffectState)
        {
            if (normalExhaustState != BikeFXState.Ignore && normalExhaustEffect)
            {
                // When there is no separate wheelie exhaust, a request to turn the wheelie exhaust
                // on keeps the normal exhaust emitting instead, so a wheelie still shows exhaust.
                if (!wheelieExhaustEffect && wheelieExhaustState == BikeFXState.On)
                    normalExhaustEffect.emit = true;
                else
                    normalExhaustEffect.emit = normalExhaustState == BikeFXState.On;
            }
            if (wheelieExhaustState != BikeFXState.Ignore && wheelieExhaustEffect)
                wheelieExhaustEffect.emit = wheelieExhaustState == BikeFXState.On;
            if (overheatEffectState != BikeFXState.Ignore && overheatEffect)
                overheatEffect.emit = overheatEffectState == BikeFXState.On;
        }

        public virtual bool InteractingWithGUI()
        {
            // True only for a focused, active GUI object other than the swipe handler, so swipe
            // steering never counts as GUI interaction; StartWheelie uses this to ignore presses
            // aimed at the interface.
            return globalState.guiInteraction.focus != null && globalState.guiInteraction.focus != swipeHandler.gameObject && globalState.guiInteraction.focus.activeInHierarchy;
        }

        public virtual void JumpComingUp()
        {
            // The alert is raised only while the icon is active in the hierarchy.
            if (shockIcon.gameObject.activeInHierarchy)
                shockIcon.Alert();
        }

        ///////////////////////////
        //Dr. Mocha Functions
        ///////////////////////////

        public virtual void SegwayStartHover()
        {
            // Ignored if already airborne, so a repeated wheelie start cannot reset a running
            // hover; while jumpUpdate is set, DrMochaJumpLogic drives the height.
            if (inJump) return;
            jumpStartDistance = distanceTraveled;
            inJump = true;
            jumpUpdate = true;
            // jumpFactor is reused as the fall speed once SegwayEndHover sets cycleBack, so it
            // must start at zero here.
            jumpFactor = 0;
            cycleBack = false;
            hoverEffect.power = 1.0f;
        }

        public virtual void DrMochaJumpLogic()
        {
            // While cycleBack is false the bike rises toward height 3.5; otherwise it falls back
            // to initialPos.y with growing speed, and then all jump state is cleared.
            if (!isAlive) return;

            if (!cycleBack)
            {
                //Hover Up
                if (_transform.position.y < 3.4f)
                {
                    // Each frame moves a fraction of the remaining gap toward 3.5, and adjustment
                    // stops past 3.4, so the rise slows near the top instead of snapping.
                    Vector3 pos = _transform.position;
                    pos.y = Mathf.Lerp(_transform.position.y, 3.5f, GlobalState.deltaTime * 4);
                    _transform.position = pos;
                }
                // Hover power falls as the overheat meter fills: an overheatPercent of 0.25 gives
                // a power of 0.75.
                hoverEffect.power = Mathf.Clamp01(1.0f - overheatPercent);
                // The arguments grow as power is lost: at full power they are (4, 0.5, 0), and at
                // zero power (8, 0.5, 1).
                UpdateHoverWobble(4 * (1.0f - hoverEffect.power) + 4, 0.5f, 1.0f - hoverEffect.power);
            }
            else
            {
                // Descent moves down by jumpFactor times delta time each frame, while jumpFactor
                // grows by 30 per second until it is at least 15, so the fall speeds up for about
                // half a second and then holds.
                if (_transform.position.y > initialPos.y)
                {
                    //Deccelerate
                    Vector3 pos = _transform.position;
                    pos.y -= jumpFactor * GlobalState.deltaTime;
                    _transform.position = pos;
                    if (jumpFactor < 15)
                        jumpFactor += 30 * GlobalState.deltaTime;
                }
                else
                {
                    // At or below ground height the bike snaps to initialPos.y, signals the
                    // landing and clears the jump, combo and cycleBack flags so a new hover can
                    // start; the bike and rider models return to their initial local position.
                    bikeState.OnLand();
                    Vector3 pos = _transform.position;
                    pos.y = initialPos.y;
                    _transform.position = pos;
                    jumpUpdate = false;
                    cycleBack = false;
                    inJump = false;
                    curJumpScore = 0;
                    curJumpCombo = 0;
                    highResBikeTransform.localPosition = initialHighResBikePosition;
                    animatedRiderTransform.localPosition = initialHighResBikePosition;
                }
            }

        }

        public virtual void SegwayEndHover()
        {
            // Only starts the descent; DrMochaJumpLogic does the falling and the landing on later
            // frames.
            cycleBack = true;
            hoverEffect.power = 0;
        }

        public virtual void PickedUpRocketPart(Vector3 pickupPos) {
            // Runs as a coroutine because a completed set waits 1.75 seconds before the boost
            // starts.
            StartCoroutine(DoPickedUpRocketPart(pickupPos));
        }

        public virtual IEnumerator DoPickedUpRocketPart(Vector3 pickupPos) {
            boosterPieceAmount++;
            int boosterPiecesNeeded = 4;
            StartCoroutine(RocketPartPickupFX(pickupPos));
            // Four pieces make a boost. On the first piece the meter is first set to zero out of
            // four with a last argument of false, then updated to the current count.
            if (boosterPieceAmount == 1)
                SetBonusMeterValue(0, 0, 4, false);
            SetBonusMeterValue(boosterPieceAmount, 0, boosterPiecesNeeded, true);
            audioSource.PlayOneShot(rocketPickupSound);
            // Example: the fourth pickup brings the count to 4 and resets it to 0 for the next
            // set. It freezes the game for 1.75 seconds, matching the wait below, plays the boost
            // voice after cutting other character audio, and then calls StartBoost(5).
            if (boosterPieceAmount >= boosterPiecesNeeded) {
                //Do Boost
                boosterPieceAmount = 0; //Reset for accumulating more boosters.
                globalState.FreezeGame(1.75f);
                //Fire Rocket Dude
                StartCoroutine(bikeState.PlayVoiceDialog(VocalSampleType.RocketBoost));
                //Cut Off Character Audio
                bikeState.StopAllSound();
                yield return new WaitForSeconds(1.75f);
                StartBoost(5);
            }
        }

        ///////////////////////
        //Krypton Functions
        ///////////////////////

        public virtual void KryptonJump(float velocity, SlamDirection dir) {
            // Up starts a jump only when not already jumping, not boosting and past
            // nextKryptonJumpTime, and it ends any wheelie. Down turns an airborne jump into a
            // slam.
            if (dir == SlamDirection.Up) {
                if (inJump || boostState != BoostState.None || GlobalState.time < nextKryptonJumpTime) return;
                riderAnimations.CrossFade("Jumping", 0);
                jumpStartDistance = distanceTraveled;
                inJump = true;
                FinishWheelie();
                jumpUpdate = true;
                jumpFactor = 0;
                jumpSlam = false;
            }
            else if (dir == SlamDirection.Down) {
                //Slam the bike.
                if (!inJump || _transform.position.y < 2) return;
                // A slam needs the bike to be in a jump and at a height of 2 or more;
                // weightPercent scales with swipe velocity, e.g. 25 gives 0.5.
                jumpSlam = true;
                weightPercent = velocity / 50; // 50 is the max slam velocity
            }
        }

        public virtual void KryptonSlam(float velocity, SlamDirection dir) {
            // Ignored while a slam is already running, while jumping, while holdJumpEffect is set,
            // or during any boost; setting doSlam below blocks further calls for as long as it
            // stays true.
            if (doSlam || inJump || holdJumpEffect || boostState != BoostState.None) return;
            tal.enabled = false;
            doSlam = true;
            cycleBack = false;
            // slamTime marks 0.1 seconds ahead; PlayerSteeringLogic calls KryptonSlamLogic every
            // frame while doSlam is set.
            slamTime = GlobalState.time + 0.1f;
            kryptonRun.speed = 3;
            kryptonSlide = true;
            slamEffect.gameObject.SetActive(true);
            GarletecUtils.PlayRandomSound(staticAudioSource, slamSounds, true);
            // Each side enables its own lean component and disables the other. The slam effect is
            // moved 0.7 in local x from wherever it currently sits: positive for Left, negative
            // for Right.
            if (dir == SlamDirection.Left) {
                curKryptonLeanState = SlamDirection.Left;
                kryptonLeanLeft.enabled = true;
                kryptonLeanRight.enabled = false;
                weightPercent = velocity / 50; // 50 is the max slam velocity
                Vector3 pos = slamEffect.transform.localPosition;
                pos.x += 0.7f;
                slamEffect.transform.localPosition = pos;
            }
            else if (dir == SlamDirection.Right) {
                curKryptonLeanState = SlamDirection.Right;
                kryptonLeanRight.enabled = true;
                kryptonLeanLeft.enabled = false;
                weightPercent = velocity / 50; // 50 is the max slam velocity
                Vector3 pos = slamEffect.transform.localPosition;
                pos.x -= 0.7f;
                slamEffect.transform.localPosition = pos;
            }
        }

        /////////////////////////
        //General functions
        /////////////////////////
        #region inputLogic
        public virtual void StartPoseWheelie()
        {
            // Aims the pitch 30 percent past wheeliePitch, the same raised target StartWheelie
            // uses; e.g. 20 gives 26.
            tal.SetTargetPitch(wheeliePitch + wheeliePitch * 0.3f);
            if (hasThrottleAnimation)
                riderAnimations.CrossFade("ThrottleIntro", 0.2f);
        }

        public virtual void StartPoseNoWheelie()
        {
            if (hasThrottleAnimation)
                riderAnimations.CrossFade("ThrottleIntro", 0.2f);
        }

        public virtual void EndPoseWheelie()
        {
            // A target pitch of zero levels the bike.
            tal.SetTargetPitch(0);
        }

        public virtual bool RefreshWheelieButtonState()
        {
            // Updates wheelieButtonDown and returns true only on the frame it changes from up to
            // down; a release or an unchanged state returns false.
            bool wasDown = wheelieButtonDown;
            //If in touch controls mode, it's sorta special cased
            if (touchControls) {
                //Using touchControls
                if (wheelieButtonDown && Input.touchCount == 1)
                    wheelieButtonDown = Input.touches[0].fingerId == wheelieFingerId;
                else if (!wheelieButtonDown && Input.touchCount == 2) {
                    // With touch controls the first finger steers, so a second finger starts the
                    // wheelie and its id is stored. With one touch left, the button stays down
                    // only if that touch is the stored finger; with no touches it is released.
                    wheelieButtonDown = true;
                    wheelieFingerId = Input.touches[1].fingerId;
                }
                else if (Input.touchCount < 2)
                    wheelieButtonDown = false;

            }
            else {
                // Without touch controls, exactly one touch counts as the button; zero or several
                // touches release it.
                wheelieButtonDown = Input.touchCount == 1;
            }
            return (wasDown != wheelieButtonDown) ? wheelieButtonDown : false;
        }

        public virtual void WheelieLogic() {
            // Nothing happens before the countdown ends or while being pulled over or pulling back
            // out.
            if (!countDownObject.finishedCountdown) return;

            if (busted || pullOut) return;

            // Runs before the checks below so wheelieButtonDown is current and the press edge is
            // not lost.
            bool touchThreshold = RefreshWheelieButtonState();

            // A wheelie or pose can start only after the button has been released since the last
            // start, because StartWheelie clears wheelieRepressed; holding the button through a
            // cooldown therefore does not start one on its own.
            if (!wheelieButtonDown)
                wheelieRepressed = true;

            if (jumpUpdate && jumpingCharacterType != JumpingCharacterType.DrMocha)
                return; //This exists so the user can't initiate a wheelie while doing their butt jump.

            // Per-frame update for the current phase: gauges, overheat and bobbing during a
            // wheelie, and cooling and gauge decay after it.
            if (wheelie)
                DoingWheelieLogic();
            else
                PostWheelieLogic();

            if (wheelieButtonDown && wheelieRepressed) {
                if (!wheelie && !inJump && !inPose) {
                    //If you press it again you STARt the wheelie
                    if (GlobalState.time >= nextWheelieTime) {
                        // Inside an active trick zone and within 1.55 of the centre line, the
                        // press performs a pose instead of a wheelie and turns off the lean
                        // components.
                        if (globalState.trafficDir.trickZoneActive && warningIcon.lanesAreActive
                            && _transform.position.x < 1.55f && _transform.position.x > -1.55f) {
                            bikeState.DoPose();
                            leanLeft.enabled = false;
                            leanRight.enabled = false;
                            inPose = true;
                        }
                        else
                            StartWheelie();
                    }
                    else {
                        // During cooldown the failure sound plays only on the press frame, not on
                        // every frame the button is held.
                        if (touchThreshold)
                            audioSource.PlayOneShot(overheatedFailedWheelieSound);
                    }
                }
            }
            else if (!wheelieButtonDown && (wheelie || inPose)) {
                // For burst wheelies, a release ends the wheelie early only if burstCanEndEarly is
                // set and at least 0.25 seconds have passed; otherwise the burst runs until
                // DoingWheelieLogic ends it at burstEndTime.
                if (usesBurst) {
                    if (!burstCanEndEarly || GlobalState.time - wheelieStartTime < 0.25f)
                        return;
                }
                if (inPose) {
                    bikeState.StopPose();
                    inPose = false;
                }
                else
                    FinishWheelie();
                
            }
        }

        public virtual void StartWheelie()
        {
            // Boosting blocks wheelies except for JumpingCharacterType.DrMocha, whose wheelie is
            // the hover.
            if (boostState != BoostState.None && jumpingCharacterType != JumpingCharacterType.DrMocha) return;

            if (wheelie)
                return;

            bool threshold = true;

            // A single touch in the top eighth of the camera's pixel rectangle does not start a
            // wheelie; e.g. with a pixel height of 800 and a yMax of 800, touches at y 700 or
            // above are ignored.
            if (Input.touchCount == 1)
                threshold = Input.GetTouch(0).position.y < mainCamera.pixelRect.yMax - mainCamera.pixelHeight / 8;

            if (InteractingWithGUI())
                return;

            if (!threshold)
                return;

            wheelie = true;
            // Cleared so the button must be released before the next start.
            wheelieRepressed = false;

            if (cackleSounds != null && cackleSounds.Length > 0) {
                //Cackle when starting wheelie.
                int soundToPlay = Random.Range(0, cackleSounds.Length);
                // The int overload of Random.Range excludes its upper bound, so every clip index
                // is valid.
                audioSource.PlayOneShot(cackleSounds[soundToPlay]);
            }

            if (jumpingCharacterType == JumpingCharacterType.Megan) {
                // Resets the suspension indicator at wheelie start; DoingWheelieLogic refills it
                // over the next half second.
                SuspensionCrunch(false);
                shockIcon.SetPercent(0, false);
            }

            if (hasThrottleAnimation && nikitaState == NikitaState.Driving)
                riderAnimations.CrossFade("ThrottleIntro", 0.2f);
            if (hasBrakes && brakeLight != null)
                brakeLight.SetActive(true);
            pitchDown = true;
            bikeState.OnWheelie();
            tal.OnWheelie();
            // wheelieStartTime measures the whole wheelie, while wheeliePitchStartTime restarts at
            // each bob.
            wheeliePitchStartTime = GlobalState.time;
            wheelieStartTime = GlobalState.time;
            // The bonus and the suspension fill both key off the same half second after the start.
            nextWheelieBonus = GlobalState.time + 0.5f;
            suspensionDownTime = GlobalState.time + 0.5f;
            // Cleared so FinishWheelie picks the normal cooldown unless this wheelie overheats.
            overheated = false;
            if (usesBurst)
                burstEndTime = GlobalState.time + burstDuration;
            tal.SetTargetPitch(wheeliePitch + wheeliePitch * 0.3f);
            // The exhaust swaps to the wheelie emitter, and the overheat emitter is left as it
            // was.
            SetBikeFX(BikeFXState.Off, BikeFXState.On, BikeFXState.Ignore);
            if (cameraShakeOnWheelie)
                CameraShake(cameraShakeOnWheelieParams);
            // When the effect changes over time, PlayerSteeringLogic scales the constant shake
            // each frame instead.
            if (constantShakeOnWheelie && !wheelieChangeOverTime)
                SetConstantShake(constantShakeOnWheelieParams.positionRange, constantShakeOnWheelieParams.angleRange);
            if (cameraZoomOnWheelie)
                CameraZoom(cameraZoomOnWheelieValue, cameraZoomOnWheelieDuration);
            if (jumpingCharacterType == JumpingCharacterType.DrMocha)
                SegwayStartHover();
        }

        public virtual void DoingWheelieLogic()
        {
            // Sets playerHasWheelied to 1 on every frame once the wheelie is past the half-second
            // bonus time.
            if (GlobalState.time >= nextWheelieBonus)
                playerHasWheelied = 1;

            // The burst gauge fills linearly with elapsed time, e.g. 1 second into a 2-second
            // burst shows 0.5; when time runs out the wheelie ends and the rest of this update is
            // skipped.
            if (usesBurst) {
                if (GlobalState.time < burstEndTime)
                    gage.SetPercent((GlobalState.time - wheelieStartTime) / burstDuration, false);
                else {
                    FinishWheelie();
                    return;
                }
            }
                

            if (enableWheelieBob) {
                // After wheelieBlipTime, the target pitch alternates between 30 percent above and
                // 30 percent below wheeliePitch, switching each time wheeliePitchTime has passed
                // since the last switch.
                if (pitchDown && GlobalState.time - wheelieStartTime > wheelieBlipTime && useBalanceCycle && GlobalState.time - wheeliePitchStartTime > wheeliePitchTime) //Once the wheelie passes the blip time.
                {
                    tal.SetTargetPitch(wheeliePitch - wheeliePitch * 0.3f);
                    pitchDown = false;
                    pitchPercent = 0;
                    wheeliePitchStartTime = GlobalState.time;
                }
                else if (!pitchDown && GlobalState.time - wheelieStartTime > wheelieBlipTime && useBalanceCycle && GlobalState.time - wheeliePitchStartTime > wheeliePitchTime) //Once the wheelie passes the blip time.
                {
                    tal.SetTargetPitch(wheeliePitch + wheeliePitch * 0.3f);
                    pitchDown = true;
                    wheeliePitchStartTime = GlobalState.time;
                }
            }

            if (canOverheat) {
                // Heat rises at overheatSpeed per second, so a speed of 0.2 overheats an empty
                // meter in 5 seconds. Reaching 1 clamps the meter, marks the bike overheated,
                // shows the overheat effect, flashes the gauge for the recovery duration and ends
                // the wheelie.
                overheatPercent += GlobalState.deltaTime * overheatSpeed;
                if (overheatPercent >= 1) {
                    overheatPercent = 1;
                    overheated = true;
                    SetBikeFX(BikeFXState.Ignore, BikeFXState.Ignore, BikeFXState.On);
                    gage.FlashGage(overheatRecoveryDuration);
                    SuspensionCrunch(false);
                    FinishWheelie();
                    return;
                }
                gage.SetPercent(overheatPercent, false);
            }

            if (jumpingCharacterType == JumpingCharacterType.Megan) {
                // The shock icon fills linearly from the wheelie start to suspensionDownTime, half
                // a second later; e.g. 0.25 seconds in gives 0.5, and after that it stays full.
                if (GlobalState.time >= suspensionDownTime)
                    shockIcon.SetPercent(1.0f, false);
                else
                    shockIcon.SetPercent((GlobalState.time - wheelieStartTime) / (suspensionDownTime - wheelieStartTime), false);
            }

            // Once the intro clip has finished, the throttle clip is started; checking both clips
            // avoids restarting either one.
            if (hasThrottleAnimation && !riderAnimations.IsPlaying("ThrottleIntro") && !riderAnimations.IsPlaying("Throttle") && nikitaState == NikitaState.Driving)
                riderAnimations.Play("Throttle");

            // Eases in at 0.5 per second, so it reaches 1 after two seconds and is capped there;
            // PostWheelieLogic eases it out, and PlayerSteeringLogic blends steering sensitivity
            // with it.
            wheelieEaseInOut += GlobalState.deltaTime * 0.5f;
            if (wheelieEaseInOut > 1)
                wheelieEaseInOut = 1;
        }

        public virtual void FinishWheelie()
        {
            // Returns at once when no wheelie is running, so callers such as KryptonJump can call
            // it freely.
            if (!wheelie)
                return;

            if (hasThrottleAnimation && !inJump && nikitaState == NikitaState.Driving)
                riderAnimations.CrossFade("Driving", 0.2f);
            if (hasBrakes && brakeLight != null)
                brakeLight.SetActive(false);

            // Skipped mid-jump so the zoom is not reset while airborne.
            if (cameraZoomOnWheelie && !inJump)
                CameraZoom(0, cameraZoomOnWheelieDuration);

            if (constantShakeOnWheelie)
                StopConstantShake();

            bikeState.WheelieOff();
            tal.WheelieOff();
            wheelie = false;
            finishingWheelie = true;
            curWheelieCombo = 0;
            tal.SetTargetPitch(0);
            wheelieEndTime = GlobalState.time;
            wheelieEndDist = distanceTraveled;
            // The full wheelie length, used for the achievements below.
            wheelieDur = GlobalState.time - wheelieStartTime;

            // An overheated wheelie locks out new ones for the whole recovery time; otherwise the
            // regular cooldown applies, and heat starts draining after
            // overheatCooldownWaitDuration.
            if (overheated)
                nextWheelieTime = GlobalState.time + overheatRecoveryDuration;
            else {
                nextWheelieTime = GlobalState.time + wheelieCooldownDuration;
                overheatStartCooldownTime = GlobalState.time + overheatCooldownWaitDuration;
            }

            if (usesBurst) {
                // Stores how full the burst gauge was so PostWheelieLogic can drain it from that
                // level.
                burstCompletionPercent = gage.percent;
                gage.FlashGage(wheelieCooldownDuration);
            }
            SetBikeFX(BikeFXState.On, BikeFXState.Off, BikeFXState.Ignore);

            if (doWheelieAchievements) {

                totalWheelieDur += wheelieDur;

                // Kudos only for a new personal longest of at least 2 seconds, with the seconds
                // truncated, e.g. 3.7 shows as 3; JumpingCharacterType.Krypton gets no message.
                if (wheelieDur > longestWheelieDur) {
                    longestWheelieDur = wheelieDur;
                    if (wheelieDur >= 2 && jumpingCharacterType != JumpingCharacterType.Krypton)
                        Kudos(1, (int)wheelieDur + " second wheelie!");
                }

                // At most one duration achievement per wheelie, chosen by band; e.g. 12 seconds
                // gives Wheelie10 only.
                if (wheelieDur >= 5 && wheelieDur < 10)
                    achievementUI.ShowAchievement("Wheelie5");
                else if (wheelieDur >= 10 && wheelieDur < 30)
                    achievementUI.ShowAchievement("Wheelie10");
                else if (wheelieDur >= 30 && wheelieDur < 60)
                    achievementUI.ShowAchievement("Wheelie30");
                else if (wheelieDur >= 60)
                    achievementUI.ShowAchievement("Wheelie60");
                if (riderIsJohnny && wheelieDur > 30)
                    achievementUI.ShowAchievement("JohnnyWheelie30");
            }

            if (jumpingCharacterType == JumpingCharacterType.DrMocha)
                SegwayEndHover();
        }

        public virtual void PostWheelieLogic() 
        {
            // The burst gauge drains linearly from its stored level over wheelieCooldownDuration;
            // e.g. a stored 0.6 shows 0.3 halfway through. While the burst gauge is above zero,
            // the heat branch below is skipped.
            if (usesBurst && gage.percent > 0)
                gage.SetPercent((1.0f - (GlobalState.time - wheelieEndTime) / wheelieCooldownDuration) * burstCompletionPercent, false);
            else if (canOverheat) {
                // After an overheat, heat drops by 1 over overheatRecoveryDuration, so a full
                // meter empties in about the same time as the wheelie lockout; reaching 0 turns
                // the overheat effect off.
                if (overheated && overheatPercent > 0) {
                    //Cool off.
                    overheatPercent -= GlobalState.deltaTime / overheatRecoveryDuration;

                    if (overheatPercent <= 0) {
                        overheatPercent = 0;
                        SetBikeFX(BikeFXState.Ignore, BikeFXState.Ignore, BikeFXState.Off);
                    }
                    gage.SetPercent(overheatPercent, false);
                }
                else {
                    //Wait until the cooldown start time before starting overheat reduction
                    if (GlobalState.time >= overheatStartCooldownTime) {
                        // Normal cooling waits for overheatStartCooldownTime, then drains at
                        // overheatCooldownSpeed per second and never goes below 0.
                        overheatPercent -= GlobalState.deltaTime * overheatCooldownSpeed;

                        if (overheatPercent < 0)
                            overheatPercent = 0;
                        gage.SetPercent(overheatPercent, false);
                    }
                }
            }
            if (jumpingCharacterType == JumpingCharacterType.Megan)
                shockIcon.SetPercent(shockIcon.percent - GlobalState.deltaTime * 2, false);
            // Eases out at 1 per second, twice as fast as the ease-in, and stops at 0.
            wheelieEaseInOut -= GlobalState.deltaTime * 1;
            if (wheelieEaseInOut < 0)
                wheelieEaseInOut = 0;
        }

        public virtual IEnumerator DoHorn() {
            // Two honks 0.2 seconds apart; the horn counts as active for 0.55 seconds and cannot
            // sound again for 0.75.
            nextHornTime = GlobalState.time + 0.75f;
            hornActiveTime = GlobalState.time + 0.55f;
            audioSource.PlayOneShot(hornHonkSound);
            yield return new WaitForSeconds(0.2f);
            audioSource.PlayOneShot(hornHonkSound);
        }

        public virtual bool IsHornActive() {
            // Compared against the stamp DoHorn sets, so it turns false on its own without any
            // reset.
            return GlobalState.time < hornActiveTime;
        }

        public virtual void HornLogic() {
            if (GlobalState.time < nextHornTime)
                return;

            // Fires on a fresh first touch (lastTouchCount was 0) or on the Horn button; a touch
            // in the top eighth of the screen is ignored, like the wheelie start rule.
            if ((Input.touchCount >= 1 && lastTouchCount == 0) || Input.GetButtonDown("Horn")) {
                bool threshold = true;
                if (Input.touchCount >= 1)
                    threshold = Input.GetTouch(0).position.y < Screen.height - Screen.height / 8;
                if (threshold)
                    StartCoroutine(DoHorn());
            }
        }

        public virtual IEnumerator DoNailDeath() {
            // Plays the voice line for JumpingCharacterType.Krypton and the tyre sound for
            // everyone else.
            if (jumpingCharacterType == JumpingCharacterType.Krypton)
                StartCoroutine(bikeState.PlayVoiceDialog(VocalSampleType.NailDeathVocals));
            else
                audioSource.PlayOneShot(poppedTire);
            // Set before the short wait so NailWarningLogic stops at once and steering switches to
            // its nailDeath branch.
            nailDeath = true;
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(PlayerDeath(null, false));
            achievementUI.ShowAchievement("FlatTire");
        }

        public virtual void DisableNailWarnings() {
            nailWarningLeft.gameObject.SetActive(false);
            nailWarningRight.gameObject.SetActive(false);
        }

        public virtual void NailWarningLogic() {

            if (nailDeath || busted || pullOut || boostState != BoostState.None)
                return;

            bool jumpException = false;
            if (inJump && jumpingCharacterType == JumpingCharacterType.DrMocha)
                jumpException = true;
            // Past the left shoulder (positive x) or the right shoulder (negative x), time builds
            // up in nailDeathCounter, the camera follows, and that side's warning shows until the
            // counter reaches nailDeathTime, when the death starts. A DrMocha hover is exempt.
            if (_transform.position.x > leftShoulderPos && !jumpException) {
                nailDeathCounter += GlobalState.deltaTime;
                cameraFollowStrength = 0.1f;
                if (nailDeathCounter >= nailDeathTime) {
                    nailWarningLeft.gameObject.SetActive(false);
                    // The early return on nailDeath at the top stops this from starting twice.
                    StartCoroutine(DoNailDeath());
                }
                else
                {
                    nailWarningLeft.gameObject.SetActive(true);
                }

            }
            else if (_transform.position.x < rightShoulderPos && !jumpException) {
                nailDeathCounter += GlobalState.deltaTime;
                cameraFollowStrength = 0.1f;
                if (nailDeathCounter >= nailDeathTime) {
                    nailWarningRight.gameObject.SetActive(false);
                    StartCoroutine(DoNailDeath());
                }
                else
                {
                    nailWarningRight.gameObject.SetActive(true);
                }
            }
            else {
                if (nailWarningLeft.gameObject.activeSelf)
                    nailWarningLeft.gameObject.SetActive(false);
                if (nailWarningRight.gameObject.activeSelf)
                    nailWarningRight.gameObject.SetActive(false);
                // Back on the road, the counter drains at the same rate it grew, so short repeated
                // visits still add up; the camera stops following unless a jump is in progress.
                nailDeathCounter -= GlobalState.deltaTime;
                if (nailDeathCounter < 0)
                    nailDeathCounter = 0;
                if (!inJump)
                    cameraFollowStrength = 0;
            }
        }

        public virtual void CameraLogic() {
            // Rebuilds the camera's local position and angles from the base adjustments every
            // frame, then adds the transition, follow, shake and zoom offsets, so no offset
            // outlasts the frame that computes it.
            Vector3 cameraPos = cameraPosAdjust;
            Vector3 cameraAng = cameraAngleAdjust;
            float kryptonTransT;
            if (jumpingCharacterType == JumpingCharacterType.Krypton) {
                //NTS: These should only execute when changing between bike/krypton none.
                if (kryptonStatus != KryptonStatus.Krypton) {
                    // When kryptonStatus is not Krypton the offsets blend from the base values to
                    // zero; otherwise they blend from zero back to the base values. Each blend
                    // runs over two seconds from its own start stamp.
                    kryptonTransT = (GlobalState.time - kryptonTransformStartTime) / 2; //0 to 1
                    cameraPos = GarletecUtils.SmoothStepVector(cameraPos, Vector3.zero, kryptonTransT);
                    cameraAng = GarletecUtils.SmoothStepVector(cameraAng, Vector3.zero, kryptonTransT);
                }
                else {
                    kryptonTransT = (GlobalState.time - kryptonTransformEndTime) / 2; //0 to 1
                    cameraPos = GarletecUtils.SmoothStepVector(Vector3.zero, cameraPos, kryptonTransT);
                    cameraAng = GarletecUtils.SmoothStepVector(Vector3.zero, cameraAng, kryptonTransT);
                }

            }
            //Camera change with player position
            if (cameraFollowStrength > 0 || cameraFollowX > 0.001f || cameraFollowX < -0.001f) {
                // Follow keeps updating while strength is set or the offset is not yet near zero,
                // so it eases back to centre after strength returns to 0. The target opposes the
                // player's x, e.g. x 3 with strength 0.1 targets -0.3, with a half-second
                // smoothing time.
                cameraFollowX = Mathf.SmoothDamp(cameraFollowX, -_transform.position.x * cameraFollowStrength, ref cameraFollowVel, 0.5f);
                cameraPos += new Vector3(cameraFollowX, 0, 0);
            }
            else
                cameraFollowX = 0;
            //Shake
            float t, tPrime;
            if (GlobalState.time < shake.endTime) {
                // tPrime falls from 1 to 0 over the shake duration, so the random offsets shrink
                // linearly; e.g. halfway through they are at most half the range.
                t = (GlobalState.time - shake.startTime) / shake.@params.duration; //We use this for shaking magnitude.
                tPrime = 1.0f - t;
                //Position
                if (shake.@params.posMagnitude > 0.0001f) {
                    shake.posOffset = new Vector3(Random.Range(-shake.@params.positionRange.x, shake.@params.positionRange.x), Random.Range(-shake.@params.positionRange.y, shake.@params.positionRange.y), Random.Range(-shake.@params.positionRange.z, shake.@params.positionRange.z)) * tPrime;
                    cameraPos += shake.posOffset;
                }
                //Angle
                if (shake.@params.angleMagnitude > 0.0001f) {
                    shake.angleOffset = new Vector3(Random.Range(-shake.@params.angleRange.x, shake.@params.angleRange.x), Random.Range(-shake.@params.angleRange.y, shake.@params.angleRange.y), Random.Range(-shake.@params.angleRange.z, shake.@params.angleRange.z)) * tPrime;
                    cameraAng += shake.angleOffset;
                }
            }
            // Constant shake does not fade; it adds new random offsets each frame for as long as
            // its magnitudes stay above the threshold.
            if (constantShake.posMagnitude > 0.0001f)
                cameraPos += new Vector3(Random.Range(-constantShake.positionRange.x, constantShake.positionRange.x), Random.Range(-constantShake.positionRange.y, constantShake.positionRange.y), Random.Range(-constantShake.positionRange.z, constantShake.positionRange.z));
            if (constantShake.angleMagnitude > 0.0001f)
                cameraAng += new Vector3(Random.Range(-constantShake.angleRange.x, constantShake.angleRange.x), Random.Range(-constantShake.angleRange.y, constantShake.angleRange.y), Random.Range(-constantShake.angleRange.z, constantShake.angleRange.z));

            //Zoom FX

            if (allowZoomFX) {
                // Zoom eases from startValue to endValue over zoom.duration; a zero duration jumps
                // straight to the end value.
                if (curZoomValue != zoom.endValue) {
                    if (zoom.duration > 0)
                        curZoomValue = MathS.SmoothStep(zoom.startValue, zoom.endValue, (GlobalState.time - zoom.startTime) / zoom.duration);
                    else
                        curZoomValue = zoom.endValue;
                }
                if (curZoomValue > 0.001f || curZoomValue < -0.001f) {
                    // A zoom value of 1 moves the camera down 0.5 and forward 1, and pitches it by
                    // -1.6 degrees.
                    cameraPos += new Vector3(0, -curZoomValue * 0.5f, curZoomValue);
                    cameraAng += new Vector3(-curZoomValue * 1.6f, 0, 0);
                }
            }

            cameraTransform.localPosition = cameraPos;
            cameraTransform.localEulerAngles = cameraAng;
        }

        public virtual IEnumerator PlayBustedAnimation() {
            // Waits two seconds and stops if the bust ended in the meantime.
            yield return new WaitForSeconds(2.0f);

            if (!busted)
                yield break;

            if (witchIsActive) {
                witchFlying = true;
                audioSource.PlayOneShot(cackleSounds[Random.Range(0, 4)]);

                Vector3 target = new Vector3(4.5f, 13, -5);
                Vector3 start = _transform.position;
                Vector3 targetDir = (target - start).normalized;
                cameraFollowStrength = 0;
                float t = 0;
                // The step grows by 0.3 per second each frame, so the flight speeds up along a
                // fixed direction toward (4.5, 13, -5) until busted clears.
                while (busted) {
                    _transform.position += targetDir * t;
                    t += GlobalState.deltaTime * 0.3f;
                    yield return null;
                }
            }

            else {
                riderAnimations.CrossFade("Busted");
                SetBikeFX(BikeFXState.Off, BikeFXState.Off, BikeFXState.Off);
            }

            // The voice line comes one second later, and only when gotGoodJump is set or canJump
            // is false.
            if (gotGoodJump || !canJump) {
                yield return new WaitForSeconds(1);
                StartCoroutine(bikeState.PlayVoiceDialog(VocalSampleType.PulledOver));
            }

        }

        public virtual void PlayerSteeringLogic() {
            // The slam update runs ahead of steering on every frame that doSlam is set.
            if (doSlam)
                KryptonSlamLogic();



            if (busted && pullOver) {
                // Pull-over eases x from pullOverStartPos to -4.35 over two seconds; once there,
                // the busted animation starts a single time because pullOver is cleared.
                float amt = (GlobalState.time - pullOverStartTime);
                Vector3 pos = _transform.position;
                pos.x = MathS.SmoothStep(pullOverStartPos, -4.35f, amt / 2);
                _transform.position = pos;

                if (_transform.position.x <= -4.35f) {
                    StartCoroutine(PlayBustedAnimation());
                    pullOver = false;
                }
            }
            else {
                if (pullOut) {
                    // Pull-out eases back to x 0 over two seconds using the same start fields; the
                    // steering below still runs during it.
                    float amt = (GlobalState.time - pullOverStartTime) / 2;
                    Vector3 pos = _transform.position;
                    pos.x = MathS.SmoothStep(pullOverStartPos, 0, amt);
                    _transform.position = pos;
                    if (amt >= 1)
                        pullOut = false;
                }
                if (!ff) {
                    float dt = smoothDeltaTime;

                    float curSensitivity = 0;
                    float t = 0;
                    if (wheelieChangeOverTime && wheelie) {
                        // t is the 0 to 1 progress through wheelieChangeDuration. It sets the
                        // wheelie sensitivity, scales the constant shake ranges here, and later
                        // sets the unstable-wheelie gain.
                        t = MathS.Clamp01((GlobalState.time - wheelieStartTime) / wheelieChangeDuration);
                        curWheelieSensitivity = MathS.LerpUnclamped(wheelieSensitivity, wheelieMaxSensitivity, t);
                        SetConstantShake(constantShakeOnWheelieParams.positionRange * t, constantShakeOnWheelieParams.angleRange * t);
                    }
                    // With ease in and out, sensitivity blends from normal to wheelie by
                    // wheelieEaseInOut; without it the switch is immediate. DrMocha always uses
                    // normal sensitivity.
                    if (doWheelieEaseInOut)
                        curSensitivity = MathS.LerpUnclamped(sensitivity, curWheelieSensitivity, wheelieEaseInOut);
                    else {
                        if (wheelie)
                            curSensitivity = curWheelieSensitivity;
                        else
                            curSensitivity = sensitivity;
                    }
                    if (jumpingCharacterType == JumpingCharacterType.DrMocha)
                        curSensitivity = sensitivity;
                    float axis = GetInputAcceleration(true);

                    // Branches that set the target straight from the axis also set hitSpeedCap, so
                    // the target is cleared at the end of the frame. The other branches add to the
                    // target with a gain for each state and keep what builds up.
                    bool hitSpeedCap = false;

                    if (busted) {
                        // Busted holds the target at zero so input cannot move the bike during the
                        // pull-over.
                        iphoneAccelTarget.x = 0;
                    }
                    else if (nailDeath)
                        iphoneAccelTarget.x += axis * dt * 8.0f;
                    else if (inPose)
                        iphoneAccelTarget.x += axis * dt * poseSensitivity;
                    else if (isFlying) {
                        iphoneAccelTarget.x = axis;
                        hitSpeedCap = true;
                    }
                    else if (inJump) {
                        if (jumpingCharacterType == JumpingCharacterType.Krypton || jumpingCharacterType == JumpingCharacterType.DrMocha) {
                            iphoneAccelTarget.x = axis;
                            hitSpeedCap = true;
                        }
                        else {
                            
                            // Other riders keep their built-up drift in the air, adding input with
                            // the jumpSensitivity gain.
                            iphoneAccelTarget.x += axis * dt * jumpSensitivity;
                        } 
                    }
                    else if (executeCornerImpact || executeSideImpact)
                        iphoneAccelTarget.x += axis * dt * 0.1f;
                    else if (wheelie && wheelieIsUnstable) {
                        // An unstable wheelie drifts by building up input; when the wheelie
                        // changes over time, the gain moves from wheelieStability toward
                        // wheelieMaxStability with the same t.
                        if (wheelieChangeOverTime) {
                            float stabilityT = MathS.LerpUnclamped(wheelieStability, wheelieMaxStability, t);
                            iphoneAccelTarget.x += axis * dt * stabilityT;
                        }
                        else
                            iphoneAccelTarget.x += axis * dt * wheelieStability;
                    }
                    else {
                        iphoneAccelTarget.x = axis;
                        hitSpeedCap = true;
                    }

                    // The applied value moves dt times 4.5 of the remaining gap toward the target
                    // each frame, which smooths the input.
                    iphoneAccel.x = MathS.LerpUnclamped(iphoneAccel.x, iphoneAccelTarget.x, dt * 4.5f);

                    //With the sensitivity changes, the player often felt bad at low speed, or safe at high speed.
                    float weightedSensitivity = 0;
                    if (boostState == BoostState.Boosting)
                        weightedSensitivity = 10.0f;
                    else {
                        // Sensitivity scales with speed around 28: the factor is 1 at 28, 1.5 at
                        // 56, and 0.75 at 14, where it is further multiplied by a SmoothStep of
                        // 0.5. Boosting fixes it at 10, and while slowing down it moves from 10
                        // back to the speed-based value over boostSlowDuration.
                        weightedSensitivity = curSensitivity * (1.0f + ((playerSpeed / 28f) - 1) * 0.5f);
                        if (playerSpeed < 28)
                            weightedSensitivity *= MathS.SmoothStep(0, 1.0f, playerSpeed / 28f);
                        if (boostState == BoostState.SlowingDown)
                            weightedSensitivity = Mathf.Lerp(10.0f, weightedSensitivity, (GlobalState.time - boostSlowStartTime) / boostSlowDuration);
                        if (inJump && jumpingCharacterType == JumpingCharacterType.Krypton)
                            weightedSensitivity *= 0.5f;
                    }
                    //Steering updates positions
                    // Positive input moves the bike toward negative x.
                    Vector3 pos = _transform.position;
                    pos.x = _transform.position.x - iphoneAccel.x * weightedSensitivity * dt;
                    _transform.position = pos;
                    //Sidewall collisions
                    if (inJump || boostState != BoostState.None) {
                        // During jumps and boosts the bike is kept 0.5 inside the sidewall x
                        // values, and its sideways speed is zeroed on contact.
                        if (_transform.position.x > sidewallCollisionLeftX - 0.5f) {
                            Vector3 position = _transform.position;
                            position.x = sidewallCollisionLeftX - 0.5f;
                            _transform.position = position;

                            iphoneAccel.x = 0;
                            hitSpeedCap = true;
                        }
                        else if (_transform.position.x < sidewallCollisionRightX + 0.5f) {
                            Vector3 position = _transform.position;
                            position.x = sidewallCollisionRightX + 0.5f;
                            _transform.position = position;

                            iphoneAccel.x = 0;
                            hitSpeedCap = true;
                        }
                    }

                    if (hitSpeedCap)
                        iphoneAccelTarget.x = 0;
                }
            }

        }
        #endregion
    }
