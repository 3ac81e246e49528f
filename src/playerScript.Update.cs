/*
 * Runs the player's per-frame logic. Update does nothing while the game is frozen or paused. For a
 * dead player it only advances distance, saves stats once in Survival, and moves the camera. For a
 * living player it runs each character's abilities, steering and collisions, then speed, impact
 * wobble, camera, score, achievement checks, distance, lane splits and tunnel colour, in that
 * order. The helpers cover jump and slam motion for each character type, coin and bonus pickups,
 * the bonus multiplier's start and end, round-robin floating text, and camera bounce zooms.
 */
using Boo.Lang;
using System;
using System.Collections;
using UnityEngine;

public partial class playerScript : MonoBehaviour
{

	/// <summary>
	/// No wall death while busted, jumping, or in any boost state. An x at or above
	/// sidewallCollisionLeftX dies against the left wall object; otherwise an x at or below
	/// sidewallCollisionRightX dies against the right one.
	/// </summary>
	public virtual void CheckCollisions()
	{
		if (busted) {return;}
		if (inJump) {return;}
		if (boostState != BoostState.None) {return;}
		if (_transform.position.x >= sidewallCollisionLeftX)
		{
			StartCoroutine(PlayerDeath(sidewallCollisionLeft.gameObject, false));
		}
		else
		{
			if (_transform.position.x <= sidewallCollisionRightX)
			{
				StartCoroutine(PlayerDeath(sidewallCollisionRight.gameObject, false));
			}
		}
	}

	/// <summary>
	/// Each score milestone fires once per run, since Restart clears the achv_ flags. Reaching 10k,
	/// 15k or 20k also bumps a chain counter loaded in Restart. For example, a stored chain10k of 2
	/// plus a 10000-point run gives 3 and shows Chain10K.
	/// </summary>
	public virtual void CheckAchievements()
	{
		if (!achv_p10000)
		{
			if (score >= 10000)
			{
				achievementUI.ShowAchievement("p10000");
				achv_p10000 = true;
				chain10k++;
				if (chain10k >= 3)
				{
					achievementUI.ShowAchievement("Chain10K");
				}
			}

		}
		if (!achv_p15000)
		{
			if (score >= 15000)
			{
				achievementUI.ShowAchievement("p15000");
				achv_p15000 = true;
				chain15k++;
				if (chain15k >= 3)
				{
					achievementUI.ShowAchievement("Chain15K");
				}
			}

		}
		if (!achv_p20000)
		{
			if (score >= 20000)
			{
				achievementUI.ShowAchievement("p20000");
				achv_p20000 = true;
				chain20k++;
				if (chain20k >= 3)
				{
					achievementUI.ShowAchievement("Chain20K");
				}
			}

		}
		if (!achv_p30000)
		{
			if (score >= 30000)
			{
				achievementUI.ShowAchievement("p30000");
				achv_p30000 = true;
			}

		}
	}

	/// <summary>
	/// Caps the frame time at 0.05 seconds, so a 0.1 second hitch counts as 0.05.
	/// </summary>
	public virtual void CalcSmoothDeltaTime()
	{
		smoothDeltaTime = GlobalState.deltaTime;
		if (smoothDeltaTime > 0.05f)
		{
			smoothDeltaTime = 0.05f;
		}

	}

