using System.Linq;
using UnityEngine;
using Xunit;

public class RideTests
{
	static TextMesh Hud(GlobalState game, string name)
	{
		return game.GetComponentsInChildren<TextMesh>(true).First(t => t.name == name);
	}

	[Fact]
	public void TheBikeRidesAtTheLevelsSpeedSteersAcrossLanesAndScoresPassedCarsAndLaneSplits()
	{
		GlobalState game = GameScene.Play(bike => GameScene.Survival(bike, GameScene.Scenario("SideBySide",
			(new GameObject("Sedan"), new Vector3(3f, 0f, 0f)), (new GameObject("Sedan"), new Vector3(0f, 0f, 0f))), 400f));
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		Assert.InRange(player.playerSpeed, 1f, 27f);

		GameScene.SteerTo(game, 1.5f);
		Assert.True(Host.RunUntil(() => player.laneSplits == 1, 5f));
		Assert.True(Host.RunUntil(() => Hud(game, "bonusText").text == "Lane Split!", 5f));
		Assert.True(Host.RunUntil(() => game.diffProg.difficultyLevel == 2, 10f));
		Host.Run(1f);
		Assert.Equal(36f, player.playerSpeed);
		Assert.True(player.isAlive);
		Assert.True(player.carsPassed >= 3);
		Assert.Equal(player.carsPassed + 25f, player.score - player.distanceTraveled, 1);
		Assert.Equal(((int)player.score).ToString(), Hud(game, "scoreDisplay").text);
		Assert.Empty(Host.Errors);
	}
}
