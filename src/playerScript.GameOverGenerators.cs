/*
 * Runs the rider's end-of-run sequences as coroutines that advance one step per frame. In each
 * sequence, a nested generator type creates a fresh enumerator. Each shown MoveNext checks _state,
 * does one step, and then either yields a wait along with the next state number or returns false
 * to stop. An arrest either lets a donut buy the player out or starts the death sequence. A crash
 * builds and launches a ragdoll, then hands off to one of three places: the continue sequence
 * (helmet or a lucky survival roll), the first-aid kit UI, or the finalizing sequence, which shows
 * results and starts the store popup. The restart sequence resets the subsystems while time is
 * almost frozen. These sequences read and change fields on the owning playerScript, such as
 * busted, isAlive, continueDistance, helmetEquipped and firstAidKitsNeeded, and they start one
 * another through StartCoroutine_Auto.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class playerScript : MonoBehaviour
{
    internal sealed partial class GotBustedGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        /// <summary>
        /// Each enumeration gets a new enumerator bound to the player, so every run keeps its own
        /// _state and never shares progress with another run.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() => new playerScript.GotBustedGenerator.GotBustedEnumerator(player);
        /// <summary>
        /// The arrest sequence. State 0 chooses between dying (no donuts) and pulling over to offer
        /// a donut. State 2 pulls over after the death has started. States 3 and 4 show the donut
        /// dialog and poll it. State 5 saves stats after the offer is declined.
        /// </summary>
        [Serializable]
        internal sealed class GotBustedEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// The donut count is read in state 0 and kept as a field, because the dialog text is
            /// built one MoveNext later in state 3.
            /// </summary>
            internal int donuts;
            /// <summary>
            /// Holds the random index into copEatingSounds, chosen only when the cop accepts a
            /// donut.
            /// </summary>
            internal int soundIndex;
            internal playerScript player;

            public GotBustedEnumerator(playerScript player) => this.player = player;

            /// <summary>
            /// A Yield call stores the next state and a wait and keeps the coroutine running;
            /// returning false ends it. State 1 matches no branch, so after a step moves there, the
            /// next call simply returns false.
            /// </summary>
            public override bool MoveNext()
            {
                if (_state == 0)
                {
                    // While the player is evading a cop, the arrest is ignored completely and
                    // nothing is changed.
                    if (this.player.globalState.trafficDir.evadingCop)
                    {
                        return false;
                    }

                    this.player.FinishWheelie();
                    this.player.globalState.trafficDir.PartTraffic();
                    // busted stays true unless a donut is accepted below; FinalizeGame reads it to
                    // decide whether to show the busted text.
                    this.player.busted = true;
                    // The count drives the whole branch. For example, 0 means no offer, 1 gives
                    // the singular dialog text, and 3 gives "You have 3 donuts left".
                    this.donuts = AppStore.GetLocalItem("Donut01");
                    if (this.donuts == 0)
                    {
                        // With no donuts, the death sequence starts with bustedDeath true, which
                        // skips the ragdoll and goes straight to finalizing; the pull-over follows
                        // 4 seconds later in state 2.
                        this.player.globalState.trafficDir.DeactivateTrickForBusLane();
                        this.player.StartCoroutine_Auto(this.player.PlayerDeath(null, true));
                        return Yield(2, new WaitForSeconds(4));
                    }

                    // A player with donuts is pulled over first and asked 4 seconds later, in
                    // state 3.
                    this.player.PullOver();
                    return Yield(3, new WaitForSeconds(4));
                }

                if (_state == 2)
                {
                    this.player.PullOver();
                    YieldDefault(1);
                    return false;
                }

                if (_state == 3)
                {
                    // The plural wording is used only when more than one donut is left.
                    if (this.donuts > 1)
                        DeviceUtils.ShowYesNoAlertDialog(String.Format("You have {0} donuts left", this.donuts),
                            "Do you want to give one to the cop?");
                    else
                        DeviceUtils.ShowYesNoAlertDialog("You have 1 donut left",
                            "Do you want give it to the cop?");
                    // The state is set directly so that execution falls into the state 4 check
                    // within this same call, and the first poll happens immediately.
                    _state = 4;
                }

                if (_state == 4)
                {
                    // Yielding state 4 with no wait re-checks the dialog once per frame until it
                    // is dismissed.
                    if (DeviceUtils.IsAlertDialogShowing())
                    {
                        return YieldDefault(4);
                    }

                    // On acceptance, traffic scenarios resume, exactly one donut is consumed,
                    // busted is cleared, and the rider, bike and effects return to driving.
                    if (DeviceUtils.GetAlertDialogResult())
                    {
                        this.player.globalState.trafficDir.ContinueScenarios();
                        this.player.globalState.trafficDir.DeactivateTrickForBusLane();
                        AppStore.ConsumeLocalItem("Donut01", 1);
                        this.player.busted = false;
                        this.player.riderAnimations.CrossFade("Driving");
                        this.player.bikeState.StartAgain();
                        this.player.SetBikeFX(BikeFXState.On, BikeFXState.Off, BikeFXState.Off);
                        // The x position and time at this moment are recorded as the starting
                        // point of the pull-out that pullOut switches on.
                        this.player.pullOverStartPos = this.player._transform.position.x;
                        this.player.pullOverStartTime = GlobalState.time;
                        this.player.pullOut = true;
                        this.player.copLights.Restart();
                        // The cop lights are reset and then hidden, so they start from their
                        // initial state when shown again.
                        this.player.copLights.gameObject.SetActive(false);
                        this.player.globalState.trafficDir.HideAllCars();
                        // Random.Range with int bounds excludes the upper bound, so the index runs
                        // from 0 to Length-1; with 3 sounds it is 0, 1 or 2.
                        this.soundIndex = Random.Range(0, this.player.copEatingSounds.Length);
                        this.player.staticAudioSource.PlayOneShot(this.player.copEatingSounds[this.soundIndex]);
                        YieldDefault(1);
                        return false;
                    }

                    // On refusal, the death sequence runs as an arrest death, the camera follow is
                    // loosened to 0.3, and stats are committed after a 6.2 second wait in state 5.
                    this.player.StartCoroutine_Auto(this.player.PlayerDeath(null, true));
                    this.player.cameraFollowStrength = 0.3f;
                    return Yield(5, new WaitForSeconds(6.2f));
                }

                if (_state == 5)
                {
                    this.player.CommitLocalStatsToPlayerPrefs();
                    YieldDefault(1);
                }

                return false;
            }
        }
    }
    /// <summary>
    /// The crash sequence. State 0 filters out crashes that should be ignored, prepares the
    /// survival outcome, hides the HUD and launches a ragdoll. The later states toggle crash force
    /// and friction on a short timeline, then continue the game or end it.
    /// </summary>
    [Serializable]
    internal sealed class PlayerDeathGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        /// <summary>
        /// The object the player hit. It may be null, and it is compared with the sidewall
        /// colliders to decide whether a boost absorbs the crash.
        /// </summary>
        internal UnityEngine.GameObject other;
        /// <summary>
        /// True when the death comes from an arrest; that path skips the ragdoll and goes straight
        /// to FinalizeGame.
        /// </summary>
        internal bool bustedDeath;
        internal playerScript player;

        public PlayerDeathGenerator(GameObject other, bool bustedDeath, playerScript player)
        {
            this.other = other;
            this.bustedDeath = bustedDeath;
            this.player = player;
        }

        /// <summary>
        /// Copies other, bustedDeath and player into a new enumerator, so each run starts at state
        /// 0 with the same inputs.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() => new playerScript.PlayerDeathGenerator.PlayerDeathEnumerator(other, bustedDeath, player);
        /// <summary>
        /// Holds every value the sequence needs after a yield as a field, so it persists between
        /// MoveNext calls.
        /// </summary>
        [Serializable]
        internal sealed class PlayerDeathEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Set when the random survival roll succeeds; in state 4 it makes the sequence
            /// continue the game instead of ending it.
            /// </summary>
            internal bool survived;
            internal UnityEngine.Transform riderTransform;
            internal int hairIndex;
            internal UnityEngine.Transform ragdollRoot;
            internal UnityEngine.Rigidbody[] rigidbodies;
            internal UnityEngine.Rigidbody ragdollBody;
            internal riderCollision riderCol;
            internal float forceX;
            internal float forceY;
            /// <summary>
            /// Holds three random torque values; AddTorque uses the first two for x and y and
            /// passes 0 for z.
            /// </summary>
            internal float[] torque;
            internal int torqueIndex;
            internal UnityEngine.Transform ragdollTransform;
            internal UnityEngine.Vector3 ragdollPosition;
            internal UnityEngine.Quaternion ragdollRotation;
            internal int bodyIndex;
            internal UnityEngine.Rigidbody[] bodies;
            internal int bodyCount;
            internal UnityEngine.GameObject other;
            internal bool bustedDeath;
            internal playerScript player;

            public PlayerDeathEnumerator(GameObject other, bool bustedDeath, playerScript player)
            {
                this.other = other;
                this.bustedDeath = bustedDeath;
                this.player = player;
            }

            public override bool MoveNext()
            {
                if (_state == 0)
                {
                    // If the rider is already dead, the sequence ends at once, so a second crash
                    // in the same run has no effect.
                    if (!this.player.isAlive)
                    {
                        return false;
                    }

                    // The Krypton transformation starts before the boost check, so it runs even
                    // when the crash is then ignored.
                    if (this.player.jumpingCharacterType ==
                        JumpingCharacterType.Krypton)
                    {
                        this.player.StartCoroutine_Auto(
                            this.player.TransformKrypton(KryptonStatus.Krypton));
                    }

                    // While boosting, a hit from any non-null object other than the two sidewall
                    // colliders is ignored. A sidewall hit, or a null other, still proceeds to a
                    // crash.
                    if (this.player.boostState != BoostState.None &&
                        this.other != null && this.other != this.player.sidewallCollisionLeft.gameObject &&
                        this.other != this.player.sidewallCollisionRight.gameObject)
                    {
                        return false;
                    }

                    // For an arrest with a helmet on, the helmet is stored back as one Helm01 item
                    // and unequipped, so the helmet save and ragdoll helmet below do not apply.
                    if (this.bustedDeath && this.player.helmetEquipped)
                    {
                        AppStore.StoreLocalItem("Helm01", 1);
                        this.player.helmetEquipped = false;
                    }

                    this.player.EndBonusMultiplier(false);
                    if (this.player.warningIcon != null)
                        this.player.warningIcon.DisableLaneWarnings(true);
                    this.player.globalState.trafficDir.DeactivateTrickForBusLane();
                    this.survived = false;
                    // The survival roll needs no helmet, no earlier survival this game, a
                    // non-arrest death and a positive chance. Random.Range(0, 100) returns 0 to
                    // 99, so a survivalChance of 25 passes on 25 of those 100 values.
                    if (!this.player.helmetEquipped && !this.player.didSurviveThisGame && !this.bustedDeath &&
                        this.player.survivalChance > 0 && Random.Range(0, 100) < this.player.survivalChance)
                    {
                        this.survived = true;
                        this.player.didSurviveThisGame = true;
                    }

                    // When the rider will continue, a motorcycle cop with a carBehavior is
                    // deactivated if its x is below -30 or above 5, and is otherwise cleared with
                    // ClearCar(10).
                    if (this.player.helmetEquipped || this.survived)
                    {
                        this.player.motorcycleCop = GameObject.FindWithTag("MotorcycleCop");
                        if (this.player.motorcycleCop != null)
                        {
                            this.player.motorcycleBehavior =
                                this.player.motorcycleCop.GetComponent(typeof(carBehavior)) as carBehavior;
                            if (this.player.motorcycleBehavior)
                            {
                                if (this.player.motorcycleCop.gameObject.transform.position.x < -30f ||
                                    this.player.motorcycleCop.transform.position.x > 5f)
                                    this.player.motorcycleCop.gameObject.SetActive(false);
                                else
                                    this.player.motorcycleBehavior.ClearCar(10);
                            }
                        }
                    }

                    // Records the crash time, resets every combo counter, and hides the score,
                    // pause button, texts, warnings, gauge and shock icon.
                    this.player.crashTime = GlobalState.time;
                    this.player.wheelie = false;
                    this.player.curWheelieCombo = 0;
                    this.player.curJumpCombo = 0;
                    this.player.curSlalomCombo = 0;
                    this.player.curConeCombo = 0;
                    this.player.curGiftCombo = 0;
                    this.player.inGameScoreObj.SetActive(false);
                    this.player.pauseButton.SetActive(false);
                    this.player.bonusText.gameObject.SetActive(false);
                    this.player.kudosText.gameObject.SetActive(false);
                    this.player.DisableNailWarnings();
                    this.player.SuspensionCrunch(false);
                    this.player.StopConstantShake();
                    this.player.gageObject.SetActive(false);
                    this.player.shockIcon.gameObject.SetActive(false);
                    // An arrest death stops here and hands over to FinalizeGame; isAlive is not
                    // cleared on this path.
                    if (this.bustedDeath)
                    {
                        this.player.StartCoroutine_Auto(this.player.FinalizeGame());
                        YieldDefault(1);
                        return false;
                    }

                    // From here on the rider counts as dead, and any later call stops at the
                    // isAlive check.
                    this.player.isAlive = false;
                    // Vibration happens only when the audio volume is above zero.
                    if (AudioListener.volume > 0)
                    {
                        Handheld.Vibrate();
                    }

                    this.player.countDownObject.StopCountdown();
                    // The crash sound is skipped only for the Krypton character dying by nails.
                    if (this.player.jumpingCharacterType != JumpingCharacterType.Krypton || !this.player.nailDeath)
                    {
                        this.player.audioSource.PlayOneShot(this.player.crashsnd);
                    }

                    // Sets the physics step to 0.033 s, about 30 steps a second, and caps a
                    // frame's delta at 0.067 s, which is two such steps.
                    Time.fixedDeltaTime = 0.033f;
                    Time.maximumDeltaTime = 0.067f;
                    this.player.sidewallCollisionLeft.gameObject.SetActive(true);
                    this.player.sidewallCollisionRight.gameObject.SetActive(true);
                    this.player.roadCollision.SetActive(true);
                    this.player.SetBikeFX(BikeFXState.Off,
                        BikeFXState.Off, BikeFXState.Off);
                    this.riderTransform = this.player.animatedRider.transform;
                    // Hair bones that were rescaled for the helmet are restored to unit scale
                    // before the animated rider is hidden; clearing the flag stops this from
                    // repeating.
                    if (this.player.scaleHairForHelmet)
                    {
                        this.hairIndex = 0;
                        while (this.hairIndex < this.player.headFinder.hairBones.Length)
                        {
                            this.player.headFinder.hairBones[this.hairIndex].localScale = Vector3.one;
                            this.hairIndex++;
                        }

                        this.player.scaleHairForHelmet = false;
                    }

                    this.player.animatedRider.SetActive(false);
                    // The ragdoll spawns at riderReference. If it has a "Bip001" child, the
                    // animated rider's transforms are copied onto that hierarchy so the ragdoll
                    // starts in the rider's current pose.
                    this.player.ragdollInstance = Loader.Instantiate(this.player.ragdollRider,
                        this.player.riderReference.position,
                        this.player.riderReference.rotation) as GameObject;
                    this.ragdollRoot = this.player.ragdollInstance.transform.Find("Bip001");
                    if (this.ragdollRoot != null)
                    {
                        GarletecUtils.CopyTransformHeirarchy(this.riderTransform, this.ragdollRoot);
                    }

                    // Interpolation is turned on only for ragdoll rigidbodies whose transform has
                    // no children.
                    this.rigidbodies = GarletecUtils.GetComponentsRecursively<Rigidbody>(this.player.ragdollInstance.transform, true);
                    this.bodyIndex = 0;
                    this.bodies = this.rigidbodies;
                    this.bodyCount = this.bodies.Length;
                    for (; this.bodyIndex < this.bodyCount; this.bodyIndex++)
                    {
                        if (this.bodies[this.bodyIndex].transform.childCount == 0)
                            this.bodies[this.bodyIndex].interpolation = RigidbodyInterpolation.Interpolate;
                    }

                    this.player.ragdollInstance.SetActive(true);
                    // With a helmet, the helmet is parented to the ragdoll's head bone with zeroed
                    // local position and rotation and unit scale, and then its physics is started.
                    if (this.player.helmetEquipped)
                    {
                        this.player.ragdollHeadFinder = this.player.ragdollInstance.GetComponent("HeadFinder") as HeadFinder;
                        this.player.helmetTransform.parent = this.player.ragdollHeadFinder.headBone;
                        this.player.helmetTransform.localPosition = Vector3.zero;
                        this.player.helmetTransform.localEulerAngles = Vector3.zero;
                        this.player.helmetTransform.localScale = Vector3.one;
                        this.player.helmet.gameObject.SetActive(true);
                        this.player.helmet.startPhysics = true;
                        this.player.continueDistance = true;
                    }
                    else if (this.survived)
                    {
                        this.player.continueDistance = true;
                    }

                    // continueDistance ends up true whichever branch above ran.
                    this.player.continueDistance = true;
                    // The high-resolution bike is shown unless the crash happens mid-jump.
                    if (!this.player.inJump) this.player.highResBike.SetActive(true);
                    if (this.player.shadowPlane) UnityEngine.Object.Destroy(this.player.shadowPlane.gameObject);
                    if (this.player.shadowProjector) UnityEngine.Object.Destroy(this.player.shadowProjector.gameObject);
                    // When both the animated bike model and jumpUpdate are set, the
                    // high-resolution bike takes the animated model's local position, and the
                    // boost shield effect is parented back to the player.
                    if (this.player.animatedBikeModel && this.player.jumpUpdate)
                    {
                        this.player.highResBike.transform.localPosition = this.player.animatedBikeModel.transform.localPosition;
                        this.player.boostShieldFx.transform.parent = this.player._transform;
                    }

                    this.riderCol =
                        this.player.ragdollInstance.GetComponentInChildren(typeof(riderCollision)) as riderCollision;

                    // The sideways impulse opposes the lateral offset; at x = 2 with a factor of 4
                    // it is -8, toward x = 0. The upward impulse is twice the speed, clamped to
                    // 0..150, so speed 40 gives 80 and speed 90 gives 150.
                    this.forceX = -this.player._transform.position.x * Random.Range(2.5f, 5f);
                    this.forceY = MathS.Clamp(this.player.playerSpeed * 2f, 0f, 150f);
                    this.riderCol.rigidbody.AddForce(new Vector3(this.forceX,
                        this.forceY,
                        -9), ForceMode.Impulse);

                    // Each torque is drawn within ±15% of speed and then pushed 10 further from
                    // zero. At speed 40 the range is -6..6, so -3 becomes -13 and 2 becomes 12; an
                    // exact 0 stays 0.
                    this.torque = new float[3];
                    this.torqueIndex = 0;
                    while (this.torqueIndex < 3)
                    {
                        this.torque[this.torqueIndex] = Random.Range(-this.player.playerSpeed * 0.15f,
                            this.player.playerSpeed * 0.15f);

                        if (this.torque[this.torqueIndex] < 0)
                            this.torque[this.torqueIndex] = this.torque[this.torqueIndex] - 10;
                        else if (this.torque[this.torqueIndex] > 0) this.torque[this.torqueIndex] = this.torque[this.torqueIndex] + 10;
                        this.torqueIndex++;
                    }

                    this.riderCol.rigidbody.AddTorque(new Vector3(this.torque[0],
                        this.torque[1],
                        0), ForceMode.Impulse);

                    // The world position and rotation are saved before unparenting and reapplied
                    // afterward, so the ragdoll keeps its place and no longer follows the player's
                    // transform.
                    this.ragdollTransform = this.player.ragdollInstance.transform;
                    this.ragdollPosition = this.ragdollTransform.position;
                    this.ragdollRotation = this.ragdollTransform.rotation;
                    this.ragdollTransform.parent = null;
                    this.ragdollTransform.position = this.ragdollPosition;
                    this.ragdollTransform.rotation = this.ragdollRotation;
                    // Gravity is changed globally, which affects every rigidbody in the scene and
                    // not just the ragdoll.
                    Physics.gravity = new Vector3(0, -14, 0);
                    // Shake strength scales with speed; at speed 40 each axis gets 0.2 and the z
                    // component of the second vector gets 2.8.
                    this.player.CameraShake(new Vector3(this.player.playerSpeed * 0.005f, this.player.playerSpeed * 0.005f, this.player.playerSpeed * 0.005f),
                        new Vector3(0, 0, this.player.playerSpeed * 0.07f),
                        1);
                    if (this.player.ragdollInstance.animation) this.player.ragdollInstance.animation.Stop();
                    this.player.bikeState.OnCrashed();
                    // The bike rigidbody becomes non-kinematic so physics moves it, the triggers
                    // become solid colliders, and a one-frame pause starts.
                    this.player._rigidbody.isKinematic = false;
                    this.player.TurnAllTriggersSolid();
                    this.player.StartCoroutine_Auto(this.player.OneFramePause());
                    // The timeline runs: 0.1 s later crashForce turns on, 0.1 s after that it
                    // turns off, 0.4 s after that bikeFriction turns on and the outcome is
                    // decided.
                    return Yield(2, new WaitForSeconds(0.1f));
                }

                if (_state == 2)
                {
                    this.player.crashForce = true;
                    return Yield(3, new WaitForSeconds(0.1f));
                }

                if (_state == 3)
                {
                    this.player.crashForce = false;
                    return Yield(4, new WaitForSeconds(0.4f));
                }

                if (_state == 4)
                {
                    this.player.bikeFriction = true;
                    // A rider saved by a helmet or by survival waits one more second, then
                    // continues in state 5.
                    if (this.player.helmetEquipped || this.survived)
                    {
                        return Yield(5, new WaitForSeconds(1f));
                    }

                    // From the tenth play on, the first-aid kit UI is shown instead; FinalizeGame
                    // is not started on that path.
                    if (this.player.numPlays >= 10)
                    {
                        this.player.ShowFirstAidKitUI();
                    }
                    else
                    {
                        this.player.StartCoroutine_Auto(this.player.FinalizeGame());
                    }

                    YieldDefault(1);
                    return false;
                }

                if (_state == 5)
                {
                    UnityEngine.Debug.Log("Continue Game");
                    // ContinueGame is told whether a helmet saved the rider so it can pick the
                    // banner. Clearing helmetEquipped afterward means a helmet saves only one
                    // crash.
                    this.player.StartCoroutine_Auto(this.player.ContinueGame(this.player.helmetEquipped, false));
                    this.player.helmetEquipped = false;
                    YieldDefault(1);
                }

                return false;
            }
        }
    }
    /// <summary>
    /// The first-aid purchase flow: use kits already owned, otherwise buy a pack and try again,
    /// then continue the game or play a failure sound.
    /// </summary>
    [Serializable]
    internal sealed class FirstAidGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal playerScript player;
        public FirstAidGenerator(playerScript player) => this.player = player;

        public override System.Collections.Generic.IEnumerator<object>  GetEnumerator() => new playerScript.FirstAidGenerator.FirstAidEnumerator(player);

        [Serializable]
        internal sealed class FirstAidEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Whether the required number of FirstAid01 items was taken from the local store.
            /// </summary>
            internal bool consumed;
            internal playerScript player;

            public FirstAidEnumerator(playerScript player) => this.player = player;

            public override bool MoveNext()
            {
                // useResult joins two exits: consumption that succeeds or fails at once in state
                // 0, and the retry after a purchase in state 4.
                bool useResult = false;
                if (_state == 0)
                {
                    this.consumed = AppStore.ConsumeLocalItem("FirstAid01", this.player.firstAidKitsNeeded);
                    // Without enough kits, a need of at most 100 pauses the game and starts a
                    // purchase. A need above 100 goes straight to the failure result.
                    if (!this.consumed && this.player.firstAidKitsNeeded <= 100)
                    {
                        GlobalState.GetInstance().PausePurchase(true);
                        return YieldDefault(2);
                    }

                    useResult = true;
                }

                if (_state == 2)
                {
                    // The pack is chosen by need: 8 selects firstaid.10, 20 selects firstaid.25
                    // and 40 selects firstaid.100.
                    if (this.player.firstAidKitsNeeded <= 10)
                        AppStore.RequestPurchase("firstaid.10");
                    else if (this.player.firstAidKitsNeeded <= 25)
                        AppStore.RequestPurchase("firstaid.25");
                    else
                        AppStore.RequestPurchase("firstaid.100");
                    // The state is set directly so that the pending check in state 3 runs within
                    // this same call.
                    _state = 3;
                }

                if (_state == 3)
                {
                    // Yielding state 3 with no wait polls the pending purchase once per frame.
                    if (AppStore.purchasePending)
                    {
                        return YieldDefault(3);
                    }

                    // The pause and its UI are cleared, and the consumption retry waits one more
                    // frame in state 4.
                    GlobalState.GetInstance().PausePurchase(false);
                    GlobalState.GetInstance().ShowPausePurchaseUI(false);
                    return YieldDefault(4);
                }

                if (_state == 4)
                {
                    // The retry succeeds only if the purchase added enough items to cover the
                    // need.
                    this.consumed = AppStore.ConsumeLocalItem("FirstAid01", this.player.firstAidKitsNeeded);
                    useResult = true;
                }

                if (useResult)
                {
                    if (this.consumed)
                    {
                        // The need doubles after each successful use and is capped at 64: 1
                        // becomes 2, 32 becomes 64, and 64 stays 64.
                        this.player.firstAidKitsNeeded = this.player.firstAidKitsNeeded * 2;
                        if (this.player.firstAidKitsNeeded > 64)
                            this.player.firstAidKitsNeeded = 64;
                        this.player.FirstAidKitUI.Hide();
                        this.player.StartCoroutine_Auto(this.player.ContinueGame(false, true));
                    }
                    else
                    {
                        // On failure the sound plays and the first-aid kit UI is not hidden.
                        this.player.audioSource.PlayOneShot(this.player.overheatedFailedWheelieSound);
                    }

                    YieldDefault(1);
                }

                return false;
            }
        }
    }
    /// <summary>
    /// The restart sequence: save stats, nearly freeze time, reset the player and every subsystem,
    /// collect garbage, then restore normal time one frame later.
    /// </summary>
    [Serializable]
    internal sealed class RestartGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal playerScript player;
        public RestartGenerator(playerScript player) => this.player = player;

        public override System.Collections.Generic.IEnumerator<object>  GetEnumerator() => new playerScript.RestartGenerator.RestartEnumerator(player);

        [Serializable]
        internal sealed class RestartEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal BikeSettings bikeSettings;
            internal playerScript player;

            public RestartEnumerator(playerScript player) => this.player = player;

            public override bool MoveNext()
            {
                if (_state == 0)
                {
                    // Stops the music, reports achievements and commits stats before any reset
                    // touches the run's values.
                    Music.GetInstance().StopMusic();
                    this.player.achievementUI.ReportCompletedAchievements();
                    this.player.CommitLocalStatsToPlayerPrefs();
                    // A time scale of 1e-5 nearly freezes the game while the resets run over the
                    // following frames.
                    Time.timeScale = 1.0E-05f;
                    return YieldDefault(2);
                }

                if (_state == 2)
                {
                    // An active witch mode has its bike settings cleaned up and is switched off
                    // before the new run.
                    if (this.player.witchIsActive)
                    {
                        BikeSettings.Cleanup();
                        this.player.witchIsActive = false;
                    }

                    // Allows the once-per-game survival roll again.
                    this.player.didSurviveThisGame = false;
                    this.player.countDownObject.StartCountdown(true);
                    GlobalState.GetInstance().timeOfDay.RandomizeCycleOffset();
                    this.player.kryptonStatus = KryptonStatus.Krypton;
                    this.player.SpawnPlayer();
                    this.bikeSettings = BikeSettings.GetBikeSettings();
                    // The bonus is reset only for the ScaryHarry character.
                    if (this.bikeSettings.character == CurrentCharacter.ScaryHarry)
                        this.player.bikeState.ResetBonus();
                    this.player.Restart();
                    this.player.globalState.roadDir.Restart();
                    this.player.diffProg.Restart();
                    // Components that are checked for null are restarted only when present; the
                    // shock icon is restarted only when active in the hierarchy.
                    if (this.player.coneHandler != null) this.player.coneHandler.Restart();
                    this.player.globalState.Restart();
                    if (this.player.copLights != null) this.player.copLights.Restart();
                    if (this.player.warningIcon != null) this.player.warningIcon.Restart();
                    this.player.nailWarningLeft.fltTireAudio.Restart();
                    if (this.player.shockIcon && this.player.shockIcon.gameObject.activeInHierarchy)
                        this.player.shockIcon.Restart();
                    // Garbage collection runs while time is nearly frozen, then one more frame
                    // passes before normal speed returns.
                    GC.Collect();
                    return YieldDefault(3);
                }

                if (_state == 3)
                {
                    // Restores normal speed, which starts the new run.
                    Time.timeScale = 1f;
                    YieldDefault(1);
                }

                return false;
            }
        }
    }
    /// <summary>
    /// The continue sequence after a save: show a banner, respawn the player, then hold the
    /// continuing flags for a few more seconds.
    /// </summary>
    [Serializable]
    internal sealed class ContinueGameGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal bool helmetWasEquipped;
        /// <summary>
        /// When true, the opening 1.4 second delay is skipped and the sequence goes straight to the
        /// banner.
        /// </summary>
        internal bool wasFirstAid;
        internal playerScript player;

        public ContinueGameGenerator(bool helmetWasEquipped, bool wasFirstAid, playerScript player)
        {
            this.helmetWasEquipped = helmetWasEquipped;
            this.wasFirstAid = wasFirstAid;
            this.player = player;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds>  GetEnumerator()  => new playerScript.ContinueGameGenerator.ContinueGameEnumerator(helmetWasEquipped, wasFirstAid, player);
        [Serializable]
        internal sealed class ContinueGameEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            internal bool helmetWasEquipped;
            internal bool wasFirstAid;
            internal playerScript player;

            public ContinueGameEnumerator(bool helmetWasEquipped, bool wasFirstAid, playerScript player)
            {
                this.helmetWasEquipped = helmetWasEquipped;
                this.wasFirstAid = wasFirstAid;
                this.player = player;
            }

            public override bool MoveNext()
            {
                if (_state == 0)
                {
                    // continuing stays true for the whole sequence, until state 6.
                    this.player.continuing = true;
                    this.player.copLights.gameObject.SetActive(false);
                    this.player.globalState.trafficDir.PartTraffic();
                    if (!this.wasFirstAid)
                    {
                        return Yield(2, new WaitForSeconds(1.4f));
                    }

                    // Setting the state directly lets a first-aid continue fall into the state 2
                    // check within this same call.
                    _state = 2;
                }

                if (_state == 2)
                {
                    // The banner is chosen in priority order: helmet first, then first aid, then
                    // plain survival.
                    if (this.helmetWasEquipped)
                        this.player.savedByHelmetUI.SetActive(true);
                    else if (this.wasFirstAid)
                        this.player.savedByFirstAidUI.SetActive(true);
                    else
                        this.player.survivedUI.SetActive(true);
                    return Yield(3, new WaitForSeconds(1.4f));
                }

                if (_state == 3)
                {
                    // After the banner, the cars are hidden, the player respawns, traffic
                    // scenarios resume and the cop restarts.
                    this.player.globalState.trafficDir.HideAllCars();
                    this.player.SpawnPlayer();
                    this.player.globalState.trafficDir.ContinueScenarios();
                    this.player.copLights.RestartCop();
                    return Yield(4, new WaitForSeconds(1));
                }

                if (_state == 4)
                {
                    // States 4 and 5 only wait, so the flags are cleared 1 + 0.15 + 4 = 5.15
                    // seconds after the respawn.
                    return Yield(5, new WaitForSeconds(0.15f));
                }

                if (_state == 5)
                {
                    return Yield(6, new WaitForSeconds(4));
                }

                if (_state == 6)
                {
                    this.player.continuing = false;
                    this.player.continueDistance = false;
                    YieldDefault(1);
                }

                return false;
            }
        }
    }
    /// <summary>
    /// The game-ending sequence: stop play, update stats, show the busted text if needed, then show
    /// results, play music, store coins, and start the popup and score submission.
    /// </summary>
    [Serializable]
    internal sealed class FinalizeGameGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal playerScript player;
        public FinalizeGameGenerator(playerScript player) => this.player = player;

        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() => new playerScript.FinalizeGameGenerator.FinalizeGameEnumerator(player);
        [Serializable]
        internal sealed class FinalizeGameEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Set while showing results to choose the heading text and the end music.
            /// </summary>
            internal bool newHighScore;
            internal playerScript player;
            public FinalizeGameEnumerator(playerScript player) => this.player = player;

            public override bool MoveNext()
            {
                bool showResults = false;
                if (_state == 0)
                {
                    this.player.isPlaying = false;
                    PlayerSession.isPlayingGame = false;
                    this.player.continueDistance = false;
                    // Game time is measured in whole seconds; for example, an end time of 95 and a
                    // start time of 12 give 83.
                    this.player.gameEndTime = (int) GlobalState.time;
                    this.player.gameTime = this.player.gameEndTime - this.player.gameStartTime;
                    // longestWheelie is raised only when this run's duration is strictly longer;
                    // an equal value keeps the old record.
                    if (!(this.player.longestWheelieDur <= this.player.longestWheelie))
                        this.player.longestWheelie = this.player.longestWheelieDur;

                    // Ending a story-mode level plays the looping level-passed sound and stops
                    // here, so no results are shown.
                    if (this.player.curGameMode == (int)GameMode.Story && this.player.endingLevel)
                    {
                        this.player.audioSource.clip = this.player.levelPassedSound;
                        this.player.audioSource.loop = true;
                        this.player.audioSource.volume = 1f;
                        this.player.audioSource.Play();
                        return false;
                    }

                    // After an arrest, the busted text shows for 3 seconds before the results
                    // appear in state 2.
                    if (this.player.busted)
                    {
                        this.player.bustedText.SetActive(true);
                        if (this.player.bustedSound != null) this.player.audioSource.PlayOneShot(this.player.bustedSound);
                        return Yield(2, new WaitForSeconds(3));
                    }

                    showResults = true;
                }

                if (_state == 2)
                {
                    this.player.bustedText.SetActive(false);
                    showResults = true;
                }

                if (showResults)
                {
                    KiipLaneSplitterEvents.suppressNotifications = false;
                    this.player.endGameUI.SetActive(true);
                    this.newHighScore = false;
                    // Because score + 1 > hiScore, a tie counts; a score of 500 against a high
                    // score of 500 shows "New High Score!". The message never appears on the first
                    // play.
                    if (this.player.score + 1 > this.player.hiScore && this.player.numPlays > 1)
                    {
                        this.newHighScore = true;
                        this.player.endGameHighScoreText.text = "New High Score!";
                    }
                    else
                    {
                        this.newHighScore = false;
                        this.player.endGameHighScoreText.text = "Score";
                    }

                    GlobalState.GetInstance().scoreSubmitText.gameObject.SetActive(false);
                    // In witch mode the regular play-again button is hidden and the Halloween
                    // sound plays; otherwise the music depends on newHighScore.
                    if (this.player.witchIsActive) {
                        this.player.regularPlayAgain.SetActive(false);
                        this.player.audioSource.PlayOneShot(this.player.haloweenGameOverSound);
                    } else {
                        this.player.regularPlayAgain.SetActive(true);
                        if (this.newHighScore) Music.GetInstance().StartMusic(this.player.newHighScoreSound, false, false, 1f);
                        else Music.GetInstance().StartMusic(this.player.gameOverSound, false, false, 1f);
                    }

                    PlayerSession.ShowBanner();
                    // Coins are stored before the 2 second wait that leads into the popup and
                    // score submission.
                    this.player.StoreCoins();
                    return Yield(3, new WaitForSeconds(2));
                }

                if (_state == 3)
                {
                    this.player.StartCoroutine_Auto(this.player.PossiblyShowStorePopup());
                    this.player.SubmitScoreAndAchievements();
                    PlayerSession.MonetizeEvent(MonetizeEventType.GameOver);
                    // Outside witch mode the sequence ends here; witch mode waits one more second
                    // to play thunder.
                    if (!this.player.witchIsActive)
                    {
                        YieldDefault(1);
                        return false;
                    }

                    return Yield(4, new WaitForSeconds(1));
                }

                if (_state == 4)
                {
                    if (this.player.witchIsActive) this.player.audioSource.PlayOneShot(this.player.thunderSound);
                    YieldDefault(1);
                }

                return false;
            }
        }
    }
    /// <summary>
    /// The store popup: after the game, at most once every ten plays, ask whether to open the store
    /// for a newly available item.
    /// </summary>
    [Serializable]
    internal sealed class StorePopupGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal playerScript player;
        public StorePopupGenerator(playerScript player) => this.player = player;

        public override System.Collections.Generic.IEnumerator<object>  GetEnumerator() => new playerScript.StorePopupGenerator.StorePopupEnumerator(player);
        [Serializable]
        internal sealed class StorePopupEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// The play count the popup waits for; it is read from PlayerPrefs and defaults to 2.
            /// </summary>
            internal int nextPopupPlays;
            internal string advertisementText;
            internal playerScript player;

            public StorePopupEnumerator(playerScript player) => this.player = player;

            public override bool MoveNext()
            {
                if (_state == 0)
                {
                    // Nothing is shown during play or while a notification is showing.
                    if (this.player.isPlaying)
                        return false;
                    if (KiipLaneSplitterEvents.notificationShowing)
                        return false;
                    this.nextPopupPlays = UnityEngine.PlayerPrefs.GetInt("NextNumPlaysForPopup", 2);
                    // With no saved key, the threshold is 2, so on the first play nothing appears.
                    if (this.player.numPlays < this.nextPopupPlays)
                    {
                        return false;
                    }

                    this.advertisementText = this.player.storeItemHandler.GetItemAdvertisementText();
                    // A null text means there is no item to advertise, so the sequence ends.
                    if (this.advertisementText == null)
                    {
                        return false;
                    }

                    DeviceUtils.ShowYesNoAlertDialog("New Item Available", this.advertisementText);
                    // The state is set directly so that the dialog is polled within this same
                    // call.
                    _state = 2;
                }

                if (_state == 2)
                {
                    // Yielding state 2 with no wait polls the dialog once per frame until it
                    // closes.
                    if (DeviceUtils.IsAlertDialogShowing())
                    {
                        return YieldDefault(2);
                    }

                    if (DeviceUtils.GetAlertDialogResult())
                    {
                        // A yes starts the store button's finger-up coroutine.
                        this.player.StartCoroutine_Auto(this.player.storeButton.OnFingerUp());
                    }

                    // The next popup is rescheduled whether the answer was yes or no; at 3 plays,
                    // the next one can appear at 13.
                    UnityEngine.PlayerPrefs.SetInt("NextNumPlaysForPopup", this.player.numPlays + 10);
                    YieldDefault(1);
                }

                return false;
            }
        }
    }
    [Serializable]
    internal sealed partial class TransformKryptonGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal KryptonStatus curState;
        internal playerScript player;
        public TransformKryptonGenerator(KryptonStatus curState, playerScript player)
        {
            this.curState = curState;
            this.player = player;
        }

        /// <summary>
        /// Copies curState and player into a new enumerator, so each run starts fresh.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() => new playerScript.TransformKryptonGenerator.TransformKryptonEnumerator(curState, player);
        [Serializable]
        internal sealed partial class TransformKryptonEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            internal KryptonStatus targetStatus;
            internal int counter;
            internal KryptonStatus curState;
            internal playerScript player;

            public TransformKryptonEnumerator(KryptonStatus curState, playerScript player)
            {
                this.curState = curState;
                this.player = player;
            }
        }
    }
}
