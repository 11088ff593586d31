// The start of the game. It does the engine's part: it builds in code the scene that the scripts look up,
// as Unity would load it, runs frames on typed commands and prints what the game shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player {
	public static GameObject main, flowers, sky, ground, skeleton, trees, stars, karpaset, gameCamera, background, model;

	/// <summary>
	/// Engine.NewScene empties the object list and resets time and mouse, so each call starts a
	/// fresh scene. Frames visit objects in creation order. The order of Child calls fixes the
	/// child indexes that Status and the tests read: skeleton child 0 is body, a tree's child 0 is
	/// its crown, and a flower's child 1 is its bloom.
	/// </summary>
	public static void BuildScene() {
		Engine.NewScene();
		main = new GameObject("Main");
		foreach (string sound in new string[] { "Ambience", "DyingSound", "SWrong" }) {
			Child(sound, main).AddComponent<AudioSource>();
		}
		for (int i = 1; i <= 5; i++) {
			Child("SA" + i, main).AddComponent<AudioSource>();
			Child("SB" + i, main).AddComponent<AudioSource>();
			Child("SC" + i, main).AddComponent<AudioSource>();
			GameObject key = Child("InstrumentKey" + i, main);
			// Keys stand one unit apart, centred on x 0: key 1 at x -2, key 3 at 0 and key 5 at 2.
			key.transform.position = new Vector3(i - 3.0f, 1.0f, -10.0f);
			key.AddComponent<InstrumentKey>().keyNumber = i;
			key.AddComponent<MeshRenderer>();
		}

		flowers = new GameObject("Flowers");
		flowers.AddComponent<KukkaAnimator>();
		for (int i = 1; i <= 5; i++) {
			GameObject kukka = Child("kukka" + i, flowers);
			Animation animation = kukka.AddComponent<Animation>();
			animation.AddClip("normihuojunta", 2.0f, true);
			animation.AddClip("puzzlehuojunta", 1.0f, true);
			animation.AddClip("kuolema", 2.0f, false);
			Child("stem", kukka);
			Child("bloom", kukka).AddComponent<SkinnedMeshRenderer>();
		}
		sky = new GameObject("Sky");
		sky.AddComponent<MeshRenderer>();
		ground = new GameObject("Ground");
		ground.layer = 10;
		ground.AddComponent<MeshRenderer>();

		skeleton = new GameObject("Skeleton");
		skeleton.AddComponent<NavMeshAgent>();
		skeleton.AddComponent<LuurankoController>();
		Animation moves = Child("body", skeleton).AddComponent<Animation>();
		moves.AddClip("idle", 2.0f, true);
		moves.AddClip("move", 1.0f, true);
		moves.AddClip("playnote", 1.0f, false);
		moves.AddClip("laugh", 2.0f, false);

		trees = new GameObject("Trees");
		for (int i = 1; i <= 3; i++) {
			Child("crown", Child("tree" + i, trees)).AddComponent<MeshRenderer>();
		}
		stars = new GameObject("Stars");
		karpaset = new GameObject("Karpaset");
		for (int i = 1; i <= 5; i++) {
			Child("Star" + i, stars).AddComponent<MeshRenderer>();
			Child("karpanen" + i, karpaset).AddComponent<MeshRenderer>();
		}

		// Main's references are set before any frame, so they are in place when the first
		// Engine.Frame calls Start.
		Main game = main.AddComponent<Main>();
		game.flowersRoot = flowers;
		game.skyGO = sky;
		game.groundGO = ground;
		game.characterGO = skeleton;
		game.treesRoot = trees;
		game.starsRoot = stars;
		game.karpasetRoot = karpaset;

		gameCamera = new GameObject("Main Camera");
		gameCamera.transform.position = new Vector3(0.0f, 3.0f, -12.0f);
		background = new GameObject("Background");
		background.transform.position = new Vector3(0.0f, 10.0f, 60.0f);
		gameCamera.AddComponent<Camera>();
		CameraController cameraController = gameCamera.AddComponent<CameraController>();
		cameraController.controlledCamera = gameCamera;
		cameraController.target = skeleton;
		cameraController.backgroundRoot = background;
		gameCamera.AddComponent<Interactions>().hahmo = skeleton;

		model = new GameObject("Model");
		model.AddComponent<MeshRenderer>();
		model.AddComponent<MaterialAnimator>().targetModel = model;
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	// Runs one command: "click X Y", "key N" or "wait S". False for a line it doesn't know.
	public static bool Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A number with no matching key, such as "key 9", leaves key null, and the line is
		// rejected.
		Transform key = words.Length == 2 && words[0] == "key" ? main.transform.Find("InstrumentKey" + words[1]) : null;
		float x, y;
		if (words.Length == 3 && words[0] == "click" && Number(words[1], out x) && Number(words[2], out y)) {
			Engine.Press(new Vector3(x, y, 0.0f), null);
		} else if (key != null) {
			// Integer division puts the press at pixel (400, 60). The key object is the target, so
			// its OnMouseDown runs in the next frame.
			Engine.Press(new Vector3(Screen.width / 2, Screen.height / 10, 0.0f), key.gameObject);
		} else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out x)) {
			// The loop runs round(S / 0.02) - 1 frames, and the frame below adds the last. For
			// example, wait 1 gives 49 + 1 = 50 frames, one second, and wait 0 still runs one
			// frame.
			for (int frame = 1; frame < Math.Round(x / Time.deltaTime); frame++) {
				Engine.Frame();
			}
		} else {
			return false;
		}
		// This frame delivers any pending press, and Frame clears it at its end, so each press
		// counts once.
		Engine.Frame();
		return true;
	}

	static bool Number(string word, out float value) {
		// Invariant culture keeps "0.6" a decimal whatever the machine's locale.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static string Each(GameObject root, Func<Transform, float> read) {
		return string.Join(" ", root.transform.Cast<Transform>().Select(child => read(child).ToString("F2")));
	}

	public static float Mix(Component part) {
		return part.renderer.material.GetVector("_Mix").x;
	}

	public static float Opacity(Component part) {
		return part.renderer.material.GetColor("_TintColor").a;
	}

	/// <summary>
	/// Main calls this only after Run has run a frame, so every script has had Start and Update
	/// before these reads.
	/// </summary>
	static string Status() {
		return string.Format("time {0:F2} | skeleton {1} {2} | camera x {3:F2} | keys {4} | ambience {5:F2}\n", Time.time, skeleton.transform.position,
				skeleton.transform.GetChild(0).GetComponent<Animation>().lastClip, gameCamera.transform.position.x,
				string.Join(" ", Enumerable.Range(1, 5).Select(i => main.transform.Find("InstrumentKey" + i).renderer.material.GetVector("_Multiplier").x.ToString("F2"))),
				main.transform.Find("Ambience").GetComponent<AudioSource>().volume)
			+ string.Format("sky {0:F2} ground {1:F2} trees {2:F2} | flowers {3} | stars {4} | fireflies {5} | model {6:F2}", Mix(sky.transform), Mix(ground.transform),
				Mix(trees.transform.GetChild(0).GetChild(0)), string.Join(" ", flowers.transform.Cast<Transform>().Select(kukka => kukka.GetComponent<Animation>().lastClip)),
				Each(stars, Opacity), Each(karpaset, Opacity), Mix(model.transform));
	}

	static void Main() {
		BuildScene();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine(Run(line) ? Status() : "commands: click X Y (a mouse press at a screen pixel, 0 0 at the bottom left), key N (1 to 5), wait S (seconds)");
		}
	}
}
