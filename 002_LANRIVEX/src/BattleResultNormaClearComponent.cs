/*
 * Plays the quota-clear step of the battle result sequence. Open plays a sound and the open tween.
 * When the tween completes, it starts Progress, which allows taps and sets IsDone after two
 * seconds or after the first tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;

/// <summary>
/// リザルト画面：ノルマ達成の演出Component. It waits two seconds, or a tap.
/// </summary>
public class BattleResultNormaClearComponent : BattleResultProgressComponent
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private const float waitTime = 2.0f;
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "tween0":
                // Dictionary.Add throws on a repeated tween name, so each name must occur once.
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public override void Open(UIBattleResultData resultData)
    {
        // Unlike the angel-stone step, the sound plays at once, before the open tween starts.
        G.audioManager.PlaySE(3001, eSOUNDPRIORITY.SYSTEM_SE);
        anim[eANIMATION.OPEN].Play(() => StartCoroutine(Progress()));
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get { return anim[eANIMATION.CLOSE]; }
    }

    private IEnumerator Progress()
    {
        // A tap during the open tween does nothing, because skipping is allowed only from here.
        OnTapValid();
        float time = waitTime;
        // time starts at 2.0 and loses each frame's deltaTime; a tap ends the loop on the next
        // frame.
        while (0.0f < time && !IsSkip)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        IsDone = true;
    }
}
