/*
 * Drives a smart bomb that, once launched at a target, hangs above it, follows it across the
 * ground and falls until it drops below the target's height, then explodes. Launch must come
 * first: it finds the game descriptor and sets activelyTracking, and until then Update does
 * nothing and contacts are ignored. Deactivate ends the bomb and reports the end to the game
 * descriptor. Contacts with turrets, with tanks and boss eyes hit by a player's bomb, and with
 * anything untagged or otherwise tagged end the bomb and hand score and damage to what was hit.
 */
using System;
using UnityEngine;

[Serializable]
public class HandleSmartBomb: MonoBehaviour
{
	private int shooterID;
	
	public GameObject playerExplosion;
	public GameObject barrierExplosion;
	
  	private Transform target;
	private bool activelyTracking = false;
	/// <summary>
	/// Launch starts the bomb this far above the target, plus offsetY; falling at 21 units per
	/// second, 7 units take a third of a second.
	/// </summary>
	private float maxHeight = 7.0f;
	private float currHeight;
	private float heightLossPerSec = 21.0f;
	
    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;
	

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if(activelyTracking == false) return;
		
		// A target destroyed by another shot ends the bomb, so its end is still reported.
		if(target == null)
		{
			Deactivate();
			return;
		}
		
		// The null check comes before this pause check, so a lost target ends the bomb even while
		// the game is paused.
		if(handleGameDescriptorComponent.isGamePaused == true || handleGameDescriptorComponent.isWarping == true) return;
		
		float delta = Time.deltaTime;
		
		// Each frame the bomb takes the target's x and z and keeps its own falling height.
		this.gameObject.transform.position = target.transform.position;
		Vector3 ownPos = this.gameObject.transform.position;
		ownPos.y = currHeight;
		this.gameObject.transform.position = ownPos;
		
		float heightLoss = heightLossPerSec*delta;
		currHeight -= heightLoss;
		
