using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

public partial class playerScript : MonoBehaviour
{
    internal sealed partial class ho : GenericGenerator<WaitForSeconds>
    {
        internal sealed partial class hp : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        afa.audioSource.PlayOneShot(afa.flySound);
                        afa.StartCoroutine_Auto(afa.KryptonFlashFX(afa.kryptonHeroTransformFX));
                        afa.achievementUI.ShowAchievement("Superhero");
                        afa.curGlowEffect.renderer.material = afa.kryptonGlowMaterialGreen;
                        afa.curGlowEffect.SetActive(true);
                        afa.inFrenzy = true;
                        afa.setKryptonFadeTime = false;
                        afa.globalState.trafficDir.SetNextScenario(true);
                        afa.kryptonStatus = KryptonStatus.Hero;
                        afa.FinishWheelie();
                        afa.riderAnimations.CrossFade("FlyingIntro");
                        afa.riderAnimations.PlayQueued("FlyingLoop");
                        afa.inJump = true;
                        afa.isFlying = true;
                        afa.carsSlammed = 0;
                        afa.kryptonTransformStartTime = GlobalState.time;
                        Music.GetInstance().StartMusic(afa.heroMusic, false, false, 1f);
                        break;
                    case 3:
                        afa.StartCoroutine_Auto(afa.KryptonFlashFX(afa.kryptonVillainTransformFX));
                        afa.achievementUI.ShowAchievement("SuperVillain");
                        afa.curGlowEffect.renderer.material = afa.kryptonGlowMaterialBlack;
                        afa.charRenderer.material = afa.kryptonVillainMaterial;
                        afa.ragdollRenderer.material = afa.kryptonVillainMaterial;
                        afa.curGlowEffect.SetActive(true);
                        afa.riderAnimations.CrossFade("Driving");
                        afa.kryptonTransformStartTime = GlobalState.time;
                        afa.helicopterChase = true;
                        if (afa.helmetEquipped)
                        {
                            afa.helmet.ChangeColor(new Color(0.31f, 0.31f, 0.31f, 1f));
                        }

                        afa.kryptonStatus = KryptonStatus.Villain;
                        afa.StartCoroutine_Auto(afa.helicopter.StartHelicopter());
                        afa.carsSlammed = 0;
                        break;
                    default:
                        if (afa.jumpingCharacterType != JumpingCharacterType.Krypton)
                        {
                            return false;
                        }

                        aex = aez;
                        if (aex == KryptonStatus.Hero)
                        {
                            afa.riderAnimations.Stop();
                            afa.globalState.FreezeGame(1f);
                            return Yield(2, new WaitForSeconds(1f));
                        }

                        if (aex == KryptonStatus.Villain)
                        {
                            afa.riderAnimations.Stop();
                            afa.globalState.FreezeGame(1f);
                            return Yield(3, new WaitForSeconds(1f));
                        }

                        if (aex == KryptonStatus.Krypton)
                        {
                            if (afa.kryptonStatus == KryptonStatus.Hero || afa.kryptonStatus == KryptonStatus.Villain)
                            {
                                afa.StartCoroutine_Auto(afa.KryptonFlashFX(afa.kryptonHeroTransformFX));
                                aey = 0;
                                if (afa.kryptonStatus == KryptonStatus.Hero)
                                {
                                    aey = 1000;
                                    afa.riderAnimations.CrossFade("FlyingLand");
                                    afa.AddScoreEx(aey, Vector3.zero, Vector3.zero, BonusType.Bonus, string.Empty);
                                    afa.bonusText.StartBonus($"Hero Bonus!\n+{aey}", afa.lanesplitSound, false, 0f);
                                    afa.globalState.trafficDir.HideAllCars();
                                }
                                else
                                {
                                    aey = 1000 * afa.helicopter.nextDifficulty;
                                    afa.AddScoreEx(aey, Vector3.zero, Vector3.zero, BonusType.Bonus, string.Empty);
                                    afa.bonusText.StartBonus($"Helicopter Bonus!\n+{aey}", afa.lanesplitSound, false, 0f);
                                }

                                afa.riderAnimations.CrossFadeQueued("Driving");
                                afa.kryptonTransformEndTime = GlobalState.time;
                            }

                            afa.curGlowEffect.SetActive(false);
                            afa.charRenderer.material = afa.kryptonDefaultMaterial;
                            afa.ragdollRenderer.material = afa.kryptonDefaultMaterial;
                            if (afa.helmetEquipped)
                            {
                                afa.helmet.ChangeColor(Color.green);
                            }

                            afa.isFlying = false;
                            afa.inJump = false;
                            afa.inFrenzy = false;
                            afa.helicopterChase = false;
                            afa.SetBonusMeterValue(0f, -1f, 1f, false);
                            afa.kryptonStatus = KryptonStatus.Krypton;
                        }

