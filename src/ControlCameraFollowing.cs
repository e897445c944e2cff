/*
 * Each frame, places the camera above and behind the active players' tanks, which are found by
 * name. With one active player it follows that tank, with two it follows their midpoint, and with
 * none it does not move. The red tank is looked up again while player 2 is active and no reference
 * is held, because that tank may appear after Start.
 */
using UnityEngine;

[System.Serializable]
public class ControlCameraFollowing : MonoBehaviour
{
    private GameObject firstFocusObj, secondFocusObj;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    public virtual void Start()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));

        firstFocusObj = GameObject.Find("pfBlueTank");
        secondFocusObj = GameObject.Find("pfRedTank");
    }

    public virtual void Update()
    {
        var pos = this.transform.position;
        var tgtPos = new Vector3(0,0,0);
        
        if (handleGameDescriptorComponent.player2Active)
        {
            if (secondFocusObj == null)
            {
                secondFocusObj = GameObject.Find("pfRedTank");
            }
        }

        if (!handleGameDescriptorComponent.player1Active && !handleGameDescriptorComponent.player2Active)
            return;
        
        if (handleGameDescriptorComponent.player1Active && !handleGameDescriptorComponent.player2Active)
        {
            tgtPos = firstFocusObj.transform.position;
        }
        else if (!handleGameDescriptorComponent.player1Active && handleGameDescriptorComponent.player2Active)
        {
            tgtPos = secondFocusObj.transform.position;
        }
        else if (handleGameDescriptorComponent.player1Active && handleGameDescriptorComponent.player2Active)
        {
            // Averages each axis, so tank x values of 2 and 6 give a target x of 4.
            tgtPos.x = (firstFocusObj.transform.position.x + secondFocusObj.transform.position.x) / 2;
            tgtPos.y = (firstFocusObj.transform.position.y + secondFocusObj.transform.position.y) / 2;
            tgtPos.z = (firstFocusObj.transform.position.z + secondFocusObj.transform.position.z) / 2;
        }

        pos.x = tgtPos.x;
        // Uses a fixed offset of 14 up and 8 back along z, so a target at (4, 0, 10) puts the
        // camera at (4, 14, 2).
        pos.y = tgtPos.y + 14f;
        pos.z = tgtPos.z - 8f;        
        this.transform.position = pos;
    }
}
