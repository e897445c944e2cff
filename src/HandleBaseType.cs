/*
 * Sends DisableTrigger to every component on this object and its children.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HandleBaseType : MonoBehaviour
{
public virtual void DisableAllTriggers(){
BroadcastMessage("DisableTrigger");
}
public virtual void Main() { }
}
