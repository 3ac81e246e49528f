using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
	static readonly string[] JumpClips = { "Jumping", "Landing", "JumpingBackflip", "LandingBackflip", "JumpingSuperman", "LandingSuperman",
		"JumpingWhipLeft", "LandingWhipLeft", "JumpingWhipRight", "LandingWhipRight" };

	// A ramp across the bike's lane: riding onto it tells the player to jump.
	static GameObject Ramp()
	{
		GameObject go = Host.Prefab(new GameObject("Ramp"));
		go.tag = "JumpTrigger";
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 1f, 1f);
		go.AddComponent<ScenarioObjectMover>().speed = 0f;
		CollisionDetection ramp = go.AddComponent<CollisionDetection>();
		ramp.objectsToSendMessageTag = new[] { "Player" };
		ramp.tagMessages = new[] { "StartJump" };
		return go;
	}

	// Megan: she jumps ramps on an animated dirt bike.
	static void Megan(BikeSettings bike)
	{
		bike.storyModeSettings.canJump = true;
		bike.storyModeSettings.jumpingCharacterType = JumpingCharacterType.Megan;
		bike.animatedBikeModel = Host.Prefab(new GameObject("DirtBike", typeof(Animation)));
		GameScene.Clips(bike.animatedBikeModel.animation, JumpClips);
		GameScene.Clips(bike.animatedCharacter.animation, JumpClips);
	}

	// Holds a touch in the middle of the screen, where it lifts the front wheel, until done.
	static void Hold(System.Func<bool> done)
	{
		Vector2 at = new Vector2(480f, 200f);
		Host.Touch(0, at, TouchPhase.Began);
		for (int i = 0; i < 600 && !done(); i++)
		{
			Host.Step();
			Host.Touch(0, at, TouchPhase.Stationary);
		}
		Host.Touch(0, at, TouchPhase.Ended);
		Host.Step();
	}

	static bool Animating(playerScript player, string clip)
	{
		return player.GetComponentsInChildren<Animation>().Any(a => a.IsPlaying(clip));
	}

	[Fact]
	public void MeganWheeliesOntoARampForABackflipAndScoresTheJumpOnLanding()
	{
		GlobalState game = GameScene.Play(bike => { Megan(bike); GameScene.Survival(bike, GameScene.Scenario("RampAhead", (Ramp(), Vector3.zero)), 150f); });
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		GameScene.SteerTo(game, 1.5f);
		Hold(() => player.inJump);
		Assert.True(Animating(player, "JumpingBackflip"));
		Assert.True(Host.RunUntil(() => !player.inJump, 5f));
		Assert.True(Animating(player, "LandingBackflip"));
		Assert.InRange(player.bestJump, 101, 200);
		Assert.True(player.isAlive);
		Assert.Empty(Host.Errors);
	}

	// Dr. Mocha: his wheelie is a hover on the jetpack of his segway.
	static void DrMocha(BikeSettings bike)
	{
		bike.storyModeSettings.canJump = true;
		bike.storyModeSettings.jumpingCharacterType = JumpingCharacterType.DrMocha;
		GameObject jetpack = new GameObject("Jetpack", typeof(ParticleSystem));
		jetpack.transform.parent = bike.bikeModel.transform;
		JetpackEffect effect = jetpack.AddComponent<JetpackEffect>();
		effect.flameParticles = effect.sparkParticles = jetpack.GetComponent<ParticleSystem>();
	}

	[Fact]
	public void DrMochaHoversOverACarWhileTheWheelieIsHeldAndLandsOnRelease()
	{
		GlobalState game = GameScene.Play(bike => { DrMocha(bike); GameScene.Survival(bike, GameScene.Scenario("CarAhead", (new GameObject("Sedan"), Vector3.zero)), 150f); },
			g => g.diffProg.carEntries[0].laneProbabilities = new[] { 50, 0, 50 });
		playerScript player = game.playerObject;
		GameScene.Countdown(game);
		carBehavior car = null;
		Assert.True(Host.RunUntil(() => (car = Object.FindObjectsOfType<carBehavior>().FirstOrDefault(c => Mathf.Abs(c.transform.position.x) < 1f && c.transform.position.z > -30f)) != null, 10f));
		Hold(() => car.transform.position.z > 5f);
		Assert.True(player.isAlive);
		Assert.True(player.transform.position.y > 3f);
		Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text.StartsWith("Car +"));
		Assert.True(Host.RunUntil(() => !player.inJump, 3f));
		Assert.Equal(0f, player.transform.position.y);
		Assert.Empty(Host.Errors);
	}

}
