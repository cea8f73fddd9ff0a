using System;
using UnityEngine;

/// <summary>
/// Receives the animation event placed at the end of a clip of this object's animation and
/// reports which clip has finished.
/// </summary>
public class AnimationFinishEventTrigger : MonoBehaviour
{
    public event Action<string> OnFinishAnimation;

    /// <summary>
    /// Called by the animation event, with the clip's name as its parameter.
    /// </summary>
    public void AnimationFinish(string clipName)
    {
        if (OnFinishAnimation != null)
        {
            OnFinishAnimation(clipName);
        }
    }
}