		// Dropping below the target's y, with no contact needed, is what sets off the explosion
		// here.
		if(currHeight < target.position.y)
		{
			Explode();
			Deactivate();			
		}
	}
	
	public virtual void Launch(int newShooterID, Transform newTarget, float offsetY)
	{
		// Without a target, the bomb never becomes active.
		if(newTarget == null) return;
		
		shooterID = newShooterID;
		target = newTarget;
		// For example, a target at y 1 with an offsetY of 0.5 gives a start height of 1 + 7 + 0.5
		// = 8.5.
		currHeight = newTarget.position.y + maxHeight + offsetY;
		
		gameDescriptor = GameObject.Find("GameDescriptor");
    	handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
		
		this.gameObject.transform.position = target.transform.position;
		Vector3 ownPos = this.gameObject.transform.position;
		ownPos.y = currHeight;
		this.gameObject.transform.position = ownPos;
		
		handleGameDescriptorComponent.PlayerStartedSmartbomb(shooterID);
		
		activelyTracking = true;
	}

	public virtual void Deactivate()
	{
		activelyTracking = false;
		
		// Destroy takes effect at the end of the frame, so the report below still runs.
		GameObject.Destroy(this.gameObject);
		
		handleGameDescriptorComponent.PlayerEndedSmartbomb(shooterID);
	}
	
	public virtual void Explode()
	{
		Instantiate(playerExplosion, transform.position, transform.rotation);
	}

	public virtual void ExplodeBarrier()
	{
		Instantiate(barrierExplosion, transform.position, transform.rotation);
	}

  	public virtual void OnTriggerEnter(Collider other)
  	{
  		HandleCollisionContact(other);
  	}
 
    /// <summary>
    /// Stay as well as Enter, so a bomb already overlapping something still reacts; a bomb that
    /// Deactivate has ended reacts no more, though its Destroy waits for the end of the frame.
    /// </summary>
    public virtual void OnTriggerStay(Collider other) 
    {
  		HandleCollisionContact(other);
    }

	public virtual void HandleCollisionContact(Collider collisionInfo)
  	{
      	if(this.gameObject && activelyTracking)
      	{
      	  // Touching a player tank only shows an explosion; the bomb keeps tracking and falling.
      	  if(collisionInfo.tag == "Player")
      	  {
      	     Explode();
      	  }
		  else if(collisionInfo.tag == "bullet" || collisionInfo.tag == "rocket" || collisionInfo.tag == "smartBomb" || collisionInfo.tag == "cannonBomb")
      	  {
			return;
      	  }
		  else if(collisionInfo.tag == "enemyTurretRotate")
      	  {
			Explode();
			// The score and damage calls after Deactivate still run in this same call.
			Deactivate();
			// Turret hits score 50; below, a moving enemy tank scores 200, a static one 100 and a
			// boss eye 500.
			handleGameDescriptorComponent.DisplayScore(50, collisionInfo.gameObject.transform);
      	  	handleGameDescriptorComponent.ScoreEnemyTurretHit(shooterID);
			
    		HandleRotatingTurretShootingAim handleRotatingTurretShootingAimComponent = (HandleRotatingTurretShootingAim)collisionInfo.gameObject.GetComponent(typeof(HandleRotatingTurretShootingAim));
    		handleRotatingTurretShootingAimComponent.HandleBulletHit(shooterID);
      	  }
		  else if(collisionInfo.tag == "enemyMissileTurretRotate")
      	  {
			Explode();
			Deactivate();
			handleGameDescriptorComponent.DisplayScore(50, collisionInfo.gameObject.transform);
      	  	handleGameDescriptorComponent.ScoreEnemyTurretHit(shooterID);
			
    		HandleRotatingTurretMissileAim handleRotatingTurretMissileAimComponent = (HandleRotatingTurretMissileAim)collisionInfo.gameObject.GetComponent(typeof(HandleRotatingTurretMissileAim));
    		handleRotatingTurretMissileAimComponent.HandleBulletHit(shooterID);
      	  }
      	  else if(collisionInfo.tag == "enemyTank")
      	  {
			// Only bombs from shooters 1 and 2 affect tanks and boss eyes; other bombs pass them
			// with no explosion and keep falling.
			if(shooterID==1 || shooterID == 2)
			{
				Explode();
		  		Deactivate();
				handleGameDescriptorComponent.DisplayScore(200, collisionInfo.gameObject.transform);
      	  		handleGameDescriptorComponent.ScoreEnemyTankHit(shooterID);
			
    			HandleEnemyTank handleEnemyTankComponent = (HandleEnemyTank)collisionInfo.gameObject.GetComponent(typeof(HandleEnemyTank));
    			handleEnemyTankComponent.HandleBulletHit(shooterID);
			}
      	  }
      	  else if(collisionInfo.tag == "staticEnemyTank")
      	  {
			if(shooterID==1 || shooterID == 2)
			{
				Explode();
		  		Deactivate();
				handleGameDescriptorComponent.DisplayScore(100, collisionInfo.gameObject.transform);
      	  		handleGameDescriptorComponent.ScoreStaticEnemyTankHit(shooterID);
				
    			HandleStaticEnemyTank handleStaticEnemyTankComponent = (HandleStaticEnemyTank)collisionInfo.gameObject.GetComponent(typeof(HandleStaticEnemyTank));
    			handleStaticEnemyTankComponent.HandleBulletHit(shooterID);
			}
      	  }
      	  else if(collisionInfo.tag == "bossSpiralEye")
      	  {
			if(shooterID==1 || shooterID == 2)
			{
				Explode();
		  		Deactivate();
				handleGameDescriptorComponent.DisplayScore(500, collisionInfo.gameObject.transform);
      	  		handleGameDescriptorComponent.ScoreSpiralEyeHit(shooterID);
				
    			HandleBossSpiralEyes handleBossSpiralEyesComponent = (HandleBossSpiralEyes)collisionInfo.gameObject.GetComponent(typeof(HandleBossSpiralEyes));
    			handleBossSpiralEyesComponent.HandleBulletHit(shooterID);
			}
      	  }
      	  else
      	  {
			// Anything else, including untagged objects, is treated as a barrier.
			ExplodeBarrier();
	  		Deactivate();
			handleGameDescriptorComponent.HandleShotBarrierHit();
      	  }
      	}
  	}
}