                        break;
                }

                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class hq : GenericGenerator<WaitForSeconds>
    {
        internal playerScript self;
        public hq(playerScript self_) => self = self_;

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() => new Enumerator(self);

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal playerScript self;
            public Enumerator(playerScript self_) => self = self_;

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        GarletecUtils.PlayRandomSound(self.audioSource, self.evilSmash, true);
                        self.muhahaEffect.transform.position = GarletecUtils.WorldToGUIWorld(self.mainCamera, self.guiCamera.camera, self.speechBubblePos.position, 8f);
                        self.muhahaEffect.gameObject.SetActive(true);
                        self.muhahaEffect.TransitionIn();
                        YieldDefault(1);
                        return false;
                    default:
                        return Yield(2, new WaitForSeconds(UnityEngine.Random.Range(0.25f, 1f)));
                }
            }
        }
    }

    [Serializable]
    internal sealed class hu : GenericGenerator<object>
    {
        internal playerScript self;
        public hu(playerScript self_) => self = self_;

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new Enumerator(self);

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<object>, IEnumerator
        {
            internal float waitUntil;
            internal int countdown;
            internal playerScript self;

            public Enumerator(playerScript self_) => self = self_;

            public override bool MoveNext()
            {
                var resumeAt = _state;
                if (resumeAt == 1)
                {
                    return false;
                }

                if (resumeAt != 2 && resumeAt != 3)
                {
                    self.performingCalibration = true;
                    self.pauseButton.SetActive(false);
                    waitUntil = Time.realtimeSinceStartup + 1f;
                }

                if (resumeAt != 3)
                {
                    if (Time.realtimeSinceStartup < waitUntil)
                    {
                        self.SetCalibration();
                        return YieldDefault(2);
                    }

                    self.calibrationText.gameObject.SetActive(true);
                    countdown = 3;
                }

                var waiting = resumeAt == 3;
                while (waiting || countdown > 0)
                {
                    if (!waiting)
                    {
                        self.calibrationText.text = $"Resetting Tilt In {countdown}...";
                        waitUntil = Time.realtimeSinceStartup + 1f;
                    }

                    waiting = false;
                    if (Time.realtimeSinceStartup < waitUntil)
                    {
                        self.SetCalibration();
                        return YieldDefault(3);
                    }

                    countdown--;
                }

                self.doCalibration = false;
                self.calibrationText.gameObject.SetActive(false);
                self.pauseButton.SetActive(true);
                self.performingCalibration = false;
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class hy : GenericGenerator<WaitForSeconds>
    {
        internal playerScript self;
        public hy(playerScript self_) => self = self_;

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() => new Enumerator(self);

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal FloatingText3D floatingText;
            internal int index;
            internal FloatingText3D[] pool;
            internal int count;
            internal playerScript self;

            public Enumerator(playerScript self_) => self = self_;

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
                        pool = self.floatingTextPool;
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
    internal sealed class ic : GenericGenerator<WaitForSeconds>
    {
        internal playerScript self;
        public ic(playerScript self_) => self = self_;
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() => new Enumerator(self);

        [Serializable]
        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal int tutorialIndex;
            internal playerScript self;
            public Enumerator(playerScript self_) => self = self_;

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                    case 3:
                        if (self.playerHasWheelied != 0 || !self.isAlive || self.tutorialNum != tutorialIndex || self.witchIsActive)
                        {
                            YieldDefault(1);
                            return false;
                        }

                        break;
                    case 4:
                        break;
                    default:
                        self.tutorialNum++;
                        tutorialIndex = self.tutorialNum;
                        if (self.numPlays < 5)
                        {
                            return Yield(2, new WaitForSeconds(36f));
                        }

                        return Yield(3, new WaitForSeconds(8f));
                }

                if (self.boostState == BoostState.Boosting)
                {
                    return YieldDefault(4);
                }

                self.Kudos(0f, self.tutorialText);
                YieldDefault(1);
                return false;
            }
        }
    }
}
