using UnityEngine;
using System.Reflection;

[RequireComponent(typeof(Controller2D))]
public class Player : MonoBehaviour
{
	//Components
	public static bool playerDead = true;
    public LWFSprite playerLwf;                             //player's LWF base
	public GameObject playerLwfGO;                          //player's LWF prefab
	public TriggerScript attackTrigger;                     //trigger used by player when they dash attack
    public ParticleSystem spawnPS;                          //particle system of spawning
	public ParticleSystem dashFX;                           //The red lines that follow the player when it's dashing.
    public ParticleSystem deathPS;                          //particle system of death
    public AudioSource song;                                //a song vs bgm.
    public BoxCollider2D playerCollider;                    //the physics collider used by the player.
	public PsRecyclerHandler jumpPSHandler;                 //the script that spawns the special jump FX.
	//End of Component
	
    Vector3 PsPos, PsRot;
	
	//States
	public enum State {Spawn, Idle, Run, Rise, Apex, Fall, WallStick, WallSlide, Slide, DashDown, DashAttack, Fight, Turn, Error, Dead};
    private int STATECOUNT;
    private MethodInfo stateMethodInfo;						//used to execute a state
    public State state;										//the current state
	private State prevState;								//the previous state
    private bool firstTimeInState = false;					//true if we are in the state loop for the first time, this is used to init the various states.
	private float timeInState = 0f;							//the amount of time spent in the current game loop.
	//End of States
	
	//Input
	private Vector2 input = new Vector2();					//used to store direction useful for the Move function.
	//End of Input
	
	private Vector3 faceRightScale = new Vector3(1f, 1f, 1f);	//scale of the LWF prefab when facing right
	private Vector3 faceLeftScale = new Vector3(-1f, 1f, 1f);	//scale of the LWF prefab when facing left
	
	private string completedAnim = string.Empty;			//last animation that was played.
	private int dirX = 1;									//the direction the player is facing horizontally -1 = left, 1 = right.
	private float gravity;									//the constant gravity applied to the player when in the air.
	private float fallSpeed = -18f;							//the constant velocity applied to the player when in the fall state
	private float dashDownSpeed = -25f;						//the constant velocity applied to the player when in the dash down state
	private float runSpeed = 8.0f;							//the constant velocity applied to the player when in the run state
	private float jumpHeight = 2.0f;						//the constant scept applied to the player's jump.
	private float jumpSpeed = 18.0f;						//the constant velocity applied to the player when in the air rising.
	private float jumpReach;								//the max height the player will reach when jumping.
    Vector3 velocity;										//a vector that stores the player's velocity in x,y,z coordinates
	private float DashSpeed = 10.0f;						//the constant velocity applied to the player when in the dash state
	private float DashDistance = 4.0f;						//the max distance the player will travel when dashing.
	private float DashReach;								//the max distance the player will travel when dashing.
	private float wallSlideSpeed = -10f;					//the constant velocity applied to the player when in the wall slide state
	
	Controller2D controller;								//reference to the controller object that handles the player's collisions
	private float standFightDistance = 1.4f;				//the distance the player should try to stand in relation to an enemy when in fight state

	private string blockType = string.Empty;				//the current way the enemy is blocking.

	private EnemyScript enemyScript;						//the script of the enemy in the current fight
    private EnemyScript.State prevEnemyState = EnemyScript.State.Null; //the last enemy state the player handled
    private float timeInEnemyState = 0f;					//the amount of time spent in the current enemy state.
    private bool firstTimeInEnemyState = true;				//true if we are in the current enemy state for the first time
	private float maxIdleTime = 0.8f;						//the max amount of time the enemy is allowed to idle
	private float IdleTimer = 0f;							//a timer for an enemies idletime.
	
	bool tapped = false;									//tapping the screen sets this to true, it is used as a trigger to make the character jump/block
	
	private bool swipeRight = false;						//false unless we swipe right, used as a trigger to perform moves.
	private bool swipeLeft = false;							//false unless we swipe left, used as a trigger to perform moves.
	private bool swipeUp = false;							//false unless we swipe up, used as a trigger to perform moves.
	private bool swipeDown = false;							//false unless we swipe down, used as a trigger to perform moves.

