/*
 * Handles the stage-select back button. Setup takes the in/out tweens from the playTween child and
 * hooks btn_return's click to OnReturnButtonDelegate, which the owner assigns. Play runs the tween
 * for the given type.
 */
using LANRIVEX;
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージセレクトの戻るボタン
/// </summary>
public class ReturnButtonPanelComponent : GameObjectListComponentBase
{
    public enum eAnimType : byte
    {
        In,
        Out
    }

    private Art_GameObjectList tweensRoot;
    public Action OnReturnButtonDelegate;

    /// <summary>
    /// Keyed by the enum cast to byte; it stays empty until playTween is set up, so Play before
    /// then does nothing.
    /// </summary>
    private Dictionary<byte, Art_UIPlayTweens> animations = new Dictionary<byte, Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "playTween":
                tweensRoot = obj.obj.GetComponent<Art_GameObjectList>();
                animations[(byte)eAnimType.In] = tweensRoot.FindByName("anim_in").GetComponent<Art_UIPlayTweens>();
                animations[(byte)eAnimType.Out] = tweensRoot.FindByName("anim_out").GetComponent<Art_UIPlayTweens>();
                break;
            case "btn_return":
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, OnReturnButton);
                break;
        }
    }

    private void OnReturnButton()
    {
        // With no delegate assigned, the click is ignored.
        if (OnReturnButtonDelegate != null) { OnReturnButtonDelegate(); }
    }

    public void Play(eAnimType type)
    {
        if (animations.ContainsKey((byte)type)) { animations[(byte)type].Play(); }
    }
}
