/*
 * Keeps the credits_roll animation looping by restarting it on any frame where it is not playing.
 */
using UnityEngine;

[System.Serializable]
public class play_credits_roll : MonoBehaviour
{
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        if (!animation.IsPlaying("credits_roll"))
        {
            animation.Play("credits_roll");
        }
    }
}
