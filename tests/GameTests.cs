// One test per thing the game does, each driving the start's own scenes with typed lines through the
// engine stand-in, with its own data folder; then the rules that these rest on. No test depends on what
// Random draws: where a pair's height matters, the ball is placed at its trigger.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, as the assembly attribute asks, because Game and Engine are reached
/// through static members that every test shares. xUnit builds a new instance for each test, so
/// each test gets its own data folder from the field initializer, and Dispose deletes it.
/// </summary>
public class GameTests : IDisposable {
	/// <summary>
	/// These are the values GameController.state reports; the rating test also checks 1 while the
	/// rate panel is open.
	/// </summary>
	const int Start = 4, Ready = 5, Running = 6, Over = 7, Cheat = 8;
	/// <summary>
	/// Game.Start is given this folder as its data folder, and tests later look for PlayerPrefs.txt
	/// and Screenshot.png in it.
	/// </summary>
	readonly string data = Directory.CreateTempSubdirectory().FullName;

	public void Dispose() {
		Directory.Delete(data, true);
	}

	// Runs typed lines as the start does and returns what they logged.
	static List<string> Do(params string[] lines) {
		int from = Engine.Lines.Count;
		foreach (string line in lines) Game.Command(line);
		return Engine.Lines.Skip(from).ToList();
	}

	static bool Shows(string token) {
		// A token matches only when it is the name itself or the name followed by "@", so
		// Shows("Ball") does not match "Ball3D", and "Score=1" is looked up as one whole token.
		return Game.ScreenLine().Split(' ').Any(t => t == token || t.StartsWith(token + "@"));
	}

	/// <summary>
	/// These are found by name at each use rather than cached, so they follow whatever the current
	/// scene holds after Open or Game.Start.
	/// </summary>
	static GameController Controller { get { return Engine.Find("GameController").GetComponent<GameController>(); } }
	static Transform Ball { get { return Engine.Find("Ball").transform; } }
	/// <summary>
	/// Active and inactive pool pairs are both counted.
	/// </summary>
	static List<GameObject> Pairs { get { return Engine.Objects.Where(go => go.name == "Pipes(Clone)").ToList(); } }

	static Transform Child(GameObject pair, string name) {
		// Single throws unless the pair has exactly one child of that name.
		return pair.transform.Cast<Transform>().Single(t => t.name == name);
	}

	// Through the splash to the start screen.
	void Open() {
		Game.Start(data);
		// The splash test shows Scene1 loading between 3.3 and 3.5 s, so this wait ends on the
		// start screen.
		Do("wait 3.5");
	}

	static void Play() {
		// The fade after Play takes about 1 s before the ready state, as the play test checks;
		// tapping the ready box then starts the run.
		Do("tap BoxPlayButton", "wait 1", "tap BoxReady");
	}

	// One more flap keeps the ball up until the first pair has come (1.27 s into the run).
	static void KeepUp() {
		Do("wait 0.6", "tap", "wait 0.6");
	}

	static List<string> PassScore(GameObject pair) {
		// Moving the ball straight onto the pair's Score trigger removes any dependence on the
		// pair's random height, and one 0.02 s frame lets the trigger fire.
		Ball.position = Child(pair, "Score").position;
		return Do("wait 0.02");
	}

	static void UntilGameOver() {
		// Steps in 0.02 s frames and gives up after 300 frames (6 s), so a run that never ends
		// fails the assert instead of looping forever.
		for (int i = 0; i < 300 && Controller.state != Over; i++) Do("wait 0.02");
		Assert.Equal(Over, Controller.state);
	}