	/// <summary>
	/// Animates a wobble after a side or corner impact, for impactWobbleTime seconds from
	/// impactTime. When time runs out, bike and rider are set back to 180 yaw and 0 roll, both
	/// flags are cleared and the static audio volume returns to 1.
	/// </summary>
	public virtual void PlayerSideImpactLogic()
	{
		if (!executeCornerImpact && !executeSideImpact)
		{
			
			return;
		}

		if (GlobalState.time - impactTime >= impactWobbleTime)
		{
			var bikeAngles = highResBikeTransform.localEulerAngles;
			bikeAngles.y = 180;
			highResBikeTransform.localEulerAngles = bikeAngles;
			bikeAngles = highResBikeTransform.localEulerAngles;
			bikeAngles.z = 0;
			highResBikeTransform.localEulerAngles = bikeAngles;
			var riderAngles = animatedRiderTransform.localEulerAngles;
			riderAngles.y = 180;
			animatedRiderTransform.localEulerAngles = riderAngles;
			riderAngles = animatedRiderTransform.localEulerAngles;
			riderAngles.z = 0;
			animatedRiderTransform.localEulerAngles = riderAngles;
			executeCornerImpact = false;
			executeSideImpact = false;
			bikeState.staticAudioSource.volume = 1;
		}
		else
		{
			if (executeSideImpact)
			{
				// Side impact: a 3 Hz, 15 degree wobble. While firstImpact is set, the bike is
				// pushed sideways until its yaw crosses 180, then the push stops.
				SetWobblePos(3.0f, 15.0f);
				if (firstImpact)
				{
					if (curWobbleDir == 1)
					{
						// eulerAngles.y lies in 0–360, so below 180 means the bike is yawed to one
						// side of straight ahead.
						if (highResBikeTransform.eulerAngles.y < 180)
						{
							var pos = _transform.position;
							pos.x = _transform.position.x - curFrequency * 1.5f * GlobalState.deltaTime;
							_transform.position = pos;
						}
						else
						{
							firstImpact = false;
						}
					}
					else
					{
						if (highResBikeTransform.eulerAngles.y > 180)
						{
							var pos = _transform.position;
							pos.x = _transform.position.x + curFrequency * 1.5f * GlobalState.deltaTime;
							_transform.position = pos;
						}
						else
						{
							firstImpact = false;
						}
					}

				}

			}
			else
			{
				if (!executeSideImpact)
				{
					// Corner impact: a stronger 5 Hz, 30 degree wobble with a smaller sideways
					// push. Each time the yaw crosses 180, the direction flips, a random skid
					// plays and cycle drops. Volume becomes cycle over 3, clamped; for example,
					// cycle 2 gives about 0.67.
					SetWobblePos(5.0f, 30.0f);
					var rand = 0;
					if (curWobbleDir == 1)
					{
						if (highResBikeTransform.eulerAngles.y < 180)
						{
							var pos = _transform.position;
							pos.x = _transform.position.x - curFrequency * 0.5f * GlobalState.deltaTime;
							_transform.position = pos;
						}
						else
						{
							curWobbleDir = 0;
							rand = UnityEngine.Random.Range(0, skidSounds.Length);
							cycle--;
							bikeState.staticAudioSource.volume = Mathf.Clamp01(cycle / 3.0f);
							print("bikeStateVolume " + bikeState.staticAudioSource.volume);
							bikeState.staticAudioSource.PlayOneShot(skidSounds[rand]);
						}

					}
					else
					{
						if (highResBikeTransform.eulerAngles.y > 180)
						{
							var pos = _transform.position;
							pos.x = _transform.position.x + curFrequency * 0.5f * GlobalState.deltaTime;
							_transform.position = pos;
						}
						else
						{
							curWobbleDir = 1;
							rand = UnityEngine.Random.Range(0, skidSounds.Length);
							cycle--;
							bikeState.staticAudioSource.volume = Mathf.Clamp01(cycle / 3.0f);
							print("bikeStateVolume " + bikeState.staticAudioSource.volume);
							bikeState.staticAudioSource.PlayOneShot(skidSounds[rand]);
						}

					}

				}

			}

		}

	}

