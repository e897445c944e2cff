/*
 * Plays a gate-opening sound and animation on a named level-exit object, at most once per
 * component. Start locates the shared HandleGameDescriptor and the exit object by name, and
 * OpenGate then uses the descriptor's sound settings before playing the exit's Base Stack
 * animation.
 */
using System;
using UnityEngine;

[Serializable]
public class HandleGateOpening : MonoBehaviour {
	public AudioClip gateOpeningSoundEffect;
	GameObject gateExitGobj;
	bool isGateOpen;
	GameObject gameDescriptor;
	HandleGameDescriptor handleGameDescriptorComponent;

	public virtual void Start () {
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent("HandleGameDescriptor");
		gateExitGobj = GameObject.Find("blueLevelExit2_m");
	
	} // Start
	
	public virtual void Update () {

	} // Update

	public virtual void OpenGate () {
		// The isGateOpen latch turns repeat calls into no-ops, so the sound and animation do not
		// restart.
		if (isGateOpen) return;

		if (handleGameDescriptorComponent.GetGlobalSfxSetting()) {
			// The sound is played only when the global sound-effects setting is on, and at the
			// global volume.
			audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
			audio.PlayOneShot(gateOpeningSoundEffect);
		}
		gateExitGobj.animation.Play("Base Stack");
		isGateOpen = true;
	} // OpenGate

} // HandleGateOpening
