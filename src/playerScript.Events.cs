/*
 * Handles the end of a run and the player's moment-to-moment events. When the player dies or is
 * busted, FinalizeGame stops play, measures the run, plays the end sequence, stores coins, submits
 * scores and may offer a store item. CommitLocalStatsToPlayerPrefs folds the run into lifetime
 * totals once per run, guarded by didUpdateStats. OnTriggerEnter is the collision entry point: it
 * filters helper triggers, then sends each hit to SlamCar, EnemyDestroyed, the corner and side
 * clip checks, or PlayerDeath. The remaining methods drive character forms, jump tricks and
 * Nikita's targeting, and record timed camera shake and zoom in the shake and zoom fields.
 */
using UnityEngine;

public partial class playerScript : MonoBehaviour
{
	/// <summary>
	/// Folds the finished run into lifetime totals in PlayerPrefs. Nothing is written unless the
	/// player is dead or busted and no continue is pending. didUpdateStats is set at the very end,
	/// so a second call cannot count the same run twice.
	/// </summary>
	public virtual void  CommitLocalStatsToPlayerPrefs (){
		if(didUpdateStats)
			return;
		if(isAlive && !busted)
			return;
		// A pending continue means the run may resume, so its stats wait until continueDistance is
		// cleared, which FinalizeGame does.
		if(continueDistance)
			return;
		AppStore.BackupLocalItemsToServer(false);
		// Snapshot gameTime and score so every stat below uses the same values.
		int tmpGameTime = gameTime;
		float thisScore = score;
		
		if(set5kPref)
			PlayerPrefs.SetInt("ReceivedScoreAchievement5k",1);

		if(set10kPref)
			PlayerPrefs.SetInt("ReceivedScoreAchievement10k",1);
						
		// Incremented before the averages are computed, so the divisor is at least one; for
		// example, 3 earlier games become 4 before TotalPlaytime is divided.
		totalGamesPlayed++;
		PlayerPrefs.SetInt("TotalGamesPlayed", totalGamesPlayed);

		// Last playtime
		PlayerPrefs.SetInt("LastPlaytime", tmpGameTime);

		// Total Playtime
		totalPlaytime += tmpGameTime;
		PlayerPrefs.SetInt("TotalPlaytime", (int)totalPlaytime); 
		
		// Average playtime
		averagePlaytime = totalPlaytime / totalGamesPlayed;
		PlayerPrefs.SetInt("AveragePlaytime", (int)averagePlaytime);
		
		// Longest playtime
		if(tmpGameTime > longestPlaytime){
			longestPlaytime = tmpGameTime; 
			PlayerPrefs.SetInt("LongestPlaytime", tmpGameTime);
		}
		
		// Total score
		totalScore = (int)(totalScore + thisScore);
		PlayerPrefs.SetInt("TotalScore", totalScore);
		
		// Average score
		averageScore = totalScore / totalGamesPlayed;
		PlayerPrefs.SetInt("AverageScore", averageScore);

		// Last score
		PlayerPrefs.SetInt("LastScore", (int)thisScore);
		
		// High score
		PlayerPrefs.SetInt("High Score", hiScore);
		
		// longest wheelie
		PlayerPrefs.SetFloat("LongestWheelie", longestWheelie);
		PlayerPrefs.SetInt("PlayerHasWheelied_" + bikeSettingsName, playerHasWheelied);
		
		// best jump
		PlayerPrefs.SetInt("BestJump", bestJump);
				
		// high score per bike
		if(setNewHighScore || firstTimePlayingCurChar){
			PlayerPrefs.SetInt("CharHighScore_" + bikeSettingsName, (int)score);
		}
		
		// busted stats
		if(busted){
			// Written as the previously loaded total plus one; bustedTotal itself is not changed
			// here. The evade, gift and enemy totals below follow the same pattern.
			PlayerPrefs.SetInt("BustedByCops", bustedTotal + 1);
		}
		
		// cop stats
		if(copLights.evadedCount > 0)
			PlayerPrefs.SetInt("EvadedCops", evadedCopsTotal + copLights.evadedCount);
		
		// Lower is better, so the run's fastest evade is written only if it beats the stored
		// record.
		if(copLights.fastestEvadeTime < fastestEvadeTime){
			PlayerPrefs.SetFloat("FastestEvadeTime", copLights.fastestEvadeTime);
		}
		
		if(totalGiftsThisCycle > 0){
			PlayerPrefs.SetInt("TotalGifts", totalGifts + totalGiftsThisCycle);
		}
		
		// enemies neutralized
		if(enemiesNeutralized > 0)
			PlayerPrefs.SetInt("EnemiesNeutralized", enemiesNeutralizedTotal + enemiesNeutralized);

		// The cop counters are cleared only after their values were added to the totals above, so
		// this reset must stay after those writes.
		copLights.ResetCopStats();
		
		PlayerPrefs.SetInt("CarsPassed", totalCarsPassed);
		
		// chain stuff
		if(thisScore < 10000)
			chain10k = 0;
		// Each chain counter is zeroed when this run falls below its threshold. A run of 12000
		// keeps Chain10K but zeroes Chain15K and Chain20K.
		PlayerPrefs.SetInt("Chain10K", chain10k);

		if(thisScore < 15000)
			chain15k = 0;
		PlayerPrefs.SetInt("Chain15K", chain15k);

		if(thisScore < 20000)
			chain20k = 0;
		PlayerPrefs.SetInt("Chain20K", chain20k);
		
		// update stats that dir keeps
		globalState.trafficDir.WritePlayerPrefs();
		
		// The truncated score is committed last; didUpdateStats is set only after this returns.
		CommitLocalScore((int)thisScore);
		
		didUpdateStats = true;
	}
	
