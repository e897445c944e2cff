/*
 * Fires straight bullets from the boss after StartFight. When the cooldown has run out and either
 * tank is within 8 units, one bullet leaves along the tip's current facing, with no angle check.
 * HandleBullets moves each bullet forward at a fixed speed that depends on the level, casts a ray
 * ahead for hits, and removes the bullet after 1.5 seconds. Two parallel arrays hold each bullet
 * and its age at the same index.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class HandleBossSpiralTurretTip : MonoBehaviour
{
    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;
    private int enemyID = 3;

    private GameObject targetObj1;
    private GameObject targetObj2;
    private bool isFighting = false;

    private float lastFireTimeSecs = 0;
    private float fireRestTimeSecs = 1.5f;

    public GameObject bulletGobj = null;
    private Array bulletGameObjects = new Array();
    private Array bulletLifetimes = new Array();
    private float bulletMaxLifetimeSecs = 1.5f;
    private float bulletSpeed;

    public virtual void Start()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));

        targetObj1 = GameObject.Find("pfBlueTank");
        targetObj2 = GameObject.Find("pfRedTank");

        // Every bullet from this tip gets the same speed; level 5 gives 2 + 0.55 = 2.55 units per
        // second.
        bulletSpeed = 2f + (handleGameDescriptorComponent.GetCurrentLevel() * 0.11f);
    }

    public virtual void Update()
    {
        if (handleGameDescriptorComponent.isGamePaused)
        {
            return;
        }

        if (handleGameDescriptorComponent.player2Active)
        {
            if (targetObj2 == null)
            {
                targetObj2 = GameObject.Find("pfRedTank");
            }
        }

        float dt = Time.deltaTime;

        // Bullets keep moving after QuitFight because they are advanced before the fight check.
        HandleBullets(dt);

        if (!isFighting)
            return;

        lastFireTimeSecs -= dt;
        if (lastFireTimeSecs <= 0)
        {
            var targetDist = 0.0f;
            var c2Dist = 0.0f;
            var bFireRocket = false;
            
            targetDist = Vector3.Distance(targetObj1.transform.position, this.transform.position);
            // Player 1 is checked first, and player 2 only when player 1 is out of range. At most
            // one bullet fires per cooldown, however many tanks are close.
            if (targetDist <= 8.0f)
            {
                bFireRocket = true;
            }
            else if (targetObj2 != null)
            {
                c2Dist = Vector3.Distance(targetObj2.transform.position, this.transform.position);
                if (c2Dist <= 8.0f)
                {
                    bFireRocket = true;
                }
            }

            if (bFireRocket)
            {
                handleGameDescriptorComponent.HandleEnemyFiring();
                bulletLifetimes.push(0f);

                var fTargetGobj = Instantiate(bulletGobj, transform.position, transform.rotation) as GameObject;
                var fRktCollision = (HandleBulletCollision) fTargetGobj.GetComponent(typeof(HandleBulletCollision));
                fRktCollision.SetShooterID(enemyID);

                bulletGameObjects.push(fTargetGobj);
                // The cooldown restarts only after a shot. Until a tank comes within range, the
                // timer stays at or below zero and the range test runs every frame.
                lastFireTimeSecs = fireRestTimeSecs;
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
                var g = bulletGameObjects[i] as GameObject;
                // Destroyed bullets compare equal to null and are removed from both arrays.
                if (g == null)
                {
                    bulletGameObjects.RemoveAt(i);
                    bulletLifetimes.RemoveAt(i);
                    continue;
                }

                var hitInfo = new RaycastHit();
                
                // to handle high velocities and small distances, we use raycasting.
                var raycastHit = Physics.Raycast(g.transform.position, g.transform.forward, out hitInfo, bulletSpeed * deltaTime);
                if (raycastHit)
                {
                    var hr_ref = (HandleBulletCollision) g.GetComponent(typeof(HandleBulletCollision));
                    // The struck collider is passed to HandleBulletCollision before the bullet is
                    // destroyed, so the hit handling can use the object that was hit.
                    hr_ref.HandleCollisionContact(hitInfo.collider);
                    GameObject.Destroy(g);
                    bulletGameObjects.RemoveAt(i);
                    bulletLifetimes.RemoveAt(i);
                    continue;
                }

                // move forward
                g.transform.position += g.transform.forward * (bulletSpeed * deltaTime);

                // handle rocket lifetimes
                var g_currBulletLifetime = (float) bulletLifetimes[i];
                g_currBulletLifetime += deltaTime;
                bulletLifetimes[i] = g_currBulletLifetime;

                // An expired bullet is simply destroyed, with no expire handler, unlike the
                // launcher's rockets.
                if (g_currBulletLifetime > this.bulletMaxLifetimeSecs)
                {
                    GameObject.Destroy(g);
                    bulletGameObjects.RemoveAt(i);
                    bulletLifetimes.RemoveAt(i);
                    continue;
                }
            }
        }
    }
}
