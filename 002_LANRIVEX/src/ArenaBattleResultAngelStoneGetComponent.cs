/*
 * Shows a result panel with two table-driven labels. Once its open tween finishes, it plays sound
 * effect 3001, calls OnTapValid, then waits up to two seconds or until IsSkip turns true, and sets
 * IsDone. SetupByGameObjectData must have registered tween0 and tween1 before Open or
 * CloseAnimation runs, because both look up the anim dictionary directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

public class ArenaBattleResultAngelStoneGetComponent : ArenaBattleResultProgressComponent
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }
    
    /// <summary>
    /// Seconds counted down in Progress by each frame's Time.deltaTime.
    /// </summary>
    private const float waitTime = 2.0f;
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch(obj.name) {
        case "label0":
            var label0 = obj.obj.GetComponent<UILabel>();
            label0.text =  LANRIVEX.Tables.String.ConvertString(328731u);
            break;
        case "label1":
            var label1 = obj.obj.GetComponent<UILabel>();
            label1.text =  LANRIVEX.Tables.String.ConvertString(394167u);
            break;
        case "tween0":
            // Dictionary.Add throws if a second child with the same name is registered.
            this.anim.Add(eANIMATION.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween1":
            this.anim.Add(eANIMATION.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        default:
            break;
        }
    }
    
    public override void Open(UIArenaBattleResultData resultData)
    {
        // Progress starts only from the completion callback, so the countdown never overlaps the
        // open tween.
        this.anim[eANIMATION.OPEN].Play(() => {
            StartCoroutine(this.Progress());
        });
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get
        {
            return this.anim[eANIMATION.CLOSE];
        }
    }
    
    private IEnumerator Progress()
    {
        G.audioManager.PlaySE( 3001, eSOUNDPRIORITY.SYSTEM_SE );
        this.OnTapValid();
        
        float time = waitTime;
        
        // At a steady 60 fps the loop yields about 120 frames before IsDone, unless IsSkip ends it
        // earlier.
        while(0.0f < time && this.IsSkip == false) {
            time -= Time.deltaTime;
            yield return null;
        }
        
        this.IsDone = true;
    }
}
