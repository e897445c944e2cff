/*
 * Spins its object like a fixed-rate rotator, but changes the speed when the nearest active tank
 * comes within two units. Inactive players count as 20 units away. The red tank is looked up again
 * once player 2 becomes active after Start.
 */
using UnityEngine;

[System.Serializable]
public class RotateGameObjectPlayerDistanceBased : MonoBehaviour
{
    public float rotateDegPerSecX;
    public float rotateDegPerSecY = 120;
    public float rotateDegPerSecZ;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    private GameObject targetObj1;
    private GameObject targetObj2;

    void Start()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = gameDescriptor.GetComponent(typeof(HandleGameDescriptor)) as HandleGameDescriptor;

        targetObj1 = GameObject.Find("pfBlueTank");
        targetObj2 = GameObject.Find("pfRedTank");
    }

    void Update()
    {
        if ( handleGameDescriptorComponent.isGamePaused == true )
            {
            return;
            }

        if ( handleGameDescriptorComponent.player2Active == true && targetObj2 == null )
            {
            targetObj2 = GameObject.Find("pfRedTank");
            }

        float deltaTime = Time.deltaTime;

        float x = rotateDegPerSecX * deltaTime;
        float y = rotateDegPerSecY * deltaTime;
        float z = rotateDegPerSecZ * deltaTime;

        float dist1 = 20f;
        if ( handleGameDescriptorComponent.CheckPlayerActive(1) == true )
            {
            dist1 = Vector3.Distance(gameObject.transform.position, targetObj1.transform.position);
            }

        float dist2 = 20f;
        if ( handleGameDescriptorComponent.CheckPlayerActive(2) == true )
            {
            dist2 = Vector3.Distance(gameObject.transform.position, targetObj2.transform.position);
            }

        // Only the closer tank affects the speed.
        float targetDist = Mathf.Min(dist1, dist2);

        float speedMult = 1f;

        // Inside two units, the multiplier is 8 times the remaining gap: 1.5 units gives 4 and 0.5
        // gives 12. Anything past 1.875 gives less than 1, which slows the spin just inside the
        // edge.
        if ( targetDist < 2 )
            {
            speedMult = (8f * ( 2f - targetDist ));
            }

        x *= speedMult;
        y *= speedMult;
        z *= speedMult;

        gameObject.transform.Rotate(x, y, z);
    }
}
