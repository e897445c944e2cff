/*
 * Makes a stationary tower fire straight shots while either tank is within six units of its
 * muzzle. Update moves existing bullets first, then measures the distance to each tank and runs a
 * fire timer that counts down only while a tank is in reach. Bullets are moved by hand rather than
 * by physics: HandleBullets ray-casts ahead by each frame's travel, passes any hit to the bullet's
 * collision component, and drops bullets that hit, expire or vanish. Two parallel lists hold each
 * bullet and its age at the same index.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HandleWallTowerShooting : MonoBehaviour
{
    public GameObject spawnShotGobj;

    private float fireCountdown;
    private float fireFrequency      = 1.75f;

    public  GameObject bulletGobj;

    /// <summary>
    /// Entries at one index in both lists belong to the same bullet, and every add and removal
    /// touches both.
    /// </summary>
    private ArrayList bulletGameObjects   = new ArrayList ();
    private ArrayList bulletLifetimes     = new ArrayList ();
    private float     bulletMaxLifetimeSecs = 2f;
    private float     bulletSpeed;

    private bool  playerInReach;
    private float maxSensorRange = 6f;

    private GameObject player1Gobj;
    private GameObject player2Gobj;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    void Start ()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = gameDescriptor.GetComponent(typeof(HandleGameDescriptor)) as HandleGameDescriptor;

        player1Gobj = GameObject.Find("pfBlueTank");
        player2Gobj = GameObject.Find("pfRedTank");

        // Bullet speed rises with the level: level 4 gives 5 + 0.6 = 5.6 units per second.
        bulletSpeed = 5f + ( handleGameDescriptorComponent.GetCurrentLevel() * 0.15f );

        fireCountdown = 0;
    }

    void Update ()
    {
        if ( handleGameDescriptorComponent.isGamePaused == true || handleGameDescriptorComponent.isWarping == true )
            {
            return;
            }

        // The red tank may join after Start, so it is looked up again once player 2 is active.
        if ( handleGameDescriptorComponent.player2Active == true && player2Gobj == null )
            {
            player2Gobj = GameObject.Find("pfRedTank");
            }

        float deltaTime = Time.deltaTime;

        HandleBullets(deltaTime);

        float distToPlayer1 = Vector3.Distance(player1Gobj.transform.position, spawnShotGobj.transform.position);
        // 1000 keeps an absent second tank out of range.
        float distToPlayer2 = 1000f;
        if ( player2Gobj != null )
            {
            distToPlayer2 = Vector3.Distance(player2Gobj.transform.position, spawnShotGobj.transform.position);
            }

        if ( distToPlayer1 < maxSensorRange || distToPlayer2 < maxSensorRange )
            {
            playerInReach = true;
            }
        else
            {
            playerInReach = false;
            }

        if ( playerInReach == true )
            {
            // The timer starts at 0, so a tank entering range is fired at immediately; after that,
            // shots come about every 1.75 seconds, and the timer holds its value while nobody is
            // in reach.
            if ( fireCountdown <= 0 )
                {
                handleGameDescriptorComponent.HandleEnemyFiring();

                bulletLifetimes.Add((float)0);

                GameObject shotInstance = (GameObject)Instantiate(bulletGobj, spawnShotGobj.transform.position, spawnShotGobj.transform.rotation);
                bulletGameObjects.Add(shotInstance);

                fireCountdown = fireFrequency;
                }
             else
                {
                fireCountdown -= deltaTime;
                }
            }
    }

    public virtual void HandleBullets( float deltaTime )
    {
        if ( bulletGameObjects.Count >= 1 )
            {
            // Walking backwards lets RemoveAt drop entries without skipping the next one.
            for ( int i = bulletGameObjects.Count - 1 ; i >= 0 ; i-- )
                {
                GameObject bulletInstance = bulletGameObjects[i] as GameObject;
                // A bullet destroyed elsewhere compares equal to null and is only dropped from the
                // lists.
                if ( bulletInstance == null )
                    {
                    bulletGameObjects.RemoveAt(i);
                    bulletLifetimes.RemoveAt(i);

                    continue;
                    }

                RaycastHit hit = new RaycastHit();
                // The ray length is this frame's travel distance, so a hit means the bullet would
                // reach that collider before its next move; at speed 5 and 0.02 seconds per frame,
                // it checks 0.1 units ahead.
                if ( Physics.Raycast(bulletInstance.transform.position, bulletInstance.transform.forward, out hit, (bulletSpeed * deltaTime)) )
                    {
                    HandleBulletCollision bulletCollisionComponent = bulletInstance.GetComponent(typeof(HandleBulletCollision)) as HandleBulletCollision;
                    bulletCollisionComponent.HandleCollisionContact(hit.collider);

                    Destroy(bulletInstance);
                    bulletGameObjects.RemoveAt(i);
                    bulletLifetimes.RemoveAt(i);
                    }
                 else
                    {
                    bulletInstance.transform.position += bulletInstance.transform.forward * bulletSpeed * deltaTime;

                    float bulletLifetime = (float)bulletLifetimes[i];
                    bulletLifetime += deltaTime;
                    bulletLifetimes[i] = bulletLifetime;

                    // With a two-second life, a shot reaches about 10 units at speed 5.
                    if ( bulletLifetime > bulletMaxLifetimeSecs )
                        {
                        Destroy(bulletInstance);
                        bulletGameObjects.RemoveAt(i);
                        bulletLifetimes.RemoveAt(i);
                        }
                    }
                }
            }
    }
}
