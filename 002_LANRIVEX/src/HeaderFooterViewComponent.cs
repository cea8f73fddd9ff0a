/*
 * Plays the header and footer slide tweens registered from tween0 to tween3 and records whether
 * they were last asked to show. The show and hide methods always start the header and the footer
 * together.
 */
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using UniRx;
using UnityEngine;

/// <summary>
/// リストMVC用のヘッダ・フッターコンポーネント.
/// </summary>
public class HeaderFooterViewComponent : GameObjectListComponentBase
{

    /// <summary>
    /// Set before the tweens start, so it reports the last request, not whether an animation has
    /// finished.
    /// </summary>
    public bool IsShow { get; private set; }

    public enum eAnimationType
    {
        OpenHeader = 1,
        CloseHeader = 2,
        OpenFooter = 3,
        CloseFooter = 4,
    }

    Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "tween0":
                animations.Add(eAnimationType.OpenHeader, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eAnimationType.CloseHeader, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                animations.Add(eAnimationType.OpenFooter, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                animations.Add(eAnimationType.CloseFooter, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            default:
                break;
        }
    }

    void PlayAnimation(eAnimationType type)
    {
        // The indexer throws KeyNotFoundException if the matching tween child was never
        // registered.
        animations[type].Play();
    }

    /// <summary>
    /// すべて消す
    /// </summary>
    public void HideHeaderFooterAllWithAnimation()
    {
        IsShow = false;
        PlayAnimation(eAnimationType.CloseHeader);
        PlayAnimation(eAnimationType.CloseFooter);
    }

    /// <summary>
    /// すべて表示
    /// </summary>
    public void ShowHeaderFooterAllWithAnimation()
    {
        IsShow = true;
        PlayAnimation(eAnimationType.OpenHeader);
        PlayAnimation(eAnimationType.OpenFooter);
    }
}
