/*
 * Spawns a copy of the gobj prefab at this object's position with a random rotation and gives it a
 * random flat velocity through BurstHandler.Launch. From then on the spawned piece moves and
 * expires by itself. Start looks up the shared HandleGameDescriptor.
 */
using UnityEngine;

[System.Serializable]
public class BurstEmitterHandler : MonoBehaviour
{
    public GameObject gobj = null;
    public int nos = 1;
    public float lifetimeSecs = 2.0f;
    public float initialVelocityMS = 5.0f;
    public float gravity = 0.25f;

    private RotateGameObject[] listOfGobjs;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    public virtual void Start()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        this.handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
    }

    public virtual void Update()
    {
        if (handleGameDescriptorComponent.isGamePaused)
        {
            return;
        }
    }

    public virtual void Launch(Transform launchTransform)
    {
        // insideUnitCircle returns a point of length at most 1, so speed ranges from 0 to
        // initialVelocityMS. With 5, a sample of (0.6, -0.8) becomes (3, -4); it goes into x and z
        // with y at 0, so the burst spreads flat.
        Vector2 flightOffsetMS = Random.insideUnitCircle * initialVelocityMS;
        Vector3 vel;
        vel.x = flightOffsetMS.x;
        vel.y = 0;
        vel.z = flightOffsetMS.y;
        
        GameObject g;
        g = (GameObject) Instantiate(gobj, this.gameObject.transform.position, Random.rotation); 
        if (g != null)
        {
            BurstHandler r;
            r = (BurstHandler) g.GetComponent(typeof(BurstHandler));
            if (r != null)
            {
                r.Launch(vel); 
            }
        }
    }
}
