/*
 * When a player enters this trigger, sends DisableAllTriggers to this object and its parents, then
 * starts the descriptor's coroutine that warps both players to this trigger's two targets.
 * DisableTrigger switches off this object's SphereCollider, so it detects no further entries.
 */
using UnityEngine;

[System.Serializable]
public class HandleWarpToBase : MonoBehaviour
{
    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    public  GameObject player1WarpTarget;
    public  GameObject player2WarpTarget;

    void Start ()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = gameDescriptor.GetComponent(typeof(HandleGameDescriptor)) as HandleGameDescriptor;
    }

    void OnTriggerEnter( Collider collisionInfo )
    {
        if ( collisionInfo.gameObject.tag == "Player" )
            {
            gameObject.SendMessageUpwards("DisableAllTriggers");
            ( handleGameDescriptorComponent ).StartCoroutine( handleGameDescriptorComponent.HandlePlayerWarpToBaseGrab(player1WarpTarget.transform, player2WarpTarget.transform) );
            }
    }

    public virtual void DisableTrigger()
    {
        SphereCollider sphereColliderComponent = gameObject.GetComponent(typeof(SphereCollider)) as SphereCollider;
        sphereColliderComponent.enabled = false;
    }
}
