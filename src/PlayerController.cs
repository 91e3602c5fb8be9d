using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	public GameController gameController;
	public PipeMovement pipeMovement;
	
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
	
	//sounds
	public AudioClip ballFlySound;
	public AudioClip hitSound;
	public AudioClip dieSound;
	public AudioClip pipeReachedSound;
	
	//rotation speed used in rotation transform control
	public float speed;
	//player y velocity (MOVEMENT)
	private float playerVelocity = 3.8f;
	//force to be used when tap on screen
	public float tapForce;
	//gravity applied in the Update method
	private float gravitySpeed = 3.11f;

	private bool fly;
	//call applyforce once
	public bool flyOnce;

	//player controller
	public bool canFly;

	//smooth rotation variable	
	private float step;
	
	//HIT STEP FUNCTIONS
	//player hit (sound happens)
	public bool playerHit;

	public GameObject deathFadeObject;
	private bool deathFadeOnce = true;
	private bool deathFade;
	private bool deathFadeIn = false;
	private float deathFadeTimerIn = 0.7f;
	private float deathFadeStepIn = 17f;
	private float deathFadeTimerOut;
	private float deathFadeStepOut = 9f;
	private bool deathFadeOut;
	
	void Awake () {
	
	}

	void Update () {
		if(deathFade) {
			DeathFade();
		}

		//starting state
		if(gameController.state == GAME_RUNNING) {
			if(canFly) {
				//play audio once
				if(flyOnce) {
					audio.PlayOneShot(ballFlySound);
					fly = true;
					flyOnce = false;
				}
				//if tap input detected and the player is inside the cam view then apply the force
				if (Input.touchCount > 0) {
					if(Input.GetTouch(0).phase == TouchPhase.Began) {
						// Taps are ignored while the ball is above the top edge of the camera
						// view, which stops it climbing off screen.
						if(Camera.main.WorldToViewportPoint(transform.position).y > 1){
						}else {
							audio.PlayOneShot(ballFlySound);
							fly = true;
						}
					}
				}
				
				//if the velocity of the rigidbody is less than 0
				if(rigidbody2D.velocity.y < 0) {
					//rotate the player in the sky direction
					if(fly) {
						rigidbody2D.velocity = new Vector3 (0, playerVelocity, 0);
						fly = false;
						// Rotation speed scales with vertical velocity, so faster rises or falls
						// tilt the ball faster toward 30 or -90 degrees.
						step = (rigidbody2D.velocity.y*(speed/2))*Time.smoothDeltaTime;
						transform.rotation = Quaternion.RotateTowards( transform.rotation, Quaternion.Euler(0, 0, 30f), step );
					
					//if the player is not flying rotate towards the ground
					}else {
						step = (-rigidbody2D.velocity.y*(speed/2))*Time.smoothDeltaTime;
						transform.rotation = Quaternion.RotateTowards( transform.rotation, Quaternion.Euler(0, 0, -90), step );
					}
					
				//if the y velocity is not < 0
				}else {
					//if the player is flying add the player velocity (MOVEMENT)
					if(fly) {
						rigidbody2D.velocity = new Vector3 (0, playerVelocity, 0);
						fly = false;
					}
					
					step = (rigidbody2D.velocity.y*(speed/2))*Time.smoothDeltaTime;
					transform.rotation = Quaternion.RotateTowards( transform.rotation, Quaternion.Euler(0, 0, 30f), step );
				}
				
				//apply the gravity force
				rigidbody2D.AddForce(Vector3.up * -speed*gravitySpeed * Time.smoothDeltaTime);
			}
			//else means the player hit and the ball is in the ground
			else {
				//rotate towards the ground
				if(rigidbody2D.velocity.y < 0) {
					step = (-rigidbody2D.velocity.y*(speed/2))*Time.smoothDeltaTime;
					transform.rotation = Quaternion.RotateTowards( transform.rotation, Quaternion.Euler(0, 0, -90), step );
				}
				
				//apply gravity force
				rigidbody2D.AddForce(Vector3.up * -speed*gravitySpeed * Time.smoothDeltaTime);
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if(gameController.state == GAME_RUNNING) {
			if(other.tag == "Pipe") {
				// deathFadeOnce makes sure one flash and one hit sound happen per run, even if
				// several pipe triggers or a ground hit follow.
				if(deathFadeOnce) {
					audio.PlayOneShot(hitSound);
					Invoke("AudioPlayDie", 0.3f);
					deathFade = true;
					deathFadeOut = true; //hit deathfadeout
					deathFadeObject.SetActive(true);
					deathFadeOnce = false;
				}
				
				canFly = false;
				fly = false;
				playerHit = true;
			}
			//trigger the score (+1 point) if the player triggers the -up- object of the pipe
			if(other.tag == "Score") {
				
				// The score clip plays at 0.7 of the source's volume; later sounds play at full.
				audio.PlayOneShot(pipeReachedSound, 0.7f);
				
				gameController.shigrun();
				other.gameObject.SetActive(false);
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D other) {
	
	}
	
	//if the collision of the ground or ceiling happens
	void OnCollisionEnter2D(Collision2D coll) {
		 if(gameController.state == GAME_RUNNING) {
		 	// Hitting the ground is the only thing that calls GameOver; a pipe hit just stops
		 	// control and lets the ball drop.
		 	if(coll.gameObject.tag == "Ground" ) {
			 	// if this is the first collision (hit), do the fade in/out effect
			 	if(deathFadeOnce) {
				 	audio.PlayOneShot(hitSound);
				 	deathFade = true;
					deathFadeOut = true;
					deathFadeObject.SetActive(true);
					deathFadeOnce = false;
				}
				
			 	//remove all the velocity - player must stop immediately
			 	rigidbody2D.velocity = Vector2.zero;
			 	
			 	canFly = false;
			 	fly = false;
			 	playerHit = false;
			 	
			 	gameController.GameOver();
			 }
		 }
	}
	
	public void SetCanFly( bool canFlyB ) {
		canFly = canFlyB;
		
		if(canFly) {
			// Re-arming flight also re-arms the death flash for the next run.
			deathFadeOnce = true;
		}
		
	}

	// deathfade
	private void DeathFade() {
		// The flash first rises from 0 to 0.7 alpha at 17 per second, about 0.04 s, then falls
		// back to 0 at 9 per second, about 0.08 s.
		if(deathFadeOut) {
			deathFadeTimerOut += deathFadeStepIn * Time.deltaTime;
			if(deathFadeTimerOut < 0.7f) {
				Color color = deathFadeObject.renderer.material.color;
				color.a = deathFadeTimerOut;
				deathFadeObject.renderer.material.color = color;
			}else {
				Color color = deathFadeObject.renderer.material.color;
				color.a = 0.7f;
				deathFadeObject.renderer.material.color = color;
				deathFadeOut = false;
				deathFadeIn = true;
			}
		}
		
		if(deathFadeIn) {
			deathFadeTimerIn -= deathFadeStepOut * Time.deltaTime;
			if(deathFadeTimerIn > 0) {
				Color color = deathFadeObject.renderer.material.color;
				color.a = deathFadeTimerIn;
				deathFadeObject.renderer.material.color = color;
			}else {
				Color color = deathFadeObject.renderer.material.color;
				color.a = 0;
				deathFadeObject.renderer.material.color = color;
				deathFadeIn = false;
				deathFade = false;
				// The timers are reset here so the next hit flashes from the start.
				deathFadeTimerIn = 0.7f;
				deathFadeTimerOut = 0;
				deathFadeObject.SetActive(false);
			}
		}
	}

	private void AudioPlayDie() {
		audio.PlayOneShot(dieSound);
	}
}
