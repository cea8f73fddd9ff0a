/*
 * Drives one standing character portrait made of a body sprite and a face sprite, plus tween sets
 * for entering from the right, left or bottom and one tween set for shaking. Setup swaps in new
 * sprites and, for animated entrances, hides them first. Appear and Exit play the matching
 * entrance tween forward or reversed, and IsAnimationPlaing stays true until the tween's
 * completion callback clears it, so a caller can poll it. Visibility changes are deferred to the
 * next fixed update by a coroutine, and hiding also stops the linked effect. LinkEffect keeps at
 * most one active effect, attached to the body or the face.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScenarioCharacterComponent : GameObjectListComponentBase
{
    public enum eEFFECT_TARGET : int
    {
          NONE
        , BODY
        , FACE
    }

    private UI2DSprite bodySprite;

    private UI2DSprite faceSprite;

    /// <summary>
    /// Keyed only by RIGHT, LEFT and UNDER, filled from tween0 to tween2. Exit maps the reverse
    /// values onto these same keys, so an entrance value with no entry here makes Appear and Exit
    /// do nothing.
    /// </summary>
    private Dictionary<LANRIVEX.Tables.Scenario.eENTRANCE, Art_UIPlayTweens> appearAction = new Dictionary<LANRIVEX.Tables.Scenario.eENTRANCE, Art_UIPlayTweens>();

    private Art_UIPlayTweens shakeAction;

    private UIPanel panel;

    private ScenarioEffectController activeEffect;

    /// <summary>
    /// True from the start of an Appear or Exit tween until that tween's completion callback runs.
    /// The scenario polls it to wait for every stand.
    /// </summary>
    public bool IsAnimationPlaing
    {
        get;
        private set;
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();

        // The panel comes from this same GameObject, and SetCurring relies on it being set before
        // it is called.
        panel = gameObject.GetComponent<UIPanel>();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            // Both sprites start disabled, so nothing shows until Appear enables them.
            case "icon0":   bodySprite = obj.obj.GetComponent<UI2DSprite>(); bodySprite.enabled = false;   break;
            case "icon1":   faceSprite = obj.obj.GetComponent<UI2DSprite>(); faceSprite.enabled = false;   break;
            case "tween0":   appearAction.Add(LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT, obj.obj.GetComponent<Art_UIPlayTweens>());   break;
            case "tween1":   appearAction.Add(LANRIVEX.Tables.Scenario.eENTRANCE.LEFT, obj.obj.GetComponent<Art_UIPlayTweens>());   break;
            case "tween2":   appearAction.Add(LANRIVEX.Tables.Scenario.eENTRANCE.UNDER, obj.obj.GetComponent<Art_UIPlayTweens>());   break;
            // Dictionary.Add throws if two children share the same tween name.
            case "tween3":   shakeAction = obj.obj.GetComponent<Art_UIPlayTweens>();   break;
        }
    }

    private void ShowSprits(bool isShow)
    {
        StartCoroutine(WaitFixUpdateToShowSprits(isShow));
    }

    private IEnumerator WaitFixUpdateToShowSprits(bool isShow)
    {
        // The enabled flags change only after the next fixed update, not at the call. A hide
        // queued by Setup and a show queued by Appear therefore both land later than the calls
        // that made them.
        yield return new WaitForFixedUpdate();

        faceSprite.enabled = isShow;
        bodySprite.enabled = isShow;

        // The effect is stopped but stays referenced, so a later LinkEffect with the same
        // controller returns early without replaying it.
        if (!isShow && activeEffect != null)
        {
            activeEffect.Stop();
        }
    }

    public void SetCurring(bool isCenter)
    {
        // The center stand draws unclipped, and the side stands use soft clipping on their panel.
        panel.clipping = isCenter ? UIDrawCall.Clipping.None : UIDrawCall.Clipping.SoftClip;
    }

    public void Setup(Sprite body, Vector2 faceOffset, Sprite face, LANRIVEX.Tables.Scenario.eENTRANCE entranceType)
    {
        // Only the three animated entrances hide the sprites first. Any other value swaps the
        // sprites while keeping the current visibility.
        switch(entranceType)
        {
            case LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT:
            case LANRIVEX.Tables.Scenario.eENTRANCE.LEFT:
            case LANRIVEX.Tables.Scenario.eENTRANCE.UNDER:
                ShowSprits(false);
            break;
        }

        faceSprite.sprite2D = face;
        bodySprite.sprite2D = body;

        faceSprite.MakePixelPerfect();
        // MakePixelPerfect resizes each widget to its new sprite before the face is positioned.
        bodySprite.MakePixelPerfect();

        faceSprite.transform.localPosition = new Vector3(faceOffset.x, faceOffset.y, 0f);
    }

    public void Appear(LANRIVEX.Tables.Scenario.eENTRANCE entranceType)
    {
        // INSTANT snaps the stand to its parent's origin and shows it without setting
        // IsAnimationPlaing, so WaitCharacterAnimationEnd never waits on it.
        if(entranceType == LANRIVEX.Tables.Scenario.eENTRANCE.INSTANT)
        {
            this.transform.localPosition = Vector3.zero;
            ShowSprits(true);
            return;
        }

        if(appearAction.ContainsKey(entranceType))
        {
            IsAnimationPlaing = true;

            ShowSprits(true);
            // The direction must be reset because Exit may have left the same tween set to play in
            // reverse.
            appearAction[entranceType].twPlayReverse = false;
            appearAction[entranceType].Play(() =>
            {
                IsAnimationPlaing = false;
            });
        }
    }

    public void SetMask(bool enable)
    {
        // Gray dims a character that is not in focus, and white restores normal colour on both
        // sprites.
        Color c = (enable) ? Color.gray : Color.white;
     
        faceSprite.color = c;
        bodySprite.color = c;
    }

    public void Exit(LANRIVEX.Tables.Scenario.eENTRANCE entranceType)
    {
        if(entranceType == LANRIVEX.Tables.Scenario.eENTRANCE.INSTANT_REVERCE)
        {
            ShowSprits(false);
            return;
        }

        LANRIVEX.Tables.Scenario.eENTRANCE revercePosType;
        // Each reverse value reuses its entrance tween played backwards. For example, LEFT_REVERCE
        // replays the LEFT tween so the character leaves the way it came. Any other value,
        // including the plain entrance values, returns with nothing changed.
        switch (entranceType)
        {
            case LANRIVEX.Tables.Scenario.eENTRANCE.LEFT_REVERCE:
                revercePosType = LANRIVEX.Tables.Scenario.eENTRANCE.LEFT;
            break;
            case LANRIVEX.Tables.Scenario.eENTRANCE.UNDER_REVERCE:
                revercePosType = LANRIVEX.Tables.Scenario.eENTRANCE.UNDER;
            break;
            case LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT_REVERCE:
                revercePosType = LANRIVEX.Tables.Scenario.eENTRANCE.RIGHT;
            break;
            default:
            return;
        }

        if (appearAction.ContainsKey(revercePosType))
        {
            IsAnimationPlaing = true;
            appearAction[revercePosType].twPlayReverse = true;
            appearAction[revercePosType].Play(() =>
            {
                IsAnimationPlaing = false;
                // The sprites are hidden only after the reverse tween completes, so the character
                // stays visible while it moves out.
                ShowSprits(false);
            });
        }
    }

    public void LinkEffect(ScenarioEffectController effect)
    {
        if (activeEffect != null)
        {
            // Linking the same controller again is a no-op, while a different one stops the
            // previous effect first.
            if (activeEffect == effect)
            {
                return;
            }

            activeEffect.Stop();
        }

        activeEffect = effect;
        // Passing null only detaches the previous effect.
        if(activeEffect == null)
        {
            return;
        }

        // Link types other than body and face store the effect without playing it here.
        switch (activeEffect.Master.linkType)
        {
            case LANRIVEX.Tables.ScenarioEffect.eLINKTYPE.CHARACTER_BODY:
                LiskSprite(bodySprite, activeEffect);
            break;

            case LANRIVEX.Tables.ScenarioEffect.eLINKTYPE.CHARACTER_FACE:
                LiskSprite(faceSprite, activeEffect);
            break;
        }
    }

    private void LiskSprite(UI2DSprite sprite, ScenarioEffectController effect)
    {
        Vector2 offset = Vector2.zero;

        if(sprite != null && sprite.sprite2D != null)
        {
            // The offset is half the texture rect with y negated. For example, a 200x400 rect
            // gives (100, -200). It stays zero when there is no sprite image.
            offset = sprite.sprite2D.textureRect.size * 0.5f;
            offset.y = -offset.y;
        }

        effect.Play(sprite.transform, offset);
    }

    public void Shake()
    {
        // The shake tween does not touch IsAnimationPlaing, so waiting for animations does not
        // include shakes.
        shakeAction.Play();
    }
}
