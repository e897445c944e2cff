/*
 * Toggles this object's renderer for a blink effect; isHitGobj objects show when flag is true, and
 * others show when it is false.
 */
using System;
using UnityEngine;

[Serializable]
public class HandlePlayerBlink : MonoBehaviour {
	public bool isHitGobj;

	public virtual void ShowBlink (bool flag) {
		if (isHitGobj) {
			gameObject.renderer.enabled = flag;
		}
		else {
			gameObject.renderer.enabled = !flag;
		}
	} // ShowBlink

} // HandlePlayerBlink
