/*
 * Spins the boss around its up axis and counts the eyes that report through ReportEyeDestroyed.
 * Each destroyed eye slows the spin, and the fourth sets off a final explosion and an EndFight
 * broadcast. Start broadcasts StartFight so that child turrets and launchers begin firing.
 */
using UnityEngine;

[System.Serializable]
public class HandleBossSpiral : MonoBehaviour
{
    public GameObject explosion = null;
    public GameObject finalExplosion = null;

    private float baseTurnRateDps = 30.0f;
    private float turnRateModifier = 1.0f;
    private int eyesDestroyed = 0;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;
    private int enemyID = 3;

    public virtual void Start()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));

        BeginFight();
    }

    public virtual void Update()
    {
        if (handleGameDescriptorComponent.isGamePaused)
        {
            return;
        }

        float dt = Time.deltaTime;
        // At 30 degrees per second: no eyes lost gives 30, two give 15, and four give 0, so the
        // boss stops turning.
        float dtras = baseTurnRateDps * dt * (1f - (eyesDestroyed * 0.25f));
        this.transform.Rotate(Vector3.up, dtras);
    }

    public virtual void BeginFight()
    {
        this.gameObject.BroadcastMessage("StartFight");
    }

    public virtual void EndFight()
    {
        this.gameObject.BroadcastMessage("QuitFight");
    }

    public virtual void ReportEyeDestroyed(GameObject gobj)
    {
        // The cap holds the count at 4, so the slowdown factor stops at zero instead of going
        // negative.
        if (eyesDestroyed < 4)
        {
            eyesDestroyed++;
        }

        Vector3 explodeLocation = gobj.transform.position;
        explodeLocation.y += 0.5f;
        Instantiate(explosion, explodeLocation, gobj.transform.rotation);

        if (eyesDestroyed == 4)
        {
            Vector3 fexpLoc = this.transform.position;
            fexpLoc.y += 2;
            Instantiate(finalExplosion, fexpLoc, this.transform.rotation);
            
            // BroadcastMessage also reaches this object, so its own EndFight runs and broadcasts
            // QuitFight to the children.
            this.gameObject.BroadcastMessage("EndFight");
        }        
    }
}
