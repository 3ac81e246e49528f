/*
 * Coroutine state machines run on behalf of playerScript. Each generator builds an enumerator that
 * holds the player reference, and MoveNext switches on _state. The default branch is the first
 * call, the number passed to Yield or YieldDefault picks the branch for the next call, and state 1
 * means finished, so any later call returns false. The Krypton transform changes the player's form
 * after a one-second freeze; the other generators run timed sequences for a laugh effect, tilt
 * calibration, the floating-text pool and a tutorial hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

public partial class playerScript : MonoBehaviour
{
    internal sealed partial class TransformKryptonGenerator : GenericGenerator<WaitForSeconds>
    {
        internal sealed partial class TransformKryptonEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            /// <summary>
            /// Hero and Villain transforms take two calls. The first call (default branch) picks
            /// the target from curState, stops the animations, freezes the game and waits one
            /// second. The second call, in state 2 or 3, applies the new form. A return to Krypton
            /// finishes inside the first call.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        // State 1 is set just before the normal exits below, so resuming a
                        // completed transform does nothing.
                        return false;
                    case 2:
                        player.audioSource.PlayOneShot(player.flySound);
                        // The flash effect runs as its own coroutine, so it plays alongside the
                        // rest of this branch instead of delaying it.
                        player.StartCoroutine_Auto(player.KryptonFlashFX(player.kryptonHeroTransformFX));
                        player.achievementUI.ShowAchievement("Superhero");
                        player.curGlowEffect.renderer.material = player.kryptonGlowMaterialGreen;
                        player.curGlowEffect.SetActive(true);
                        // Frenzy fixes the target speed at 60 in PlayerSpeedLogic.
                        // setKryptonFadeTime is cleared when the Hero form starts.
                        player.inFrenzy = true;
                        player.setKryptonFadeTime = false;
                        player.globalState.trafficDir.SetNextScenario(true);
                        player.kryptonStatus = KryptonStatus.Hero;
                        player.FinishWheelie();
                        player.riderAnimations.CrossFade("FlyingIntro");
                        player.riderAnimations.PlayQueued("FlyingLoop");
                        // With isFlying set, PlayerSpeedLogic uses a fixed acceleration of 40.
                        // carsSlammed starts from zero for this form, and the Villain branch
                        // resets it too.
                        player.inJump = true;
                        player.isFlying = true;
                        player.carsSlammed = 0;
                        player.kryptonTransformStartTime = GlobalState.time;
                        Music.GetInstance().StartMusic(player.heroMusic, false, false, 1f);
                        break;
                    case 3:
                        player.StartCoroutine_Auto(player.KryptonFlashFX(player.kryptonVillainTransformFX));
                        player.achievementUI.ShowAchievement("SuperVillain");
                        player.curGlowEffect.renderer.material = player.kryptonGlowMaterialBlack;
                        // Only Villain recolours the rider and the ragdoll. The Hero branch leaves
                        // both materials unchanged, and the Krypton branch puts
                        // kryptonDefaultMaterial back on both.
                        player.charRenderer.material = player.kryptonVillainMaterial;
                        player.ragdollRenderer.material = player.kryptonVillainMaterial;
                        player.curGlowEffect.SetActive(true);
                        player.riderAnimations.CrossFade("Driving");
                        player.kryptonTransformStartTime = GlobalState.time;
                        player.helicopterChase = true;
                        if (player.helmetEquipped)
                        {
                            // The helmet turns dark grey for Villain and goes back to green when
                            // the player returns to Krypton.
                            player.helmet.ChangeColor(new Color(0.31f, 0.31f, 0.31f, 1f));
                        }

                        player.kryptonStatus = KryptonStatus.Villain;
                        // The helicopter chase starts as a separate coroutine, and helicopterChase
                        // stays true until the return to Krypton clears it.
                        player.StartCoroutine_Auto(player.helicopter.StartHelicopter());
                        player.carsSlammed = 0;
                        break;
                    default:
                        // Only the Krypton character can transform. For any other character the
                        // call returns false straight away and changes nothing.
                        if (player.jumpingCharacterType != JumpingCharacterType.Krypton)
                        {
                            return false;
                        }

                        // The requested form comes from curState. A value other than Hero, Villain
                        // or Krypton skips every branch and simply finishes.
                        targetStatus = curState;
                        if (targetStatus == KryptonStatus.Hero)
                        {
                            player.riderAnimations.Stop();
                            player.globalState.FreezeGame(1f);
                            // The one-second wait matches the value passed to FreezeGame. Effects,
                            // music and flags for the Hero form are applied only when the
                            // enumerator resumes in state 2.
                            return Yield(2, new WaitForSeconds(1f));
                        }

                        if (targetStatus == KryptonStatus.Villain)
                        {
                            player.riderAnimations.Stop();
                            player.globalState.FreezeGame(1f);
                            return Yield(3, new WaitForSeconds(1f));
                        }

                        if (targetStatus == KryptonStatus.Krypton)
                        {
                            // The flash, bonus and landing animation happen only when leaving a
                            // super form. Going from Krypton to Krypton only runs the resets
                            // below.
                            if (player.kryptonStatus == KryptonStatus.Hero || player.kryptonStatus == KryptonStatus.Villain)
                            {
                                player.StartCoroutine_Auto(player.KryptonFlashFX(player.kryptonHeroTransformFX));
                                counter = 0;
                                if (player.kryptonStatus == KryptonStatus.Hero)
                                {
                                    // Leaving the Hero form pays a fixed 1000 points, plays the
                                    // landing animation and clears every car from the road.
                                    counter = 1000;
                                    player.riderAnimations.CrossFade("FlyingLand");
                                    player.AddScoreEx(counter, Vector3.zero, Vector3.zero, BonusType.Bonus, string.Empty);
                                    player.bonusText.StartBonus($"Hero Bonus!\n+{counter}", player.lanesplitSound, false, 0f);
                                    player.globalState.trafficDir.HideAllCars();
                                }
                                else
                                {
                                    // Leaving the Villain form pays according to helicopter
                                    // difficulty: a nextDifficulty of 3 gives 3000 points.
                                    // AddScoreEx with BonusType.Bonus adds this amount and shows
                                    // it multiplied by curBonusMult.
                                    counter = 1000 * player.helicopter.nextDifficulty;
                                    player.AddScoreEx(counter, Vector3.zero, Vector3.zero, BonusType.Bonus, string.Empty);
                                    player.bonusText.StartBonus($"Helicopter Bonus!\n+{counter}", player.lanesplitSound, false, 0f);
                                }

                                player.riderAnimations.CrossFadeQueued("Driving");
                                player.kryptonTransformEndTime = GlobalState.time;
                            }

                            // These resets run on every return to Krypton. They clear flight,
                            // jump, frenzy and chase, and empty the bonus meter, even when the
                            // player was already in Krypton form.
                            player.curGlowEffect.SetActive(false);
                            player.charRenderer.material = player.kryptonDefaultMaterial;
                            player.ragdollRenderer.material = player.kryptonDefaultMaterial;
                            if (player.helmetEquipped)
                            {
                                player.helmet.ChangeColor(Color.green);
                            }

                            player.isFlying = false;
                            player.inJump = false;
                            player.inFrenzy = false;
                            player.helicopterChase = false;
                            player.SetBonusMeterValue(0f, -1f, 1f, false);
                            player.kryptonStatus = KryptonStatus.Krypton;
                        }

                        break;
                }

                // Marks the sequence finished, so the next MoveNext takes case 1 and returns
                // false.
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class KryptonLaughGenerator : GenericGenerator<WaitForSeconds>
    {
        internal playerScript player;
        public KryptonLaughGenerator(playerScript player) => this.player = player;

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() => new KryptonLaughEnumerator(player);

        [Serializable]
        internal sealed class KryptonLaughEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal playerScript player;
            public KryptonLaughEnumerator(playerScript player) => this.player = player;

            /// <summary>
            /// The first call waits a random 0.25 to 1 second. The second call plays a random evil
            /// sound, shows the laugh effect and finishes.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        GarletecUtils.PlayRandomSound(player.audioSource, player.evilSmash, true);
                        // The speech-bubble anchor is projected from the main camera into the GUI
                        // camera's space, so the effect appears over the rider on screen.
                        player.muhahaEffect.transform.position = GarletecUtils.WorldToGUIWorld(player.mainCamera, player.guiCamera.camera, player.speechBubblePos.position, 8f);
                        player.muhahaEffect.gameObject.SetActive(true);
                        player.muhahaEffect.TransitionIn();
                        YieldDefault(1);
                        return false;
                    default:
                        return Yield(2, new WaitForSeconds(UnityEngine.Random.Range(0.25f, 1f)));
                }
            }
        }
    }

    [Serializable]
    internal sealed class CalibrationCountdownGenerator : GenericGenerator<object>
    {
        internal playerScript player;
        public CalibrationCountdownGenerator(playerScript player) => this.player = player;

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new CalibrationCountdownEnumerator(player);

        [Serializable]
        internal sealed class CalibrationCountdownEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
        {
            internal float waitUntil;
            internal int countdown;
            internal playerScript player;

            public CalibrationCountdownEnumerator(playerScript player) => this.player = player;

            /// <summary>
            /// Waits are measured with Time.realtimeSinceStartup, so the countdown runs at the same
            /// pace whatever Time.timeScale is. State 2 resumes the one-second lead-in and state 3
            /// resumes a counted second. Each YieldDefault hands control back for a frame, and
            /// SetCalibration is called on every frame spent waiting. A full run lasts about four
            /// seconds: one lead-in second plus three counted seconds.
            /// </summary>
            public override bool MoveNext()
            {
                var resumeAt = _state;
                if (resumeAt == 1)
                {
                    return false;
                }

                // Only the first call does the setup: it marks calibration as running, hides the
                // pause button and starts the one-second lead-in.
                if (resumeAt != 2 && resumeAt != 3)
                {
                    player.performingCalibration = true;
                    player.pauseButton.SetActive(false);
                    waitUntil = Time.realtimeSinceStartup + 1f;
                }

                if (resumeAt != 3)
                {
                    if (Time.realtimeSinceStartup < waitUntil)
                    {
                        player.SetCalibration();
                        return YieldDefault(2);
                    }

                    player.calibrationText.gameObject.SetActive(true);
                    // The lead-in is over, so the text is shown and the count starts from 3.
                    countdown = 3;
                }

                // When resuming in state 3, the first pass skips the text update and the timer
                // reset, so the current second keeps running instead of starting again.
                var waiting = resumeAt == 3;
                while (waiting || countdown > 0)
                {
                    if (!waiting)
                    {
                        // Shows 3, then 2, then 1, each for one real second.
                        player.calibrationText.text = $"Resetting Tilt In {countdown}...";
                        waitUntil = Time.realtimeSinceStartup + 1f;
                    }

                    waiting = false;
                    if (Time.realtimeSinceStartup < waitUntil)
                    {
                        player.SetCalibration();
                        return YieldDefault(3);
                    }

                    // That second has passed. The loop ends after the step that brings countdown
                    // to 0.
                    countdown--;
                }

                // Calibration state is cleared and the pause button comes back only after the
                // whole countdown has finished.
                player.doCalibration = false;
                player.calibrationText.gameObject.SetActive(false);
                player.pauseButton.SetActive(true);
                player.performingCalibration = false;
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class TouchFloatingTextPoolGenerator : GenericGenerator<WaitForSeconds>
    {
        internal playerScript player;
        public TouchFloatingTextPoolGenerator(playerScript player) => this.player = player;

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() => new TouchFloatingTextPoolEnumerator(player);

        [Serializable]
        internal sealed class TouchFloatingTextPoolEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal FloatingText3D floatingText;
            internal int index;
            internal FloatingText3D[] pool;
            internal int count;
            internal playerScript player;

            public TouchFloatingTextPoolEnumerator(playerScript player) => this.player = player;

            /// <summary>
            /// Steps through floatingTextPool one entry every 0.1 seconds, moving each entry to the
            /// origin and giving it a transparent text, so every pooled text is set once. A pool of
            /// 10 takes about one second; an empty pool finishes on the first call.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        index++;
                        break;
                    default:
                        index = 0;
                        // The array and its length are read once on the first call, so later
                        // changes to floatingTextPool don't affect this pass.
                        pool = player.floatingTextPool;
                        count = pool.Length;
                        break;
                }

                if (index < count)
                {
                    pool[index].transform.position = Vector3.zero;
                    pool[index].SetText("Cache", Vector3.zero, 0.1f, Color.clear, false, 1f, null, 1f, 0f);
                    return Yield(2, new WaitForSeconds(0.1f));
                }

                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class TutorialGenerator : GenericGenerator<WaitForSeconds>
    {
        internal playerScript player;
        public TutorialGenerator(playerScript player) => this.player = player;
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() => new TutorialEnumerator(player);

        [Serializable]
        internal sealed class TutorialEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal int tutorialIndex;
            internal playerScript player;
            public TutorialEnumerator(playerScript player) => this.player = player;

            /// <summary>
            /// At the start it increments tutorialNum and keeps the new value. It then waits 36
            /// seconds for players with fewer than five plays, and 8 seconds otherwise. The hint is
            /// dropped if the player has wheelied, is dead, a later tutorial has started
            /// (tutorialNum has moved on) or the witch is active. While boosting it waits one frame
            /// at a time in state 4, which skips those checks, and then shows tutorialText through
            /// Kudos.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                    case 3:
                        if (player.playerHasWheelied != 0 || !player.isAlive || player.tutorialNum != tutorialIndex || player.witchIsActive)
                        {
                            YieldDefault(1);
                            return false;
                        }

                        break;
                    case 4:
                        break;
                    default:
                        player.tutorialNum++;
                        tutorialIndex = player.tutorialNum;
                        if (player.numPlays < 5)
                        {
                            return Yield(2, new WaitForSeconds(36f));
                        }

                        return Yield(3, new WaitForSeconds(8f));
                }

                if (player.boostState == BoostState.Boosting)
                {
                    return YieldDefault(4);
                }

                player.Kudos(0f, player.tutorialText);
                YieldDefault(1);
                return false;
            }
        }
    }
}
