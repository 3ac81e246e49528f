using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests
{
	// The first of two story levels: a car beside the bike at 200 and at 400, then the finish line. Story mode scores
	// no distance, so the two cars passed make the score of two stars.
	[Fact]
	public void AStoryLevelRunsItsScenariosToTheFinishLineAwardsStarsAndUnlocksTheNextLevel()
	{
		GlobalState game = GameScene.Play(bike => GameScene.Story(bike, GameScene.Scenario("LeftCar", (new GameObject("Sedan"), new Vector3(3f, 0f, 0f))),
			2f, 3f, 200f, 400f), story: 0);
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		Assert.Equal(1, game.diffProg.difficultyLevel);
		Assert.True(GameScene.Until(() => player.levelPassedUI.activeSelf, 60f));
		Assert.Equal(2, player.carsPassed);
		Assert.Equal(2, PlayerPrefs.GetInt("AwardsEarned" + GameScene.Bike + 0));
		Assert.Equal(2, player.levelEndAward.GetComponentsInChildren<Renderer>().Count(r => r.material == player.levelEndAward.coinOnMaterial));
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentMaxLevel" + GameScene.Bike));
		Assert.True(GameScene.Until(() => game.GetComponentsInChildren<TextMesh>(true).First(t => t.name == "bonusText").text == "New Level Unlocked!", 5f));
		Host.Run(3f);
		Assert.True(player.audioSource.isPlaying && player.audioSource.clip == player.levelPassedSound);
		Assert.False(player.endGameUI.activeSelf);
		Assert.Empty(Host.Errors);
	}
}
