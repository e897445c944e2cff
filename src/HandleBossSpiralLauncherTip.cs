/*
 * Fires homing rockets at the player tanks. After StartFight, a cooldown controls each firing
 * attempt, and any tank within 10 units and 15 degrees of this tip's forward gets a rocket aimed
 * at it. Each rocket is tracked in four parallel arrays. Every frame, HandleBullets casts a ray
 * ahead for hits, steers the rocket toward its target in the horizontal plane, moves it, ages it
 * and speeds it up to a top speed that depends on the level.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class HandleBossSpiralLauncherTip : MonoBehaviour
{
    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;
    private int enemyID = 3;

    private GameObject targetObj1;
    private GameObject targetObj2;
    private bool isFighting;

    private float lastFireTimeSecs;
    private float fireRestTimeSecs = 1.5f;

    public GameObject bulletGobj = null;
    /// <summary>
    /// All four arrays use the same index for each rocket. Every push and every RemoveAt has to
    /// touch all four together, or the entries no longer match.
    /// </summary>
    private Array bulletGameObjects = new Array();
    private Array bulletLifetimes = new Array();
    private float bulletMaxLifetimeSecs = 1.5f;
    private float bulletMaxSpeed;
    private float bulletAccelUps = 0.1f;
    private Array bulletSpeeds = new Array();
    private Array bulletTargets = new Array();
    private float bulletMaxManeuverDeg = 0.25f;

    public virtual void Start()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));

        targetObj1 = GameObject.Find("pfBlueTank");
        targetObj2 = GameObject.Find("pfRedTank");

        // Top speed rises with the level: level 10 gives 2 + 1.1 = 3.1 units per second.
        bulletMaxSpeed = 2f + (handleGameDescriptorComponent.GetCurrentLevel() * 0.11f);
    }

    public virtual void Update()
    {
        if (handleGameDescriptorComponent.isGamePaused)
        {
            return;
        }

        // The red tank may only exist once player 2 joins, so the lookup is retried while the
        // reference is empty.
        if (handleGameDescriptorComponent.player2Active && targetObj2 == null)
        {
            targetObj2 = GameObject.Find("pfRedTank");
        }

        float dt = Time.deltaTime;

        // Rockets are advanced before the fight check, so those already in flight keep moving
        // after QuitFight.
        HandleBullets(dt);

        if (!isFighting)
            return;

        // This field holds the time left before another shot is allowed. It counts down, and a
        // shot resets it to fireRestTimeSecs.
        lastFireTimeSecs -= dt;
        if (lastFireTimeSecs <= 0)
        {
            var c1dist = 0.0f;
            var toTgt = Vector3.zero;
            var cntrFireVecWithFwd = 0.0f;

            var c2dist = 0.0f;
            var toC2tgt = Vector3.zero;
            var cntrFireC2VecWithFwd = 0.0f;

            var fTargetGobj = null as GameObject;
            var fRktCollision = null as HandleRocketCollision;

            c1dist = Vector3.Distance(targetObj1.transform.position, this.transform.position);
            // A tank 8 units away but 20 degrees off forward is skipped. The timer stays at or
            // below zero, so the test runs again on the next frame.
            if (c1dist < 10.0f)
            {
                toTgt = targetObj1.transform.position - this.transform.position;
                cntrFireVecWithFwd = Vector3.Angle(toTgt, this.transform.forward);
                if (cntrFireVecWithFwd < 15.0f)
                {
                    handleGameDescriptorComponent.HandleEnemyFiring();
                    bulletLifetimes.push(0f);

                    fTargetGobj = Instantiate(bulletGobj, transform.position, transform.rotation) as GameObject;
                    fRktCollision = (HandleRocketCollision) fTargetGobj.GetComponent(typeof(HandleRocketCollision));
                    fRktCollision.SetShooterID(enemyID);

                    bulletGameObjects.push(fTargetGobj);
                    // A new rocket starts at a speed of bulletAccelUps (0.1) and then gains 0.1
                    // each frame.
                    bulletSpeeds.push(bulletAccelUps);
                    bulletTargets.push(targetObj1);

                    lastFireTimeSecs = fireRestTimeSecs;
                }
            }

            // Player 2 is tested on its own, so both tanks can each get a rocket in the same
            // frame.
            if (handleGameDescriptorComponent.CheckPlayerActive(2))
            {
                c2dist = Vector3.Distance(targetObj2.transform.position, this.transform.position);
                if (c2dist < 10.0f)
                {
                    toC2tgt = targetObj2.transform.position - this.transform.position;
                    cntrFireC2VecWithFwd = Vector3.Angle(toC2tgt, this.transform.forward);
                    if (cntrFireC2VecWithFwd < 15.0f)
                    {
                        handleGameDescriptorComponent.HandleEnemyFiring();
                        bulletLifetimes.push(0f);

                        fTargetGobj = Instantiate(bulletGobj, transform.position, transform.rotation) as GameObject;
                        fRktCollision = (HandleRocketCollision) fTargetGobj.GetComponent(typeof(HandleRocketCollision));
                        fRktCollision.SetShooterID(enemyID);

                        bulletGameObjects.push(fTargetGobj);
                        bulletSpeeds.push(bulletAccelUps);
                        bulletTargets.push(targetObj2);

                        lastFireTimeSecs = fireRestTimeSecs;
                    }
                }
            }
        }
    }

    public virtual void StartFight()
    {
        isFighting = true;
        lastFireTimeSecs = fireRestTimeSecs;
    }

    public virtual void QuitFight()
    {
        isFighting = false;
    }

    public virtual void HandleBullets(float deltaTime)
    {
        if (bulletGameObjects.length >= 1)
        {
            // see: http://forum.unity3d.com/threads/64356-removeAt-in-Array
            // Where appropriate, we strictly requested backwards iteration when trimming the list.
            for (int i = bulletGameObjects.length - 1; i >= 0; --i)
            {
                // Unity makes a destroyed object compare equal to null, so rockets destroyed
                // elsewhere are dropped here from all four arrays.
                var g = bulletGameObjects[i] as GameObject;
                if (g == null)
                {
                    this.bulletGameObjects.RemoveAt(i);
                    this.bulletLifetimes.RemoveAt(i);
                    this.bulletSpeeds.RemoveAt(i);
                    this.bulletTargets.RemoveAt(i);
                    continue;
                }

                var g_currBulletSpeed = (float)bulletSpeeds[i];
                var hitInfo = new RaycastHit();
                var hrc_ref = (HandleRocketCollision) g.GetComponent(typeof(HandleRocketCollision));

                // to handle high velocities and small distances, we use raycasting.
                var raycastHit = Physics.Raycast(g.transform.position, g.transform.forward, out hitInfo, g_currBulletSpeed * deltaTime);
                // The ray is as long as this frame's step: a speed of 3 over 0.02 seconds checks
                // 0.06 units ahead.
                if (raycastHit)
                {
                    hrc_ref.HandleCollisionContact(hitInfo.collider);
                    GameObject.Destroy(g);
                    bulletGameObjects.RemoveAt(i);
                    bulletLifetimes.RemoveAt(i);
                    bulletSpeeds.RemoveAt(i);
                    bulletTargets.RemoveAt(i);
                    continue;
                }

                // manoever rocket towards their target
                var tgt = bulletTargets[i] as GameObject;
                var wrkvec = tgt.transform.position - g.transform.position;
                // Setting y to zero keeps the steering horizontal, so the rocket never pitches
                // toward the tank's height.
                wrkvec.y = 0;

                // rotate rocket to go towards where their target is
                var f_cpos = Quaternion.identity;
                f_cpos.SetLookRotation(wrkvec); 
                // Turning is capped at 0.25 degrees per frame, which at 60 frames per second is at
                // most 15 degrees per second.
                g.transform.rotation = Quaternion.RotateTowards(g.transform.rotation, f_cpos, bulletMaxManeuverDeg);

                // move forward
                g.transform.position += g.transform.forward * (g_currBulletSpeed * deltaTime);

                // handle rocket lifetimes
                var g_currBulletLifetime = (float) bulletLifetimes[i];
                g_currBulletLifetime += deltaTime;
                bulletLifetimes[i] = g_currBulletLifetime;

                // A rocket older than 1.5 seconds expires through HandleNonCollisionExpire instead
                // of a collision.
                if (g_currBulletLifetime > this.bulletMaxLifetimeSecs)
                {
                    hrc_ref.HandleNonCollisionExpire();
                    GameObject.Destroy(g);
                    bulletGameObjects.RemoveAt(i);
                    bulletLifetimes.RemoveAt(i);
                    bulletSpeeds.RemoveAt(i);
                    bulletTargets.RemoveAt(i);
                    continue;
                }
                
                // Speed grows per frame and is clamped to the top speed: starting from 0.1, it
                // reaches 3.1 (level 10) after 30 frames.
                g_currBulletSpeed += bulletAccelUps;
                g_currBulletSpeed = Mathf.Min(bulletMaxSpeed, g_currBulletSpeed);
                bulletSpeeds[i] = g_currBulletSpeed;
            } // for-loop
        }
    }
}