	public virtual void Update()
	{
		if (globalState.IsFrozen())
		{
			return;
		}

		if (globalState.isPaused)
		{
			return;
		}

		CalcSmoothDeltaTime();
		// After the finish line, the player is pushed back along z until z reaches -30.
		if (passedFinishline == true)
		{
			if (transform.position.z > -30)
			{
				var pos = transform.position;
				pos.z -= passedFinishlineSpeed * GlobalState.deltaTime;
				transform.position = pos;
			}

		}

		if (isAlive == false)
		{
			if (continueDistance)
			{
				distanceTraveled += playerSpeed * GlobalState.deltaTime;
				scenarioDistanceTraveled += playerSpeed * GlobalState.deltaTime;
			}

			if (curGameMode == (int)GameMode.Survival)
			{
				// Stats are saved once the dead player has stopped, or 10 seconds after
				// gameEndTime. didUpdateStats, reset in Restart, guards this.
				if ((playerSpeed <= 0) || (GlobalState.time - gameEndTime > 10.0f))
				{
					if (!didUpdateStats)
					{
						CommitLocalStatsToPlayerPrefs();
					}

				}

			}

			CameraLogic();
		}
		else
		{
			// Frenzy form ends as soon as traffic leaves coin frenzy.
			if (inFrenzy == true)
			{
				if (!globalState.trafficDir.inCoinFrenzy)
				{
					StartCoroutine(TransformKrypton(KryptonStatus.Krypton));
				}

			}
			else
			{
				if (helicopterChase)
				{
					if (helicopter.state == HelicopterState.FlyAway)
					{
						if (!setKryptonFadeTime)
						{
							setKryptonFadeTime = true;
							fadeEndTime = GlobalState.time + 2.0f;
						}

						// Fades from gray to white over 2 seconds; for example, 1 second before
						// fadeEndTime gives alpha 0.5. At alpha 1 the flag is cleared and the
						// Krypton form comes back.
						var alpha = 1.0f - Mathf.Clamp01((fadeEndTime - GlobalState.time) / 2.0f);
						charRenderer.material.color = Color.Lerp(new Color(0.31f, 0.31f, 0.31f, 1), Color.white, alpha);
						ragdollRenderer.material.color = Color.Lerp(new Color(0.31f, 0.31f, 0.31f, 1), Color.white, alpha);
						if (helmetEquipped)
						{
							helmet.ChangeColor(Color.Lerp(new Color(0.31f, 0.31f, 0.31f, 1), Color.white, alpha));
						}

						if (alpha >= 1.0f)
						{
							setKryptonFadeTime = false;
							StartCoroutine(TransformKrypton(KryptonStatus.Krypton));
						}

					}

				}

			}

			// While a level is ending, only speed is updated, and only if setSpeed is true; all
			// other alive logic is skipped.
			if (endingLevel)
			{
				if (setSpeed)
				{
					PlayerSpeedLogic();
				}

			}
			else
			{
				if (hasWheelieCapability)
				{
					WheelieLogic();
				}

				if (hasHornCapability)
				{
					HornLogic();
				}

				if (hasTrickAnimations)
				{
					if (inPose)
					{
						PoseLogic();
					}

				}

				if (hasLeanAnimations)
				{
					LeanLogic();
				}

				if (!busted)
				{
					JumpLogic();
				}

				if (nikitaState == NikitaState.PostFire)
				{
					// The muzzle flash hides in the last 0.15 seconds of the countdown. At zero
					// the rider goes back to driving and the gun is hidden.
					gunShotCountdown -= GlobalState.deltaTime;
					if (gunShotCountdown <= 0)
					{
						riderAnimations.Stop();
						riderAnimations.CrossFade("Driving", 0.5f);
						nikitaState = NikitaState.Driving;
						HideGun();
					}
					else
					{
						if (gunShotCountdown < 0.15f)
						{
							muzzleRenderer.enabled = false;
							muzzleRenderer2.enabled = false;
						}

					}

				}

				
				PlayerSteeringLogic();
				CheckCollisions();
				// A collision may have cleared isAlive; if so, the rest of this frame is skipped.
				if (isAlive == false)
				{
					return;
				}

				NailWarningLogic();
				PlayerSpeedLogic();
				PlayerSideImpactLogic();
				CameraLogic();
				if (distanceBasedScore && !busted)
				{
					IncrementScoreVar(playerSpeed * GlobalState.deltaTime * distancePointMultiplier);
				}

				if (!setNewHighScore && !firstTimePlayingCurChar)
				{
					// Fires once per run, the first frame score + 1 goes past the stored character
					// high score. It never fires on a first play, where that score is 0.
					if (score + 1 > charHighScore)
					{
						setNewHighScore = true;
						StartCoroutine(
							achievementUI.ShowLocalAchievement(newHighScore)
						);
					}

				}

				if (possibleToMeet5kScoreAchievement)
				{
					if (score >= 5000)
					{
						possibleToMeet5kScoreAchievement = false;
						set5kPref = true;
						achievementUI.ShowAchievement("Score5kWith4Characters");
					}

				}

				if (possibleToMeet10kScoreAchievement)
				{
					if (score >= 10000)
					{
						possibleToMeet10kScoreAchievement = false;
						set10kPref = true;
						achievementUI.ShowAchievement("Score10kWith6Characters");
					}

				}

				if (curBonusMult > 1.0f)
				{
					if (GlobalState.time > bonusScoreMultiplierEndTime)
					{
						EndBonusMultiplier(false);
					}

				}

				distanceTraveled += playerSpeed * GlobalState.deltaTime;
				scenarioDistanceTraveled += playerSpeed * GlobalState.deltaTime;
				playTime += GlobalState.deltaTime;
				if (!inJump)
				{
					LaneSplitLogic();
				}

				if (tunnelColorLerp != tunnelColorLerpTarget)
				{
					// Moves 5 units per second, so 0 to 1 takes 0.2 seconds. On reaching 1, the
					// time of day is set again.
					tunnelColorLerp = Mathf.MoveTowards(tunnelColorLerp, tunnelColorLerpTarget, GlobalState.deltaTime * 5);
					ApplyTimeOfDayColor(tunnelColorLerp);
					if (tunnelColorLerp >= 1.0f)
					{
						GlobalState.GetInstance().timeOfDay.SetTimeOfDayByMinutes(false);
					}

				}

				CheckAchievements();
				ff = false;
				lastTouchCount = Input.touchCount;
			}

		}

	}

