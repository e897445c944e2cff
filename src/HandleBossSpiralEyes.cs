/*
 * Switches a boss eye piece between its live and dead looks. On a hit from shooter 1 or 2, a live
 * piece reports to an ancestor's ReportEyeDestroyed. It then broadcasts ShowDeadState(true) down
 * its hierarchy, which hides live pieces and shows pieces flagged showsDeadState. Renderer and
 * collider are switched together.
 */
using UnityEngine;

[System.Serializable]
public class HandleBossSpiralEyes : MonoBehaviour
{
    public bool showsDeadState = false;

    public virtual void Start()
    {
        
    }

    public virtual void Update()
    {

    }

    public virtual void ShowDeadState(bool flag)
    {
        if (showsDeadState)
        {
            this.gameObject.renderer.enabled = flag;
            if (this.gameObject.collider != null)
            {
                this.gameObject.collider.enabled = flag;
            }
        }
        else 
        {
            this.gameObject.renderer.enabled = !flag;
            if (this.gameObject.collider != null)
            {
                this.gameObject.collider.enabled = !flag;
            }
        }
    }

    public virtual void ReportDestroyed()
    {
        // Dead-state pieces ignore reports, so a hit on them changes nothing.
        if (!showsDeadState)
        {
            this.SendMessageUpwards("ReportEyeDestroyed", this.gameObject);
            this.gameObject.BroadcastMessage("ShowDeadState", true);
        }
    }

    public virtual void HandleBulletHit(int shooterID)
    {
        if (shooterID == 1 || shooterID == 2)
        {
            ReportDestroyed();
        }
    }
}
