using UnityEngine;

/// <summary>
/// Spins its object on all three axes at rates set randomly when it wakes.
/// </summary>
[System.Serializable]
public class RotateGameObjectRandom : MonoBehaviour
{
    private float rotateDegPerSecX;
    private float rotateDegPerSecY;
    private float rotateDegPerSecZ;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    /// <summary>
    /// Each instance picks its own 0 to 360 degrees per second per axis, so copies of one prefab
    /// spin out of step. The engine allows Random only once the object is loaded, not in a
    /// constructor.
    /// </summary>
    void Awake()
    {
        rotateDegPerSecX = Random.Range(0f, 360f);
        rotateDegPerSecY = Random.Range(0f, 360f);
        rotateDegPerSecZ = Random.Range(0f, 360f);
    }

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