	/// <summary>
	/// Wobbles the bike and rider with smoothed random offsets from their starting pose. New random
	/// targets are picked every half period and followed with a SmoothDamp time of one full period.
	/// For example, frequency 2 picks targets every 0.25 seconds and smooths over 0.5 seconds.
	/// </summary>
	public virtual void UpdateHoverWobble(float frequency, float posStrength, float angleStrength)
	{
		var wobbleTime = 1 / frequency;
		if (Time.timeSinceLevelLoad >= wobbleNextPickTargetTime)
		{
			wobblePosTarget.x = UnityEngine.Random.Range(-wobblePosRange.x * posStrength, wobblePosRange.x * posStrength);
			wobblePosTarget.y = UnityEngine.Random.Range(-wobblePosRange.y * posStrength, wobblePosRange.y * posStrength);
			wobblePosTarget.z = UnityEngine.Random.Range(-wobblePosRange.z * posStrength, wobblePosRange.z * posStrength);
			wobbleAngleTarget.x = UnityEngine.Random.Range(-wobbleAngleRange.x * angleStrength, wobbleAngleRange.x * angleStrength);
			wobbleAngleTarget.y = UnityEngine.Random.Range(-wobbleAngleRange.y * angleStrength, wobbleAngleRange.y * angleStrength);
			wobbleAngleTarget.z = UnityEngine.Random.Range(-wobbleAngleRange.z * angleStrength, wobbleAngleRange.z * angleStrength);
			wobbleNextPickTargetTime = Time.timeSinceLevelLoad + (1 / (frequency * 2));
		}

		wobblePosOffset = Vector3.SmoothDamp(wobblePosOffset, wobblePosTarget, ref wobblePosVelocity, wobbleTime);
		wobbleAngleOffset = Vector3.SmoothDamp(wobbleAngleOffset, wobbleAngleTarget, ref wobbleAngleVelocity, wobbleTime);
		highResBikeTransform.localPosition = initialHighResBikePosition + wobblePosOffset;
		highResBikeTransform.localEulerAngles = initialHighResBikeAngles + wobbleAngleOffset;
		animatedRiderTransform.localPosition = initialHighResBikePosition + wobblePosOffset;
		animatedRiderTransform.localEulerAngles = initialHighResBikeAngles + wobbleAngleOffset;
	}