	/// <summary>
	/// Coroutine that ends the run. It clears the play flags and measures gameTime. A finished
	/// story level then plays the looping level-passed clip. Any other run plays the game-over
	/// sequence: a three-second busted banner if busted, the end UI with high-score text, coin
	/// storage, then after two more seconds the store prompt and score submission.
	/// </summary>
	public virtual System.Collections.IEnumerator FinalizeGame (){
		isPlaying = false;
		PlayerSession.isPlayingGame = false;
		// Clearing this lets CommitLocalStatsToPlayerPrefs get past its continue guard.
		continueDistance = false;
		
		// The end time is truncated first: at 75.8 it becomes 75, and gameTime is that minus
		// gameStartTime.
		gameEndTime = (int)GlobalState.time;
		gameTime = gameEndTime - gameStartTime;
		
		// Merges this run's best wheelie into the record before stats are saved.
		if(longestWheelieDur > longestWheelie)
			longestWheelie = longestWheelieDur;
		
		if(curGameMode == (int)GameMode.Story && endingLevel){
			audioSource.clip = levelPassedSound;
			audioSource.loop = true;
			audioSource.volume = 1.0f;
			audioSource.Play();
		}else{
			if(busted){
				bustedText.SetActive(true);
				if(bustedSound != null)
				audioSource.PlayOneShot(bustedSound);
				yield return new WaitForSeconds(3);
				bustedText.SetActive(false);
			}
			
			KiipLaneSplitterEvents.suppressNotifications = false;
			endGameUI.SetActive(true);
			
			bool newHighScore = false;
			// Adding 1 means a score equal to hiScore also shows "New High Score!" (hiScore 5000
			// with score 5000 passes). The first play never does, because numPlays must exceed 1.
			if((score + 1) > hiScore && numPlays > 1)
			{
				newHighScore = true;
				endGameHighScoreText.text = "New High Score!";
			}
			else
			{
				newHighScore = false;
				endGameHighScoreText.text = "Score";
			}
			
			GlobalState.GetInstance().scoreSubmitText.gameObject.SetActive(false);
			// With the witch active, the regular play-again button is hidden and a one-shot sound
			// plays instead of end music.
			if(witchIsActive)
			{
				regularPlayAgain.SetActive(false);
				audioSource.PlayOneShot(haloweenGameOverSound);
			}
			else
			{
				regularPlayAgain.SetActive(true);
				if (newHighScore)
					Music.GetInstance().StartMusic(newHighScoreSound, false, false, 1.0f);
				else
					Music.GetInstance().StartMusic(gameOverSound, false, false, 1.0f);
			}

			PlayerSession.ShowBanner();
			// Coins are stored before the wait, so stopping the coroutine during the wait does not
			// lose them.
			StoreCoins();
			yield return new WaitForSeconds(2);
			// Started as its own coroutine so that score submission below does not wait on the
			// dialog.
			StartCoroutine(PossiblyShowStorePopup());
						
			SubmitScoreAndAchievements();
			PlayerSession.MonetizeEvent(MonetizeEventType.GameOver);
			
			if(witchIsActive)
			{
				yield return new WaitForSeconds(1);
				// Checked again because witchIsActive can change during the one-second wait.
				if(witchIsActive)
					audioSource.PlayOneShot(thunderSound);
			}
		}
	}
	
	/// <summary>
	/// For the ScaryHarry character, coins are multiplied by poseMultiplier + 1 before saving: 40
	/// coins with a multiplier of 2 stores 120. coinTotal is changed in place, so each call
	/// multiplies again.
	/// </summary>
	public virtual void  StoreCoins (){
		BikeSettings tmpSettings = BikeSettings.GetBikeSettings();
		if(tmpSettings != null && (tmpSettings.character == CurrentCharacter.ScaryHarry)){
			coinTotal *= (bikeState.poseMultiplier + 1);
		}
		AppStore.StoreLocalItem("TotalCoins", coinTotal);
	}
	