    //start is called the first time this component is instantiated in the scene.
    void Start()
    {		
		spawnPS.gameObject.active = false; 
		deathPS.gameObject.active = false;
		dashFX.startColor = Color.clear;
		
		controller = GetComponent<Controller2D>();							//grab reference to the controller script
		state = State.Spawn;												//start the player in the SpawnState
		NextState();														//kick off the fsm
		playerLwf.animationCompleteDelegate += animComplete;				//const assignment to set the completeAnim variable
		
		gravity = -5; 														//little bit of starting gravity.
		
		GameController.TapDelegate += Tap;									//grab a reference to the Tap function in game controller
		GameController.SwipeDelegate += Swipe;								//grab a reference to the Swipe function in game controller
    }
	
	void OnDestroy()
	{
		GameController.TapDelegate -= Tap;
		GameController.SwipeDelegate -= Swipe;
	}
	
	//updates the completedAnim string, used to check for completed animations during animation specific states.
	void animComplete(string anim)
	{
		completedAnim = anim;
	}

	//Updates the state machine to track the player handlePlayerState
	void Update()
	{	
		STATECOUNT = 0;
		timeInState += Time.deltaTime;

		ExecState();
		prevState = state;
		
		if (completedAnim != string.Empty){completedAnim = string.Empty;}
		
		controller.Move(velocity * Time.deltaTime, input,false);
		
		if(controller.collisions.above || controller.collisions.below)
        {
            velocity.y = 0;
        }
		if(dirX == 1)
		{
			if(playerLwfGO.transform.localScale != faceRightScale){playerLwfGO.transform.localScale = faceRightScale;}
		}
		else if (dirX == -1)
		{
			if(playerLwfGO.transform.localScale != faceLeftScale){playerLwfGO.transform.localScale = faceLeftScale;}
		}
	}
	
	/*Player States below*/
	
	//The Player State for respawning, before going to the Run state.
	void SpawnState()
	{
		//Setup the PlayerState
		if(firstTimeInState)
		{
			playerDead = false;
			playerLwf.PlayAnimation("Spawn", LWFAnimationClipType.PlayOnce);
			transform.position = new Vector3(0f,-0.5f,0f);
			velocity.y = 0;
			velocity.x = 0;
			song.pitch = 1f;
			song.time = 2.5f;
			song.Play();
		}
		
		if(completedAnim == "Spawn")
		{
			spawnPS.gameObject.active = true;
			state = State.Fall;											//here we just switch to the next state in the loop.
			NextState();
		}
	}
	
