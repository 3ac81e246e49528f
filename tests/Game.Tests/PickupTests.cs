using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests
{
	// Rides at x until done() holds (or the seconds pass) and returns what each coin pickup on the way added.
	static List<int> Ride(GlobalState game, float x, Func<bool> done, float seconds = 40f)
	{
		var gains = new List<int>();
		for (float t = 0f; t < seconds && !done(); t += 1f / 30f)
		{
			int coins = game.playerObject.coinTotal;
			GameScene.Step(game, x);
			if (game.playerObject.coinTotal != coins) gains.Add(game.playerObject.coinTotal - coins);
		}
		Assert.True(done());
		return gains;
	}

	[Fact]
	public void CoinsAreWorthTheirUpgradeAndAMagnetPullsThemInForMore()
	{
		GlobalState game = GameScene.Play(bike => {
			bike.survivalModeSettings.overrideStartingDifficulty = true;
			bike.survivalModeSettings.startingDifficulty = 12;
		}, g => {
			AppStore.StoreLocalItem("UpCoin5", 1);
			AppStore.StoreLocalItem("UpNewMag5", 1);
			g.diffProg.carEntries = new[] { GameScene.Entry(PickupType.BonusMagnet, 100), GameScene.Entry(PickupType.Coin, 0) };
		});
		playerScript player = game.playerObject;
		Assert.All(Ride(game, 1.5f, () => player.coinTotal >= 6), gain => Assert.Equal(3, gain));
		Assert.False(game.trafficDir.isMagnetized);
		Ride(game, -1.5f, () => game.trafficDir.isMagnetized);
		GameScene.SteerTo(game, 0f);
		int before = player.coinTotal;
		Assert.All(Ride(game, 0f, () => player.coinTotal >= before + 27), gain => Assert.Equal(9, gain));
		Assert.Empty(Host.Errors);
	}

	static void SetBonusDays(int lastDayPlayed, int daysInRow)
	{
		typeof(DailyBonus).GetField("lastDayPlayed", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, lastDayPlayed);
		typeof(DailyBonus).GetField("daysPlayedInRow", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, daysInRow);
	}

	[Fact]
	public void TheMultiplierDoublesTheScoreTheMegaCoinAndTheDailyBonusPayTheirReward()
	{
		GlobalState game = GameScene.Play(null, g => g.diffProg.carEntries = new[] {
			GameScene.Entry(PickupType.BonusScoreMultiplier, 100), GameScene.Entry(PickupType.BonusMegaCoin, 100, 50), GameScene.Entry(PickupType.BonusDailyCoin, 300) });
		playerScript player = game.playerObject;
		SetBonusDays(DailyTrial.GetCurrentDay() - 1, 2);
		TextMesh multiplier = player.bonusMultiplierUI.multiplierText;
		Assert.All(Ride(game, -1.5f, () => player.coinTotal >= 50 && multiplier.gameObject.activeInHierarchy), gain => Assert.Equal(50, gain));
		Assert.Equal("X2", multiplier.text);
		float score = player.score, distance = player.distanceTraveled;
		GameScene.Step(game, -1.5f);
		Assert.Equal(2f * (player.distanceTraveled - distance), player.score - score, 2);
		int before = player.coinTotal;
		Assert.Equal(new[] { 200 }, Ride(game, -3f, () => player.coinTotal > before));
		SetBonusDays(DailyTrial.GetCurrentDay() - 1, 3);
		Ride(game, -3f, () => AppStore.GetLocalItem("FirstAid01") == 1);
		Assert.Equal(before + 200, player.coinTotal);
		Assert.True(GameScene.Until(() => game.bonusText.GetComponent<TextMesh>().text == "Daily Bonus!\n+1 first aid kit", 5f));
		Assert.Empty(Host.Errors);
	}
}
