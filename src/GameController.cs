/*
 * Drives a one-touch Unity ball game as a state machine: Update dispatches each frame on the
 * integer state to a handler for the start menu, get-ready screen, running round, game over, quit
 * dialog, rating panel or a locked screen. Each handler runs a setup block once, guarded by its
 * own update…Once flag. It then raycasts the first touch, remembering the collider name at Began
 * and acting on it at Ended, while ButtonPressRelease nudges the button down and back. The score
 * xs is shadowed by gen, which encodes it through a random permutation cac of font; shigrun adds a
 * point only when gen decodes to the previous score, and shig and chig re-check it before a best
 * is saved to PlayerPrefs or reported to the Google Play Games leaderboard. A failed check of the
 * stored best sets the "ch" key, which makes later launches open the locked screen.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Expects its inspector references assigned and an AudioSource on the same object, since handlers
/// call audio.PlayOneShot and Awake reads several renderers directly.
/// </summary>
public class GameController : MonoBehaviour {

	/// <summary>
	/// State codes stored in state; Update dispatches on them.
	/// </summary>
	private const int GAME_QUIT = 0;
	private const int GAME_RATE = 1;

	private const int GAME_START = 4;
	private const int GAME_READY = 5;
	private const int GAME_RUNNING = 6;
	private const int GAME_OVER = 7;
	private const int GAME_CH = 8;

	public PlayerController playerController;
	public AudioClip clickSound;
	public AudioClip whistleSound;

	/// <summary>
	/// Current state; it is 0 (GAME_QUIT) at load, but Unity calls Start before the first Update,
	/// and Start replaces it.
	/// </summary>
	public int state = 0;
	string path;
	string chooserText = "Share using";
	string subjectText;
	string extraText;
	public Texture2D shareImagePngWWW;

	public GameObject ch;
	public GameObject chQuitButton;
	bool chea = false;

	Vector3 floatStart;
	float floatSpan = 0.15f;
	float floatSpeed = 7.0f;

	private float fadeTimerIn = 1.0f;
	private float fadeStep = 2.5f;
	private float fadeTimerOut = 0.0f;
	bool touchPhaseEnded = false;
	bool fadeIn = true;
	bool fadeOut = false;
	int fadeState = 0;
	public GameObject readyFadeInOut;
	bool highScoreButtonPressed = false;

	public GameObject playButton;
	public GameObject rateButton;
	public GameObject shareButton;
	public GameObject highScoreButton;
	public GameObject quitYesButton;
	public GameObject quitNoButton;
	public GameObject getReady;
	public GameObject tapInfo;
	public GameObject gameOver;
	public GameObject scorePanel;
	public GameObject backgroundDay;
	public GameObject backgroundNight;
	/// <summary>
	/// Grows by a random 0–29 at each game over. When it reaches nightCounterMax at the next ready
	/// screen, the day background is hidden for that round and the counter restarts at 0. After a
	/// reset, a night round therefore needs at least five game overs (4 × 29 = 116, 5 × 29 = 145).
	/// </summary>
	int nightCounter;
	int nightCounterMax = 130;
	float buttonClickMove = 0.02f;

	public GameObject scorePanelBigSize;
	public GameObject[] scorePanelBigSizeDigits;
	public Sprite[] scoreSpritesBigSize;
	/// <summary>
	/// Current round score; UpdateScore draws it, and it is reset to 0 each time a round is
	/// readied.
	/// </summary>
	int xs;
	/// <summary>
	/// Best score shown on the game-over panel; Start loads it from the lhig preference and shig
	/// raises it.
	/// </summary>
	int xbs;
	string strs = string.Empty;
	int bestScoreMax = 1;

	bool teamChanged = false;
	bool firstStart = false;

	public GameObject scorePanelSmallSize;
	public GameObject[] scorePanelSmallSizeDigits;
	public Sprite[] scoreSpritesSmallSize;
	public GameObject bestScorePanelSmallSize;
	public GameObject[] bestScorePanelSmallSizeDigits;
	public GameObject panelNewText;

	public GameObject mainButtons; //Quit,Scoreboard,Share,Rate
	float mainButtonsWaitTimer = 0.0f;
	float mainButtonsWaitTimerMax = 1.0f;
	float mainButtonsWaitStep = 1.0f;
     
	public GameObject readyPanel;
	public GameObject quitPanel;
	public GameObject gameStartPanel;
	public GameObject quitButton;

	public GameObject player;
	public GameObject player3dBall1;
	/// <summary>
	/// actualState is the state the rate and quit panels return to. On leaving the quit dialog,
	/// lastState takes priority when it is 0 or more, but every shown path into that dialog sets it
	/// to -1.
	/// </summary>
	int actualState = -1;
	int lastState = -1;
	int ballSelected = 1;

	Ray ray;
	RaycastHit rayCastHit;
	Vector2 fp;
	Vector2 lp;
	/// <summary>
	/// Collider name hit when the current touch began. The Ended branch acts on it, so a release
	/// still fires the button even if the finger has moved off it.
	/// </summary>
	string getTouchName = string.Empty;

	/// <summary>
	/// Each handler runs its setup block while its flag is true, then clears the flag. Other
	/// handlers set the flags back to true so setup runs again on the next entry.
	/// </summary>
	bool updateQuitOnce = true;
	bool updateTeamSelectOnce = true;
	bool updateStartOnce = true;
	bool updateRunningOnce = true;
	bool updateGameOverOnce = true;
	bool updateReadyOnce = true;

	public GameObject pipes;
	public Transform pipePoolSpawnPoint;
	/// <summary>
	/// Pipe instances parented to the spawn point; inactive entries are free for GetPipeObject to
	/// reuse.
	/// </summary>
	List<GameObject> objectPool;
	int minimumNumber = 10;
	float pipeTimer = 0.0f;
	float pipeTimerMax = 1.2f;
	float pipeStep = 1.0f;
	float deathWaitTimer = 0.0f;
	float deathWaitTimerMax = 1.0f;
	float deathWaitStep = 1.0f;

	public GameObject[] starSelected;
	public GameObject submitButton;
	public GameObject star1Touch;
	public GameObject star2Touch;
	public GameObject star3Touch;
	public GameObject star4Touch;
	public GameObject star5Touch;
	public GameObject ratePanel;
	int rating;
	int ratingTmp;
	public GameObject rateBlackBG;
	public GameObject rateText;
	public GameObject ratedText;
	bool rated;
	bool rateOnce = true;
	bool submit = false;
	string rateStoreLink = "market://details?id=com.ixmelix.soccerkickoff";
	string shareStoreLink = "https://play.google.com/store/apps/details?id=com.ixmelix.soccerkickoff";

	/// <summary>
	/// Leaderboard id; every use drops its final character with Substring.
	/// </summary>
	string lid = "YOUR_LEADERBOARD_ID_";
	/// <summary>
	/// One entry is picked at random and appended to each share text.
	/// </summary>
	string[] hashtags = new string[] {"#GameInsight #Mobile #android","#Android #androidgames","#FREE #AppStore","#games #nowplaying","#Android #nowplaying","#android #soccer","#Soccer #addictive #androidgames","#nowplaying #Soccer","#games #mobile","#gaming #FREE #Android","#nowplaying #androidgames","#follow #androidgames","#follow #mobile #arcade","#Android #FREE #GooglePlay","#mobile #AppStore","#entertainment #fun","#fun #addictive #Soccer","#entertainment #fun","#Sunday #gaming #GooglePlay","#FREE #soccer #best","#mobile #Android","#follow #game","#Android #Friday #game","#android #games","#android #nowplaying","#love #gaming","#gameinsight #Android","#news #GooglePlay","#android #Soccer","#android #highscore","#follow #Android","#Android #games"};
	bool shareImgSaveOnce = true;
	bool updateChOnce = true;
	/// <summary>
	/// Alphabet of 36 symbols; cac is a random permutation of it, and gen is built from its
	/// characters.
	/// </summary>
	string font = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	/// <summary>
	/// tmpcc holds a freshly shuffled permutation, which is copied to cac and saved with a new
	/// best.
	/// </summary>
	string tmpcc = string.Empty;
	/// <summary>
	/// Encoded copy of the score, written and read through cac.
	/// </summary>
	string gen = string.Empty;
	string cac = string.Empty;
	string tmpccDevice = "77898745300001";
	string genDevice = "FFKMN337";
	string tmpccHash = "Go87fekljgbw7fuJBUVIUZgpreg8ertuehnsjfvdkbavdsfuiv74iUUUHiurgoeirghb1";
	string genHash = "zzdhNbc7388800jcvjhZUIbfhdjferfzbhTg";
	string SHA1 = "RUN";
	string tmpccaCheck = string.Empty;
    string genaCheck = string.Empty;
    string genaCounter = "1122";
    string tmpccaCounter = "9977";

	/// <summary>
	/// Runs once before Start: loads the saved rating, hides the fade overlay, picks the starting
	/// background, seeds the best-score key, places the quit button and fills the pipe pool.
	/// </summary>
	void Awake () {
		path = Application.persistentDataPath+"/Screenshot.png";

		// A stored Rating key means the player already rated, so the rate panel later shows it
		// read-only.
		if (!PlayerPrefs.HasKey("Rating")) {
			rating = 0;
			rated = false;
		} else {
			rating = PlayerPrefs.GetInt("Rating");
			rated = true;
		}

		// The overlay starts fully transparent; FadeOut raises it to opaque when Play is pressed.
		Color readyAlpha = readyFadeInOut.renderer.material.color;
		readyAlpha.a = 0.0f;
		readyFadeInOut.renderer.material.color = readyAlpha;

		Color rateBlackBGAlpha = rateBlackBG.renderer.material.color;
		rateBlackBGAlpha.a = 0.85f;
		rateBlackBG.renderer.material.color = rateBlackBGAlpha;

		// Random.Range with ints excludes the upper bound, so rand is 0–99. The three open ranges
		// cover 11–19, 51–59 and 81–89, which is 27 values. About 27% of launches therefore start
		// at night, and updateReady applies it because nightCounter already equals the max.
		int rand = UnityEngine.Random.Range(0, 100);
		if ((rand>10&&rand<20)||(rand>50&&rand<60)||(rand>80&&rand<90)) {
			nightCounter = nightCounterMax;
			backgroundDay.SetActive(false);
		}

		// Creates the best-score key with 0 on the first run.
		if (!PlayerPrefs.HasKey("lhig")) {
			PlayerPrefs.SetInt("lhig", 0);
			xbs = 0;
		}

		xs = 0;

		// The sprite ball is hidden and the 3D ball shown, but the float and ready code still move
		// the transform of player.
		player.renderer.enabled = false;
		player3dBall1.SetActive(true);

		// Splits the screen height into 20 bands. With a 1920-pixel height, divideScreen is 96,
		// which puts the quit button at screen point (110.4, 1824), near the top-left and 4 units
		// in front of the camera.
		int divideScreen = Screen.height / 20;
		quitButton.transform.position = Camera.main.ScreenToWorldPoint(new Vector3((divideScreen * 1.15f), (divideScreen * 19.0f), 4.0f));

		// Pre-creates minimumNumber (10) inactive pipes, so spawning during play usually reuses an
		// instance instead of instantiating one.
		objectPool = new List<GameObject>();
		for (int i = 0; i < minimumNumber; i++) {
			GameObject obj = Instantiate(pipes, pipePoolSpawnPoint.position, Quaternion.identity) as GameObject;
			obj.SetActive(false);
			objectPool.Add (obj);
			obj.transform.parent = pipePoolSpawnPoint;
		}
	}

	/// <summary>
	/// If the ch key exists from an earlier failed best-score check, the game opens on the locked
	/// screen and skips activating Google Play Games. Otherwise it activates the platform, sets the
	/// default leaderboard and loads the saved best before showing the start menu.
	/// </summary>
	void Start () {
		if (PlayerPrefs.HasKey("ch")){
            ch.SetActive(true);
            state = GAME_CH;
        }else{
		    GooglePlayGames.PlayGamesPlatform.Activate();
		    (Social.Active as GooglePlayGames.PlayGamesPlatform).SetDefaultLeaderboardForUI(lid.Substring(0,lid.Length-1));
			xbs = PlayerPrefs.GetInt("lhig");
			state = GAME_START;
        };
	}

	/// <summary>
	/// Exactly one handler runs per frame; when a handler changes state, the change takes effect on
	/// the next frame.
	/// </summary>
	void Update () {
		if (state == GAME_QUIT) {
			updateQuit();
		}else if (state == GAME_RATE) {
			updateRate();
		}else if (state == GAME_START) {
			updateStart();
		}else if (state == GAME_READY) {
			updateReady();
		}else if (state == GAME_RUNNING) {
			updateRunning();
		}else if (state == GAME_OVER) {
			updateGameOver();
		}else if (state == GAME_CH) {
			updateCh();
		}
	}

	/// <summary>
	/// Locked screen: it hides the banner once, after which only Escape or the quit button respond,
	/// and both close the app.
	/// </summary>
	void updateCh () {
		if (updateChOnce) {
			GoogleMobileAdsPlugin.HideBannerView();
			updateChOnce = false;
		}

		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
			return;
		}

		if (Input.touchCount>0) {
			var touch = Input.touches[0];

			if (touch.phase == TouchPhase.Began) {
				getTouchName = string.Empty;
				fp = touch.position;
				ray = Camera.main.ScreenPointToRay(fp);

				if (Physics.Raycast(ray, out rayCastHit)) {
					if (rayCastHit.transform.name == "CHButtonQuitBox") {
						getTouchName = rayCastHit.transform.name;
						ButtonPressRelease(-1,chQuitButton);
					}
				}
			}

			if (touch.phase == TouchPhase.Ended) {
				if (getTouchName == "CHButtonQuitBox") {
					ButtonPressRelease(1,chQuitButton);
					getTouchName = string.Empty;
					Application.Quit();
				}
			}
		}
	}

	/// <summary>
	/// Rating panel: on entry it shows the saved stars read-only if already rated, or empty stars
	/// and a submit button otherwise. Star taps light stars 1..n and set ratingTmp. Close, or a
	/// submit of 1–4 stars, returns to actualState.
	/// </summary>
	void updateRate () {
		if (rateOnce) {
			ratingTmp = 0;
			SetStarsActive(5,false);
			
			// rating indexes starSelected here, and the shown code only saves values 1 to 4.
			// starSelected must hold at least five entries because of SetStarsActive(5, ...).
			if (rated) {				
				for (int i=0;i<rating;i++) {
					starSelected[i].SetActive(true);
				}
				rateText.SetActive(false);
				ratedText.SetActive(true);
				submitButton.SetActive(false);
			}else{
				rateText.SetActive(true);
				ratedText.SetActive(false);
				submitButton.SetActive(true);
			}
			
			quitButton.SetActive(false);
			ratePanel.SetActive(true);
			rateOnce = false;
		}

		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
			return;
		}

		if (Input.touchCount>0) {
			var touch = Input.touches[0];

			if (touch.phase == TouchPhase.Began) {
				getTouchName = string.Empty;
				fp = touch.position;
				ray = Camera.main.ScreenPointToRay(fp);

				if (Physics.Raycast(ray, out rayCastHit)) {
					// Close zeroes any pending selection so it is discarded.
					if (rayCastHit.transform.name == "BoxClose") {
						getTouchName = rayCastHit.transform.name;
						ratingTmp=0;
					}
					// Star taps are ignored once rated; each tap first clears all five stars, then
					// lights the first n.
					if (rayCastHit.transform.name == "BoxStar1" && !rated) {
						getTouchName = rayCastHit.transform.name;
						SetStarsActive(5,false);
						SetStarsActive(1,true);
						ratingTmp=1;
					}
					if (rayCastHit.transform.name == "BoxStar2" && !rated) {
						getTouchName = rayCastHit.transform.name;
						SetStarsActive(5,false);
						SetStarsActive(2,true);
						ratingTmp=2;
					}
					if (rayCastHit.transform.name == "BoxStar3" && !rated) {
						getTouchName = rayCastHit.transform.name;
						SetStarsActive(5,false);
						SetStarsActive(3,true);
						ratingTmp=3;
					}
					if (rayCastHit.transform.name == "BoxStar4" && !rated) {
						getTouchName = rayCastHit.transform.name;
						SetStarsActive(5,false);
						SetStarsActive(4,true);
						ratingTmp=4;
					}
					if (rayCastHit.transform.name == "BoxStar5" && !rated) {
						getTouchName = rayCastHit.transform.name;
						SetStarsActive(5,false);
						SetStarsActive(5,true);
						ratingTmp=5;
					}
					if (rayCastHit.transform.name == "BoxSubmit") {
						getTouchName = rayCastHit.transform.name;
						ButtonPressRelease(-1,submitButton);
					}
				}
			}

			if (touch.phase == TouchPhase.Ended) {
				if (getTouchName == "BoxClose") {
					audio.PlayOneShot(clickSound);
					getTouchName = string.Empty;
					ratePanel.SetActive(false);
					quitButton.SetActive(true);
					state = actualState;
				}

				if (getTouchName == "BoxSubmit") {
                    ButtonPressRelease(1,submitButton);
					audio.PlayOneShot(clickSound);
					getTouchName = string.Empty;

					// One to four stars are stored locally and the panel closes. Five stars opens
					// the store page instead and leaves the panel open, with submit set so
					// OnApplicationPause closes it when the app is paused. A submit with no star
					// chosen only releases the button.
					if (ratingTmp>0 && ratingTmp<5) {
						ratePanel.SetActive(false);
						quitButton.SetActive(true);
						state = actualState;

						PlayerPrefs.SetInt("Rating",ratingTmp);
						rated = true;
						rating = ratingTmp;
					}else if (ratingTmp>4) {
						Application.OpenURL (rateStoreLink);
						submit = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Quit dialog: Yes or Escape closes the app. No restores the quit button, hides the panel, and
	/// returns to lastState if set, or else to actualState.
	/// </summary>
	void updateQuit () {
		if (updateQuitOnce) {
			quitButton.SetActive(false);
			quitPanel.SetActive(true);
			updateQuitOnce = false;
		}

		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
			return;
		}

		if (Input.touchCount>0) {
			var touch = Input.touches[0];

			if (touch.phase == TouchPhase.Began) {
				getTouchName = string.Empty;
				fp = touch.position;
				ray = Camera.main.ScreenPointToRay(fp);

				if (Physics.Raycast(ray, out rayCastHit)) {
					if (rayCastHit.transform.name == "BoxYesButton") {
						getTouchName = rayCastHit.transform.name;
						ButtonPressRelease(-1,quitYesButton);
					}
					if (rayCastHit.transform.name == "BoxNoButton") {
						getTouchName = rayCastHit.transform.name;
						ButtonPressRelease(-1,quitNoButton);
					}
				}
			}

			if (touch.phase == TouchPhase.Ended) {
				if (getTouchName == "BoxYesButton") {
					ButtonPressRelease(1,quitYesButton);
					audio.PlayOneShot(clickSound);
					getTouchName = string.Empty;
					Application.Quit();
				}else if (getTouchName == "BoxNoButton") {
					ButtonPressRelease(1,quitNoButton);
					audio.PlayOneShot(clickSound);
					getTouchName = string.Empty;

					updateTeamSelectOnce = true;
					quitPanel.SetActive(false);
					quitButton.SetActive(true);
					if (lastState>=0) {
						state = lastState;
					}else{
						state = actualState;
					}
				}
			}
		}
	}

	/// <summary>
	/// Start menu: bobs the ball and handles the five menu buttons; on Play it runs FadeOut before
	/// switching to GAME_READY.
	/// </summary>
	void updateStart () {
		if (updateStartOnce) {
			floatStart = player.transform.position;
			gameStartPanel.SetActive(true);
			updateStartOnce = false;
		}

		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
			return;
		}

		// Sine bob with amplitude floatSpan/2 = 0.075 units around the stored y, at 7 rad/s, a
		// period of about 0.9 s; x and z are forced to 0.
		player.transform.position = new Vector3(0,floatStart.y + Mathf.Sin(Time.time * floatSpeed) * floatSpan/2,0);

		// While a Play fade is in progress, touchPhaseEnded is true and all menu input is ignored.
		if (!touchPhaseEnded) {
			if (Input.touchCount>0) {
				var touch = Input.touches[0];

				if (touch.phase == TouchPhase.Began) {
					getTouchName = string.Empty;
					fp = touch.position;
					ray = Camera.main.ScreenPointToRay(fp);

					if (Physics.Raycast(ray, out rayCastHit)) {
						if (rayCastHit.transform.name == "ButtonQuitBox") {
							getTouchName = rayCastHit.transform.name;
							ButtonPressRelease(-1,quitButton);
						}
						if (rayCastHit.transform.name == "BoxPlayButton") {
							getTouchName = rayCastHit.transform.name;
							ButtonPressRelease(-1,playButton);
						}
						if (rayCastHit.transform.name == "BoxRateButton") {
							getTouchName = rayCastHit.transform.name;
							ButtonPressRelease(-1,rateButton);
						}
						if (rayCastHit.transform.name == "BoxShareButton") {
							getTouchName = rayCastHit.transform.name;
							ButtonPressRelease(-1,shareButton);
						}
						if (rayCastHit.transform.name == "BoxHighscoreButton") {
							getTouchName = rayCastHit.transform.name;
							ButtonPressRelease(-1,highScoreButton);
						}
					}
				}else if (touch.phase == TouchPhase.Ended) {
					// fadeOut is set on every release, but FadeOut only runs once touchPhaseEnded
					// is set, and only the Play branch sets it.
					fadeOut = true;
					touchPhaseEnded = false;

					if (getTouchName == "ButtonQuitBox") {
						ButtonPressRelease(1,quitButton);
						audio.PlayOneShot(clickSound);
						getTouchName = string.Empty;
						updateQuitOnce = true;
						actualState = GAME_START;
						lastState = -1;
						state = GAME_QUIT;
					}

					if (getTouchName == "BoxPlayButton") {
						ButtonPressRelease(1,playButton);
						audio.PlayOneShot(clickSound);
						// getTouchName is left as BoxPlayButton so the branch below can recognise
						// the end of the fade.
						touchPhaseEnded = true;
						readyFadeInOut.SetActive(true);
					}

					if (getTouchName == "BoxRateButton") {
						ButtonPressRelease(1,rateButton);
						audio.PlayOneShot(clickSound);
						getTouchName = string.Empty;
						rateOnce = true;
						actualState = GAME_START;
						state = GAME_RATE;
					}

					if (getTouchName == "BoxShareButton") {
						ButtonPressRelease(1,shareButton);
						audio.PlayOneShot(clickSound);
						getTouchName = string.Empty;
						// Share and leaderboard actions run through Invoke 0.1 s later, on a later
						// frame than the release.
						Invoke("SharePressed",0.1f);
					}

					if (getTouchName == "BoxHighscoreButton") {
						ButtonPressRelease(1,highScoreButton);
						audio.PlayOneShot(clickSound);
						getTouchName = string.Empty;
						highScoreButtonPressed = true;
						Invoke("ButtonLeaderboard",0.1f);
					}
				}
			}
		}

		// Runs FadeOut frame by frame until FadeOutComplete clears fadeOut. The next frame then
		// switches to GAME_READY with fadeIn set, so the overlay fades away again there.
		if (touchPhaseEnded) {
			if (fadeOut) {
				FadeOut();
			}else{
				if (getTouchName == "BoxPlayButton") {
					getTouchName = string.Empty;
					touchPhaseEnded = false;
					fadeIn = true;
					state = GAME_READY;
				}
			}
		}
	}

	/// <summary>
	/// Get-ready screen: its setup resets the score and panels for a new round, then the ball bobs
	/// at a fixed spot. Once FadeIn has cleared the overlay, a tap on BoxReady starts GAME_RUNNING.
	/// </summary>
	void updateReady () {
		if (updateReadyOnce)
		{
            tmpccaCheck = string.Empty;
            genaCheck = string.Empty;

			// Each round stores fresh random strings of 10 and 7 characters from font under two
			// preference keys.
			for (int k = 0; k < 10; k++) {
				int g=UnityEngine.Random.Range(0,font.Length);
				tmpccaCheck=tmpccaCheck+font[g];
			}
			for (int h = 0; h < 7; h++) {
				int g=UnityEngine.Random.Range(0,font.Length);
				genaCheck=genaCheck+font[g];
			}

            PlayerPrefs.SetString("higklkCheck",tmpccaCheck);
            PlayerPrefs.SetString("higkskCheck",genaCheck);

			GoogleMobileAdsPlugin.HideBannerView();
			GoogleMobileAdsPlugin.RequestBannerAd(false);

			// The night background lasts one round: reaching the max resets the counter, and any
			// lower value shows day again.
			if (nightCounter>=nightCounterMax) {
				nightCounter=0;
				backgroundDay.SetActive(false);
			}else{
				backgroundDay.SetActive(true);
			}

			teamChanged = false;

			// Digit slot 0 shows sprite 0 and the other slots are hidden, so with xs = 0
			// UpdateScore draws a single centred 0.
			for (int s=0;s<scorePanelBigSizeDigits.Length;s++) {
				scorePanelBigSizeDigits[s].GetComponent<SpriteRenderer>().sprite = scoreSpritesBigSize[0];
				if (s>0) {
					scorePanelBigSizeDigits[s].SetActive(false);
				}
			}
			xs=0;
			UpdateScore();
			scorePanelBigSize.SetActive(true);

			quitButton.SetActive(false);
			gameStartPanel.SetActive(false);

			gameOver.SetActive(false);

			Color gameOverAlpha = gameOver.renderer.material.color;
			gameOverAlpha.a = 0.0f;
			gameOver.renderer.material.color = gameOverAlpha;

			scorePanel.SetActive(false);
			mainButtons.SetActive(false);
			readyPanel.SetActive(true);
			getReady.SetActive(true);
			tapInfo.SetActive(true);
			iTween.FadeTo(getReady,iTween.Hash("alpha",1,"time",0.1f));
			iTween.FadeTo(tapInfo,iTween.Hash("alpha",1,"time",0.1f));
			// The ball waits at (-0.65, 1, 0); floatStart is updated so the bob below centres on
			// that point.
			player.transform.position = new Vector3(-0.65f,1.0f,0.0f);
			floatStart = player.transform.position;

			updateRunningOnce = true;
			updateGameOverOnce = true;
			updateReadyOnce = false;
		}

		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
			return;
		}

		player.transform.position = new Vector3(floatStart.x, floatStart.y + Mathf.Sin(Time.time * floatSpeed) * floatSpan/2, 0);

		// Touch is ignored until FadeIn finishes, which takes about 0.4 s at a fadeStep of 2.5 per
		// second.
		if (fadeIn) {
			FadeIn();
		}else{
			if (Input.touchCount>0) {
				var touch = Input.touches[0];

				if (touch.phase == TouchPhase.Began) {
					getTouchName = string.Empty;
					fp = touch.position;
					ray = Camera.main.ScreenPointToRay(fp);
					if (Physics.Raycast(ray, out rayCastHit)) {
						if (rayCastHit.transform.name == "BoxReady") {
							getTouchName = rayCastHit.transform.name;
						}
					}
				}
				else if (touch.phase == TouchPhase.Ended) {
					if (getTouchName == "BoxReady") {
						getTouchName = string.Empty;
						state = GAME_RUNNING;
					}
				}
			}
		}
	}

	/// <summary>
	/// Running round: setup hides the ready panel, fades out the prompts and lets PlayerController
	/// fly; after that the handler only spawns pipes on a timer.
	/// </summary>
	void updateRunning () {
		if (updateRunningOnce)
		{
			pipeTimer = 0.0f;
			readyPanel.SetActive(false);
			iTween.FadeTo(getReady,iTween.Hash("alpha",0,"time",0.5f));
			iTween.FadeTo(tapInfo,iTween.Hash("alpha",0,"time",0.5f));

			playerController.flyOnce = true;
			playerController.SetCanFly(true);
			updateRunningOnce = false;
		}

		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
			return;
		}

		// With pipeStep at 1, pipeTimer counts seconds, so a pipe leaves the pool about every 1.2
		// s; the reset to 0 drops any overshoot past 1.2.
		pipeTimer += pipeStep * Time.deltaTime;
		if (pipeTimer>=pipeTimerMax) {
			GameObject obj = GetPipeObject();
			obj.transform.position = pipePoolSpawnPoint.position;
			obj.transform.rotation = Quaternion.identity;
			pipeTimer = 0.0f;
		}
	}

	/// <summary>
	/// Game over: after GameOver it waits deathWaitTimerMax (1 s), then once verifies and stores
	/// the best, reports it and draws both scores. After another second it shows the menu buttons
	/// and banner. On Play it fades out and returns to GAME_READY.
	/// </summary>
	void updateGameOver () {
		if (deathWaitTimer>=deathWaitTimerMax) {
			if (updateGameOverOnce) {
				getReady.SetActive(false);
				tapInfo.SetActive(false);
				
				nightCounter+=UnityEngine.Random.Range(0,30);
				
				scorePanelBigSize.SetActive(false);
				panelNewText.SetActive(false);

				// Order matters. shig may raise the saved best and xbs, sxs then checks that saved
				// best and reports it, and the panels below draw xs and xbs.
				// highScoreButtonPressed is cleared first, so this sxs call only reports and does
				// not open the leaderboard UI.
				shig();
				highScoreButtonPressed = false;
				sxs();
				
				for (int i=0;i<scorePanelSmallSizeDigits.Length;i++) {
					scorePanelSmallSizeDigits[i].GetComponent<SpriteRenderer>().sprite = scoreSpritesSmallSize[0];
					if (i>0) {
						scorePanelSmallSizeDigits[i].SetActive(false);
					}
				}
				
				for (int i=0;i<bestScorePanelSmallSizeDigits.Length;i++) {
					bestScorePanelSmallSizeDigits[i].GetComponent<SpriteRenderer>().sprite = scoreSpritesSmallSize[0];
					if (i>0) {
						bestScorePanelSmallSizeDigits[i].SetActive(false);
					}
				}
				
				UpdateScorePanelSmallSize();
				UpdateBestScorePanelSmallSize();
				
				gameOver.SetActive(true);
				scorePanel.SetActive(true);

				// Re-arms the ready and running setups for the next round.
				updateRunningOnce = true;
				updateReadyOnce = true;
				updateGameOverOnce = false;
			}

			if (Input.GetKey(KeyCode.Escape)) {
				Application.Quit();
				return;
			}

			// Same button handling as the start menu, except that each press also hides the
			// banner.
			if (!touchPhaseEnded) {
				if (Input.touchCount>0) {
					var touch = Input.touches[0];

					if (touch.phase == TouchPhase.Began) {
						getTouchName = string.Empty;
						fp = touch.position;
						ray = Camera.main.ScreenPointToRay(fp);

						if (Physics.Raycast(ray, out rayCastHit)) {
							if (rayCastHit.transform.name == "ButtonQuitBox") {
								getTouchName = rayCastHit.transform.name;
								ButtonPressRelease(-1,quitButton);
								GoogleMobileAdsPlugin.HideBannerView();
							}
							if (rayCastHit.transform.name == "BoxPlayButton") {
								getTouchName = rayCastHit.transform.name;
								ButtonPressRelease(-1,playButton);
								GoogleMobileAdsPlugin.HideBannerView();
							}
							if (rayCastHit.transform.name == "BoxRateButton") {
								getTouchName = rayCastHit.transform.name;
								ButtonPressRelease(-1,rateButton);
								GoogleMobileAdsPlugin.HideBannerView();
							}
							if (rayCastHit.transform.name == "BoxShareButton") {
								getTouchName = rayCastHit.transform.name;
								ButtonPressRelease(-1,shareButton);
								GoogleMobileAdsPlugin.HideBannerView();
							}
							if (rayCastHit.transform.name == "BoxHighscoreButton") {
								getTouchName = rayCastHit.transform.name;
								ButtonPressRelease(-1,highScoreButton);
								GoogleMobileAdsPlugin.HideBannerView();
							}
						}
					}else if (touch.phase == TouchPhase.Ended) {
						// fadeTimerIn is reset so the overlay starts opaque when GAME_READY runs
						// FadeIn.
						fadeOut = true;
						touchPhaseEnded = false;
						fadeTimerIn = 1.0f;

						if (getTouchName == "ButtonQuitBox") {
							ButtonPressRelease(1,quitButton);
							audio.PlayOneShot(clickSound);
							getTouchName = string.Empty;
							updateQuitOnce = true;
							actualState = GAME_OVER;
							lastState = -1;
							state = GAME_QUIT;
						}

						if (getTouchName == "BoxPlayButton") {
							ButtonPressRelease(1,playButton);
							audio.PlayOneShot(clickSound);
							touchPhaseEnded = true;
							readyFadeInOut.SetActive(true);
						}

						if (getTouchName == "BoxRateButton") {
							ButtonPressRelease(1,rateButton);
							audio.PlayOneShot(clickSound);
							getTouchName = string.Empty;
							rateOnce = true;
							actualState = GAME_OVER;
							state = GAME_RATE;
						}

						if (getTouchName == "BoxShareButton") {
							ButtonPressRelease(1,shareButton);
							audio.PlayOneShot(clickSound);
							getTouchName = string.Empty;
							Invoke("SharePressed",0.1f);
						}

						if (getTouchName == "BoxHighscoreButton") {
							ButtonPressRelease(1,highScoreButton);
							audio.PlayOneShot(clickSound);
							getTouchName = string.Empty;
							highScoreButtonPressed = true;
							Invoke("ButtonLeaderboard",0.1f);
						}
					}
				}
			}
			// Returns during the fade so the wait timer below does not run; once the fade ends,
			// both timers are reset for the next death.
			if (touchPhaseEnded) {
				if (fadeOut) {
					FadeOut();
					return;
				}else{
					if (getTouchName == "BoxPlayButton") {
						getTouchName = string.Empty;
						touchPhaseEnded = false;
						fadeIn = true;
						deathWaitTimer = 0.0f;
						mainButtonsWaitTimer = 0.0f;
						state = GAME_READY;
					}
				}
			}

			// mainButtonsWaitTimer counts a further second after the death wait before the
			// buttons, quit button and banner appear. From then on they are re-activated every
			// frame.
			if (mainButtonsWaitTimer>=mainButtonsWaitTimerMax) {
				mainButtons.SetActive(true);
				quitButton.SetActive(true);
				GoogleMobileAdsPlugin.ShowBannerView();
			}else{
				mainButtonsWaitTimer += mainButtonsWaitStep * Time.deltaTime;
			}
		}else{
			// With deathWaitStep at 1, this counts seconds since GameOver set the state.
			deathWaitTimer += deathWaitStep * Time.deltaTime;
		}
	}

	/// <summary>
	/// Public entry point that ends a round: it stops flight and switches state, and the death wait
	/// starts counting on the next Update.
	/// </summary>
	public void GameOver () {
		playerController.SetCanFly(false);
		state = GAME_OVER;
	}

	/// <summary>
	/// Adds one point only through the shadow encoding. If xs &gt; 0, gen must decode to xs - 1
	/// with the current cac; gen is then rebuilt for the current xs under a fresh permutation
	/// before AddScore. If xs is 0, gen is built for 0 without a check. If decoding fails, xs is
	/// left unchanged.
	/// </summary>
	public void shigrun () {
		if (xs>0) {
			int xsct = xs-1;
			strs = xsct.ToString();
			int gt=0;
			// gen holds 4 characters per digit plus 3 trailing ones, so dropping the trailing 3
			// and dividing by 4 gives its digit count. For example, gen for 12 has length 11,
			// giving gt = 2.
			if (gen.Length>3) {
				string gena = gen.Remove(gen.Length-3);
				gt = gena.Length/4;
			}
			// If the digit count does not match, the point is skipped without decoding.
			if (strs.Length==gt) {
				string ss = string.Empty;
				int xss = 0;
				// Digit i sits at gen[4i + 3], after three random filler characters; xss holds 4i
				// + 1, so xss + 2 is that index, for up to ten digits.
				for (int i=0;i<strs.Length;i++) {
					if (i==0) {
						xss=1;
					}
					if (i==1) {
						xss=5;
					}
					if (i==2) {
						xss=9;
					}
					if (i==3) {
						xss=13;
					}
					if (i==4) {
						xss=17;
					}
					if (i==5) {
						xss=21;
					}
					if (i==6) {
						xss=25;
					}
					if (i==7) {
						xss=29;
					}
					if (i==8) {
						xss=33;
					}
					if (i==9) {
						xss=37;
					}
					// Each digit d is written as the cac character at a fixed index (0→2, 1→6,
					// 2→8, 3→10, 4→12, 5→14, 6→17, 7→19, 8→22, 9→24). cac holds each font
					// character once, so at most one test matches per position.
					if (gen[xss+2]==cac[2]) {
						ss+="0";
					}
					if (gen[xss+2]==cac[6]) {
						ss+="1";
					}
					if (gen[xss+2]==cac[8]) {
						ss+="2";
					}
					if (gen[xss+2]==cac[10]) {
						ss+="3";
					}
					if (gen[xss+2]==cac[12]) {
						ss+="4";
					}
					if (gen[xss+2]==cac[14]) {
						ss+="5";
					}
					if (gen[xss+2]==cac[17]) {
						ss+="6";
					}
					if (gen[xss+2]==cac[19]) {
						ss+="7";
					}
					if (gen[xss+2]==cac[22]) {
						ss+="8";
					}
					if (gen[xss+2]==cac[24]) {
						ss+="9";
					}
				}
				// Only an exact round trip back to xs - 1 earns the point.
				if (int.Parse(ss)==xs-1) {
					cac = string.Empty;
					string chars = string.Empty;
					string temp=font;
					tmpcc=string.Empty;
					// Draws without replacement: each pass moves a random remaining character of
					// font to tmpcc, giving a permutation of all 36.
					while (temp.Length > 0)
					{
						int index = UnityEngine.Random.Range(0, temp.Length);
						tmpcc=tmpcc+temp[index];
						chars = temp.Remove(index, 1);
						temp = chars;
					}
					gen=string.Empty;

					cac=tmpcc;

					strs = xs.ToString();
					// Encodes the current xs: for each decimal digit, three random font characters
					// and then the mapped cac character, with three more random characters at the
					// end. For example, xs = 7 gives three random characters, cac[19], then three
					// more, a length of 7.
					for (int i=0;i<strs.Length;i++) {

						for (int k = 0; k < 3; k++) {
							int g=UnityEngine.Random.Range(0,font.Length);
							gen=gen+font[g];
						}
						// Subtracting 48, the character code of '0', turns the digit character
						// into 0–9.
						int a = strs[i];
						a-=48;

						if (a==0) {
							gen+=cac[2];
						}
						if (a==1) {
							gen+=cac[6];
						}
						if (a==2) {
							gen+=cac[8];
						}
						if (a==3) {
							gen+=cac[10];
						}
						if (a==4) {
							gen+=cac[12];
						}
						if (a==5) {
							gen+=cac[14];
						}
						if (a==6) {
							gen+=cac[17];
						}
						if (a==7) {
							gen+=cac[19];
						}
						if (a==8) {
						gen+=cac[22];
						}
						if (a==9) {
							gen+=cac[24];
						}
					}
					for (int k = 0; k < 3; k++) {
						int g=UnityEngine.Random.Range(0,font.Length);
						gen=gen+font[g];
					}
					AddScore();
				}
			}
		}
		// Starting case: with xs = 0 there is nothing to verify, so gen is built for 0 and the
		// point is added, giving xs = 1. This block only runs when xs was 0 on entry.
		if (xs==0) {
			cac = string.Empty;
			string chars = string.Empty;
			string temp=font;
			tmpcc=string.Empty;
			while (temp.Length > 0)
			{
				int index = UnityEngine.Random.Range(0, temp.Length);
				tmpcc=tmpcc+temp[index];
				chars = temp.Remove(index, 1);
				temp = chars;
			}
			gen=string.Empty;
			
			cac=tmpcc;
			
			strs = xs.ToString();
			for (int i=0;i<strs.Length;i++) {
				
				for (int k = 0; k < 3; k++) {
					int g=UnityEngine.Random.Range(0,font.Length);
					gen=gen+font[g];
				}
				int a = strs[i];
				a-=48;
				
				if (a==0) {
					gen+=cac[2];
				}
				if (a==1) {
					gen+=cac[6];
				}
				if (a==2) {
					gen+=cac[8];
				}
				if (a==3) {
					gen+=cac[10];
				}
				if (a==4) {
					gen+=cac[12];
				}
				if (a==5) {
					gen+=cac[14];
				}
				if (a==6) {
					gen+=cac[17];
				}
				if (a==7) {
					gen+=cac[19];
				}
				if (a==8) {
					gen+=cac[22];
				}
				if (a==9) {
					gen+=cac[24];
				}
			}
			for (int k = 0; k < 3; k++) {
				int g=UnityEngine.Random.Range(0,font.Length);
				gen=gen+font[g];
			}

			AddScore();
		}  
	}

	/// <summary>
	/// Called at game over. If gen still decodes to xs - 1, xs is compared with the saved best
	/// under lhig. A higher score is saved together with the permutation (higlk0) and gen (higsk0)
	/// that back it; the working encoding is then cleared and the New label shown. Otherwise xbs
	/// takes the saved best. A failed decode leaves xbs and the saved data untouched.
	/// </summary>
	void shig () {
		if (xs>0) {
			int xsct = xs-1;
			strs = xsct.ToString();
			int gt=0;
			if (gen.Length>3) {
				string gena = gen.Remove(gen.Length-3);
				gt = gena.Length/4;
			}
			if (strs.Length==gt) {
				string ss = string.Empty;
				int xss = 0;
				for (int i=0;i<strs.Length;i++) {
					if (i==0) {
						xss=1;
					}
					if (i==1) {
						xss=5;
					}
					if (i==2) {
						xss=9;
					}
					if (i==3) {
						xss=13;
					}
					if (i==4) {
						xss=17;
					}
					if (i==5) {
						xss=21;
					}
					if (i==6) {
						xss=25;
					}
					if (i==7) {
						xss=29;
					}
					if (i==8) {
						xss=33;
					}
					if (i==9) {
						xss=37;
					}
					if (gen[xss+2]==cac[2]) {
						ss+="0";
					}
					if (gen[xss+2]==cac[6]) {
						ss+="1";
					}
					if (gen[xss+2]==cac[8]) {
						ss+="2";
					}
					if (gen[xss+2]==cac[10]) {
						ss+="3";
					}
					if (gen[xss+2]==cac[12]) {
						ss+="4";
					}
					if (gen[xss+2]==cac[14]) {
						ss+="5";
					}
					if (gen[xss+2]==cac[17]) {
						ss+="6";
					}
					if (gen[xss+2]==cac[19]) {
						ss+="7";
					}
					if (gen[xss+2]==cac[22]) {
						ss+="8";
					}
					if (gen[xss+2]==cac[24]) {
						ss+="9";
					}
				}
				if (int.Parse(ss)==xs-1) {
					// newgen is 0, so the data is stored under higlk0 and higsk0, the keys chig
					// reads with index 0 when called from sxs.
					int newgen=0;
					string high="lhig";
					string higk="higlk"+newgen;
					string higs="higsk"+newgen;
					// A tie does not replace the saved best.
					if (xs>PlayerPrefs.GetInt(high)) {
						PlayerPrefs.SetInt(high, xs);
						PlayerPrefs.SetString(higk,tmpcc);
						PlayerPrefs.SetString(higs,gen);
						tmpcc=string.Empty;
						gen=string.Empty;
						cac=string.Empty;
						xbs=xs;
						panelNewText.SetActive(true);
					}else{
						xbs=PlayerPrefs.GetInt(high);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Raises the score by one and redraws it, with no check of gen.
	/// </summary>
	public void AddScore () {
		xs++;
		UpdateScore();
	}

	/// <summary>
	/// Maps each decimal digit of xs, in order, to a big sprite. A score with more digits than
	/// slots leaves the old digits as they were, but the panel is still repositioned.
	/// </summary>
	void UpdateScore () {
		strs = xs.ToString();
		if (strs.Length<=scorePanelBigSizeDigits.Length) {
			for (int i=0;i<strs.Length;i++) {
				int num = strs[i];
				num-=48;
				
				scorePanelBigSizeDigits[i].GetComponent<SpriteRenderer>().sprite = scoreSpritesBigSize[num];
				scorePanelBigSizeDigits[i].SetActive(true);
			}
		}
		
		// Centring moves the panel's left edge left by half a digit width for each extra digit.
		// For example, a 1080-pixel width with 40-pixel digits and a score of 25 gives x = 540 -
		// 20 × 1 = 520, with the panel at 85% of screen height.
		float size = BoundsToScreenRect(scorePanelBigSizeDigits[0].GetComponent<SpriteRenderer>().bounds);
		int extraDigits=0;
		if (strs.Length==1) {
			extraDigits=0;
		}else{
			extraDigits=strs.Length-1;
		}
		scorePanelBigSize.transform.position = Camera.main.ScreenToWorldPoint(new Vector3((Screen.width/2-(size/2*extraDigits)), (Screen.height/10)*8.5f, 4.0f));
	}  

	/// <summary>
	/// Projects the bounds' top-left and bottom-right corners at z 0 and returns only their
	/// horizontal screen distance in pixels.
	/// </summary>
	public float BoundsToScreenRect(Bounds bounds) {
		Vector3 leftTop = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
		Vector3 rightBottom = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
		return rightBottom.x-leftTop.x;
	}

	/// <summary>
	/// Same digit-to-sprite mapping as UpdateScore, applied to the small score slots and without
	/// repositioning.
	/// </summary>
	void UpdateScorePanelSmallSize () {
		strs = xs.ToString();
		if (strs.Length<=scorePanelSmallSizeDigits.Length) {
			for (int i=0;i<strs.Length;i++) {
				int num = strs[i];
				num-=48;
				
				scorePanelSmallSizeDigits[i].GetComponent<SpriteRenderer>().sprite = scoreSpritesSmallSize[num];
				scorePanelSmallSizeDigits[i].SetActive(true);
			}
		}
	} 

	/// <summary>
	/// Draws xbs, the best score, with the small sprites.
	/// </summary>
	void UpdateBestScorePanelSmallSize () {
		strs = xbs.ToString();
		if (strs.Length<=bestScorePanelSmallSizeDigits.Length) {
			for (int i=0;i<strs.Length;i++) {
				int num = strs[i];
				num-=48;
				
				bestScorePanelSmallSizeDigits[i].GetComponent<SpriteRenderer>().sprite = scoreSpritesSmallSize[num];
				bestScorePanelSmallSizeDigits[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Returns the first inactive pooled pipe, activated. If all are active, it instantiates one at
	/// the spawn point, adds it to the pool under the spawn point and returns it, so the pool only
	/// grows.
	/// </summary>
	public GameObject GetPipeObject () {
		for (int i=0;i<objectPool.Count;i++) {
			GameObject obj = objectPool[i];

			if (!obj.activeSelf) {
				obj.SetActive(true);
				return obj;
			}
		}
		GameObject newObj = Instantiate(pipes, pipePoolSpawnPoint.position, Quaternion.identity) as GameObject;
		objectPool.Add(newObj);
		newObj.transform.parent = pipePoolSpawnPoint;
		return newObj;
	}

	/// <summary>
	/// Direction -1 lowers the button by buttonClickMove (0.02) on press, and +1 raises it back on
	/// release; presses and releases must pair or the button drifts.
	/// </summary>
	void ButtonPressRelease (int direction, GameObject gameObj) {
		Vector3 position = gameObj.transform.position;
		position.y = position.y+(buttonClickMove*direction);
		gameObj.transform.position = position;
	}

	/// <summary>
	/// Lowers the overlay alpha from fadeTimerIn by 2.5 per second of smoothed frame time, so from
	/// 1 it reaches 0 in about 0.4 s; it then clamps to 0 and calls FadeInComplete.
	/// </summary>
	void FadeIn () {
		fadeTimerIn -= fadeStep*Time.smoothDeltaTime;
		if (fadeTimerIn>0) {
			Color readyAlpha = readyFadeInOut.renderer.material.color;
			readyAlpha.a = fadeTimerIn;
			readyFadeInOut.renderer.material.color = readyAlpha;
		}else{
			Color readyAlpha = readyFadeInOut.renderer.material.color;
			readyAlpha.a = 0.0f;
			readyFadeInOut.renderer.material.color = readyAlpha;
			
			FadeInComplete();
		}
	}

	/// <summary>
	/// Resets the timer to 1 for the next fade-in and deactivates the overlay so it stops covering
	/// the scene.
	/// </summary>
	public void FadeInComplete () {
		fadeIn = false;
		fadeTimerIn = 1.0f;
		readyFadeInOut.SetActive(false);
	}

	/// <summary>
	/// Raises the overlay alpha from 0 at the same rate, reaching opaque in about 0.4 s, then
	/// clamps to 1 and calls FadeOutComplete.
	/// </summary>
	void FadeOut () {
		fadeTimerOut += fadeStep*Time.smoothDeltaTime;
		if (fadeTimerOut<1) {
			Color readyAlpha = readyFadeInOut.renderer.material.color;
			readyAlpha.a = fadeTimerOut;
			readyFadeInOut.renderer.material.color = readyAlpha;
		}else{
			Color readyAlpha = readyFadeInOut.renderer.material.color;
			readyAlpha.a = 1.0f;
			readyFadeInOut.renderer.material.color = readyAlpha;
			
			FadeOutComplete();
		}
	}

	void FadeOutComplete () {
		fadeOut = false;
		fadeTimerOut = 0.0f;
		
		// The whistle plays 0.085 s after the screen is fully covered.
		Invoke("AudioPlayWhistleSound",0.085f);
	}

	/// <summary>
	/// Toggles the first count entries of starSelected; count must not exceed its length.
	/// </summary>
	void SetStarsActive (int count,bool active) {
		for (int i=0;i<count;i++) {
			starSelected[i].SetActive(active);
		}
	}

	/// <summary>
	/// Unity calls this on pause and on resume. After a five-star submit has opened the store, it
	/// closes the rate panel and returns to the saved state.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		GoogleMobileAdsPlugin.HideBannerView();
		if (submit) {
			ratePanel.SetActive(false);
			quitButton.SetActive(true);
			state = actualState;
			submit = false;
		}
	}

    /// <summary>
    /// Re-checks a stored best. It loads the permutation and encoded score saved under index ind
    /// into cac and gen, falling back to the current tmpcc and gen when a key is absent. It returns
    /// true only if gen decodes to xs - 1 with that permutation. The parameter xs hides the score
    /// field, and cac and gen stay overwritten after the call.
    /// </summary>
    public bool chig(int ind,int xs)
    {
		bool rr=false;
        string higkk="higlk"+ind;
        string higssk="higsk"+ind;

        cac = PlayerPrefs.GetString(higkk,tmpcc);
        gen = PlayerPrefs.GetString(higssk,gen);

        int xsct = xs-1;
        strs = xsct.ToString();
        int gt=0;
        if (gen.Length>3) {
            string gena = gen.Remove(gen.Length-3);
            gt = gena.Length/4;
        }
        if (strs.Length==gt) {
            string ss = string.Empty;
            int xss = 0;
            for (int i=0;i<strs.Length;i++) {
                if (i==0) {
                    xss=1;
                }
                if (i==1) {
                    xss=5;
                }
                if (i==2) {
                    xss=9;
                }
                if (i==3) {
                    xss=13;
                }
                if (i==4) {
                    xss=17;
                }
                if (i==5) {
                    xss=21;
                }
                if (i==6) {
                    xss=25;
                }
                if (i==7) {
                    xss=29;
                }
                if (i==8) {
                    xss=33;
                }
                if (i==9) {
                    xss=37;
                }
                if (gen[xss+2]==cac[2]) {
                    ss+="0";
                }
                if (gen[xss+2]==cac[6]) {
                    ss+="1";
                }
                if (gen[xss+2]==cac[8]) {
                    ss+="2";
                }
                if (gen[xss+2]==cac[10]) {
                    ss+="3";
                }
                if (gen[xss+2]==cac[12]) {
                    ss+="4";
                }
                if (gen[xss+2]==cac[14]) {
                    ss+="5";
                }
                if (gen[xss+2]==cac[17]) {
                    ss+="6";
                }
                if (gen[xss+2]==cac[19]) {
                    ss+="7";
                }
                if (gen[xss+2]==cac[22]) {
                    ss+="8";
                }
                if (gen[xss+2]==cac[24]) {
                    ss+="9";
                }
            }
            if (int.Parse(ss)==xs-1) {
				rr = true;
            }
        }
		return rr;
    }

    /// <summary>
    /// Verifies the saved best before using it. A passing chig reports it to the leaderboard. A
    /// failing one sets the ch key, shows the locked screen and switches to GAME_CH, which Start
    /// also enters on later launches. With no best above 0, nothing is checked.
    /// </summary>
    public void sxs()
	{
        int xbs11=PlayerPrefs.GetInt("lhig");
        if (xbs11>0) {
            bool rest = chig(0,xbs11);
            if (rest) {
                // The report result is ignored.
                Social.ReportScore(xbs11,lid.Substring(0,lid.Length-1),(bool success) => {});
            }else{
                PlayerPrefs.SetInt("ch",0);
                ch.SetActive(true);
                state = GAME_CH;
                chea = true;
                return;
            }
        }
        // The leaderboard UI opens only when the button requested it and no failed check has been
        // seen.
        if (highScoreButtonPressed && !chea) {
		    Social.ShowLeaderboardUI();
        }
	}
	
	/// <summary>
	/// Writes shareImagePngWWW to path as a PNG once per session. It then builds an Android
	/// ACTION_SEND intent carrying the file as a URI, a subject, and text with the store link and a
	/// random hashtag, and starts it through a chooser titled chooserText.
	/// </summary>
	void shareImage(string path, string chooserText) {
		subjectText = "Soccer Kick Off Game";
		extraText = "\nSoccer Kick Off : "+shareStoreLink+" "+hashtags[UnityEngine.Random.Range(0,hashtags.Length)];
		
		if (shareImgSaveOnce) {
			byte[] bytes = shareImagePngWWW.EncodeToPNG();
			System.IO.File.WriteAllBytes(path, bytes);
			shareImgSaveOnce = false;
		}
		
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
		AndroidJavaObject fileObj = new AndroidJavaObject("java.io.File", path);
		
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 
		
		intent.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));
			
		intent.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_STREAM"),
			uriClass.CallStatic<AndroidJavaObject>("fromFile",fileObj));
		intent.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_SUBJECT"), subjectText);
        intent.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"), extraText);
        intent.Call<AndroidJavaObject>("setType", "image/png");
       
		
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser",intent, chooserText);
		currentActivity.Call("startActivity", chooser);
	}
	
	/// <summary>
	/// Authentication callback: it runs sxs whatever the success value, with highScoreButtonPressed
	/// set when reached from the button.
	/// </summary>
	void ProcessAuthentication (bool success)
    {
		sxs();
	}

	void AudioPlayWhistleSound() {
		audio.PlayOneShot(whistleSound);
	}

	/// <summary>
	/// Authenticates the local user first; sxs runs in the callback and may open the leaderboard
	/// UI.
	/// </summary>
	void ButtonLeaderboard () {
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	/// <summary>
	/// Delayed target of the share buttons.
	/// </summary>
	void SharePressed() {
		shareImage(path,chooserText);
	}
}
