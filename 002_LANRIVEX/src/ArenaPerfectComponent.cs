/*
 * Collects the perfect panel's open and close tweens by part name during setup, then plays either
 * one on request and passes on the optional completion callback.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The "perfect" announcement of an arena won without losing the obelisk.
/// </summary>
public class ArenaPerfectComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
    }

    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "tween0":
                // Dictionary.Add throws if a second part with the same name is registered, so each
                // tween name must appear once.
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public void PlayTween(eAnimationType type, Action onComplete = null)
    {
        // Throws KeyNotFoundException if the panel had no part for that type.
        Tweens[type].Play(onComplete);
    }
}
