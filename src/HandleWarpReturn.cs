/*
 * When an object tagged Player enters this trigger, asks the game descriptor to warp the players
 * back to the two return points. The coroutine runs on the descriptor, so its lifetime is tied to
 * that object, not this trigger.
 */
using UnityEngine;

[System.Serializable]
public class HandleWarpReturn : MonoBehaviour
{
    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    public  GameObject player1WarpReturn;
    public  GameObject player2WarpReturn;

    void Start ()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = gameDescriptor.GetComponent(typeof(HandleGameDescriptor)) as HandleGameDescriptor;
    }

    void OnTriggerEnter( Collider collisionInfo )
    {
        if ( collisionInfo.gameObject.tag == "Player" )
            {
            ( handleGameDescriptorComponent ).StartCoroutine( handleGameDescriptorComponent.HandlePlayerWarpFromBaseGrab(player1WarpReturn.transform, player2WarpReturn.transform) );
            }
    }
}
