// The two scenes of the game, built in code as plain objects with the scripts' public fields set, as loading
// them in the Unity player would. The numbers (speeds, sizes, positions, the gap) are this program's own,
// chosen so that the game plays: a tap lifts the ball about a gap's height (0.9 for a gap of 1), the ground
// lies below the lowest gap, pipe pairs enter off screen on the right, and panels lie nearer the camera
// than the buttons they cover. The view is 2.16 x 3.6 units around (0, 1.1).
using System.Linq;
using UnityEngine;

public static class Scenes {
	const float Gap = 1f;

	static GameObject Make(string name, GameObject parent, float x, float y, float z = 0, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		go.SetActive(active);
		return go;
	}

	// An object that would be seen gets a renderer; art is a blank placeholder.
	static GameObject Shown(string name, GameObject parent, float x, float y, float z = 0, bool active = true) {
		GameObject go = Make(name, parent, x, y, z, active);
		go.AddComponent<Renderer>();
		return go;
	}

	// A touch box: a BoxCollider that the start's taps hit by raycast while it is active in the hierarchy.
	static GameObject Box(string name, GameObject parent, float x, float y, float width, float height) {
		GameObject box = Make(name, parent, x, y);
		box.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
		return box;
	}

	// A button with its touch box under it, so that the box is hit only while the button is shown.
	static GameObject Button(string name, string box, GameObject parent, float x, float y, float width = 0.8f, float height = 0.4f) {
		GameObject button = Shown(name, parent, x, y);
		Box(box, button, 0, 0, width, height);
		return button;
	}