	//The Player State for Falling from the jump.
	void FallState()
	{
		//Setup the PlayerState
		if(firstTimeInState)
		{
			playerLwf.PlayAnimation("JumpFall", LWFAnimationClipType.Loop);
		}
		
		//Switch to other player states
		if (controller.collisions.below)
		{
			state = State.Run;
			NextState();
		}
		else if ((Input.GetKeyDown(KeyCode.DownArrow) || swipeDown))
		{
			swipeDown = false;
			state = State.DashDown;
			NextState();
		}
		else if((dirX == 1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight) || (dirX == -1 && (Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft))))
		{
			swipeRight = false; swipeLeft = false;
			state = State.DashAttack;
			NextState();
		}
		else if((dirX == 1 && controller.collisions.right) || (dirX == -1 && controller.collisions.left))
		{
			state = State.WallStick;
			NextState();
		}
		else //If the Player Is Falling
		{
			velocity.y = fallSpeed;
			velocity.x = runSpeed * dirX;
		}
	}
	
	//The Player State for Turning around, after moving across the ground.
	void TurnState()
	{
		//Setup the PlayerState
		if(firstTimeInState)
		{
			playerLwf.PlayAnimation("Turn", LWFAnimationClipType.PlayOnce);
		}
		
		velocity.y = gravity;
		velocity.x = 0;

		//Switch to other player states
		if (Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp)
		{
			tapped = false;
			//Shoot off Special Jump PS
			PsPos = transform.position;
			PsPos.y = PsPos.y - 0.5f;
			PsRot = Vector3.zero;
			PsRot.z = 25 * -dirX;
			jumpPSHandler.spawnPS(PsPos, PsRot);
			
			state = State.Rise;
			NextState();
		}
		else if ((Input.GetKeyDown(KeyCode.DownArrow)  || swipeDown))
		{
			swipeDown = false;
			state = State.Slide;
			NextState();
		}
		else if((dirX == 1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == -1 && (Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft)))
		{
			swipeRight = false; swipeLeft = false;
			state = State.DashAttack;
			NextState();
		}
		else if (completedAnim == "Turn")
		{
			state = State.Run;
			NextState();
		}
	}

	void RunState()
	{		
		//Main Acceleration (never stops)
		velocity.y = gravity;
		velocity.x = runSpeed * dirX;
		//Setup the PlayerState

		if(firstTimeInState)
		{
			if((controller.collisions.belowTag == GHConst.TAG_FLOOR_RIGHT && dirX == -1) || (controller.collisions.belowTag == GHConst.TAG_FLOOR_LEFT && dirX == 1))
			{
				dirX = -dirX;
				state = State.Turn;
				NextState();
				return;
			}
			else
			{
				if(prevState == State.Slide || prevState == State.Turn)
				{
					playerLwf.PlayAnimation("Run", LWFAnimationClipType.Loop);
				}
				else
				{
					playerLwf.PlayAnimation("LandToRun", LWFAnimationClipType.PlayOnce);
					playerLwf.QueueAnimation("Run", LWFAnimationClipType.Loop);
				}				
			}
		}
		
		
		//Switch to other player states
		if (Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp)					//if the player is running it'll jump if tapped
		{
			tapped = false;
			//Shoot off Special Jump PS
			PsPos = transform.position;
			PsPos.y = PsPos.y - 0.5f;
			PsRot = Vector3.zero;
			PsRot.z = 25 * -dirX;
			jumpPSHandler.spawnPS(PsPos, PsRot);
			state = State.Rise;
			NextState();
		}
		else if ((Input.GetKeyDown(KeyCode.DownArrow)  || swipeDown))
		{
			swipeDown = false;
			state = State.Slide;
			NextState();
		}
		else if((dirX == 1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight) || (dirX == -1 && (Input.GetKeyDown(KeyCode.LeftArrow)  || swipeLeft))))
		{
			swipeRight = false; swipeLeft = false;
			state = State.DashAttack;
			NextState();
		}
		else if((dirX == 1 && controller.collisions.right) || (dirX == -1 && controller.collisions.left))
		{
			//Idle Anim when running into a wall, but can blend with run anim
			if(playerLwf.currentAnimation != "Idle")
			{
				playerLwf.PlayAnimation("Idle", LWFAnimationClipType.Loop);
			}
		}
		else if(controller.collisions.below == false)
		{
			state = State.Fall;
			NextState();
		}
		else if((controller.collisions.belowTag == GHConst.TAG_FLOOR_RIGHT && dirX == -1) || (controller.collisions.belowTag == GHConst.TAG_FLOOR_LEFT && dirX == 1))
		{
			state = State.Turn;
			dirX = -dirX;
			NextState();
		}
	}
	
	void RiseState()
	{
		//Setup the PlayerState
		if(firstTimeInState)
		{
			jumpReach = transform.position.y + jumpHeight;
			playerLwf.PlayAnimation("JumpRise", LWFAnimationClipType.Loop);
		}
		
		velocity.y = jumpSpeed;
		velocity.x = runSpeed * dirX;
		
		//End of Rising, switch to other player states
		if(transform.position.y + velocity.y * Time.deltaTime >= jumpReach || controller.collisions.above)
        {
            velocity.y = (jumpReach - transform.position.y)/Time.deltaTime;
			state = State.Apex;
			NextState();
        }
		else if((Input.GetKeyDown(KeyCode.DownArrow)  || swipeDown) && !(Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp))
		{
			swipeDown = false;
			state = State.DashDown;
			NextState();
		}
		else if((dirX == 1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == -1 && (Input.GetKeyDown(KeyCode.LeftArrow)|| swipeLeft)))
		{
			swipeRight = false; swipeLeft = false;
			state = State.DashAttack;
			NextState();
		}
	}
	
	void ApexState()
	{
		if(firstTimeInState)
		{
			playerLwf.PlayAnimation("JumpApex", LWFAnimationClipType.PlayOnce);
		}
		else
		{
			velocity.x = runSpeed * dirX;
			velocity.y = 0;
			
			//Switch to other player states
			if((dirX == 1 && controller.collisions.right) || (dirX == -1 && controller.collisions.left))
			{
				state = State.WallStick;
				NextState();
			}
			else if(completedAnim == "JumpApex")
			{
				state = State.Fall;
				NextState();
			}
			else if((Input.GetKeyDown(KeyCode.DownArrow)  || swipeDown))
			{
				swipeDown = false;
				state = State.DashDown;
				NextState();
			}
			else if((dirX == 1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == -1 && (Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft)))
			{
				swipeRight = false; swipeLeft = false;
				state = State.DashAttack;
				NextState();
			}
		}
	}
	
	void WallStickState()
	{	
		//Setup the PlayerState
		
		velocity.x = dirX;
		velocity.y = 0;
		if(firstTimeInState)
		{
			playerLwf.PlayAnimation("WallStick", LWFAnimationClipType.PlayOnce);
		}
		
		//Switch to other player states
		if(completedAnim == "WallStick")
		{
			state = State.WallSlide;
			NextState();
		}
		else if (Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp) //wall jump
		{
			tapped = false;
			//Shoot off Special Jump PS
			PsPos = transform.position;
			PsPos.y = PsPos.y - 0.5f;
			PsRot = Vector3.zero;
			PsRot.z = 25 * -dirX;
			jumpPSHandler.spawnPS(PsPos, PsRot);
			jumpReach = transform.position.y + jumpHeight;
			dirX = -dirX;
			state = State.Rise;
			NextState();
		}
		else if((dirX == 1 && !controller.collisions.right) || (dirX == -1 && !controller.collisions.left))
		{
			state = State.Fall;
			NextState();
		}
		else if(firstTimeInState == false && controller.collisions.below)
		{
			state = State.Run;
			NextState();
		}
		else if ((Input.GetKeyDown(KeyCode.DownArrow)  || swipeDown))
		{			
			swipeDown = false;
			state = State.DashDown;
			NextState();
		}
		else if((dirX == -1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == 1 && (Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft)))
		{
			swipeRight = false; swipeLeft = false;
			dirX = -dirX;
			state = State.DashAttack;
			NextState();
		}
	}
	
	void WallSlideState()
	{	
		//Setup the PlayerState
		velocity.x = dirX;
		velocity.y = wallSlideSpeed;
		if(firstTimeInState)
		{
			playerLwf.PlayAnimation("WallSlide", LWFAnimationClipType.Loop);
		}
		
		//Switch to other player states
		if (Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow)  || swipeUp)//wall jump
		{
			tapped = false;
			//Shoot off Special Jump PS
			PsPos = transform.position;
			PsPos.y = PsPos.y - 0.5f;
			PsRot = Vector3.zero;
			PsRot.z = 25 * -dirX;
			jumpPSHandler.spawnPS(PsPos, PsRot);
			
			jumpReach = transform.position.y + jumpHeight;
			dirX = -dirX;
			state = State.Rise;
			NextState();
		}
		else if((dirX == 1 && !controller.collisions.right) || (dirX == -1 && !controller.collisions.left))
		{
			state = State.Fall;
			NextState();
		}
		else if(controller.collisions.below)
		{
			state = State.Run;
			NextState();
		}
		else if ((Input.GetKeyDown(KeyCode.DownArrow)  || swipeDown))
		{			
			swipeDown = false;
			state = State.DashDown;
			NextState();
		}
		else if((dirX == -1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == 1 && (Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft)))
		{
			swipeRight = false; swipeLeft = false;
			dirX = -dirX;
			state = State.DashAttack;
			NextState();
		}
	}
	
	//Slide moveset
	void SlideState()
	{		
		//Main Acceleration (never stops)
		velocity.y = gravity;
		velocity.x = runSpeed * dirX;
		//Setup the PlayerState

		if(firstTimeInState)
		{
			if((controller.collisions.belowTag == GHConst.TAG_FLOOR_RIGHT && dirX == -1) || (controller.collisions.belowTag == GHConst.TAG_FLOOR_LEFT && dirX == 1))
			{
				dirX = -dirX;
			}
			playerLwf.PlayAnimation("DodgeBack", LWFAnimationClipType.PlayOnce);			
			ScaleToCrouch();
		}
		
		if(completedAnim == "DodgeBack")
		{
			ScaleToStand();
			state = State.Run;
			NextState();
		}
		else if(!controller.collisions.below)
		{
			ScaleToStand();
			state = State.Fall;
			NextState();
		}
		//Switch to other player states
		else if (Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow)  || swipeUp)					//if the player is running it'll jump if tapped
		{
			tapped = false;
			ScaleToStand();
			jumpReach = transform.position.y + jumpHeight;
		
			//Shoot off Special Jump PS
			PsPos = transform.position;
			PsPos.y = PsPos.y - 0.5f;
			PsRot = Vector3.zero;
			PsRot.z = 25 * -dirX;
			jumpPSHandler.spawnPS(PsPos, PsRot);
			
			state = State.Rise;
			NextState();
		}
		else if((dirX == 1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == -1 && (Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft)))
		{
			swipeRight = false; swipeLeft = false;
			ScaleToStand();
			state = State.DashAttack;
			NextState();
		}
	}
	
	void DashDownState()
	{
		if(firstTimeInState)
		{
			playerLwf.PlayAnimation("JumpFall", LWFAnimationClipType.Loop);
		}
		
		//Switch to other player states
		if(controller.collisions.below)
		{
			state = State.Slide;
			NextState();
		}
		else if((dirX == 1 && (Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == -1 && (Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft)))
		{
			swipeRight = false; swipeLeft = false;
			state = State.DashAttack;
			NextState();
		}
		else  //If the Player Is Dash Down
		{
			velocity.y = dashDownSpeed;
			velocity.x = runSpeed * dirX;
		}
	}
	
	void DashAttackState()
	{
		if(firstTimeInState)
		{
			dashFX.startColor = Color.black;
			attackTrigger.setIsAttacking(true, dirX);
			DashReach = transform.position.x + DashDistance * dirX;
			playerLwf.PlayAnimation("DashAttack", LWFAnimationClipType.Loop);

		}
		velocity.y = 0;
		velocity.x = DashSpeed * dirX;
		
		//Switch to other player states
		if(attackTrigger.enemyFound)
		{
			dashFX.startColor = Color.clear;
			attackTrigger.setIsAttacking(false, 0);
			state = State.Fight;
			NextState();
		}
		else if((dirX == 1 && (transform.position.x + velocity.x * Time.deltaTime >= DashReach)) || (dirX == -1 && transform.position.x + velocity.x * Time.deltaTime <= DashReach) || timeInState > 0.9)
		{
			dashFX.startColor = Color.clear;
			attackTrigger.setIsAttacking(false, 0);
			velocity.x = (DashReach - transform.position.x)/Time.deltaTime;
			state = State.Fall;
			NextState();
		}
		else if(((dirX == 1 && controller.collisions.right) || (dirX == -1 && controller.collisions.left)) && ((dirX == 1 && !(Input.GetKeyDown(KeyCode.RightArrow) || swipeRight)) || (dirX == -1 && !(Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft))))
		{
			swipeRight = false; swipeLeft = false;
			dashFX.startColor = Color.clear;
			attackTrigger.setIsAttacking(false, 0);
			state = State.WallStick;
			NextState();
		}
		else if((Input.GetKeyDown(KeyCode.DownArrow)  || swipeDown))
		{
			dashFX.startColor = Color.clear;
			swipeDown = false;
			state = State.Slide;
			NextState();
		}
		else if (Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp)
		{
			tapped = false;
			
			//Shoot off Special Jump PS
			PsPos = transform.position;
			PsPos.y = PsPos.y - 0.5f;
			PsRot = Vector3.zero;
			PsRot.z = 25 * -dirX;
			jumpPSHandler.spawnPS(PsPos, PsRot);
			
			dashFX.startColor = Color.clear;
			state = State.Rise;
			NextState();
		}
	}
	
	void FightState()
	{
		//Setup the FightState
		if(firstTimeInState)
		{
			enemyScript = attackTrigger.enemyGO.transform.parent.gameObject.GetComponent<EnemyScript>();
			enemyScript.state = EnemyScript.State.Vulnerable;
			velocity.x = 0;
			velocity.y = gravity;
			transform.position = new Vector3(attackTrigger.enemyGO.transform.position.x - (standFightDistance)*dirX,attackTrigger.enemyGO.transform.position.y,attackTrigger.enemyGO.transform.position.z);
			playerLwf.PlayAnimation("Attack01", LWFAnimationClipType.PlayOnce);
			enemyScript.setAnim("CounterAttackTop",LWFAnimationClipType.PlayOnce);
			enemyScript.applyDamage(0.05f);

		}
		
		//If the enemy's state just changed, we are in this state for the first time and we can reset the state's timer.
		if(prevEnemyState != enemyScript.state){firstTimeInEnemyState = true;timeInEnemyState = 0;}
		prevEnemyState = enemyScript.state;
		
		switch(enemyScript.state)
		{
			case EnemyScript.State.Attacking:
			
				if(firstTimeInEnemyState)
				{			
					playerLwf.PlayAnimation("HitTop", LWFAnimationClipType.PlayOnce);
					enemyScript.setAnim("HitTop",LWFAnimationClipType.PlayOnce);
				}
				
				//Switch back to enemy's vulnerable state
				if(enemyScript.getCompletedAnim("HitTop"))
				{
					enemyScript.state = EnemyScript.State.Vulnerable;
					playerLwf.PlayAnimation("Idle", LWFAnimationClipType.Loop);
					enemyScript.setAnim("Idle",LWFAnimationClipType.Loop);
				}
			
				break;
			case EnemyScript.State.Vulnerable:
				
				if(firstTimeInEnemyState)
				{					
					IdleTimer = maxIdleTime;
				}
			
				if(enemyScript.HP <= 0)
				{
					enemyScript.state = EnemyScript.State.Dead;
				}
				else if(IdleTimer < 0)
				{
					enemyScript.state = EnemyScript.State.Attacking;
				}
				else if (Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp || 
					Input.GetKeyDown(KeyCode.RightArrow) || swipeRight || Input.GetKeyDown(KeyCode.DownArrow) || swipeDown || Input.GetKeyDown(KeyCode.LeftArrow) || swipeLeft)
				{
					ResetSwipes();
					IdleTimer = maxIdleTime;
					
					if(timeInEnemyState > enemyScript.EnemyBlockTimer)
					{
						enemyScript.state = EnemyScript.State.Blocking;
					}
					else
					{
						enemyScript.applyDamage(0.05f);
						int rand = Random.Range(1,6);
						playerLwf.PlayAnimation("Attack0"+rand, LWFAnimationClipType.PlayOnce);
						enemyScript.setAnim("Attack0"+rand,LWFAnimationClipType.PlayOnce);
					}
				}
				
				break;
			case EnemyScript.State.Blocking:
				
				if(firstTimeInEnemyState)
				{
					int rand = Random.Range(1,4);
					switch(rand)
					{
						
					case 1:
						blockType = "Top";
						break;
					
					case 2:
						blockType = "Bottom";
						break;
					
					case 3:
						blockType = "Front";
						break;
					}
					//Play Block Animation
					playerLwf.PlayAnimation("BlockedHit"+blockType, LWFAnimationClipType.PlayOnce);
					enemyScript.setAnim("BlockedHit"+blockType,LWFAnimationClipType.PlayOnce);
				}
				if((blockType == "Front" && (Input.GetKeyDown(KeyCode.LeftArrow) || Swiped(JoyStickDirection.Left)))||
					(blockType == "Top" && (Input.GetKeyDown(KeyCode.DownArrow) || Swiped(JoyStickDirection.Down)))|| 
					(blockType == "Bottom" && (Input.GetKeyDown(KeyCode.UpArrow) || Swiped(JoyStickDirection.Up))))
				{
					tapped = false;
					enemyScript.state = EnemyScript.State.Counter;
				}
				
				if(timeInEnemyState > enemyScript.EnemyCounterTimer)
				{
					enemyScript.state = EnemyScript.State.CounterFailed;
				}
				break;
			case EnemyScript.State.Counter:
			
				if(firstTimeInEnemyState)
				{
					//Play Dodge Animation
					playerLwf.PlayAnimation("Dodge"+blockType, LWFAnimationClipType.PlayOnce);
					enemyScript.setAnim("Dodge"+blockType,LWFAnimationClipType.PlayOnce);
				}
				else
				{
					
					if(enemyScript.getCompletedAnim("Dodge"+blockType))
					{
						enemyScript.state = EnemyScript.State.Vulnerable;
					}
					
					if(Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp)
					{
						ResetSwipes();
						enemyScript.state = EnemyScript.State.CounterAttack;
					}
				}
				
				break;
			case EnemyScript.State.CounterAttack:
				
				if(firstTimeInEnemyState)
				{
					//Play Attack Animation
					playerLwf.PlayAnimation("CounterAttack"+blockType, LWFAnimationClipType.PlayOnce);
					enemyScript.setAnim("CounterAttack"+blockType,LWFAnimationClipType.PlayOnce);
					enemyScript.applyDamage(0.1f);
				}
				
				if(enemyScript.getCompletedAnim("CounterAttack"+blockType))
				{
					enemyScript.state = EnemyScript.State.Vulnerable;
				}
				
				break;
				
			case EnemyScript.State.CounterFailed:
				
				if(firstTimeInEnemyState)
				{
					playerLwf.PlayAnimation("Hit"+blockType, LWFAnimationClipType.PlayOnce);
					enemyScript.setAnim("Hit"+blockType,LWFAnimationClipType.PlayOnce);
				}
				
				if(enemyScript.getCompletedAnim("Hit"+blockType))
				{
					enemyScript.state = EnemyScript.State.Vulnerable;
				}
				
				break;
			case EnemyScript.State.Dead:
				
				if(firstTimeInEnemyState)
				{
					playerLwf.PlayAnimation("Idle", LWFAnimationClipType.Loop);
					enemyScript.setAnim("Dizzy",LWFAnimationClipType.Loop);
				}
				else if(Input.GetKeyDown(KeyCode.B) || tapped || Input.GetKeyDown(KeyCode.UpArrow) || swipeUp)
				{
					ResetSwipes();
					int rand = Random.Range(1,6);
					playerLwf.PlayAnimation("Attack0"+rand, LWFAnimationClipType.PlayOnce);
				}
				
				if(Input.GetKeyDown(KeyCode.RightArrow) || Swiped(JoyStickDirection.Right))
				{
					enemyScript.disableCollider();
					enemyScript.state = EnemyScript.State.Explode;
					enemyScript.setAnim("Finisher01",LWFAnimationClipType.PlayOnce);
					state = State.DashAttack;
					NextState();
					return;
				}
			break;
			default:
				Debug.Log("Defaut Enemy State:");
			break;
		}
		
		timeInEnemyState += Time.deltaTime;
		IdleTimer -= Time.deltaTime;
		firstTimeInEnemyState = false;
	}
	
	void DeadState()
	{
		//Setup the PlayerState
		if(firstTimeInState)
		{
			playerDead = true;
			song.pitch = 0.5f;
			spawnPS.gameObject.active = false;
			dashFX.startColor = Color.clear;
			velocity.x = 0;
			velocity.y = 0;
			playerLwf.PlayAnimation("Death", LWFAnimationClipType.PlayOnce);
		}

		if(completedAnim == "Death")
		{		
			playerLwf.PlayAnimation("Blank", LWFAnimationClipType.PlayOnce);
			deathPS.gameObject.active = true;
		}

		if(timeInState > 5)	//have a delay before continuing
		{
			song.Stop();
			dirX = 1;
			deathPS.gameObject.active = false;
			state = State.Spawn;
			NextState();
		}
	}
	
	//Player is transitioning between two screens
	void IdleState()
	{
	
	}
	
	void ScaleToCrouch()
	{
		scaleVector.x = 0.5f;
		scaleVector.y = 0.5f;
		playerCollider.size = scaleVector;
		
		offsetVector.x = 0f;
		offsetVector.y = -0.25f;
		playerCollider.offset = offsetVector;
		
		controller.CalcRaySpacing();
	}
	void ScaleToStand()
	{
		scaleVector.x = 0.5f;
		scaleVector.y = 1f;
		playerCollider.size = scaleVector;
		
		offsetVector.x = 0f;
		offsetVector.y = 0f;
		playerCollider.offset = offsetVector;
		
		controller.CalcRaySpacing();
	}
	
	//Switch to the RunState on the second call
	void ErrorState()
	{
		if(isFirstTimeInError)
		{
			isFirstTimeInError = false;
		}
		else
		{
			isFirstTimeInError = true;
			state = State.Run;
			NextState();
		}
	}

	//Looks up the method of the current state and runs it once as its first frame.
	void NextState()
	{
		STATECOUNT++;
		if(STATECOUNT >= 20)
		{
			Debug.LogError(" Infinite State Loop Detected. Switching to ErrorState to prevent infinite loop crash");
			state = State.Error;
		}
		string newState = state + "State";
		stateMethodInfo = GetType().GetMethod(newState, BindingFlags.NonPublic | BindingFlags.Instance);
		timeInState = 0f;
		firstTimeInState = true;
		ExecState();
		firstTimeInState = false;
		ResetSwipes();
    }
	
	void ExecState()
	{
		if(stateMethodInfo != null)
		{
			stateMethodInfo.Invoke(this, null);
		}
	}
	
	//Handling collisions with triggers
	void OnTriggerEnter2D(Collider2D iCollider)
	{
		if(iCollider.tag == GHConst.TAG_OBSTACLE && state != State.Dead)
		{
			state = State.Dead;
			NextState();
		}
	}
	
	void Tap()
	{
		tapped= true;
	}
	
	void Swipe(JoyStickDirection iDir)
	{
		switch(iDir)
		{
			case JoyStickDirection.Up:
				swipeUp = true;
				break;
			case JoyStickDirection.Down:
				swipeDown = true;
				break;
			case JoyStickDirection.Right:
				swipeRight = true;
				break;
			case JoyStickDirection.Left:
				swipeLeft = true;
				break;
		}
	}
	
	//Called when the state changes in the FSM
	void ResetSwipes()
	{
		tapped = false;
		swipeRight = false;
		swipeLeft = false;
		swipeUp = false;
		swipeDown = false;
	}
	
	//This bool is a one time use, because we need to "consume" the swipe after we use it in some way.
	bool Swiped(JoyStickDirection iDir)
	{
		bool result = false;
		
		switch(iDir)
		{
			case JoyStickDirection.Up:
				result = swipeUp;
				swipeUp = false;
				break;
			case JoyStickDirection.Down:
				result = swipeDown;
				swipeDown = false;
				break;
			case JoyStickDirection.Right:
				result = swipeRight;
				swipeRight = false;
				break;
			case JoyStickDirection.Left:
				result = swipeLeft;
				swipeLeft = false;
				break;
		}
		
		return result;
	}

	//Vector2 to store current scale
	Vector2 scaleVector = Vector2.zero;
	Vector2 offsetVector = Vector2.zero;
	

	//Boolean to know if this is the first time in the Error State
	bool isFirstTimeInError = true;

}
