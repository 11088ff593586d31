/*
 * Drives the game end to end through Player. The constructor rebuilds the scene before each test,
 * and Play points Console at a StringWriter, runs each command through Player.Run and returns what
 * the scripts wrote, such as the "sound NAME" lines from AudioSource.Play. Other tests call
 * Engine.Frame themselves and sample clips and material values after each frame. Assertions reach
 * the scene through Player's static fields and the child order BuildScene sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the player's scene and runs the stand-in engine's frames through the game's scripts.
public class GameTests {

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts at time 0 with an untouched
	/// scene.
	/// </summary>
	public GameTests() {
		Player.BuildScene();
	}

	// Runs the player's commands and gives back what the game printed.
	static string Play(params string[] commands) {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		foreach (string command in commands) {
			Assert.True(Player.Run(command), command);
		}
		return output.ToString();
	}

	static Transform Part(GameObject root, string name) {
		return root.transform.Find(name);
	}

	static string Clip(Transform part) {
		return part.GetComponent<Animation>().lastClip;
	}

	static IEnumerable<Transform> Parts(GameObject root) {
		return root.transform.Cast<Transform>();
	}

	[Fact]
	public void AClickOnTheGroundWalksTheSkeletonThere() {
		// Row 400 lies above the horizon row 300, so its ray never meets the ground, and neither
		// click may move the skeleton from the origin.
		Play("click 700 100", "wait 1", "click 700 400", "wait 1");
		Assert.Equal(new Vector3(), Player.skeleton.transform.position);

		// From the camera's starting spot (0, 3, -12), pixel (700, 170) casts a ray that meets y 0
		// near (6.92, 0, -0.01), which the ranges below bracket. At the agent's 3.5 units a second
		// the walk takes about 2 s, so wait 5 ends it.
		Play("click 700 170", "wait 1");
		Assert.Equal("move", Clip(Player.skeleton.transform.GetChild(0)));
		Play("wait 5");
		Assert.Equal("idle", Clip(Player.skeleton.transform.GetChild(0)));
		Assert.InRange(Player.skeleton.transform.position.x, 6.8f, 7.0f);
		Assert.InRange(Player.skeleton.transform.position.z, -0.1f, 0.1f);
	}

	[Fact]
	public void TheCameraFollowsTheSkeletonUpToItsBound() {
		Play("click 700 170", "wait 10");
		Assert.InRange(Player.gameCamera.transform.position.x, 6.8f, 7.0f);

		// Pixel (799, 280) is at the right edge and just under the horizon, so its ray meets the
		// ground far ahead and to the right.
		Play("click 799 280", "wait 40");
		Assert.True(Player.skeleton.transform.position.x > 60.0f);
		Assert.InRange(Player.gameCamera.transform.position.x, 34.9f, 35.1f);
		Assert.Equal(Player.gameCamera.transform.position.x, Player.background.transform.position.x);
	}

	[Fact]
	public void AKeyPlaysANoteAndAWrongOneSilencesTheKeysForASecond() {
		Transform body = Player.skeleton.transform.GetChild(0);
		Assert.Contains("sound SA1", Play("key 1"));
		Assert.True(Part(Player.main, "InstrumentKey1").position.z < -10.0f);
		Assert.True(Part(Player.main, "InstrumentKey1").renderer.material.GetVector("_Multiplier").x < 0.5f);
		Assert.Equal(1.0f, Part(Player.main, "InstrumentKey2").renderer.material.GetVector("_Multiplier").x);
		Assert.Equal("playnote", Clip(body));
		// playnote lasts 1 s and Play restarts it, so key 5 at 0.62 s keeps it on through the next
		// 0.6 s wait; by the end of the 1.5 s wait it has ended.
		Play("wait 0.6", "key 5", "wait 0.6");
		Assert.Equal("playnote", Clip(body));
		Play("wait 1.5");
		Assert.Equal("idle", Clip(body));

		Assert.Contains("sound SWrong", Play("key 4"));
		// Each command frame adds 0.02 s. Key 4 comes 0.84 s after the wrong note and stays
		// silent, while key 3 below comes at 1.06 s and sounds, so the silence ends between those
		// times.
		Assert.DoesNotContain("sound", Play("key 3", "wait 0.8", "key 4"));
		Assert.Contains("sound SB3", Play("wait 0.2", "key 3"));
	}

	[Fact]
	public void EachSequenceKillsItsThingOnceAndAWrongNoteStartsOver() {
		Assert.Contains("sound SWrong", Play("key 1", "key 5", "key 4"));
		// After the wrong note, 2 alone does not carry on the earlier 1 5, so the flowers live. 3
		// 4 1 2 is the stars' hint order and clears the sky and the stars instead.
		string heard = Play("wait 1.2", "key 2", "wait 1.2", "key 3", "key 4", "key 1", "key 2", "wait 9");
		Assert.DoesNotContain("Flowers die", heard);
		Assert.Contains("sound DyingSound", heard);
		Assert.Equal(0.0f, Player.Mix(Player.sky.transform), 2);
		Assert.All(Parts(Player.stars), star => Assert.Equal(0.0f, Player.Opacity(star), 2));
		Assert.Equal(1.0f, Player.Mix(Player.ground.transform), 2);

		// 1 5 2 3 is the flowers' hint order. They die one after another, so after 4 s the first
		// has kuolema and the second does not yet.
		Assert.Contains("Flowers die", Play("key 1", "key 5", "key 2", "key 3", "wait 4"));
		Assert.Equal("kuolema", Clip(Part(Player.flowers, "kukka1")));
		Assert.NotEqual("kuolema", Clip(Part(Player.flowers, "kukka2")));
		Play("wait 5");
		Assert.All(Parts(Player.flowers), kukka => Assert.Equal("kuolema", Clip(kukka)));
		Assert.All(Parts(Player.trees), tree => Assert.Equal(0.0f, Player.Mix(tree.GetChild(0)), 2));
		Assert.Equal(1.0f, Player.Mix(Player.ground.transform), 2);

		Play("key 4", "key 2", "key 3", "key 1", "wait 9");
		Assert.Equal(0.0f, Player.Mix(Player.ground.transform), 2);
		Assert.All(Parts(Player.flowers), kukka => Assert.Equal(0.0f, Player.Mix(kukka.GetChild(1)), 2));
		Assert.All(Parts(Player.karpaset), karpanen => Assert.Equal(0.0f, Player.Opacity(karpanen), 2));

		Assert.DoesNotContain("sound DyingSound", Play("key 3", "key 4", "key 1", "key 2", "wait 9"));
	}

	[Fact]
	public void TheHintsShowTheSequencesInTurn() {
		List<int> flowers = new List<int>(), stars = new List<int>(), fireflies = new List<int>();
		// 450 frames are 9 s. Note keeps only each part's first showing, so each list is the order
		// in which its hints first appear.
		for (int frame = 0; frame < 450; frame++) {
			Engine.Frame();
			for (int i = 1; i <= 5; i++) {
				Note(flowers, i, Clip(Part(Player.flowers, "kukka" + i)) == "puzzlehuojunta");
				Note(stars, i, Player.Opacity(Part(Player.stars, "Star" + i)) > 0.5f);
				Note(fireflies, i, Player.Opacity(Part(Player.karpaset, "karpanen" + i)) > 0.5f);
			}
		}
		Assert.Equal(new int[] { 1, 5, 2, 3 }, flowers);
		Assert.Equal(new int[] { 3, 4, 1, 2 }, stars);
		Assert.Equal(new int[] { 4, 2, 3, 1 }, fireflies);
	}

	static void Note(List<int> order, int number, bool shown) {
		if (shown && !order.Contains(number)) {
			order.Add(number);
		}
	}

	[Fact]
	public void TheModelsMixSwingsBetweenItsTwoMaterials() {
		List<float> mixes = new List<float>();
		// 200 frames are 4 s of game time, in which the mix must come within 0.01 of both 0 and 1.
		for (int frame = 0; frame < 200; frame++) {
			Engine.Frame();
			mixes.Add(Player.Mix(Player.model.transform));
		}
		Assert.InRange(mixes.Min(), 0.0f, 0.01f);
		Assert.InRange(mixes.Max(), 0.99f, 1.0f);
	}
}
