/*
 * Builds the player's bike and rider from the currently selected bike settings and provides the
 * helpers the rest of the controller relies on each frame. Awake caches the transform, the
 * starting pose and the lane and wall limits. SpawnPlayer then resets the run state, calls
 * ApplyBikeSettings to replace the models and copy tuning into fields, and restores physics timing
 * before optionally starting the tilt calibration coroutine. Steering comes from
 * GetInputAcceleration, which returns either a relative touch drag or the accelerometer reading
 * minus the offset stored by SetCalibration. Tunnel entry and exit only set a colour target, which
 * ApplyTimeOfDayColor applies to the bike, rider and ragdoll. PhysicsGround caches one downward
 * raycast per frame.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class playerScript : MonoBehaviour
{
    /// <summary>
    /// Replaces the previous bike, rider, helicopter, bonus meter and character effects with fresh
    /// instances from the current settings, parents them under this transform and copies every
    /// tuning value into fields. It returns with nothing changed when no settings exist. When
    /// witchIsActive is set, the high score descriptor, settings name, level and tutorial fields
    /// keep their values, and old riders are deactivated instead of destroyed. It needs _transform
    /// from Awake, and it reads lowSensitivity, so SpawnPlayer loads that preference before calling
    /// it.
    /// </summary>
    public virtual void ApplyBikeSettings()
    {
        var bikeSettings = BikeSettings.GetBikeSettings();

        if (bikeSettings == null)
        {
            return;
        }

        Material achievementMaterial;
        // In witch mode this block is skipped, so the achievement, story settings and level from
        // the earlier setup stay in place.
        if (!witchIsActive)
        {
            newHighScore = new AchievementDesc();
            achievementMaterial = charSelectScreenPrefab.iconSelector.GetCurrentIconMaterial();

            newHighScore.achievementTitle = "New Hero High Score";
            newHighScore.achievementText = bikeSettings.charName;
            newHighScore.achievementMtl = achievementMaterial;

            bikeSettingsName = bikeSettings.name;
            storyModeSettings = bikeSettings.storyModeSettings;

            // Story mode reads a per-bike level stored under "CurrentMaxLevel" plus the bike
            // settings' name, defaulting to 1 when nothing is stored; every other mode uses 0.
            if (curGameMode == (int)GameMode.Story)
            {
                curMaxLevel = PlayerPrefs.GetInt("CurrentMaxLevel" + bikeSettingsName, 1);
            }
            else
            {
                curMaxLevel = 0;
            }

            tutorialText = bikeSettings.tutorialText;
        }
        usesAnimatedBike                        = bikeSettings.animatedBikeModel != null;
        hasHornCapability                       = bikeSettings.storyModeSettings.hasHornCapability;
        hornHonkSound                           = bikeSettings.storyModeSettings.hornHonkSound;
        hasTrickAnimations                      = bikeSettings.storyModeSettings.riderUsesWheelieAnimations;      
        withstandsSideClip                      = bikeSettings.withstandsSideClip;
        if (withstandsSideClip)
        {
            cornerClipCushion                   = bikeSettings.cornerClipCushion;
            maxSideClipVelocity                 = bikeSettings.maxSideClipVelocity;
        }
        canJump                                 = bikeSettings.storyModeSettings.canJump;
        if (canJump)
        {
            jumpingCharacterType                = bikeSettings.storyModeSettings.jumpingCharacterType;
            jumpSensitivity                     = bikeSettings.storyModeSettings.jumpSensitivity;              
        }
        else
        {
            jumpingCharacterType                = JumpingCharacterType.None;
        }
        // Low sensitivity lowers steering sensitivity from 40 to 25 and scales both wheelie
        // sensitivities by 0.8, so a bike wheelieSensitivity of 10 becomes 8.
        sensitivity                             = lowSensitivity ? 25 : 40;
        float sensMultiplier                    = lowSensitivity ? 0.8f : 1f;
        hasWheelieCapability                    = bikeSettings.hasWheelieCapability;
        // Sets both the base and the current wheelie sensitivity to the same scaled value.
        wheelieSensitivity                      =
            curWheelieSensitivity               = bikeSettings.wheelieSensitivity * sensMultiplier;
        wheelieMaxSensitivity                   = bikeSettings.wheelieMaxSensitivity * sensMultiplier;
        wheelieStability                        = bikeSettings.wheelieStability;
        wheelieMaxStability                     = bikeSettings.wheelieMaxStability;
        wheelieChangeOverTime                   = bikeSettings.wheelieChangeOverTime;
        wheelieChangeDuration                   = bikeSettings.wheelieChangeDuration;
        maxAccelTarget                          = bikeSettings.maxAccelTarget;
        doWheelieEaseInOut                      = bikeSettings.doWheelieEaseInOut;
        wheeliePitch                            = bikeSettings.wheeliePitch;
        // Reads the clip length, so every bike settings asset needs a wheelie loop sound assigned.
        cachedWheeliePitchTime                  = bikeSettings.wheelieLoopSound.length;
        GetCurrentWheelieBalanceCycleTime();
        wheelieBlipTime                         = bikeSettings.wheelieBlipDelay;
        useBalanceCycle                         = bikeSettings.useWheelieBalanceCycle;             
        giveWheelieBonus                        = bikeSettings.giveWheelieBonus;
        wheelieBonusIncrement                   = bikeSettings.wheelieBonusIncrement;
        wheelieBonusMaxCombo                    = bikeSettings.wheelieBonusMaxCombo;
        doWheelieAchievements                   = bikeSettings.doWheelieAchievements;
        
        allowZoomFX                             = bikeSettings.allowZoomFX;
        cameraShakeOnWheelie                    = bikeSettings.cameraShakeOnWheelie;
        cameraShakeOnWheelieParams              = bikeSettings.cameraShakeOnWheelieParams;
        constantShakeOnWheelie                  = bikeSettings.constantShakeOnWheelie;
        constantShakeOnWheelieParams            = bikeSettings.constantShakeOnWheelieParams;        
        cameraZoomOnWheelie                     = bikeSettings.cameraZoomOnWheelie;
        cameraZoomOnWheelieValue                = bikeSettings.cameraZoomOnWheelieValue;    
        cameraZoomOnWheelieDuration             = bikeSettings.cameraZoomOnWheelieDuration;

        startOfGameAccel                        = bikeSettings.startOfGameAcceleration;
        wheelieAccel                            = bikeSettings.wheelieAcceleration;
        decel                                   = bikeSettings.wheelieDeceleration;
        accel                                   = bikeSettings.tunnelAcceleration;
        wheelieSpeed                            = bikeSettings.wheelieSpeed;        
        wheelieIsUnstable                       = bikeSettings.wheelieIsUnstable;
        useWheelieSpeedGage                     = bikeSettings.useWheelieSpeedGage;        
        usesBurst                               = bikeSettings.usesBurst;
        burstDuration                           = bikeSettings.burstDuration;        
        burstCanEndEarly                        = bikeSettings.burstCanEndEarly;
        wheelieCooldownDuration                 = bikeSettings.wheelieCooldownDuration;
        hasBrakes                               = bikeSettings.hasBrakes;

        canOverheat                             = bikeSettings.canOverheat;
        overheatRecoveryDuration                = bikeSettings.overheatRecoveryDuration;
        overheatSpeed                           = bikeSettings.overheatSpeed;
        overheatCooldownSpeed                   = bikeSettings.overheatCooldownSpeed;
        overheatCooldownWaitDuration            = bikeSettings.overheatCooldownWaitDuration;        

        hasThrottleAnimation                    = bikeSettings.hasThrottleAnimation;         

        // Any gauge-driven mechanic shows and restyles the shared gauge. It also turns
        // giveWheelieBonus off, overriding the value copied above, so this block has to stay after
        // that assignment.
        if (hasBrakes || usesBurst || useWheelieSpeedGage || canOverheat)
        {
            if (gageObject != null)
            {
                gageObject.SetActive(true);
                gage.burstStyle = usesBurst;
                gage.downColor = bikeSettings.guageDownColor;
                gage.upColor = bikeSettings.guageUpColor;
                gage.posOffset = bikeSettings.guageOffset;
                if (bikeSettings.guageMaterial != null)
                {
                    gage.renderer.material = bikeSettings.guageMaterial;
                }
                // Restart runs after style, colours, offset and material are set, so the gauge
                // starts with this bike's look.
                gage.Restart();
            }
            giveWheelieBonus = false;
        }
        else
        {
            if (gageObject != null)
            {
                gageObject.SetActive(false);
            }
        }

        // The shock icon is shown only for the Megan jumping type and is hidden for every other
        // bike.
        if (jumpingCharacterType == JumpingCharacterType.Megan)
        {
            shockIcon.gameObject.SetActive(true);
        }
        else
        {
            shockIcon.gameObject.SetActive(false);
        }

        // Earlier instances are destroyed first so repeated spawns do not pile up models under the
        // player.
        if (highResBike)
            Destroy(highResBike);

        if (animatedBikeModel)
            Destroy(animatedBikeModel);

        // The bike is created at the bikeReference pose and parented to the player further down.
        // Its local position and angles are captured only after parenting, so they are relative to
        // the player.
        highResBike = Loader.Instantiate(bikeSettings.bikeModel, bikeReference.position, bikeReference.rotation) as GameObject;        
        highResBikeTransform = highResBike.transform;

        Rigidbody bikeRigidbody = highResBike.transform.GetComponentInChildren<Rigidbody>();
        // Interpolation smooths the rendered motion between physics steps, which matters because
        // SpawnPlayer sets the physics step to 0.05 s.
        if(bikeRigidbody)
            bikeRigidbody.interpolation = RigidbodyInterpolation.Interpolate;


        if(usesAnimatedBike)
        {
            animatedBikeModel = Loader.Instantiate(bikeSettings.animatedBikeModel, bikeReference.position, bikeReference.rotation) as GameObject;
            
            animatedBikeAnimation = (Animation)animatedBikeModel.GetComponent(typeof(Animation));


            // The animated bike stays hidden under the player, so the high-res bike is the visible
            // model until other code activates it.
            animatedBikeModel.transform.parent = _transform;
            animatedBikeModel.SetActive(false);

            // Both child lookups use fixed names, so a missing "DirtBikeRoot" leaves the mover
            // null and a missing "HeadLight" leaves the headlight null.
            animatedBikeMover = animatedBikeModel.transform.Find("DirtBikeRoot");

            Transform headLight = animatedBikeModel.transform.Find("HeadLight");
            animatedBikeHeadlight = headLight ? headLight.gameObject : null;
        }
        else
        {
            animatedBikeModel = null;
            animatedBikeAnimation = null; 
            animatedBikeMover = null;
            animatedBikeHeadlight = null;
        }

        if (highResBike == null)
            Debug.LogError("A high res bike must be specified on the bike settings");

        highResBike.transform.parent = _transform;

        //Headlight
        Transform headlightTransform = highResBike.transform.Find("HeadLight");
        bikeHeadlight = headlightTransform ? headlightTransform.gameObject : null;

        // These values are taken after the bike is parented to the player above, so they record
        // the pose relative to the player transform.
        initialHighResBikePosition = highResBikeTransform.localPosition;
        initialHighResBikeAngles = highResBikeTransform.localEulerAngles;


        Collider bikeCollider = (Collider)highResBike.GetComponentInChildren(typeof(Collider));

        if (bikeCollider != null)
        {
            // The world-space collider bounds give front and rear z: the front is the smaller z
            // and the rear is the larger one. Both keep their earlier values when the bike has no
            // collider.
            playerFrontPos = bikeCollider.bounds.min.z;
            playerRearPos = bikeCollider.bounds.max.z;
        }

        //Alternate bike material
        if (bikeSettings.altBikeMaterial != null) highResBike.renderer.material = bikeSettings.altBikeMaterial;

        //Brakes
        if (hasBrakes)
        {
            // The brake light is found by its child name and starts switched off.
            Transform brakeLightTransform = highResBike.transform.Find("BrakeLight");
            if(brakeLightTransform)
            {
                brakeLight = brakeLightTransform.gameObject;
                brakeLight.SetActive(false);
            }
            else
            {
                brakeLight = null;
            }
            
            // Bikes with brakes score distance at three quarters of the normal rate.
            distancePointMultiplier = 0.75f;
        }
        else
        {
            brakeLight = null;
            distancePointMultiplier=1;
        }

        //Ragdoll   
        if(ragdollRider)
        {
            // Old riders are always replaced with new instances. In witch mode the previous ones
            // stay in the scene, inactive, and are not destroyed.
            if (witchIsActive)
            {
                ragdollRider.SetActive(false);
            }
            else
            {
                Destroy(ragdollRider);
            }
        }

        if(animatedRider)
        {
            if(witchIsActive)
            {
                animatedRider.SetActive(false);
            }
            else
            {
                Destroy(animatedRider);
            }
        }

        // Only the animated rider is parented to the player. The ragdoll stays at world level and
        // is deactivated below until it is needed.
        ragdollRider = Loader.Instantiate(bikeSettings.ragdollCharacter, riderReference.position, riderReference.rotation) as GameObject;        
        animatedRider = Loader.Instantiate(bikeSettings.animatedCharacter, riderReference.position, riderReference.rotation) as GameObject;        
        animatedRiderTransform = animatedRider.transform;

        animatedRider.transform.parent = _transform;
        // The rider takes the reference scale because its parent transform may not have unit
        // scale.
        animatedRider.transform.localScale = riderReference.localScale;

        ((Renderer)animatedRider.GetComponentInChildren(typeof(Renderer))).material = bikeSettings.characterMaterial;
        ((Renderer)ragdollRider.GetComponentInChildren(typeof(Renderer))).material = bikeSettings.characterMaterial;

        // Shadow components are taken from the bike's own hierarchy, so each bike prefab carries
        // its own.
        shadowPlane = (ShadowPlane)highResBike.GetComponentInChildren(typeof(ShadowPlane));
        shadowProjector = (Projector)highResBike.GetComponentInChildren(typeof(Projector));

        ragdollRenderer = ((Renderer)ragdollRider.GetComponentInChildren(typeof(Renderer)));
        ragdollRider.SetActive(false);
        riderRenderer = ((Renderer)animatedRider.GetComponentInChildren(typeof(Renderer)));

        // The tint is applied with the current tunnel blend so new models match the scene at once.
        // This call needs the three renderers assigned just above.
        ApplyTimeOfDayColor(tunnelColorLerp);


        BikeFX bikeFX = (BikeFX)highResBike.GetComponent(typeof(BikeFX));
        if(bikeFX)
        {
            normalExhaustEffect = bikeFX.exhaustNormal;
            wheelieExhaustEffect = bikeFX.exhaustWheelie;
            overheatEffect = bikeFX.overheatEffect;
        }
        else
        {
            normalExhaustEffect = wheelieExhaustEffect = null;
            overheatEffect = null;
        }

        // When BikeFX is absent or has no normal exhaust, the first ParticleEmitter anywhere in
        // the bike hierarchy is used instead.
        if(!normalExhaustEffect)
            normalExhaustEffect = (ParticleEmitter)highResBike.GetComponentInChildren(typeof(ParticleEmitter));

        crashForceMultiplierMin = bikeSettings.characterCrashForceMultiplierMin;
        crashForceMultiplierMax = bikeSettings.characterCrashForceMultiplierMax;

        if (ragdollRider == null || animatedRider == null)
            Debug.LogError("A ragdoll character and animated character must be specified on the bike settings");

        riderAnimations = (Animation)animatedRider.GetComponent(typeof(Animation));
        hasLeanAnimations = bikeSettings.usesLeanAnimations;
        leanAnimMaxAngle = bikeSettings.leanAnimMaxAngle;

        // The slam effect is hidden on every setup, whatever the character.
        slamEffect.gameObject.SetActive(false);

        if (bikeSettings.glowEffect)
        {
            curGlowEffect = (GameObject)Object.Instantiate(bikeSettings.glowEffect, Vector3.zero, Quaternion.identity);
            // The glow is attached to the "Bip001" bone. If that bone is missing, the glow stays
            // unparented at the world origin.
            Transform boneTransform = animatedRider.transform.FindChild("Bip001");

            if(boneTransform)
            {
                curGlowEffect.transform.parent = boneTransform;
                curGlowEffect.transform.localPosition = Vector3.zero;
            }
        }

        // The helicopter is always destroyed and recreated, parented under the global state object
        // at a fixed local pose.
        if (helicopter != null)
            Destroy(helicopter.gameObject);

        if (bikeSettings.helicopter != null)
        {
            helicopter = (Helicopter)Object.Instantiate(bikeSettings.helicopter);

            helicopter.transform.parent = GlobalState.GetInstance().transform;

            helicopter.transform.localPosition = new Vector3(0.355792f, 4.487391f, 5.526424f);
            helicopter.transform.localRotation = Quaternion.identity;
        }

        kryptonGlowMaterialBlack = bikeSettings.kryptonGlowMaterialBlack;
        kryptonGlowMaterialGreen = bikeSettings.kryptonGlowMaterialGreen;

        goodSmash = bikeSettings.goodSmash;
        evilSmash = bikeSettings.evilSmash;

        heroMusic = bikeSettings.heroMusic;
        flySound = bikeSettings.flySound;
        gunShotSound = bikeSettings.gunShotSound;

        if (jumpingCharacterType == JumpingCharacterType.DrMocha)
        {
            // The jetpack effect has to exist in the bike hierarchy for this character type, and
            // it starts with zero power.
            hoverEffect = highResBike.GetComponentInChildren<JetpackEffect>();
            hoverEffect.power = 0;
        }

        // The Krypton type syncs its run animation to player speed, turns off tyre screech and
        // enables swipe input. The pow and muhaha effects are created once, kept across respawns,
        // hidden, and placed at the GUI camera origin turned 180 degrees about Y.
        if (jumpingCharacterType == JumpingCharacterType.Krypton)
        {
            kryptonRun = riderAnimations["Driving"];

            syncAnimationToPlayerSpeed = true;
            tal.noScreechSound = true;

            swipeHandler.gameObject.SetActive(true);
            swipeHandler.Restart();

            if (powEffect == null)
                powEffect = (TransitionFX)Object.Instantiate(bikeSettings.powEffect, Vector3.zero, Quaternion.identity);

            if (muhahaEffect == null)
                muhahaEffect = (TransitionFX)Object.Instantiate(bikeSettings.muhahaEffect, Vector3.zero, Quaternion.identity);

            powEffect.gameObject.SetActive(false);
            powEffect.transform.parent = guiCamera;
            powEffect.transform.localPosition = Vector3.zero;
            powEffect.transform.localEulerAngles = new Vector3(0, 180, 0);
            muhahaEffect.gameObject.SetActive(false);
            muhahaEffect.transform.parent = guiCamera;
            muhahaEffect.transform.localPosition = Vector3.zero;
            muhahaEffect.transform.localEulerAngles = new Vector3(0, 180, 0);

            kryptonLeanLeft = riderAnimations["LeanLeft"];
            kryptonLeanRight = riderAnimations["LeanRight"];

            // The lean clips are additive on layer 10 with weight 1, so they add on top of the
            // driving animation instead of replacing it. ClampForever holds a clip on its last
            // frame once it reaches the end.
            kryptonLeanLeft.blendMode = AnimationBlendMode.Additive;
            kryptonLeanRight.blendMode = AnimationBlendMode.Additive;

            kryptonLeanLeft.wrapMode = WrapMode.ClampForever;
            kryptonLeanRight.wrapMode = WrapMode.ClampForever;

            kryptonLeanLeft.weight = 1f;
            kryptonLeanRight.weight = 1f;
            kryptonLeanLeft.layer = 10;
            kryptonLeanRight.layer = 10;

            kryptonLandSound = bikeSettings.landSound;

            charRenderer = animatedRider.GetComponentInChildren<SkinnedMeshRenderer>();
            // The rider's current material is stored so it can be restored after a swap to the
            // villain material.
            kryptonDefaultMaterial = charRenderer.material;
            kryptonVillainMaterial = bikeSettings.kryptonVillainMaterial;

            kryptonHeroTransformFX = bikeSettings.kryptonHeroTransformFX;
            kryptonVillainTransformFX = bikeSettings.kryptonVillainTransformFX;
            slamSounds = bikeSettings.slamSounds;
        }
        else
        {
            // Other character types destroy any leftover Krypton effects and clear the Krypton
            // references so a later bike does not reuse them.
            if (powEffect != null)
                Destroy(powEffect.gameObject);

            if (muhahaEffect != null)
                Destroy(muhahaEffect.gameObject);

            kryptonRun = null;

            syncAnimationToPlayerSpeed = false;
            tal.noScreechSound = false;

            swipeHandler.gameObject.SetActive(false);

            kryptonDefaultMaterial = null;
            kryptonVillainMaterial = null;
            kryptonHeroTransformFX = null;
            slamSounds = null;
            kryptonLandSound = null;
            charRenderer = null;
        }

        if (bonusMeter != null)
            Destroy(bonusMeter.gameObject);

        // The bonus meter is recreated for bikes that define one; for the others
        // SetBonusMeterValue and HideBonusMeter do nothing.
        if (bikeSettings.bonusMeter != null)
        {
            bonusMeter = (BonusMeter)Object.Instantiate(bikeSettings.bonusMeter, Vector3.zero, Quaternion.identity);

            bonusMeter.transform.parent = guiCamera;
            bonusMeter.transform.localPosition = new Vector3(0, 0.7324182f, 2.156988f);
            bonusMeter.transform.localEulerAngles = Vector3.zero;
        }

        // Generic lean animations use the same additive layer 10 setup as the Krypton branch, with
        // both clips at full weight.
        if (hasLeanAnimations)
        {
            leanLeft = riderAnimations["LeanLeft"];
            leanRight = riderAnimations["LeanRight"];

            leanLeft.blendMode = AnimationBlendMode.Additive;
            leanRight.blendMode = AnimationBlendMode.Additive;

            leanLeft.wrapMode = WrapMode.ClampForever;
            leanRight.wrapMode = WrapMode.ClampForever;

            leanLeft.weight = 1f;
            leanRight.weight = 1f;

            leanLeft.layer = 10;
            leanRight.layer = 10;
        }
        else
        {
            leanLeft = leanRight = null;
        }

        cackleSounds = bikeSettings.cackleSounds;

        cameraPosAdjust = bikeSettings.cameraPosAdjust;
        cameraAngleAdjust = bikeSettings.cameraAngleAdjust;

        // The component is fetched by its string name, so a rider prefab without HeadFinder on its
        // root object only logs an error here.
        headFinder = (HeadFinder)animatedRider.GetComponent("HeadFinder");

        if (headFinder == null)
            Debug.LogError("Current rider " + bikeSettingsName + " Does not have a Head Finder script applied to it's parent object");

        // *** getting references to the gun and its muzzle flashes
        if (bikeSettings.character == CurrentCharacter.AgentNikita)
        {
            // The AgentNikita rider has to have a "Gun" child holding "MuzzleFlash" and
            // "MuzzleFlash2" children; the gun is hidden right after they are found.
            gunEquipped = true;
            gunTransform = animatedRiderTransform.Find("Gun");
            muzzleRenderer = (Renderer)gunTransform.Find("MuzzleFlash").gameObject.GetComponentInChildren(typeof(Renderer));
            muzzleRenderer2 = (Renderer)gunTransform.Find("MuzzleFlash2").gameObject.GetComponentInChildren(typeof(Renderer));

            HideGun();
        }
        // Every setup resets this state to Driving, whichever character is chosen.
        nikitaState = NikitaState.Driving;
    }

    /// <summary>
    /// Takes the tunnel blend as a boxed float (0 outside a tunnel, 1 inside, with values in
    /// between while blending) and unboxes it through the Boo runtime. The colour comes from the
    /// global TimeOfDay and is applied to the bike, rider and ragdoll materials. Both headlights
    /// turn on only at night. It needs the renderers set in ApplyBikeSettings.
    /// </summary>
    public virtual void ApplyTimeOfDayColor(object tunnelColorLerp)
    {
        var lerp = RuntimeServices.UnboxSingle(tunnelColorLerp);

        TimeOfDay timeOfDay = GlobalState.GetInstance().timeOfDay;
        var color = timeOfDay.GetPlayerColor(lerp);

        highResBike.renderer.material.color = color;
        riderRenderer.material.color = color;
        ragdollRenderer.material.color = color;

        if (bikeHeadlight != null)
        {
            bikeHeadlight.SetActive(timeOfDay.IsNight());
        }

        if (animatedBikeHeadlight != null)
        {
            animatedBikeHeadlight.SetActive(timeOfDay.IsNight());
        }
    }

    public virtual void OnEnterTunnel()
    {
        // Only the target is set here; tunnelColorLerp is moved toward it elsewhere and passed
        // back into ApplyTimeOfDayColor.
        tunnelColorLerpTarget = 1f;
    }

    public virtual void OnExitTunnel()
    {
        tunnelColorLerpTarget = 0;
    }

    /// <summary>
    /// Returns the steering value. In tilt mode it is the accelerometer x minus the stored
    /// calibration. In touch mode it is the first touch's horizontal drag since touch-down divided
    /// by screen width, so a touch starting at x 300 and now at x 408 on a 1080-pixel screen gives
    /// 0.1. The calibration offset is never applied to touch input.
    /// </summary>
    public virtual float GetInputAcceleration(bool useCalibration)
    {
        float calibratedAccelAmmount = 0f;

        //Get the calibrated value
        if (useCalibration)
        {
            calibratedAccelAmmount = calibration;
        }

        float inputAccel = default(float);

        if (touchControls)
        {
            // Only touches[0] is checked. When that touch is the wheelie finger, the frame is
            // handled as "not touching" even if another finger is down.
            if (Input.touchCount >= 1 && Input.touches[0].fingerId != wheelieFingerId)
            {
                float curTouchPos = Input.touches[0].position.x;

                //We just started touching
                if (!wasTouching)
                {
                    // On the first touching frame the start position is recorded and the result is
                    // 0; later frames are measured from that start.
                    wasTouching = true;
                    wasTouchingPos = curTouchPos;
                    curTouchPos = 0f;
                }
                else
                {
                    curTouchPos -= wasTouchingPos;
                }

                curTouchPos = curTouchPos / Screen.width;

                inputAccel = curTouchPos;
                oldAccel = inputAccel;
            }
            else
            {
                // The release time is recorded only on the first frame after the finger lifts.
                if (wasTouching)
                {
                    wasTouching = false;
                    touchReleaseTime = GlobalState.time;
                }

                //We aren't touching anymore, slowly fade out the acceleration based on how long it has been since
                //we stopped
                float touchDeltaTime = (GlobalState.time - touchReleaseTime) * 0.001f;
                // After release, each call shifts the last value by a random amount within plus or
                // minus min(elapsed × 0.001, 0.05), then clamps it to [-1, 1]. With 20 time units
                // elapsed, the shift is at most 0.02.
                inputAccel = MathS.Clamp(oldAccel + UnityEngine.Random.Range(MathS.Clamp(-touchDeltaTime, -0.05f, 0f), MathS.Clamp(touchDeltaTime, 0f, 0.05f)), -1f, 1f);
                oldAccel = inputAccel;
            }
        }
        else
        {
            inputAccel = Input.acceleration.x - calibratedAccelAmmount;
        }

        return inputAccel;
    }

    public virtual void SetCalibration()
    {
        // The raw reading is sampled with calibration off, so the stored offset is the absolute
        // current tilt and not relative to the previous offset.
        calibration = GetInputAcceleration(false);
    }

    /// <summary>
    /// Samples the calibration every frame for 4 real seconds: one silent second, then three
    /// seconds showing 3, 2, 1. The last sample wins. It uses realtimeSinceStartup, so it keeps
    /// running when timeScale is near zero. The pause button is hidden for the whole time.
    /// </summary>
    public virtual IEnumerator DoCalibrationCountdown()
    {
        performingCalibration = true;
        pauseButton.SetActive(false);

        float nextCountdownTime = Time.realtimeSinceStartup + 1f;

        while (Time.realtimeSinceStartup < nextCountdownTime)
        {
            SetCalibration();
            yield return null;
        }


        calibrationText.gameObject.SetActive(true);

        for (int i = 3; i > 0; i--)
        {
            calibrationText.text = string.Format("Resetting Tilt In {0}...", i);

            nextCountdownTime = Time.realtimeSinceStartup + 1f;

            while (Time.realtimeSinceStartup < nextCountdownTime)
            {
                SetCalibration();
                yield return null;
            }
        }

        // Clearing this flag means later spawns skip auto-calibration; only Awake sets it again.
        doCalibration = false;

        calibrationText.gameObject.SetActive(false);
        pauseButton.SetActive(true);

        performingCalibration = false;
    }

    public virtual void ActivateBikeAndPlayerModel(bool activateRecursively)
    {
        EnableAnimatedRider(activateRecursively);
    }

    public virtual void SetBonusMeterValue(float percent, float minValue, float maxValue, bool show)
    {
        // Bikes without a bonus meter ignore all bonus meter updates.
        if (bonusMeter == null)
            return;

        bonusMeter.SetValue(percent, minValue, maxValue, show);
    }

    public virtual void HideBonusMeter()
    {
        if (bonusMeter == null)
            return;

        bonusMeter.Hide();
    }

    /// <summary>
    /// Resets the player for a new run. The LowSensitivity preference and the turnAndLean reference
    /// are loaded before ApplyBikeSettings, because it uses the first and sets noScreechSound on
    /// the second. In witch mode the position, audio and speed carry over, and only the rotation is
    /// reset.
    /// </summary>
    public virtual void SpawnPlayer()
    {
        KiipLaneSplitterEvents.suppressNotifications = true;
        pauseButton.SetActive(true);

        if (!witchIsActive)
        {
            _transform.position = initialPos;
        }

        _transform.rotation = initialRot;

        executeSideImpact = false;
        firstImpact = false;
        executeCornerImpact = false;
        inJump = false;
        jumpUpdate = false;
        landing = false;
        wheelie = false;
        overheatStartCooldownTime = 0f;
        shoulderPassCount = 0;
        wheelieStart = GlobalState.time;
        wheelieEndTime = GlobalState.time;
        overheatPercent = 0f;
        applyFriction = 0;
        lastCarPassSide = CarPassSide.None;

        kryptonTransformStartTime = -5f;
        kryptonTransformEndTime = -5f;

        lowSensitivity = PlayerPrefs.GetInt("LowSensitivity", 0) == 0 ? false : true;

        // A kept helmet is detached before ApplyBikeSettings destroys the old rider, since
        // destroying a GameObject also destroys its children. PlaceHelmetOnHead puts it back at
        // the end.
        if (keptHelmet)
            helmetTransform.parent = null;

        if (!witchIsActive)
            audioSource.Stop();

        sidewallCollisionLeft.gameObject.SetActive(false);
        sidewallCollisionRight.gameObject.SetActive(false);
        tal = (turnAndLean)GetComponent(typeof(turnAndLean));

        if (KiipLaneSplitterEvents.swarmActivated)
            swarmModeText.SetActive(true);
        else
            swarmModeText.SetActive(false);

        ApplyBikeSettings();
        tal.enabled = true;

        // The boost effect is set up with false only for the Krypton type.
        boostShieldFx.InitBoostEffect(jumpingCharacterType != JumpingCharacterType.Krypton);

        boostState = BoostState.None;

        // A kinematic rigidbody is added when missing, so physics never moves the player body
        // directly.
        if (_rigidbody == null)
            _rigidbody = (Rigidbody)gameObject.AddComponent(typeof(Rigidbody));

        _rigidbody.isKinematic = true;

        if (ragdollInstance)
            Destroy(ragdollInstance);

        ActivateBikeAndPlayerModel(false);

        SetBikeFX(BikeFXState.On, BikeFXState.Off, BikeFXState.Off);
        RenderSettings.fog = false;

        // A 0.05 s step gives 20 physics steps per second. The 0.1 s maximum delta caps catch-up
        // at two physics steps per rendered frame. Gravity is set to -14 instead of Unity's
        // default of about -9.81.
        Time.fixedDeltaTime = 0.05f;                                                                    //fixedDeltaTime is used when the engine does a physics time step. Normally it runs 50 times per second.
        Time.maximumDeltaTime = 0.100f;
        Physics.gravity = new Vector3(0, -14.0f, 0);

        if (witchIsActive)
        {
            playerSpeed = curPlayerSpeed;
        }
        else
        {
            playerSpeed = 0f;
        }

        tal.Restart();
        bikeState.Restart();
        bonusText.Restart();
        kudosText.Restart();

        // Auto-calibration runs only when the preference is 1 and no earlier spawn has completed
        // it since Awake.
        if (PlayerPrefs.GetInt("AutoCalibrate", 0) == 1 && doCalibration)
        {
            countDownObject.StartCountdown(false);
            StartCoroutine(DoCalibrationCountdown());
        }
        else
        {
            calibrationText.gameObject.SetActive(false);
        }

        inGameScoreObj.SetActive(true);

        isAlive = true;
        nailDeath = false;
        continueState = ContinueState.Countdown;

        if (keptHelmet)
        {
            PlaceHelmetOnHead();
        }
    }

    /// <summary>
    /// Slows time almost to a stop for one frame, then restores the scale saved at the start. Any
    /// other timeScale change made during that frame is overwritten.
    /// </summary>
    public virtual IEnumerator OneFramePause()
    {
        float oldTimeScale = Time.timeScale;
        Time.timeScale = 0.0001f;
        yield return null;
        Time.timeScale = oldTimeScale;
    }

    /// <summary>
    /// Returns the height of the first surface within 20 units below the player's pivot, on all
    /// layers. Repeat calls in the same frame reuse the cached height. With the pivot at y 5 over a
    /// road at y 0.5, the result is 0.5. When nothing is hit, the result is 0, the same as ground
    /// at height 0.
    /// </summary>
    public virtual float PhysicsGround()
    {
        float value;

        //Only do one raycast per frame, for performance reasons.
        if (lastPhysicsGroundFrame == Time.frameCount)
        {
            value = lastPhysicsGroundValue;
        }
        else
        {
            RaycastHit hit = default(RaycastHit);
            Ray ray = new Ray(_transform.position, Vector3.down);

            if (!Physics.Raycast(ray, out hit, 20f, -1))
            {
                lastPhysicsGroundValue = 0;
            }
            else
            {
                lastPhysicsGroundValue = hit.point.y;
            }

            lastPhysicsGroundFrame = Time.frameCount;
            value = lastPhysicsGroundValue;
        }

        return value;
    }

    /// <summary>
    /// Screen.sleepTimeout -1 keeps the screen from dimming. The shoulder x positions, wall bounds
    /// and starting pose are read once here, so SpawnPlayer and steering depend on Awake running
    /// first. Setting doCalibration lets the first spawn auto-calibrate.
    /// </summary>
    public virtual void Awake()
    {
        Screen.sleepTimeout = -1;

        mainCamera = Camera.main;

        _transform = transform;
        cameraTransform = globalState.cameraObject.transform;

        leftShoulderPos = leftShoulder.transform.position.x;
        rightShoulderPos = rightShoulder.transform.position.x;

        sidewallCollisionLeftX = sidewallCollisionLeft.bounds.min.x;
        sidewallCollisionRightX = sidewallCollisionRight.bounds.max.x;

        doCalibration = true;


        initialPos = _transform.position;
        initialRot = _transform.rotation;

        if(endGameUINoCash)
        {
            endGameUINoCash.SetActive(false);
            // When the no-cash end screen exists, it replaces whatever endGameUI referenced.
            endGameUI = endGameUINoCash;
        }

        if (levelPassedUI != null)
            levelPassedUI.SetActive(false);

        if (bustedText != null)
            bustedText.SetActive(false);

        if (FirstAidKitUI != null)
        {
            FirstAidKitUI.Hide();
        }

        if (instantDeathButton)
        {
            // The instant-death button stays only when the stored player name equals "DevTester";
            // otherwise it is destroyed.
            if (PlayerPrefs.GetString("Player Name", string.Empty) == "DevTester")
            {
                instantDeathButton.SetActive(true);
            }
            else
            {
                Destroy(instantDeathButton);
            }
        }
    }

    /// <summary>
    /// Sets each pooled floating text once at the origin with a transparent colour, 0.1 s apart, so
    /// a pool of 10 entries takes about a second.
    /// </summary>
    public virtual IEnumerator TouchFloatingTextPool()
    {
        int i = 0;
        FloatingText3D[] arr = floatingTextPool;
        int len = arr.Length;
        while (i < len)
        {
            arr[i].transform.position = Vector3.zero;
            arr[i].SetText("Cache", Vector3.zero, 0.1f, Color.clear, false, 1f, null, 1f, 0f);

            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }

    public virtual IEnumerator DelayedDestroyGlobalScoreHandler()
    {
        // The handler is captured before waiting, so a new globalScoreHandler assigned during the
        // 5 seconds is not destroyed. The old one is destroyed only if it still exists.
        GlobalScoreHandler oldGlobalScoreHandler = globalScoreHandler;
        yield return new WaitForSeconds(5f);
        if (oldGlobalScoreHandler)
            Destroy(oldGlobalScoreHandler.gameObject);
    }

    public virtual void SpawnMagnetIndicator()
    {
        magnetIndicator.gameObject.SetActive(true);
        // The indicator's Restart coroutine runs on this component, so it stops if the player
        // object is disabled.
        StartCoroutine(magnetIndicator.Restart());
    }
}
