using UnityEngine;

public class PipeMovement : MonoBehaviour {
	
	public GameController gameController;
	public PlayerController playerController;
	
	// Game States
	private const int GAME_QUIT = 0;
	private const int GAME_RATE = 1;
	private const int GAME_BALL_SELECT = 2;
	private const int GAME_TEAM_SELECT = 3;
	private const int GAME_START = 4;
	private const int GAME_READY = 5;
	private const int GAME_RUNNING = 6;
	private const int GAME_OVER = 7;
	private const int GAME_CH = 8;
	
	//default x pos of the pipe (not buggy)
	private float startX = 3f;
	
	//pipe set position
	private Vector3 pipePos;
	
	//pipe speed
	public float pipeSpeed;
	
	//enable pipes
	void OnEnable () {
		//random y position
		float pipeYPos = Random.Range(0.32f, 2.04f);
		// setting a new pipe position, everytime a new pipes pair is enabled
		pipePos = new Vector3(startX, pipeYPos, 0.5f);
		
		//activation of the pair
		foreach (Transform child in transform ) {
	   		 // Score triggers are switched off when passed, so every child is switched back on
	   		 // each time the pair is reused.
	   		 child.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Disabled pairs are parked at startX so they never linger on screen; OnEnable then picks a
	/// fresh random height.
	/// </summary>
	void OnDisable () {
		//preventing pipe pairs left behind in the game picture, rolling back to the default position
		transform.position = new Vector3(startX, 1f, 0.5f);
	}
	
	void Start () {
	
	}
	
	void Update () {
		// deactivation of the pair in the beginning of the game, so there are no pipes when the game starts
		if(gameController.state == GAME_READY) {
			// Any pair still active when the game enters GAME_READY is switched off, so a new run
			// starts with no pipes.
			gameObject.SetActive(false);
		}
		
		//the player keeps falling, but the pipes stay still and stop
		if(gameController.state == GAME_RUNNING && !playerController.playerHit) {
			// pipePos, not transform.position, carries the x, so the height picked in OnEnable is
			// applied on the first moving frame.
			pipePos.x -= pipeSpeed*Time.smoothDeltaTime;
			transform.position = pipePos;
			//despawn pipes after passing the x of -3f
			if(transform.position.x < -3f) {
				// Pairs switch themselves off past x = -3, mirroring the spawn x of 3;
				// reactivating them is left to whoever owns the pairs.
				gameObject.SetActive(false);
			}
		}
	}
}