	static void Collider(GameObject go, float width, float height, bool trigger) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	static Sprite[] Digits(float width, float height) {
		return Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString(), width, height)).ToArray();
	}

	// A row of digits, the first shown; they are named alike, so the screen line reads them as a number.
	static GameObject[] DigitRow(string name, GameObject panel, Sprite[] sprites) {
		return Enumerable.Range(0, 3).Select(i => {
			GameObject digit = Make(name, panel, i * sprites[0].size.x, 0, 0, i == 0);
			digit.AddComponent<SpriteRenderer>().sprite = sprites[0];
			return digit;
		}).ToArray();
	}

	static void Camera() {
		Make("Main Camera", null, 0, 1.1f, -10).AddComponent<Camera>().orthographicSize = 1.8f;
	}

	public static void Splash() {
		Camera();
		SplashScreen splash = Shown("Splash", null, 0, 1.1f).AddComponent<SplashScreen>();
		splash.splashScreenFader = Shown("SplashFader", null, 0, 1.1f, -1);
		splash.splashScreenFader.renderer.material.color = new Color(0, 0, 0, 1);
	}

	public static void Scene1() {
		Camera();
		GameObject backgroundNight = Shown("BackgroundNight", null, 0, 1.1f, 5);
		GameObject backgroundDay = Shown("BackgroundDay", null, 0, 1.1f, 4);
		GameObject gameControllerObject = Make("GameController", null, 0, 0);
		gameControllerObject.AddComponent<AudioSource>();
		GameController game = gameControllerObject.AddComponent<GameController>();

		// The pipe pair template, kept out of the scene as a prefab.
		GameObject pipes = Make("Pipes", null, 3, 1, 0.5f);
		PipeMovement pipeMovement = pipes.AddComponent<PipeMovement>();
		pipeMovement.pipeSpeed = 2;
		pipeMovement.gameController = game;
		foreach (float side in new[] { 1f, -1f }) {
			GameObject pipe = Shown(side > 0 ? "PipeUp" : "PipeDown", pipes, 0, side * (Gap / 2 + 1.5f));
			pipe.tag = "Pipe";
			Collider(pipe, 0.5f, 3, true);
		}
		GameObject scoreTrigger = Make("Score", pipes, 0, 0);
		scoreTrigger.tag = "Score";
		Collider(scoreTrigger, 0.1f, Gap, true);
		Engine.KeepOut(pipes);

		GameObject ground = Shown("Ground", null, 0, -0.6f, 1);
		ground.tag = "Ground";
		Collider(ground, 10, 0.4f, false);
		GroundAnim groundAnim = ground.AddComponent<GroundAnim>();

		GameObject ball = Make("Ball", null, 0, 1);
		ball.AddComponent<SpriteRenderer>().sprite = new Sprite("ball", 0.3f, 0.3f);
		ball.AddComponent<Rigidbody2D>();
		Collider(ball, 0.3f, 0.3f, false);
		ball.AddComponent<AudioSource>();
		PlayerController player = ball.AddComponent<PlayerController>();
		player.gameController = game;
		player.pipeMovement = pipeMovement;
		player.speed = 154;
		player.ballFlySound = new AudioClip("fly");
		player.hitSound = new AudioClip("hit");
		player.dieSound = new AudioClip("die");
		player.pipeReachedSound = new AudioClip("score");
		GameObject ball3d = Shown("Ball3D", ball, 0, 0);
		player.deathFadeObject = Shown("DeathFade", null, 0, 1.1f, -5, false);
		player.deathFadeObject.renderer.material.color = new Color(1, 1, 1, 0);
		pipeMovement.playerController = groundAnim.playerController = player;
		groundAnim.gameController = game;
		groundAnim.pipeMovement = pipeMovement;

		game.playerController = player;
		game.player = ball;
		game.player3dBall1 = ball3d;
		game.pipes = pipes;
		game.pipePoolSpawnPoint = Make("PipeSpawnPoint", null, 3, 1, 0.5f).transform;
		game.clickSound = new AudioClip("click");
		game.whistleSound = new AudioClip("whistle");
		game.shareImagePngWWW = new Texture2D(256, 256);
		game.backgroundDay = backgroundDay;
		game.backgroundNight = backgroundNight;

		game.gameStartPanel = Shown("StartPanel", null, 0, 2.2f);
		GameObject mainButtons = game.mainButtons = Make("MainButtons", null, 0, 0);
		game.playButton = Button("PlayButton", "BoxPlayButton", mainButtons, -0.45f, 0.25f);
		game.highScoreButton = Button("HighscoreButton", "BoxHighscoreButton", mainButtons, 0.45f, 0.25f);
		game.rateButton = Button("RateButton", "BoxRateButton", mainButtons, -0.45f, -0.25f);
		game.shareButton = Button("ShareButton", "BoxShareButton", mainButtons, 0.45f, -0.25f);
		game.quitButton = Button("QuitButton", "ButtonQuitBox", null, 0, 0, 0.3f, 0.3f);

		GameObject quitPanel = game.quitPanel = Shown("QuitPanel", null, 0, 1.1f, -2, false);
		game.quitYesButton = Button("YesButton", "BoxYesButton", quitPanel, -0.4f, -0.1f, 0.6f);
		game.quitNoButton = Button("NoButton", "BoxNoButton", quitPanel, 0.4f, -0.1f, 0.6f);

		GameObject readyPanel = game.readyPanel = Make("ReadyPanel", null, 0, 1.1f, -1, false);
		Box("BoxReady", readyPanel, 0, 0, 2.2f, 3.6f);
		game.getReady = Shown("GetReady", null, 0, 2, 0, false);
		game.tapInfo = Shown("TapInfo", null, 0, 0.5f, 0, false);
		game.gameOver = Shown("GameOver", null, 0, 2.3f, 0, false);

		GameObject scorePanel = game.scorePanel = Shown("ScorePanel", null, 0, 1.3f, 0, false);
		game.scorePanelSmallSize = Make("ScorePanelSmall", scorePanel, 0.3f, 0.15f);
		game.bestScorePanelSmallSize = Make("BestPanelSmall", scorePanel, 0.3f, -0.15f);
		game.scoreSpritesSmallSize = Digits(0.15f, 0.2f);
		game.scorePanelSmallSizeDigits = DigitRow("ScoreSmall", game.scorePanelSmallSize, game.scoreSpritesSmallSize);
		game.bestScorePanelSmallSizeDigits = DigitRow("BestSmall", game.bestScorePanelSmallSize, game.scoreSpritesSmallSize);
		game.panelNewText = Shown("NewText", scorePanel, -0.2f, -0.15f, 0, false);
		game.scorePanelBigSize = Make("ScorePanelBig", null, 0, 2.36f, 0, false);
		game.scoreSpritesBigSize = Digits(0.25f, 0.35f);
		game.scorePanelBigSizeDigits = DigitRow("Score", game.scorePanelBigSize, game.scoreSpritesBigSize);

		GameObject ratePanel = game.ratePanel = Make("RatePanel", null, 0, 1.1f, -2, false);
		game.rateBlackBG = Shown("RateBlackBG", ratePanel, 0, 0, 0.5f);
		game.rateText = Shown("RateText", ratePanel, 0, 0.8f);
		game.ratedText = Shown("RatedText", ratePanel, 0, 0.8f, 0, false);
		game.starSelected = Enumerable.Range(1, 5).Select(n => Shown("Star" + n, ratePanel, (n - 3) * 0.4f, 0.3f, 0, false)).ToArray();
		GameObject[] starBoxes = Enumerable.Range(1, 5).Select(n => Box("BoxStar" + n, ratePanel, (n - 3) * 0.4f, 0.3f, 0.35f, 0.35f)).ToArray();
		game.star1Touch = starBoxes[0];
		game.star2Touch = starBoxes[1];
		game.star3Touch = starBoxes[2];
		game.star4Touch = starBoxes[3];
		game.star5Touch = starBoxes[4];
		Button("CloseButton", "BoxClose", ratePanel, 0.8f, 1.3f, 0.3f, 0.3f);
		game.submitButton = Button("SubmitButton", "BoxSubmit", ratePanel, 0, -0.4f);

		GameObject ch = game.ch = Shown("CheatPanel", null, 0, 1.1f, -3, false);
		game.chQuitButton = Button("CheatQuitButton", "CHButtonQuitBox", ch, 0, -0.6f);

		game.readyFadeInOut = Shown("ReadyFade", null, 0, 1.1f, -4, false);
		game.readyFadeInOut.renderer.material.color = new Color(0, 0, 0, 1);
	}
}