	/// <summary>
	/// Offers a store item after a run. It exits if play has resumed, another notification is
	/// showing, numPlays is below the stored threshold (default 2), or no item text exists. Once
	/// the dialog shows, it polls every frame until the dialog closes and opens the store on a yes.
	/// It then pushes the threshold to numPlays + 10, so the next offer comes ten plays later; that
	/// push happens only when a dialog was shown.
	/// </summary>
	public virtual System.Collections.IEnumerator  PossiblyShowStorePopup (){
		bool showDialogResult = true;
		if(isPlaying)
			yield break;
		if(KiipLaneSplitterEvents.notificationShowing)
			yield break;
		//prevent showing too often.	
		int nextNumPlaysForPopup = PlayerPrefs.GetInt("NextNumPlaysForPopup", 2);
		if(numPlays < nextNumPlaysForPopup)
			yield break;
		
		string adText = storeItemHandler.GetItemAdvertisementText();
		if(adText == null)
			yield break;
		
		DeviceUtils.ShowYesNoAlertDialog("New Item Available", adText);
		while(DeviceUtils.IsAlertDialogShowing())
		    yield return null;
		if(DeviceUtils.GetAlertDialogResult() == showDialogResult)
			StartCoroutine(storeButton.OnFingerUp());
		
		PlayerPrefs.SetInt("NextNumPlaysForPopup", numPlays + 10);
	}
	
	/// <summary>
	/// Starts a corner-clip wobble. impactWobbleTime scales curImpactVelocity from
	/// CheckCornerImpactThreshold, which is below 1, so the wobble lasts from 1 to 1.5 seconds; an
	/// overlap of 0.8 of the cushion gives 1.2 seconds.
	/// </summary>
	public virtual void  DoCornerImpact (){
		executeCornerImpact = true;
		impactTime = GlobalState.time;
		impactWobbleTime = Mathf.Max(1.0f, curImpactVelocity * 1.5f);
	}
	
	/// <summary>
	/// Same wobble timing as DoCornerImpact; it also sets firstImpact.
	/// </summary>
	public virtual void  DoSideImpact (){
		executeSideImpact = true;
		impactTime = GlobalState.time;
		impactWobbleTime = Mathf.Max(1.0f, curImpactVelocity * 1.5f);
		firstImpact = true;
	}
	
	/// <summary>
	/// A hit counts as a side hit when the player's x lies within 0.2 of the collider's edge, or
	/// past it, on the side the player is on. For a car centred at x 0 with extents.x 1, a player
	/// at 0.9 counts (0.9 &gt; 0.8), but one at 0.5 does not.
	/// </summary>
	public virtual bool  IsSideImpact ( Collider col  ){
		if(		(_transform.position.x > col.bounds.center.x) && 
			(_transform.position.x > (col.transform.position.x + col.bounds.extents.x - 0.2f)) )
				return true;
		else if(	(_transform.position.x <= col.bounds.center.x) && 
			(_transform.position.x < (col.transform.position.x - col.bounds.extents.x + 0.2f)) )
				return true;
		else
			return false;
	}
	
	/// <summary>
	/// A side hit is survived only if the combined absolute yaw of the player and the other rider
	/// is below maxSideClipVelocity; 10 + 15 = 25 against a maximum of 30 passes. When the other
	/// object has no turnAndLean, only the player's yaw counts. On success, the bike wobbles away
	/// from the car, a random clip sound plays and the effect spawns.
	/// </summary>
	public virtual bool  CheckSideImpactThreshold ( Collider col  ){
		if(!IsSideImpact(col))
			return false;
		
		turnAndLean enemyLean = col.gameObject.GetComponent(typeof(turnAndLean)) as turnAndLean;
		if(enemyLean)
			impactVelocity = Mathf.Abs(enemyLean.curAngles.y) + Mathf.Abs(tal.curAngles.y);
		else
			impactVelocity = Mathf.Abs(tal.curAngles.y);
				
		if(impactVelocity >= maxSideClipVelocity)
			return false;
		
		// A car with smaller x starts the wobble at phase 0 in direction 0; otherwise it starts at
		// PI in direction 1.
		if(col.transform.position.x < _transform.position.x){
			wobbleStartDir = 0.0f;
			curWobbleDir = 0;
		}else{
			wobbleStartDir = Mathf.PI;
			curWobbleDir = 1;
		}
			
		Vector3 impactPos = _transform.position;
		// If the bike's rear is past the car's front minus one unit, the effect moves back by half
		// the bike's length, toward the contact point.
		if((_transform.position.z - highResBike.renderer.bounds.extents.z) >= (col.transform.position.z + (col.bounds.extents.z - 1))){
			impactPos.z -= highResBike.renderer.bounds.extents.z;
		}
		
		// Integer Range excludes the upper bound, so any index from 0 to Length - 1 can be picked.
		int rand = UnityEngine.Random.Range(0, sideClipSounds.Length);
		bikeState.staticAudioSource.PlayOneShot(sideClipSounds[rand]);
		Instantiate(sideClipEffect, impactPos, Quaternion.identity);
		return true;
	}
	
