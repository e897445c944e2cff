/*
 * Moves one burst piece on each unpaused frame, using the velocity set by Launch, and lets it sink
 * and slow until its lifetime ends or it enters a trigger. It then plays its sound if sfx is
 * enabled and destroys itself. Awake finds the game descriptor so it is ready before Launch is
 * called.
 */
using UnityEngine;

[System.Serializable]
public class BurstHandler : MonoBehaviour
{
    public float lifetimeSecs = 2.0f;
    public float gravity = 0.25f;
    public float initialVelocityMS = 5.0f;
    public float velocityLossFactorPerSec = 0.75f;

    private float currLifetimeLeft;
    private Vector3 velocityVector;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    public virtual void Awake()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
    }

    public virtual void Update()
    {
        if (handleGameDescriptorComponent.isGamePaused)
            return;

        float dt = Time.deltaTime;
        // Only Launch sets currLifetimeLeft. Without Launch the field starts at 0, and the piece
        // dies on its first unpaused frame.
        currLifetimeLeft -= dt;

        if (currLifetimeLeft > 0)
        {
            this.gameObject.transform.position = this.gameObject.transform.position + this.velocityVector * dt;
            
            // Gravity moves the position down directly, at gravity units per second; it never
            // changes the velocity.
            float newy = this.gameObject.transform.position.y - gravity * dt;
            var np = this.gameObject.transform.position;
            np.y = newy;
            this.gameObject.transform.position = np;
            
            // Both factors apply once per frame, so the result depends on frame rate. With 0.75,
            // velocity drops to about 0.056 of its start after ten frames, and gravity grows 5%
            // each frame.
            velocityVector *= velocityLossFactorPerSec;
            gravity *= 1.05f;
        }
        else
        {
            Die();
        }

    }

    public virtual void Die()
    {
        if (handleGameDescriptorComponent.GetGlobalSfxSetting())
        {
            this.audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
            // Played from an object of its own, so the sound is not cut off when this piece is
            // destroyed below.
            AudioSource.PlayClipAtPoint(this.audio.clip, this.transform.position, this.audio.volume);
        }

        GameObject.Destroy(this.gameObject);
    }

    public virtual void Launch(Vector3 initialVelocity)
    {
        currLifetimeLeft = lifetimeSecs;
        velocityVector = initialVelocity;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        Die();
    }
}