	/// <summary>
	/// Frequency and amplitude fall linearly to 0 over impactWobbleTime. For example, at half that
	/// time, 3 Hz and 15 become 1.5 and 7.5. Yaw is 180 plus the sine offset, and roll is 1.3 times
	/// that offset, applied to bike and rider alike.
	/// </summary>
	public virtual void SetWobblePos(float freq, float amplitude)
	{
		curFrequency = freq * (1.0f - ((GlobalState.time - impactTime) / impactWobbleTime));
		curAmplitude = amplitude * (1.0f - ((GlobalState.time - impactTime) / impactWobbleTime));
		curRotation = Mathf.Sin(wobbleStartDir + ((GlobalState.time - impactTime) * (Mathf.PI * curFrequency))) * curAmplitude;
		var angles = highResBikeTransform.eulerAngles;
		angles.y = 180 + curRotation;
		highResBikeTransform.eulerAngles = angles;
		var cAngles = highResBikeTransform.eulerAngles;
		cAngles.z = curRotation * 1.3f;
		highResBikeTransform.eulerAngles = cAngles;
		angles = animatedRiderTransform.eulerAngles;
		angles.y = 180 + curRotation;
		animatedRiderTransform.eulerAngles = angles;
		cAngles = animatedRiderTransform.eulerAngles;
		cAngles.z = curRotation * 1.3f;
		animatedRiderTransform.eulerAngles = cAngles;
	}

	/// <summary>
	/// Uses the same bounceZoomIdx token as BounceZoomGenerator, so a later bounce cancels this
	/// one's return to 0.
	/// </summary>
	public virtual IEnumerator BounceZoom(float val, float duration)
	{
		bounceZoomIdx++;
		var prevBounceZoomIdx = bounceZoomIdx;
		CameraZoom(val, duration);
		yield return new WaitForSeconds(duration);
		if (bounceZoomIdx != prevBounceZoomIdx)
		{
			yield break;
		}

		CameraZoom(0, duration);
	}

	public virtual IEnumerator BounceZoomEx(float val, float val2, float duration)
	{
		CameraZoom(val, duration);
		yield return new WaitForSeconds(duration);
		CameraZoom(val2, duration);
	}

	/// <summary>
	/// Needs canJump. The high-res bike is swapped for the animated model, and an active boost
	/// shield is moved onto the animated mover. The jump animation gets the distance since the last
	/// wheelie ended. JumpLogic undoes the swap on landing.
	/// </summary>
	public virtual void StartJump()
	{
		if (!canJump)
		{
			return;
		}

		inJump = true;
		curJumpScore = 0;
		
		riderAnimations.Stop();
		FinishWheelie();
		bikeState.OnJump();
		jumpUpdate = true;
		landing = false;
		jumpStartDistance = distanceTraveled;
		if (animatedBikeModel != null)
		{
			highResBike.SetActive(false);
			animatedBikeModel.SetActive(true);
			animatedBikeAnimation.Stop();
			if (boostState != BoostState.None)
			{
				boostShieldFx.gameObject.transform.parent = animatedBikeMover.transform;
			}

			var distAfterWheelie = distanceTraveled - wheelieEndDist;
			PlayJumpAnimation(false, distAfterWheelie);
		}

	}

