/*
 * Runs a two-step wipe: a coroutine plays the start tween, waits frame by frame for its completion
 * callback, then starts the end tween and calls the caller back at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WipeBlackComponent : GameObjectListComponentBase
{
    public enum eAnimationType
    {
        WipeStart = 1,
        WipeEnd = 2,
    }

    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "tween0":
                animations.Add(eAnimationType.WipeStart, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.WipeEnd, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            default:
                break;
        }
    }

    void PlayAnimation( eAnimationType type, Action OnAnimationEnd )
    {
        animations[type].Play(OnAnimationEnd);
    }

    /// <summary>
    /// Ｗｉｐｅ
    /// </summary>
    public void PlayWipe(Action onDirectionEnd)
    {
        StartCoroutine(WipeDirection(onDirectionEnd));
    }

    /// <summary>
    /// onDirectionEnd runs right after WipeEnd starts, not after it finishes, so the caller acts
    /// between the two tweens; a null callback throws here.
    /// </summary>
    IEnumerator WipeDirection(Action onDirectionEnd)
    {
        bool isAnimationWait = true;
        PlayAnimation(eAnimationType.WipeStart, () =>
        {
            isAnimationWait = false;
        });

        // Polls once per frame; if WipeStart never reports completion the coroutine never advances
        // and onDirectionEnd is never called.
        while (isAnimationWait)
        {
            yield return null;
        }

        PlayAnimation(eAnimationType.WipeEnd, null);

        onDirectionEnd();
        yield break;
    }
}