	[Fact]
	public void SplashFadesOutHoldsFadesInThenLoadsScene1AndEscapeQuits() {
		Game.Start(data);
		Material fader = Engine.Find("SplashFader").renderer.material;
		Do("wait 0.35");
		// At 0.35 s the fader is partway through fading out; by 0.75 s it is no longer shown; at
		// 3.0 s it is fading back in; at 3.3 s the splash is still loaded and at 3.5 s Scene1 is.
		Assert.InRange(fader.color.a, 0.5f, 0.9f);
		Do("wait 0.4");
		Assert.False(Shows("SplashFader"));
		Do("wait 2.25");
		Assert.InRange(fader.color.a, 0.3f, 0.9f);
		Do("wait 0.3");
		Assert.Equal("SplashScreen", Engine.Scene);
		Do("wait 0.2");
		Assert.Equal("Scene1", Engine.Scene);
		// Starting again returns to the splash, where escape already quits.
		Game.Start(data);
		Assert.Contains("quit", Do("escape"));
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void StartScreenShowsTheFloatingBallAndButtonsAndIgnoresATapOnNoButton() {
		Open();
		Assert.Equal(Start, Controller.state);
		foreach (string shown in new[] { "StartPanel", "Ball3D", "PlayButton", "RateButton", "ShareButton", "HighscoreButton", "QuitButton" }) Assert.True(Shows(shown), shown);
		Assert.False(Shows("Ball"));
		// Viewport coordinates run from 0 to 1 with y upward, so these bounds put the quit button
		// in the top-left corner.
		Vector3 quit = Camera.main.WorldToViewportPoint(Engine.Find("QuitButton").transform.position);
		Assert.True(quit.x < 0.15f && quit.y > 0.9f);
		float y = Ball.position.y;
		// An empty log shows that a tap on no button plays no sound, while the ball's height has
		// still changed and the state stays Start.
		Assert.Empty(Do("tap"));
		Assert.NotEqual(y, Ball.position.y);
		Assert.Equal(Start, Controller.state);
		Assert.Contains("quit", Do("escape"));
	}

	[Fact]
	public void PlayFadesToBlackWhistlesAndFadesBackOntoGetReady() {
		Open();
		// Only the click is logged in the first 0.3 s; the whistle and the banner request follow
		// within the next 0.7 s, as the fade clears onto Get Ready.
		Assert.Equal(new[] { "sound: click" }, Do("tap BoxPlayButton", "wait 0.3"));
		Assert.True(Engine.Find("ReadyFade").renderer.material.color.a > 0.5f);
		List<string> log = Do("wait 0.7");
		Assert.Contains("sound: whistle", log);
		Assert.Contains("banner: requested", log);
		Assert.Equal(Ready, Controller.state);
		foreach (string shown in new[] { "Score=0", "GetReady", "TapInfo" }) Assert.True(Shows(shown), shown);
		Assert.False(Shows("ReadyFade") || Shows("StartPanel") || Shows("PlayButton"));
		Do("tap BoxReady");
		Assert.Equal(Running, Controller.state);
	}

	[Fact]
	public void TapsFlapTheBallUpItFallsBetweenAndATapAboveTheViewIsIgnored() {
		Open();
		Do("tap BoxPlayButton", "wait 1");
		Assert.Contains("sound: fly", Do("tap BoxReady", "wait 0.05"));
		Rigidbody2D body = Ball.GetComponent<Rigidbody2D>();
		// For a rotation about z alone, z = sin(θ/2) and w = cos(θ/2), so 2·atan2(z, w) recovers
		// θ; z 0.1305 with w 0.9914 gives 15 degrees.
		Func<float> tilt = () => 2 * MathF.Atan2(Ball.rotation.z, Ball.rotation.w) * 180 / MathF.PI;
		Assert.InRange(body.velocity.y, 3f, 3.8f);
		Assert.True(tilt() > 10);
		Do("wait 0.6");
		float falling = tilt();
		Assert.True(body.velocity.y < 0);
		Do("wait 0.1");
		Assert.True(tilt() < falling);
		Assert.Contains("sound: fly", Do("tap"));
		Assert.InRange(body.velocity.y, 3.2f, 3.8f);
		// A height of 3.5 is above the view; x -0.65 is the ball's column in these tests. A tap
		// there logs no fly sound and leaves the ball falling.
		Ball.position = new Vector3(-0.65f, 3.5f, 0);
		Do("wait 0.5");
		Assert.DoesNotContain("sound: fly", Do("tap"));
		Assert.True(body.velocity.y < 0);
	}

	[Fact]
	public void PairsComeFromThePoolEvery1_2SecondsAtX3AndMoveLeftUntilPastMinus3() {
		Open();
		Play();
		Assert.Equal(10, Pairs.Count);
		Assert.All(Pairs, pair => Assert.False(pair.activeSelf));
		// The ball is switched off so no collision ends the run while the pairs are watched.
		Engine.Find("Ball").SetActive(false);
		Do("wait 1.25");
		GameObject first = Assert.Single(Pairs, pair => pair.activeSelf);
		Vector3 entered = first.transform.position;
		// The pair enters at x 3 and then moves at 2 units per second, so 2.85 allows up to 0.075
		// s of travel since it entered.
		Assert.InRange(entered.x, 2.85f, 3f);
		Assert.InRange(entered.y, 0.32f, 2.04f);
		Do("wait 0.5");
		// A drop of 1 unit in 0.5 s means 2 units per second, and the height stays fixed while the
		// pair moves.
		Assert.Equal(entered.x - 1, first.transform.position.x, 3);
		Assert.Equal(entered.y, first.transform.position.y);
		Do("wait 1");
		// At 2.75 s a second pair has come, 1.2 s after the first.
		Assert.Equal(2, Pairs.Count(pair => pair.activeSelf));
		Do("wait 1.6");
		// By 4.35 s the first pair has travelled about 3.1 s × 2 = 6.2 units from x 3 to about
		// -3.2, past -3, so it is switched off and back in the pool.
		Assert.False(first.activeSelf);
		// Taking one pair more than the free count empties the pool, so the last call has to
		// instantiate an eleventh pair.
		for (int free = Pairs.Count(pair => !pair.activeSelf); free >= 0; free--) Controller.GetPipeObject();
		Assert.Equal(11, Pairs.Count);
	}

	[Fact]
	public void GroundScrollsAtAFifthOfPipeSpeedWrapsPastOneAndStopsOnTheRateScreen() {
		Open();
		Material ground = Engine.Find("Ground").renderer.material;
		float before = ground.mainTextureOffset.x;
		Do("wait 0.5");
		// The offset gains 0.2 per 0.5 s, which is 0.4 per second, a fifth of the pipes' 2. Adding
		// 1 before % 1 undoes a wrap past 1: going from 0.9 to 0.1 gives (0.1 − 0.9 + 1) % 1 =
		// 0.2.
		Assert.Equal(0.2f, (ground.mainTextureOffset.x - before + 1) % 1, 3);
		before = ground.mainTextureOffset.x;
		Do("wait 2.5");
		// 2.5 s at 0.4 per second is exactly one whole turn, so the offset comes back to where it
		// was.
		Assert.Equal(before, ground.mainTextureOffset.x, 2);
		Do("tap BoxRateButton");
		before = ground.mainTextureOffset.x;
		Do("wait 0.5");
		Assert.Equal(before, ground.mainTextureOffset.x);
	}

	[Fact]
	public void PassingAScoreTriggerScoresOneWithTheBigDigitsCentred() {
		Open();
		Play();
		KeepUp();
		GameObject pair = Pairs.Single(p => p.activeSelf);
		Assert.Contains("sound: score", PassScore(pair));
		Assert.False(Child(pair, "Score").gameObject.activeSelf);
		Assert.True(Shows("Score=1"));
		// One digit sits centred at x 0.
		Assert.Equal(0, Engine.Find("ScorePanelBig").transform.position.x, 3);
	}

	[Fact]
	public void TheScoreCarriesIntoASecondDigitStillCentred() {
		Open();
		Play();
		for (int i = 0; i < 10; i++) {
			// Pairs are taken straight from the pool instead of waiting for spawns. After scoring,
			// each pair is switched off and the ball goes back to height 1, so the next pass
			// starts the same way.
			GameObject pair = Controller.GetPipeObject();
			Do("wait 0.02");
			PassScore(pair);
			pair.SetActive(false);
			Ball.position = new Vector3(-0.65f, 1, 0);
		}
		Assert.True(Shows("Score=10"));
		// With two digits the panel moves to -0.125, keeping the pair of digits centred.
		Assert.Equal(-0.125f, Engine.Find("ScorePanelBig").transform.position.x, 2);
	}

	[Fact]
	public void TouchingAPipeFlashesStopsThePipesAndDropsTheBallOntoTheGround() {
		Open();
		Play();
		KeepUp();
		GameObject pair = Pairs.Single(p => p.activeSelf);
		// This offset from the pair's centre puts the ball into a pipe rather than the gap, so the
		// frame logs only the hit sound.
		Ball.position = pair.transform.position + new Vector3(0.3f, 1, 0);
		Assert.Equal(new[] { "sound: hit" }, Do("wait 0.02"));
		GameObject flash = Engine.Find("DeathFade");
		List<float> alpha = new List<float>();
		// Samples the flash's alpha once per frame until DeathFade switches off, for at most 20
		// frames; the alpha must rise, peak above 0.5, then fall.
		for (int i = 0; i < 20 && flash.activeSelf; i++) {
			alpha.Add(flash.renderer.material.color.a);
			Do("wait 0.02");
		}
		Assert.False(flash.activeSelf);
		Assert.True(alpha[1] < alpha[2] && alpha.Max() > 0.5f && alpha.Last() < alpha.Max());
		float x = pair.transform.position.x, y = Ball.position.y;
		float offset = Engine.Find("Ground").renderer.material.mainTextureOffset.x;
		// After the hit a tap logs nothing; only the die sound comes. The pipes and the ground
		// stay frozen while the ball keeps falling.
		List<string> log = Do("wait 0.2", "tap");
		Assert.Equal(new[] { "sound: die" }, log);
		Assert.Equal(x, pair.transform.position.x);
		Assert.Equal(offset, Engine.Find("Ground").renderer.material.mainTextureOffset.x);
		Assert.True(Ball.position.y < y);
		UntilGameOver();
		// The ball ends resting on the ground with no vertical speed.
		Assert.Equal(0, Ball.GetComponent<Rigidbody2D>().velocity.y);
	}

	[Fact]
	public void GameOverShowsScoreAndBestStoresABeatenBestAndKeepsItAfterARestart() {
		Open();
		Play();
		KeepUp();
		PassScore(Pairs.Single(p => p.activeSelf));
		UntilGameOver();
		// The score panel is not up 0.9 s after game over but is by 1.1 s; that is when a beaten
		// best is reported and stored under "lhig".
		Do("wait 0.9");
		Assert.False(Shows("ScorePanel"));
		List<string> log = Do("wait 0.2");
		foreach (string shown in new[] { "ScorePanel", "ScoreSmall=1", "BestSmall=1", "NewText" }) Assert.True(Shows(shown), shown);
		Assert.Contains("leaderboard: score 1 reported to YOUR_LEADERBOARD_ID", log);
		Assert.Equal(1, PlayerPrefs.GetInt("lhig"));
		Assert.False(Shows("PlayButton"));
		// The Play and Quit buttons come with the banner about 1 s after the score panel.
		Assert.Contains("banner: shown", Do("wait 1"));
		Assert.True(Shows("PlayButton") && Shows("QuitButton"));
		Do("tap BoxPlayButton", "wait 1");
		Assert.True(Shows("GetReady") && Shows("TapInfo") && Shows("Score=0"));
		Open();
		Play();
		// A second run scoring 0 still reports the stored best of 1, shows no NewText and leaves
		// lhig at 1.
		UntilGameOver();
		Assert.Contains("leaderboard: score 1 reported to YOUR_LEADERBOARD_ID", Do("wait 1.1"));
		Assert.True(Shows("ScoreSmall=0") && Shows("BestSmall=1") && !Shows("NewText"));
		Assert.Equal(1, PlayerPrefs.GetInt("lhig"));
	}

	[Fact]
	public void PipesLeftFromARunAreSwitchedOffWhenTheNextRunGetsReady() {
		Open();
		Play();
		KeepUp();
		UntilGameOver();
		// Pairs stay active on the game-over screen and are switched off only when Play brings the
		// next Ready.
		Do("wait 2.1");
		Assert.Contains(Pairs, pair => pair.activeSelf);
		Do("tap BoxPlayButton", "wait 1");
		Assert.Equal(Ready, Controller.state);
		Assert.All(Pairs, pair => Assert.False(pair.activeSelf));
	}

	[Fact]
	public void RateStoresOneToFourStarsOpensTheStoreForFiveAndARatedPanelCannotChange() {
		Open();
		// Submit with no star chosen leaves the rate panel open (state 1).
		Do("tap BoxRateButton", "tap BoxSubmit");
		Assert.Equal(1, Controller.state);
		Assert.True(Shows("RateText") && Shows("SubmitButton") && !Shows("QuitButton"));
		Do("tap BoxStar5");
		Assert.True(Shows("Star5"));
		// Five stars open the store page and return to Start without storing a rating; three stars
		// are stored, and a later visit shows them, ignores star taps and offers only Close.
		Assert.Contains(Do("tap BoxSubmit"), l => l.StartsWith("open url: market://details?id="));
		Assert.Equal(Start, Controller.state);
		Assert.False(PlayerPrefs.HasKey("Rating"));
		Do("tap BoxRateButton", "tap BoxStar3");
		Assert.True(Shows("Star1") && Shows("Star3") && !Shows("Star4"));
		Do("tap BoxSubmit");
		Assert.Equal(3, PlayerPrefs.GetInt("Rating"));
		Assert.True(Shows("QuitButton") && !Shows("RateText"));
		Open();
		Do("tap BoxRateButton", "tap BoxStar5");
		Assert.True(Shows("Star3") && !Shows("Star4") && Shows("RatedText") && !Shows("SubmitButton"));
		Do("tap BoxClose");
		Assert.Equal(Start, Controller.state);
	}

	[Fact]
	public void QuitPanelNoReturnsToTheScreenItCameFromAndYesQuits() {
		Open();
		Do("tap ButtonQuitBox");
		Assert.True(Shows("QuitPanel") && Shows("YesButton") && !Shows("QuitButton"));
		Do("tap BoxNoButton");
		Assert.Equal(Start, Controller.state);
		Assert.True(Shows("QuitButton") && !Shows("QuitPanel"));
		Play();
		UntilGameOver();
		// No returns to the screen the panel was opened from, here the game-over state.
		Do("wait 2.1", "tap ButtonQuitBox", "tap BoxNoButton");
		Assert.Equal(Over, Controller.state);
		Assert.Contains("quit", Do("tap ButtonQuitBox", "tap BoxYesButton"));
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void ShareWritesThePngOnceAndStartsTheAndroidChooser() {
		Open();
		List<string> log = Do("tap BoxShareButton", "wait 0.2");
		string path = Path.Combine(data, "Screenshot.png");
		byte[] png = File.ReadAllBytes(path);
		// These are the eight PNG signature bytes; bytes 16 to 19 hold the IHDR width as a
		// big-endian integer, so the shot is 256 pixels wide.
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
		Assert.Equal(256, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
		// The Android bridge logs each call and answers with an object named after it, or with the
		// name itself for a string field. That is why the Uri argument shows as
		// "android.net.Uri.fromFile" and the action as ACTION_SEND.
		Assert.Contains("android: new java.io.File(" + path + ")", log);
		Assert.Contains("android: android.content.Intent.setAction(ACTION_SEND)", log);
		Assert.Contains("android: android.content.Intent.putExtra(EXTRA_STREAM, android.net.Uri.fromFile)", log);
		Assert.Contains(log, l => l.StartsWith("android: android.content.Intent.putExtra(EXTRA_SUBJECT, "));
		Assert.Contains(log, l => l.Contains("putExtra(EXTRA_TEXT, ") && l.Contains("https://play.google.com/store/apps/details?id=") && l.Contains(" #"));
		Assert.Contains("android: android.content.Intent.setType(image/png)", log);
		Assert.Contains("android: android.content.Intent.createChooser(android.content.Intent, Share using)", log);
		Assert.EndsWith("startActivity(android.content.Intent.createChooser)", log.Last());
		File.Delete(path);
		// Once the file is deleted, a second share does not write it again.
		Do("tap BoxShareButton", "wait 0.2");
		Assert.False(File.Exists(path));
	}

	[Fact]
	public void HighscoreAsksSignInChecksAndReportsTheBestAndShowsTheLeaderboard() {
		Open();
		// Before any run, Highscore only asks for sign-in and shows the leaderboard; no score is
		// reported.
		Assert.Equal(new[] { "sound: click", "leaderboard: sign-in asked", "leaderboard: YOUR_LEADERBOARD_ID shown" }, Do("tap BoxHighscoreButton", "wait 0.2"));
		Play();
		KeepUp();
		PassScore(Pairs.Single(p => p.activeSelf));
		UntilGameOver();
		Do("wait 2.1");
		List<string> log = Do("tap BoxHighscoreButton", "wait 0.2");
		Assert.Contains("leaderboard: score 1 reported to YOUR_LEADERBOARD_ID", log);
		Assert.Equal("leaderboard: YOUR_LEADERBOARD_ID shown", log.Last());
		Assert.Equal(Over, Controller.state);
	}

	[Fact]
	public void ABestRaisedByHandOpensTheCheatPanelOnEveryLaterStart() {
		Open();
		Play();
		UntilGameOver();
		Do("wait 2.1");
		string prefs = Path.Combine(data, "PlayerPrefs.txt");
		// Setting lhig to 5 in the prefs file, with no run that earned it, makes the next
		// Highscore check move to the cheat state and store the "ch" key.
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("lhig=0", "lhig=5"));
		List<string> log = Do("tap BoxHighscoreButton", "wait 0.2");
		Assert.Equal(Cheat, Controller.state);
		Assert.True(Shows("CheatPanel") && PlayerPrefs.HasKey("ch"));
		Assert.Equal("banner: hidden", log.Last(l => l.StartsWith("banner")));
		Open();
		Assert.Equal(Cheat, Controller.state);
		Assert.True(Shows("CheatPanel"));
		// In the cheat state the normal buttons log nothing; only the cheat panel's own quit
		// button quits, and escape still quits after a later start.
		Assert.Empty(Do("tap BoxPlayButton", "tap ButtonQuitBox", "tap BoxRateButton", "tap BoxHighscoreButton"));
		Assert.Equal(Cheat, Controller.state);
		Assert.Contains("quit", Do("tap CHButtonQuitBox"));
		Open();
		Assert.Contains("quit", Do("escape"));
	}

	[Fact]
	public void TheBannerIsHiddenWhilePlayingRequestedAtReadyAndShownWithTheGameOverButtons() {
		Open();
		Assert.Contains("banner: requested", Do("tap BoxPlayButton", "wait 1"));
		int from = Engine.Lines.Count;
		Do("tap BoxReady");
		UntilGameOver();
		Do("wait 1.9");
		// No banner is shown from the start of the run through 1.9 s past game over; it appears by
		// 2.1 s, and the next Play requests one and ends with it hidden.
		Assert.DoesNotContain("banner: shown", Engine.Lines.Skip(from));
		Assert.Contains("banner: shown", Do("wait 0.2"));
		List<string> log = Do("tap BoxPlayButton", "wait 1");
		Assert.Contains("banner: requested", log);
		Assert.Equal("banner: hidden", log.Last(l => l == "banner: shown" || l == "banner: hidden"));
	}
}