	/// <summary>
	/// Each frame it ends a held slam effect when its time is up or the player dies. It then sends
	/// jump updates to the DrMocha or Krypton logic. For other characters it steps through jump
	/// animation end, landing and scoring, and Megan's suspension crunch.
	/// </summary>
	public virtual void JumpLogic()
	{
		var jumpDist = default(float);
		if (holdJumpEffect)
		{
			if (GlobalState.time >= jumpEffectTime || !isAlive)
			{
				slamEffect.gameObject.SetActive(false);
				slamEffect.transform.localPosition = slamEffectCachedPos;
				holdJumpEffect = false;
			}
		}

		if (jumpUpdate)
		{
			if (jumpingCharacterType == JumpingCharacterType.DrMocha)
			{
				DrMochaJumpLogic();
			}
			else
			{
				if (jumpingCharacterType == JumpingCharacterType.Krypton)
				{
					KryptonJumpLogic();
				}
				else
				{
					// A finished landing animation, or death, ends the jump. The shield goes back
					// to the player and the driving animation plays.
					if ((landing == true && !animatedBikeAnimation.IsPlaying(curLandAnim)) || !isAlive == true)
					{
						boostShieldFx.gameObject.transform.parent = _transform;
						cameraFollowStrength = 0;
						jumpUpdate = false;
						landing = false;
						animatedBikeModel.SetActive(false);
						riderAnimations.Play("Driving");
						if (isAlive)
						{
							ActivateBikeAndPlayerModel(true);
						}

						StartCoroutine(bikeState.PlayVoiceDialog(VocalSampleType.Land));
						if (inBackflip)
						{
							inBackflip = false;
							achievementUI.ShowAchievement("MeganBackflip");
						}

					}
					else
					{
						if (animatedBikeAnimation.IsPlaying(curJumpAnim) == false && landing == false)
						{
							StartCoroutine(BounceZoom(1, 0.25f));
							CameraShake(new Vector3(0.1f, 0.1f, 0), Vector3.zero, 0.5f);
							cameraFollowStrength = 0;
							inJump = false;
							bikeState.OnLand();
							animatedBikeAnimation.Play(curLandAnim);
							landing = true;
							// Jump score is 1.5 times the distance covered. For example, 120 units
							// gives 180, which earns "Good Jump!". 400 or more sets gotGoodJump,
							// which AfterBusted checks.
							jumpDist = ((distanceTraveled - jumpStartDistance) * 1.5f);
							curJumpScore += jumpDist;
							AddScoreEx(Mathf.FloorToInt(jumpDist), jumpBonusPosition, new Vector3(0, 1, 0), BonusType.LandedJump, "Distance ");
							if (curJumpScore > bestJump)
							{
								bestJump = Mathf.FloorToInt(curJumpScore);
							}

							string message = null;
							var amount = Mathf.FloorToInt(curJumpScore) + " Points";
							if (curJumpScore >= 500)
							{
								bonusText.StartBonus("Epic Jump!", lanesplitSound, false, 0);
								gotGoodJump = true;
							}
							else if (curJumpScore >= 400)
							{
								bonusText.StartBonus("Great Jump!", lanesplitSound, false, 0);
								gotGoodJump = true;
							}
							else if (curJumpScore >= 300)
							{
								message = "Impressive Jump!";
							}
							else if (curJumpScore >= 200)
							{
								message = "Nice Jump!";
							}
							else if (curJumpScore >= 150)
							{
								message = "Good Jump!";
							}
							else
							{
								message = "OK Jump";
							}

							// message is null only for the 400-and-up tiers, which already showed
							// bonus text. Those call Kudos with 1 instead of 2.5.
							if (message != null)
							{
								StartCoroutine(KudosEx(0, message + "", 1.25f));
								Kudos(2.5f, amount);
							}
							else
							{
								Kudos(1, amount);
							}

							curJumpScore = 0;
							curJumpCombo = 0;
						}
						else
						{
							if (jumpingCharacterType == JumpingCharacterType.Megan && suspensionCrunching)
							{
								jumpDist = distanceTraveled - jumpStartDistance;
								// Megan's crunch ends when the button is let go or the jump passes
								// 10 units; the jump animation then plays with that distance.
								if (!wheelieButtonDown || jumpDist > 10)
								{
									SuspensionCrunch(false);
									cameraFollowStrength = 0.3f;
									if (inJump)
									{
										PlayJumpAnimation(true, jumpDist);
									}

								}

							}
							else
							{
								cameraFollowStrength = 0.3f;
							}

						}

					}

				}

			}

		}
		else
		{
			if (jumpingCharacterType == JumpingCharacterType.Megan)
			{
				// Not jumping: holding the wheelie button while in a wheelie, once
				// suspensionDownTime has passed, starts the crunch. Letting go ends it.
				if (wheelieButtonDown && wheelie)
				{
					if (!(GlobalState.time < suspensionDownTime))
					{
						if (!suspensionCrunching)
						{
							SuspensionCrunch(true);
						}

					}

				}
				else if (!wheelieButtonDown)
				{
					if (suspensionCrunching)
					{
						SuspensionCrunch(false);
					}

				}

			}

		}

	}

