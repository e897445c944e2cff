/*
 * Loops a door through its open and close animations once startTimeOffsetSecs of unpaused time has
 * passed. Whenever no animation is playing, the state advances: closed, opening, waiting for
 * timeDoorOpenSecs, open, closing, waiting for timeDoorClosedSecs, then closed again. The waiting
 * state keeps Update idle while a coroutine holds the door.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class HandleBaseInteriorDoor : MonoBehaviour
{
public float startTimeOffsetSecs;
public float timeDoorOpenSecs = 2.0f;
public float timeDoorClosedSecs = 2.0f;
private int doorStateOpen;
private int doorStateOpening = 1;
private int doorStateClosing = 2;
private int doorStateClosed = 3;
private int doorStateWaiting = 4;
private int doorState;
private float startTime;
private float elapsedTime;
private GameObject gameDescriptor;
private HandleGameDescriptor handleGameDescriptorComponent;
public virtual void Start(){
gameDescriptor = GameObject.Find("GameDescriptor");
handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
doorState = doorStateClosed;
startTime = Time.time;
}
public virtual void Update(){
if (handleGameDescriptorComponent.isGamePaused) {
return;
}
// Only unpaused time counts toward the offset, which staggers several doors.
elapsedTime += Time.deltaTime;
if (elapsedTime < startTimeOffsetSecs) {
return;
}
// The state advances only after the current animation finishes.
if (!animation.isPlaying) {
if (doorState == doorStateClosed) {
animation.Play("door_open", PlayMode.StopAll);
doorState = doorStateOpening;
} else {
if (doorState == doorStateOpen) {
animation.Play("door_close", PlayMode.StopAll);
doorState = doorStateClosing;
} else {
if (doorState == doorStateOpening) {
StartCoroutine(DelayDoorOpen());
} else {
if (doorState == doorStateClosing) {
StartCoroutine(DelayDoorClose());
}
}
}
}
}
}
public virtual IEnumerator DelayDoorOpen(){
// Switching to waiting first stops Update from starting another coroutine on the next frame.
doorState = doorStateWaiting;
yield return new WaitForSeconds(timeDoorOpenSecs);
doorState = doorStateOpen;
}
public virtual IEnumerator DelayDoorClose(){
doorState = doorStateWaiting;
yield return new WaitForSeconds(timeDoorClosedSecs);
doorState = doorStateClosed;
}
public virtual void Main() { }
}
