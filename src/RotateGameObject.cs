/*
 * Spins its object at set degrees per second on each axis, skipping paused frames. Rates are
 * multiplied by frame time, so 120 degrees per second on Y turns 2 degrees per frame at 60 frames
 * per second.
 */
using UnityEngine;

[System.Serializable]
public class RotateGameObject : MonoBehaviour
{
    public float rotateDegPerSecX;
    public float rotateDegPerSecY = 120;
    public float rotateDegPerSecZ;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    void Start()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = gameDescriptor.GetComponent(typeof(HandleGameDescriptor)) as HandleGameDescriptor;
    }

    void Update()
    {
        if ( handleGameDescriptorComponent.isGamePaused == true )
            {
            return;
            }

        float deltaTime = Time.deltaTime;

        float x = rotateDegPerSecX * deltaTime;
        float y = rotateDegPerSecY * deltaTime;
        float z = rotateDegPerSecZ * deltaTime;

        gameObject.transform.Rotate(x, y, z);
    }
}
