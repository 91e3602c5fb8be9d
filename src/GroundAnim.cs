/*
 * Scrolls the ground texture sideways to suggest forward motion, at a fifth of the pipe speed read
 * once in Start. Each frame it advances the cached material's texture offset, unless the game is
 * over, the player is hit, or the state is rate, team select, ball select or quit.
 */
using UnityEngine;

public class GroundAnim : MonoBehaviour {
	
	public GameController gameController;
	public PipeMovement pipeMovement;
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
	
	//speed of ground animation
	private float scrollSpeed;
	private float offset;
	private Material _material;
	
	public bool on = true;
	
	void Awake() {
		_material = renderer.material;
	}
	
	void Start () {
		scrollSpeed = pipeMovement.pipeSpeed/5;
	}
	
	void Update () {
		//if the player is alive do the ground animation
		if (gameController.state != GAME_OVER && !playerController.playerHit) {
			if(gameController.state != GAME_RATE && gameController.state != GAME_TEAM_SELECT && gameController.state != GAME_BALL_SELECT && gameController.state != GAME_QUIT){
				offset += scrollSpeed * Time.smoothDeltaTime;
				// The offset wraps by one, and a repeating texture looks the same after that wrap:
				// 0.98 plus a 0.05 step gives 1.03, which is stored as 0.03.
				if (offset > 1) {
					offset -= 1f;
				}
				_material.mainTextureOffset = new Vector2(offset,0);
			}
		}
	}
}