	/// <summary>
	/// Krypton jump motion. The rider rises toward 6.1 until y reaches 6; aiming past 6 ensures the
	/// eased approach actually crosses it. Then cycleBack makes the rider fall. A slam falls at 30
	/// units per second with the slam effect shown. A normal fall speeds up by 30 per second while
	/// jumpFactor is below 15, which at 60 fps takes about 30 frames.
	/// </summary>
	public virtual void KryptonJumpLogic()
	{
		if (!isAlive)
		{
			return;
		}

		var landEffect = default(GameObject);

		if (_transform.position.y < 6.0f && !cycleBack && !jumpSlam)
		{
			var pos = _transform.position;
			pos.y = Mathf.Lerp(_transform.position.y, 6.1f, GlobalState.deltaTime * 10);
			_transform.position = pos;
		}
		else
		{
			cycleBack = true;
		}

		if (cycleBack)
		{
			if (_transform.position.y > initialPos.y)
			{
				if (jumpSlam)
				{
					if (!slamEffect.gameObject.activeSelf)
					{
						slamEffect.gameObject.SetActive(true);
						var slamPos = slamEffect.transform.localPosition;
						slamPos.y += 1.5f;
						slamEffect.transform.localPosition = slamPos;
						slamPos = slamEffect.transform.localPosition;
						slamPos.z = 0;
						slamEffect.transform.localPosition = slamPos;
					}

					var pos = _transform.position;
					pos.y -= 30 * GlobalState.deltaTime;
					_transform.position = pos;
				}
				else
				{
					var pos = _transform.position;
					pos.y -= jumpFactor * GlobalState.deltaTime;
					_transform.position = pos;
					if (jumpFactor < 15.0f)
					{
						jumpFactor += 30 * GlobalState.deltaTime;
					}

				}

			}
			else
			{
				// At ground height, y snaps to initialPos.y. Hero status stays inJump. Other forms
				// land, and a slam also spawns the land effect and holds it for 0.5 seconds. The
				// next jump is allowed 0.5 seconds later either way.
				var pos = _transform.position;
				pos.y = initialPos.y;
				_transform.position = pos;
				if (kryptonStatus == KryptonStatus.Hero)
				{
					jumpUpdate = false;
					cycleBack = false;
					inJump = true;

				}
				else
				{
					jumpUpdate = false;
					inJump = false;
					cycleBack = false;
					
					if(jumpSlam){
						holdJumpEffect = true;
						jumpEffectTime = GlobalState.time + 0.5f;
						landEffect = Instantiate(kryptonLandEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90, 0, 0)) as GameObject;
						audioSource.PlayOneShot(kryptonLandSound);
						jumpSlam = false;
						CameraShake(new Vector3(0.1f, 0.1f, 0.1f), Vector3.zero, 1);
					}
					

					riderAnimations.CrossFade("Driving");

				}

				nextKryptonJumpTime = GlobalState.time + 0.5f;
			}

		}

	}

	/// <summary>
	/// A slam in two phases. First the lean weight goes from 0 to 1 in the 0.1 seconds before
	/// slamTime, sliding 30 units per second if kryptonSlide. Then slamTime is moved 0.3 seconds
	/// ahead and the weight eases back to 0. At 0, the slam state, leans and effect are reset.
	/// cycleBack is shared with KryptonJumpLogic.
	/// </summary>
	public virtual void KryptonSlamLogic()
	{
		var progress = default(float);
		if (!cycleBack)
		{
			progress = 1.0f - Mathf.Clamp01((slamTime - GlobalState.time) / 0.1f);
		}
		else
		{
			progress = Mathf.Clamp01((slamTime - GlobalState.time) / 0.3f);
		}

		if (curKryptonLeanState == SlamDirection.Left)
		{
			kryptonLeanLeft.weight = progress;
			if (!cycleBack)
			{
				if (kryptonSlide)
				{
					var pos = _transform.position;
					pos.x += 30 * GlobalState.deltaTime;
					_transform.position = pos;
				}

			}

		}
		else
		{
			if (curKryptonLeanState == SlamDirection.Right)
			{
				kryptonLeanRight.weight = progress;
				if (!cycleBack)
				{
					if (kryptonSlide)
					{
						var pos = _transform.position;
						pos.x -= 30 * GlobalState.deltaTime;
						_transform.position = pos;
					}

				}

			}

		}

		if (progress >= 1.0f)
		{
			cycleBack = true;
			slamTime = GlobalState.time + 0.3f;
			kryptonRun.speed = 0.5f;
		}
		else
		{
			if (progress <= 0 && cycleBack)
			{
				doSlam = false;
				tal.ff = true;
				tal.enabled = true;
				kryptonLeanLeft.weight = 0;
				kryptonLeanRight.weight = 0;
				slamEffect.gameObject.SetActive(false);
				cycleBack = false;
				slamEffect.transform.localPosition = slamEffectCachedPos;
			}
		}

	}

	public virtual void SuspensionCrunch(bool on)
	{
		suspensionCrunching = on;
		cameraFollowStrength = !on ? 0 : 0.1f;
	}

	/// <summary>
	/// Hands out pool entries in turn by index modulo the pool size. The 21st call reuses the first
	/// text, even if it is still showing.
	/// </summary>
	public virtual FloatingText3D GetFloatingText(Vector3 position)
	{
		FloatingText3D floatingText = floatingTextPool[floatingTextIndex % floatingTextPool.Length];
		floatingText._transform.position = position;
		floatingText._transform.localRotation = Quaternion.identity;
		floatingTextIndex++;
		return floatingText;
	}

	/// <summary>
	/// Only while a daily bonus is active. It gives either a first-aid item or that day's coin
	/// amount, then reports the bonus as taken.
	/// </summary>
	public virtual void PickedUpDailyBonus(Vector3 pos)
	{
		if (DailyBonus.IsActive())
		{
			StartCoroutine(MegaCoinPickupFX(pos));
			if (DailyBonus.IsCurrentBonusFirstAid())
			{
				AddScoreEx(1, Vector3.zero, Vector3.zero, BonusType.DailyBonusFirstAid, "Daily Bonus");
			}
			else
			{
				AddScoreEx(DailyBonus.GetBonusForCurrentDay(), Vector3.zero, Vector3.zero, BonusType.DailyBonusCoin, "Daily Bonus");
			}

			DailyBonus.OnGetBonus();
		}

	}

	public virtual void AddCoin(int value, Vector3 pos)
	{
		AddScoreEx(value, pos, new Vector3(0, 2, 0), BonusType.Coin, "");
	}

	public virtual void PickedUpMegaCoin(int value, Vector3 pos)
	{
		StartCoroutine(MegaCoinPickupFX(pos));
		AddScoreEx(value, pos, new Vector3(0, 2, 0), BonusType.MegaCoin, "");
	}

	/// <summary>
	/// Ignored when the player is dead. The end time uses the duration from InitOwnedUpgrades.
	/// spawnedMultiplier is cleared so traffic can spawn another pickup. The label rounds the
	/// multiple, so 3 shows as "X3".
	/// </summary>
	public virtual void StartBonusMultiplier()
	{
		if (!isAlive)
		{
			return;
		}

		audioSource.PlayOneShot(multiplierPickupSound);
		bonusScoreMultiplierEndTime = GlobalState.time + bonusScoreMultiplierDuration;
		curBonusMult = bonusScoreMultiple;
		globalState.trafficDir.spawnedMultiplier = false;
		bonusText.StartBonus("X" + Math.Round(bonusScoreMultiple) + " multplier", null, false, 0);
		bonusMultiplierUI.DoEnable((int)bonusScoreMultiple, bonusScoreMultiplierDuration);
		bonusMultFX.SetActive(true);
	}

	/// <summary>
	/// UI and effects are always turned off. The multiplier is only reset when above 1, and the end
	/// sound plays only when the call is not the initial one from Restart.
	/// </summary>
	public virtual void EndBonusMultiplier(bool isInitial)
	{
		bonusMultiplierUI.DoDisable(isInitial);
		bonusMultFX.SetActive(false);
		if (curBonusMult > 1.0f)
		{
			curBonusMult = 1.0f;
			if (!isInitial)
				audioSource.PlayOneShot(multiplierEndSound);
		}

	}
}
