/*
 * Binds the named children of a score prefab to a label, mark nodes, sprites and a tween, then
 * reveals them on timers. Each GameObjectData passed to SetupByGameObjectData is matched by name,
 * and InitializeAfterSetupGameObjectList then hides every mark node that was found. Each Set* call
 * picks its sprites at once but starts its own coroutine to show the node later. PlayTween runs
 * separately from the marks, so marks and score keep their own delays. These coroutines run on
 * this MonoBehaviour and stop if its GameObject is deactivated.
 */
using System;
using System.Collections;
using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// A damage (or heal) score popping up over a unit: the number and its marks (weak, resist,
/// critical, overkill, invalid). The marks show after their delay; the score plays its tween
/// after its delay and removes itself through the callback.
/// </summary>
public class DamageScoreComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Only SetupByGameObjectData assigns these fields, so a name the prefab lacks leaves its field
    /// null.
    /// </summary>
    UILabel scoreLabel;
    GameObject weakNode;
    GameObject resistNode;
    GameObject criticalNode;
    GameObject overKillNode;
    GameObject invalidNode;
    UISprite weakElementSprite;
    UISprite weakMarkSprite;
    UISprite resistElementSprite;
    UISprite resistMarkSprite;
    UISprite invalidMarkSprite;
    Art_UIPlayTweens scoreTween;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        // The base call runs first; names not listed here are ignored.
        switch (obj.name)
        {
            case "text0":
                scoreLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "node0":
                weakNode = obj.obj;
                break;
            case "node1":
                resistNode = obj.obj;
                break;
            case "node2":
                criticalNode = obj.obj;
                break;
            case "node3":
                overKillNode = obj.obj;
                break;
            case "node4":
                invalidNode = obj.obj;
                break;
            case "icon0":
                weakElementSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon1":
                weakMarkSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon2":
                resistElementSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon3":
                resistMarkSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon4":
                invalidMarkSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "tween0":
                scoreTween = obj.obj.GetComponent<Art_UIPlayTweens>();
                break;
        }
    }

    /// <summary>
    /// All marks start hidden.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        // Marks stay hidden until a Set* call's coroutine activates them.
        SetActiveIfAny(weakNode, false);
        SetActiveIfAny(resistNode, false);
        SetActiveIfAny(criticalNode, false);
        SetActiveIfAny(overKillNode, false);
        SetActiveIfAny(invalidNode, false);
    }

    public void SetDamageScore(uint damage)
    {
        // Written as a plain decimal with no separators: 1234 shows as "1234".
        scoreLabel.text = damage.ToString();
    }

    /// <summary>
    /// NONE hides the element or mark sprite of the weak mark.
    /// </summary>
    public void SetWeak(eSUBATTRIBUTE element, eMARKCATEGORY mark, float delay)
    {
        // The sprites are chosen before the node is shown, so the mark is already complete when it
        // appears.
        SetElementAndMark(weakElementSprite, weakMarkSprite, element, mark);
        StartCoroutine(ShowAfter(weakNode, delay));
    }

    public void SetResist(eSUBATTRIBUTE element, eMARKCATEGORY mark, float delay)
    {
        SetElementAndMark(resistElementSprite, resistMarkSprite, element, mark);
        StartCoroutine(ShowAfter(resistNode, delay));
    }

    public void SetInvalid(eMARKCATEGORY mark, float delay)
    {
        // The invalid mark has no element sprite; passing null makes SetElementAndMark skip the
        // element part.
        SetElementAndMark(null, invalidMarkSprite, eSUBATTRIBUTE.NONE, mark);
        StartCoroutine(ShowAfter(invalidNode, delay));
    }

    public void SetCritical(float delay)
    {
        StartCoroutine(ShowAfter(criticalNode, delay));
    }

    public void SetOverKill(float delay)
    {
        StartCoroutine(ShowAfter(overKillNode, delay));
    }

    /// <summary>
    /// Hidden until delay, the score then shows and plays its tween for time seconds before
    /// onComplete.
    /// </summary>
    public void PlayTween(float time, Action onComplete, float delay)
    {
        StartCoroutine(PlayProgress(time, onComplete, delay));
    }

    IEnumerator PlayProgress(float time, Action onComplete, float delay)
    {
        // The label is disabled first so the score is not visible during the delay.
        scoreLabel.enabled = false;
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        scoreLabel.enabled = true;
        if (scoreTween != null)
        {
            scoreTween.Play();
        }
        // The wait is time seconds whatever the tween's own length is. With delay 0.5 and time 1,
        // onComplete runs about 1.5 seconds after the call.
        yield return new WaitForSeconds(time);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    IEnumerator ShowAfter(GameObject node, float delay)
    {
        // A delay of zero or less shows the node in the same frame as the call.
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        // A node the prefab lacks is skipped here, so its Set* call shows nothing.
        SetActiveIfAny(node, true);
    }

    static void SetElementAndMark(UISprite elementSprite, UISprite markSprite, eSUBATTRIBUTE element, eMARKCATEGORY mark)
    {
        if (elementSprite != null)
        {
            // For NONE the sprite is disabled, but its name is still set from NONE.
            elementSprite.enabled = element != eSUBATTRIBUTE.NONE;
            elementSprite.spriteName = SpriteNameFormat.GetSmallElementTextSpriteName(element);
        }
        // markSprite is used without a null check, so each Set* call that passes a mark needs its
        // mark icon in the prefab.
        markSprite.enabled = mark != eMARKCATEGORY.NONE;
        markSprite.spriteName = SpriteNameFormat.GetSmallSkillMarkSpriteName(mark);
    }

    /// <summary>
    /// The score prefabs differ (miss and heal have no marks), so a missing node is skipped.
    /// </summary>
    static void SetActiveIfAny(GameObject node, bool isActive)
    {
        if (node != null)
        {
            node.SetActive(isActive);
        }
    }
}
