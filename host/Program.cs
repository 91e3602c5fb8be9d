// The start: does the Unity player's part on the engine stand-in, and no more. It loads the first scene
// (SplashScreen, which loads Scene1), plays each typed line as frames of touches and keys, and prints what
// the screen shows after each line. The data folder is --data DIR, else $GAME_DATA, else ./data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game {
	static readonly string[] States = { "QUIT", "RATE", "", "", "START", "READY", "RUNNING", "OVER", "CHEAT" };

	public static void Main(string[] args) {
		int option = Array.IndexOf(args, "--data");
		Start(option >= 0 && option + 1 < args.Length ? args[option + 1] : Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
		Console.WriteLine(ScreenLine());
		string line;
		while (!Engine.Quitting && (line = Console.ReadLine()) != null) {
			if (Command(line)) Console.WriteLine(ScreenLine());
		}
	}

	public static void Start(string dataPath) {
		Application.persistentDataPath = dataPath;
		Engine.Restart();
		Engine.AddScene("SplashScreen", Scenes.Splash);
		Engine.AddScene("Scene1", Scenes.Scene1);
		Engine.LoadScene("SplashScreen");
	}

	// "tap NAME": a touch that begins at the named object's screen point and ends the next frame, then a frame
	// without touches so that the screen shows what the tap did; "tap": the same at the screen's centre;
	// "wait SECONDS"; "escape": Escape held for one frame.
	public static bool Command(string line) {
		string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		float seconds = 0;
		if (words.Length == 0) return false;
		if (words[0] == "tap") {
			GameObject target = words.Length > 1 ? Engine.Find(words[1]) : null;
			if (words.Length > 1 && target == null) {
				Console.WriteLine("no object named " + words[1]);
				return false;
			}
			Vector2 point = target != null ? Camera.main.WorldToScreenPoint(target.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
			Frame(new[] { new Touch(TouchPhase.Began, point) });
			if (!Engine.Quitting) Frame(new[] { new Touch(TouchPhase.Ended, point) });
			if (!Engine.Quitting) Frame(new Touch[0]);
		} else if (words[0] == "wait" && words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			for (int i = (int)Math.Round(seconds / Engine.Step); i > 0 && !Engine.Quitting; i--) Frame(new Touch[0]);
		} else if (words[0] == "escape") {
			Frame(new Touch[0], KeyCode.Escape);
		} else {
			Console.WriteLine("type one of: tap NAME | tap | wait SECONDS | escape");
			return false;
		}
		return true;
	}

	static void Frame(Touch[] touches, params KeyCode[] keys) {
		Input.Set(touches, keys);
		Engine.Frame();
	}

	// The scene (and GameController's state in Scene1), then the objects drawn, in the scene's order: active,
	// renderer enabled, alpha above 0. A sprite shows its sprite's name, so that a row of digits reads as a
	// number; what takes part in 2D physics shows where it is.
	public static string ScreenLine() {
		GameController game = Engine.Objects.Select(go => go.GetComponent<GameController>()).FirstOrDefault(c => c != null);
		List<string> drawn = new List<string> { "[" + Engine.Scene + (game == null ? "" : " " + States[game.state]) + "]" };
		foreach (GameObject go in Engine.Objects) {
			Renderer renderer = go.renderer;
			if (!go.activeInHierarchy || renderer == null || !renderer.enabled || renderer.material.color.a <= 0) continue;
			SpriteRenderer sprite = renderer as SpriteRenderer;
			Transform parent = go.transform.parent;
			if (sprite != null && drawn[drawn.Count - 1].StartsWith(go.name + "=")) {
				drawn[drawn.Count - 1] += sprite.sprite.name;
			} else if (sprite != null) {
				drawn.Add(go.name + "=" + sprite.sprite.name);
			} else if (go.GetComponent<Collider2D>() != null || (parent != null && parent.GetComponent<Rigidbody2D>() != null)) {
				drawn.Add(string.Format(CultureInfo.InvariantCulture, "{0}@{1:0.00},{2:0.00}", go.name, go.transform.position.x, go.transform.position.y));
			} else {
				drawn.Add(go.name);
			}
		}
		return string.Join(" ", drawn);
	}
}