	/// <summary>
	/// A corner clip is when the player's rear is less than cornerClipCushion past the collider's
	/// near z edge. curImpactVelocity is that distance as a fraction of the cushion: with a cushion
	/// of 0.5 and the rear 0.2 past min.z, it is 0.4, and DoCornerImpact then wobbles for max(1,
	/// 0.6) = 1 second.
	/// </summary>
	public virtual bool  CheckCornerImpactThreshold ( Collider col  ){
		float diff = (playerRearPos - col.bounds.min.z);
		if(diff < cornerClipCushion){
			curImpactVelocity = diff / cornerClipCushion;
			
			if(col.transform.position.x < _transform.position.x){
				wobbleStartDir = 0.0f;
				curWobbleDir = 0;
			}else{
				wobbleStartDir = Mathf.PI;
				curWobbleDir = 1;
			}
			
			Vector3 impactPos = _transform.position;
			// The effect goes to the bike's front when the car is ahead of it, and to the back
			// otherwise.
			if(col.transform.position.z >= _transform.position.z){
				impactPos.z += highResBike.renderer.bounds.extents.z;
			}else{
				impactPos.z -= highResBike.renderer.bounds.extents.z;
			}
			
			int rand = UnityEngine.Random.Range(0, sideClipSounds.Length);
			bikeState.staticAudioSource.PlayOneShot(sideClipSounds[rand]);
			Instantiate(sideClipEffect, impactPos, Quaternion.identity);
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Spawns the effect, moves it to pos at once (overriding the spawn offset) and destroys it
	/// after two seconds.
	/// </summary>
	public virtual System.Collections.IEnumerator  RocketPartPickupFX ( Vector3 pos  ){
		var fx = Loader.Instantiate(rocketPartPickupFX, _transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity) as GameObject;
		fx.transform.position = pos;
		yield return new WaitForSeconds(2.0f);
		Destroy(fx);
	}
	
	public virtual System.Collections.IEnumerator  MegaCoinPickupFX ( Vector3 pos  ){
		var fx = Loader.Instantiate(megaCoinPickupFX, _transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity) as GameObject;
		fx.transform.position = pos;
		yield return new WaitForSeconds(2.0f);
		Destroy(fx);
	}
	
	public virtual System.Collections.IEnumerator  KryptonFlashFX ( GameObject flashFX  ){
		var fx = Loader.Instantiate(flashFX, _transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity) as GameObject;
		// Parented to the player so the flash follows the bike for its two seconds.
		fx.transform.parent = _transform;
		yield return new WaitForSeconds(2.0f);
		Destroy(fx);
	}

	/// <summary>
	/// Switches the Krypton character between forms; other characters return at once. Hero and
	/// Villain freeze the game for a second, wait, then apply glow, materials and an achievement.
	/// Hero starts flying in frenzy, and Villain starts a helicopter chase; both zero carsSlammed
	/// so the bonus meter restarts. Krypton reverts to normal and clears flight, frenzy, chase and
	/// the meter.
	/// </summary>
	public virtual System.Collections.IEnumerator  TransformKrypton ( KryptonStatus curState  ){
		if(jumpingCharacterType != JumpingCharacterType.Krypton)
			yield break;
		
		switch(curState){
			case KryptonStatus.Hero:
				riderAnimations.Stop();
				globalState.FreezeGame(1.0f);
				yield return new WaitForSeconds(1.0f);
				
				audioSource.PlayOneShot(flySound);
				StartCoroutine(KryptonFlashFX(kryptonHeroTransformFX));
				achievementUI.ShowAchievement("Superhero");
				curGlowEffect.renderer.material = kryptonGlowMaterialGreen;
				curGlowEffect.SetActive(true);
				inFrenzy = true;
				setKryptonFadeTime = false;
				globalState.trafficDir.SetNextScenario(true);
				kryptonStatus = KryptonStatus.Hero;
				
				FinishWheelie();
				riderAnimations.CrossFade("FlyingIntro");
				riderAnimations.PlayQueued("FlyingLoop");
				// isFlying also makes OnTriggerEnter ignore every hit while the hero flies.
				inJump = true;
				isFlying = true;
				carsSlammed = 0;
				
				kryptonTransformStartTime = GlobalState.time;
				Music.GetInstance().StartMusic(heroMusic, false, false, 1.0f);
				break;
			case KryptonStatus.Villain:
				riderAnimations.Stop();
				globalState.FreezeGame(1.0f);
				yield return new WaitForSeconds(1.0f);
				
				StartCoroutine(KryptonFlashFX(kryptonVillainTransformFX));
				achievementUI.ShowAchievement("SuperVillain");
				curGlowEffect.renderer.material = kryptonGlowMaterialBlack;
				charRenderer.material = kryptonVillainMaterial;
				ragdollRenderer.material = kryptonVillainMaterial;
				curGlowEffect.SetActive(true);
				riderAnimations.CrossFade("Driving");
				
				kryptonTransformStartTime = GlobalState.time;
				helicopterChase = true;
				
				if(helmetEquipped)
					helmet.ChangeColor(new Color(0.31f, 0.31f, 0.31f, 1.0f));
				
				kryptonStatus = KryptonStatus.Villain;
				
				StartCoroutine(helicopter.StartHelicopter());

				carsSlammed = 0;
				break;
			case KryptonStatus.Krypton:
				// A bonus is paid only when leaving Hero or Villain, so requesting Krypton while
				// already Krypton (as EnableAnimatedRider can) only resets visuals and flags.
				if(kryptonStatus == KryptonStatus.Hero || kryptonStatus == KryptonStatus.Villain){
					StartCoroutine(KryptonFlashFX(kryptonHeroTransformFX));
					int bonus = 0;
					if(kryptonStatus == KryptonStatus.Hero){
						bonus = 1000;
						riderAnimations.CrossFade("FlyingLand");
						AddScoreEx(bonus, Vector3.zero, Vector3.zero, BonusType.Bonus, string.Empty);
						bonusText.StartBonus("Hero Bonus!\n+" + bonus, lanesplitSound, false, 0);
						globalState.trafficDir.HideAllCars();
					}else{
						// The villain bonus scales with the helicopter's next difficulty: 3 gives
						// 3000.
						bonus = 1000 * helicopter.nextDifficulty;
						AddScoreEx(bonus, Vector3.zero, Vector3.zero, BonusType.Bonus, string.Empty);
						bonusText.StartBonus("Helicopter Bonus!\n+" + bonus, lanesplitSound, false, 0);
					}

					riderAnimations.CrossFadeQueued("Driving");
					kryptonTransformEndTime = GlobalState.time;
				}
				curGlowEffect.SetActive(false);
				charRenderer.material = kryptonDefaultMaterial;
				ragdollRenderer.material = kryptonDefaultMaterial;
				
				if(helmetEquipped)
					helmet.ChangeColor(Color.green);
				
				isFlying = false;
				inJump = false;
				inFrenzy = false;
				helicopterChase = false;
				SetBonusMeterValue(0.0f, -1.0f, 1.0f, false);
				kryptonStatus = KryptonStatus.Krypton;
				break;
		}
	}
	
	public virtual System.Collections.IEnumerator  KryptonLaugh (){
		// A random delay of 0.25 to 1 second before the laugh and its speech bubble, placed at
		// speechBubblePos in GUI space.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.25f, 1.0f));
		GarletecUtils.PlayRandomSound(audioSource, evilSmash, true);
		muhahaEffect.transform.position = GarletecUtils.WorldToGUIWorld(mainCamera, guiCamera.camera, speechBubblePos.position, 8);
		muhahaEffect.gameObject.SetActive(true);
		muhahaEffect.TransitionIn();
	}
	
	public virtual System.Collections.IEnumerator  KryptonSmashDrunkard (){
		yield return new WaitForSeconds(0.25f);
		GarletecUtils.PlayRandomSound(audioSource, goodSmash, true);
	}
	
	/// <summary>
	/// Knocks a car aside. The shake grows with playerSpeed: at 100, the position range is 0.5 on
	/// each axis and the roll 7, for one second. Outside frenzy and chase, a drunk car adds 0.35 to
	/// carsSlammed and any other subtracts 0.2, so three sober slams from 0 give -0.6.
	/// </summary>
	public virtual void  SlamCar ( GameObject car  ){
		carBehavior tmpCarBehavior = car.GetComponent(typeof(carBehavior)) as carBehavior;
		powEffect.transform.position = GarletecUtils.WorldToGUIWorld(mainCamera, guiCamera.camera, tmpCarBehavior.transform.position, 8);
		powEffect.gameObject.SetActive(true);
		powEffect.TransitionIn();
		if(tmpCarBehavior){
			kryptonSlide = false;
			tmpCarBehavior.SlamCar(curKryptonLeanState, weightPercent);
			CameraShake(new Vector3(playerSpeed * 0.005f, playerSpeed * 0.005f, playerSpeed * 0.005f), new Vector3(0, 0, playerSpeed * 0.07f), 1.0f);
			if(tmpCarBehavior.isDrunk)
				StartCoroutine(KryptonSmashDrunkard());
			else
				StartCoroutine(KryptonLaugh());
			
			if(!inFrenzy && !helicopterChase){
				if(tmpCarBehavior.isDrunk)
				if(jumpSlam)
					carsSlammed += 0.35f;
				else
					carsSlammed += 0.35f;
				else
				if(jumpSlam)
					carsSlammed -= 0.2f;
				else
					carsSlammed -= 0.2f;
			}
			// Only the meter value is clamped; carsSlammed itself can go beyond ±1 and then needs
			// as many opposite slams to come back.
			float curBonus = Mathf.Clamp(carsSlammed, -1.0f, 1.0f);
			
			if(!inFrenzy && !helicopterChase)
				SetBonusMeterValue(curBonus, -1.0f, 1.0f, true);
		}
	}
	
	/// <summary>
	/// Only an enemy whose isAlive is still set scores. It earns 250 per enemy neutralized this
	/// run, capped at 1500, so the 3rd gives 750 and the 6th and later give 1500. The ragdoll is
	/// pushed along +x when the enemy is to the player's right and along -x otherwise.
	/// </summary>
	public virtual void  EnemyDestroyed ( GameObject carObject  ){
		carBehavior tmpCarBehavior = carObject.GetComponent(typeof(carBehavior)) as carBehavior;
		if(tmpCarBehavior.isAlive){
			enemiesNeutralized++;
			
			int bestNeut = 250 * enemiesNeutralized;
			bestNeut = MathS.Clamp(bestNeut, 0, 1500);
			
			AddScoreEx(bestNeut, carObject.transform.position, new Vector3(0, 2.0f, 0), BonusType.EnemyMotoNeutralized, string.Empty);
			CameraShake(new Vector3(playerSpeed * 0.005f, playerSpeed * 0.005f, playerSpeed * 0.005f), new Vector3(0, 0, playerSpeed * 0.07f), 1.0f);
			BikeSettings tmpBS = BikeSettings.GetBikeSettings();
			GarletecUtils.PlayRandomSound(audioSource, tmpBS.slamSounds, false);
			
			float tmpForce = -2.0f;
			if(carObject.transform.position.x > _transform.position.x)
				tmpForce = 2.0f;
			
			StartCoroutine(tmpCarBehavior.GoRagdoll(tmpForce));
		}
	}
	
	/// <summary>
	/// Targeting for the Nikita character. Out of range, it returns to driving and hides the gun.
	/// In range from Driving, it aims when the x distance exceeds 1.6, or starts a punch or kick
	/// when the target is close alongside. The aim and melee states count gunShotCountdown down by
	/// GlobalState.deltaTime on each call; at zero the enemy is destroyed and the state becomes
	/// PostFire with 0.25 seconds.
	/// </summary>
	public virtual void  PlayerNearTarget ( GameObject carObject , bool inRange  ){		
		// make sure alive
		if(!isAlive)
			return;
		
		// animations
		if(!inRange){
			
			// stop shooting, change to regular animation
			if(nikitaState != NikitaState.Driving){
				nikitaState = NikitaState.Driving;
				riderAnimations.Stop();
				riderAnimations.CrossFade("Driving", 0.2f);
				HideGun();
			}
			
		}else{
			float xDist = MathS.Abs(carObject.transform.position.x - _transform.position.x);
			float zDist = carObject.transform.position.z - _transform.position.z;
			if(nikitaState == NikitaState.Melee){
				gunShotCountdown -= GlobalState.deltaTime;
				if(gunShotCountdown <= 0){
					// destroy monster
					EnemyDestroyed(carObject);
					nikitaState = NikitaState.PostFire;
					gunShotCountdown = 0.25f;
				}
				
			}else if(nikitaState == NikitaState.Driving){
				
				// aim right, aim left
				if(xDist > 1.6f){
					
					// A target with smaller x starts AimRight and one with larger x starts
					// AimLeft; at equal x, no aim starts.
					if(carObject.transform.position.x < _transform.position.x){
						nikitaState = NikitaState.AimRight;
						PlaceGunInHand(nikitaState);
						riderAnimations.Play("AimRight");
						gunShotCountdown = timeForGunShot;
					}
					if(carObject.transform.position.x > _transform.position.x){
						nikitaState = NikitaState.AimLeft;
						riderAnimations.Play("AimLeft");
						PlaceGunInHand(nikitaState);
						gunShotCountdown = timeForGunShot;
					}
					// melee attacks
				}
				else
				if((xDist < 1.3f) && (zDist > -1.25f) && (zDist < 0.75f)){
					// Melee needs an x distance under 1.3 and a target from 1.25 behind to 0.75
					// ahead. With an x distance from 1.3 to 1.6, nothing starts.
					if(carObject.transform.position.x < _transform.position.x){
						riderAnimations.Play("PunchRight");
						PlaceGunInHand(NikitaState.AimRight);
					}else{
						riderAnimations.Play("KickLeft");
					}
					nikitaState = NikitaState.Melee;
					gunShotCountdown = 0.22f;
				}
			}
			
			// Checked after the Driving branch, so an aim started on this call already counts down
			// once.
			if(nikitaState == NikitaState.AimRight || nikitaState == NikitaState.AimLeft){
				gunShotCountdown -= GlobalState.deltaTime;
				
				if(gunShotCountdown <= 0){
					if(gunShotSound != null)
						audioSource.PlayOneShot(gunShotSound);
					
					// animations
					if(nikitaState == NikitaState.AimRight)
						riderAnimations.Play("AimRightShoot");
					else
						riderAnimations.Play("AimLeftShoot");
					muzzleRenderer.enabled = true;
					muzzleRenderer2.enabled = true;
					
					nikitaState = NikitaState.PostFire;
					gunShotCountdown = 0.25f;
					
					// destroy monster
					EnemyDestroyed(carObject);
				}
			}
		}
	}
	

	
	/// <summary>
	/// Ignores every hit while busted, dead, boosting or flying, and any hit from helper-tagged
	/// triggers. Slam mode (except on semis) or a jump slam knocks the car aside. Otherwise an
	/// Enemy is destroyed and the hit still goes on to the graze checks. A bike that withstands
	/// side clips, and is not in a wheelie or pose, tries a corner graze before a side graze;
	/// anything else kills the player.
	/// </summary>
	public virtual void  OnTriggerEnter ( Collider other  ){
		// hit object
		if(busted)
			return;
		
		if(!isAlive)
			return;
		
		if(boostState != BoostState.None)
			return;
		
		if(isFlying)
			return;
		
		if(other.gameObject.tag == "JumpTrigger")
			return;
		
		if(other.gameObject.tag == "GiftTrigger")
			return;
		
		if(other.gameObject.tag == "IgnoreCollision")
			return;
		
		if(other.gameObject.tag == "Missile")
			return;
		
		if((doSlam && other.gameObject.tag != "Semi") || jumpSlam){
		
			if(jumpSlam){
				// In a jump slam, a car at or to the right of the player is slammed Left, and any
				// other Right.
				if(other.gameObject.transform.position.x >= _transform.position.x)
					curKryptonLeanState = SlamDirection.Left;
				else
					curKryptonLeanState = SlamDirection.Right;
			}
			
			SlamCar(other.gameObject);
			
		}else{
			if(other.gameObject.tag == "Enemy")
				EnemyDestroyed(other.gameObject);
			
			if(withstandsSideClip && (GlobalState.time >= sideClipBufferTime) && !wheelie && !bikeState.inPose){
				if(CheckCornerImpactThreshold(other)){
					DoCornerImpact();
					// Blocks further grazes for one second, so another hit in that window falls
					// through to PlayerDeath.
					sideClipBufferTime = GlobalState.time + 1.0f;
					cycle = 3.0f;
					
					// screech
					int rand = UnityEngine.Random.Range(0, skidSounds.Length);
					bikeState.staticAudioSource.PlayOneShot(skidSounds[rand]);
					return;
				}else if(CheckSideImpactThreshold(other)){
					DoSideImpact();
					sideClipBufferTime = GlobalState.time + 1.0f;
					return;
				}
			}
			StartCoroutine(PlayerDeath(other.gameObject, false));
		}
	}
	
	public virtual void  JumpedSemi (){
		if(jumpingCharacterType == JumpingCharacterType.Megan){
			meganSemisJumped++;
			// The achievement fires once, on exactly the 20th semi.
			if(meganSemisJumped == 20){			
				achievementUI.ShowAchievement("MeganJump20Semis");
			}
		}
	}
	
	/// <summary>
	/// Chooses the jump and landing clips. Megan does a trick only with no suspension crunch and a
	/// shock charge of at least 0.6. By distFromRamp: under 3 gives a backflip (100); up to 10 on a
	/// transition, a superman (75); under 14 on a fresh jump, a whip (50). Each trick spends the
	/// charge and zooms the camera. At 8 with transition false, the superman check fails and a whip
	/// is chosen.
	/// </summary>
	public virtual void  PlayJumpAnimation ( bool transition , float distFromRamp  ){
		if(jumpingCharacterType == JumpingCharacterType.Megan){
			if(suspensionCrunching || shockIcon.percent < 0.6f){
				curJumpAnim = "Jumping";
				curLandAnim = "Landing";
			}else{
				if(distFromRamp < 3.0f){
					StartCoroutine(shockIcon.SpringUp());
					shockIcon.SetPercent(0.0f, false);
					AddScoreEx(100, jumpBonusPosition, new Vector3(0, 1.0f, 0), BonusType.JumpTrick, "Backflip ");
					curJumpAnim = "JumpingBackflip";
					curLandAnim = "LandingBackflip";
					StartCoroutine(BounceZoom(-3, 0.8f));
					StartCoroutine(bikeState.PlayVoiceDialog(VocalSampleType.Jump));
					inBackflip = true;
				}else if(distFromRamp <= 10 && transition){
					StartCoroutine(shockIcon.SpringUp());
					shockIcon.SetPercent(0.0f, false);
					AddScoreEx(75, jumpBonusPosition, new Vector3(0, 1.0f, 0), BonusType.JumpTrick, "Superman ");
					curJumpAnim = "JumpingSuperman";
					curLandAnim = "LandingSuperman";
					StartCoroutine(BounceZoom(-2.5f, 0.8f));
					StartCoroutine(bikeState.PlayVoiceDialog(VocalSampleType.Jump));
				}else if(distFromRamp < 14 && !transition){
					StartCoroutine(shockIcon.SpringUp());
					shockIcon.SetPercent(0.0f, false);
					AddScoreEx(50, jumpBonusPosition, new Vector3(0, 1.0f, 0), BonusType.JumpTrick, "Whip ");
					// A whip on the side of negative x uses the Right clips, otherwise the Left
					// ones.
					if(_transform.position.x < 0){
						curJumpAnim = "JumpingWhipRight";
						curLandAnim = "LandingWhipRight";
					}else{
						curJumpAnim = "JumpingWhipLeft";
						curLandAnim = "LandingWhipLeft";
					}
					StartCoroutine(BounceZoom(-2.0f, 0.8f));
				}else{
					StartCoroutine(BounceZoom(-1.5f, 0.8f));
					// A transition with no trick keeps the clip already playing and returns before
					// anything restarts.
					if(transition == true)
						return;
					curJumpAnim = "Jumping";
					curLandAnim = "Landing";
				}
			}
		}else{
			curJumpAnim = "Jumping";
			curLandAnim = "Landing";
		}
		
		// On a transition, the new clip starts at the current time of the plain Jumping clip, read
		// before Play, so the jump keeps its progress.
		float tmpStartTime = 0;
		if(transition)
			tmpStartTime = animatedBikeAnimation["Jumping"].time;
		
		animatedBikeAnimation.Play(curJumpAnim);
		riderAnimations.Play(curJumpAnim);
		
		if(transition){
			animatedBikeAnimation[curJumpAnim].time = tmpStartTime;
			riderAnimations[curJumpAnim].time = tmpStartTime;
		}
	}
	
	
	// Camera shake handling
	public virtual void  SetConstantShake ( Vector3 positionRange , Vector3 angleRange  ){
		// Magnitudes are cached with the ranges; StopConstantShake zeroes both.
		constantShake.posMagnitude = positionRange.magnitude;
		constantShake.angleMagnitude = angleRange.magnitude;
		constantShake.positionRange = positionRange;
		constantShake.angleRange = angleRange;
	}
	
	public virtual void  StopConstantShake (){
		constantShake.posMagnitude = constantShake.angleMagnitude = 0;
		constantShake.positionRange = constantShake.angleRange = Vector3.zero;
	}
	
	public virtual void  CameraShake ( Vector3 positionRange , Vector3 angleRange , float duration  ){
		var newParams = new CameraShakeParams();
		newParams.posMagnitude = positionRange.magnitude;
		newParams.angleMagnitude = angleRange.magnitude;
		newParams.positionRange = positionRange;
		newParams.angleRange = angleRange;
		newParams.duration = duration;
		CameraShake(newParams);
	}
	
	/// <summary>
	/// A new shake is ignored while a running shake's current offset exceeds both new ranges;
	/// otherwise it replaces the running shake from now for its duration. A running offset of
	/// length 0.6 blocks a new shake whose ranges have lengths 0.3 and 0.5.
	/// </summary>
	public virtual void  CameraShake ( CameraShakeParams  @params  ){
		if(GlobalState.time < shake.endTime){
			var sqrMag = Mathf.Max(shake.posOffset.sqrMagnitude, shake.angleOffset.sqrMagnitude);
			if( sqrMag > @params.positionRange.sqrMagnitude && sqrMag > @params.angleRange.sqrMagnitude)
				return;
		}
		
		// Recomputed here, so callers that pass params directly need not fill in the magnitudes.
		@params.posMagnitude = @params.positionRange.magnitude;
		@params.angleMagnitude = @params.angleRange.magnitude;
		
		shake.@params = @params;
		shake.startTime = GlobalState.time;
		shake.endTime = GlobalState.time + @params.duration;
	}
	
	/// <summary>
	/// Records a tween from curZoomValue to val over duration. With allowZoomFX off, the call is
	/// ignored and any running zoom is left as it is.
	/// </summary>
	public virtual void  CameraZoom ( float val , float duration  ){
		if(!allowZoomFX)
			return;
		
		zoom.startTime = GlobalState.time;
		zoom.endTime = GlobalState.time + duration;
		zoom.duration = duration;
		zoom.startValue = curZoomValue;
		zoom.endValue = val;
	}
	
	public virtual void  EnableAnimatedRider ( bool activateRecursively  ){
		animatedRider.SetActive(true);
		// Re-applies the current Krypton form; for other characters this returns at once.
		StartCoroutine(TransformKrypton(kryptonStatus));
		if(activateRecursively)
			highResBike.SetActive(true);
		else
			highResBike.SetActive(true);
		
		if(hasLeanAnimations){
			leanLeft.enabled = true;
			leanRight.enabled = true;
		}

		riderAnimations.Play("Driving");
	}

}
