/*
 * Acts as a pickup that, once activated for a player, scores through the shared descriptor, hides
 * itself and shows a hint image on screen for about three seconds before destroying itself.
 * ActivateHint sets the countdown and screen position. Update runs the countdown except while the
 * game is paused or warping, and OnGUI draws the image while the picked flag is set.
 */
using System;
using UnityEngine;

[Serializable]
public class HandleQuestionMark : MonoBehaviour {
	public Texture image;
	bool isPicked;
	const float showDurationSecs = 3.0f;
	float currDuration;
	GameObject gameDescriptor;
	HandleGameDescriptor handleGameDescriptorComponent;
	int screenX;
	int screenY;

	public virtual void Start () {
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent("HandleGameDescriptor");

	} // Start
	
	public virtual void Update () {
		if (handleGameDescriptorComponent.isGamePaused ||
		    handleGameDescriptorComponent.isWarping) {
			return;
		}
		
		float deltaTime = Time.deltaTime;
		
		// counting down now
		if (isPicked) {
			// Because the test is >= 0, the object is destroyed on the first frame after the timer
			// drops below zero, so the image shows for slightly more than three seconds of
			// unpaused time.
			if (currDuration >= 0) {
				currDuration -= deltaTime;
			}
			else {
				Destroy(gameObject);
			}
		}
	} // Update
	
	public virtual void OnGUI () {
		if (isPicked) {
			GUI.DrawTexture(new Rect(screenX, screenY, image.width, image.height), image, ScaleMode.ScaleToFit, true);
            }
	} // OnGUI
	
	public virtual void ActivateHint (int playerID) {
		handleGameDescriptorComponent.ScoreQuestionMark(playerID);
		
		gameObject.renderer.enabled = false;
		// Disabling the collider stops a second pickup while the image is still on screen.
		gameObject.collider.enabled = false;
		currDuration = showDurationSecs;
		isPicked = true;
		if (playerID == 1) {
			// For example, with screen width 800 and image width 100, player 1 gets
			// 400-50-100-50=200 and any other ID gets 400-50+100+50=500, so the two images sit
			// mirrored about the centre.
			screenX = Screen.width/2 - image.width/2 - image.width - image.width/2;
		}
		else {
			screenX = Screen.width/2 - image.width/2 + image.width + image.width/2;
		}
		screenY = Screen.height/2 - image.height/2;
	} // ActivateHint
} // HandleQuestionMark
