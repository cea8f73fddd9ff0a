/*
 * Plays one scenario entry at a time: a background, three character stands, a message window,
 * screen fades, screen effects, BGM, sound effects and voice. PlayScenario starts a coroutine that
 * loads the entry's assets through the ScenarioPlayer, sets the characters and background, and
 * runs the fade-in, screen effect, entrances and sounds. It then waits for the message to finish
 * before the exits and fade-out. IsDone turns true only at the very end, so callers poll it before
 * starting the next entry. Child objects are wired by name in SetupByGameObjectData, taps and the
 * auto toggle are forwarded to the message component, and the mode flags change loading and
 * whether the background layer may be hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Task;

public class ScenarioComponent : GameObjectListComponentBase
{
    public enum eANIMATION : byte
    {
          SCREEN_FADEIN = 1
        , SCREEN_FADEOUT
    }

    public enum eSTANDINGPOSITION : byte
    {
          LEFT
        , CENTER
        , RIGHT
    }

    private UI2DSprite backGround;

    private ScenarioMessageComponent messageComponent;

    private ScenarioEffectController screenEffect;

    private UnityEngine.GameObject backScreenRoot;

    private UIToggle autoToggle;

    private UISprite fadeSprite;

    /// <summary>
    /// Filled by AttachCharacter from node1 to node3. The methods below index LEFT, CENTER and
    /// RIGHT directly, so all three must be attached before a scenario plays, or a lookup throws.
    /// </summary>
    private Dictionary<eSTANDINGPOSITION, ScenarioCharacterComponent> characters = new Dictionary<eSTANDINGPOSITION,ScenarioCharacterComponent>();

    /// <summary>
    /// tween0 is wired to fade-out and tween1 to fade-in.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> screenFade = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    private ScenarioController.eMODE mode;

    private bool isBattleScenarioMode;

    /// <summary>
    /// Set when a fade tween starts and cleared by OnFadeEnd. PlayPreFade and PlayPostFade poll it
    /// every frame.
    /// </summary>
    public bool IsFading
    {
        get;
        private set;
    }
    
    /// <summary>
    /// False while PlayScenarioProgress runs, and true once the entry has finished, including its
    /// closing fade.
    /// </summary>
    public bool IsDone
    {
        get;
        private set;
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        UIButton button;

        switch (obj.name)
        {
            case "button0":
            {
                button = obj.obj.GetComponent<UIButton>();
                // The full-screen button forwards taps to the message component, which either
                // finishes typing or advances to the next line.
                EventDelegate.Add(button.onClick, new EventDelegate.Callback(OnTapScreen));
            }
            break;

            case "button1":
            {
                autoToggle = obj.obj.GetComponent<UIToggle>();
                // Auto mode starts off each time this child is wired, and every later change
                // pushes the toggle value to the message component.
                autoToggle.Set(false);
                EventDelegate.Add(autoToggle.onChange, new EventDelegate.Callback(()=>
                    {
                        OnTapAuto(autoToggle.value);
                    }));
            }
            break;

            case "list0":
            {
                messageComponent = obj.obj.AddComponent<ScenarioMessageComponent>();
            }
            break;

            case "icon0":   backGround = obj.obj.GetComponent<UI2DSprite>(); backGround.enabled = false;    break;

            case "node0":  break;    // ダミーはツールからGameObject消してます（2016/09/18現在）

            case "tween0":   screenFade.Add(eANIMATION.SCREEN_FADEOUT, obj.obj.GetComponent<Art_UIPlayTweens>());   break;
            case "tween1":   screenFade.Add(eANIMATION.SCREEN_FADEIN, obj.obj.GetComponent<Art_UIPlayTweens>());   break;

            case "node1":   AttachCharacter(eSTANDINGPOSITION.CENTER, obj.obj);   break;
            case "node2":   AttachCharacter(eSTANDINGPOSITION.LEFT, obj.obj);   break;
            case "node3":   AttachCharacter(eSTANDINGPOSITION.RIGHT, obj.obj);   break;

            case "node4":   backScreenRoot = obj.obj;   break;

            case "icon1":    fadeSprite = obj.obj.GetComponent<UISprite>();   break;
        }
    }

    private void AttachCharacter(eSTANDINGPOSITION posIndex, GameObject standPosition)
    {
        // Each stand position gets its own instance of the character prefab, parented under the
        // node, with its component added at runtime.
        var resource = Resources.Load("UI/Common/Component/pre_Pnl_talkCharactor") as GameObject;
        var go = GameObject.Instantiate(resource) as GameObject;
        go.transform.SetParentAndReset(standPosition.transform);

        var c = go.AddComponent<ScenarioCharacterComponent>();
        // Only the center stand turns clipping off.
        c.SetCurring(posIndex == eSTANDINGPOSITION.CENTER);
        characters.Add(posIndex, c);
    }

    public void SetScenarioMode(ScenarioController.eMODE mode)
    {
        this.mode = mode;
    }

    public void SetBattleScenarioMode(bool isActive)
    {
        isBattleScenarioMode = isActive;

        // Battle mode hides the auto toggle and, through the message component, the skip button.
        // Leaving battle mode forces the background root visible. Entering it leaves the root
        // alone until SetBackGround meets an entry with no background.
        autoToggle.gameObject.SetActive(!isBattleScenarioMode);
        messageComponent.SetBattleScenarioMode(isBattleScenarioMode);
        if (!isBattleScenarioMode)
        {
            backScreenRoot.SetActive(true);
        }
    }

    public void PlayScenario(ScenarioPlayer player, LANRIVEX.Tables.Scenario data)
    {
        StartCoroutine(PlayScenarioProgress(player, data));
    }

    private IEnumerator PlayScenarioProgress(ScenarioPlayer player, LANRIVEX.Tables.Scenario data)
    {
        IsDone = false;

        // Waits for the player to load this entry's command data, passing true only in
        // TUTORIAL_BATTLE mode.
        yield return player.LoadCommandData(this, data, (mode == ScenarioController.eMODE.TUTORIAL_BATTLE));

        // The sprites and background are set before the fade-in, so the scene is already in place
        // when it is revealed.
        SetCharacters(player, data);
        SetBackGround(player, data.background_id);

        // A zero id leaves the current BGM playing, and the same holds for the sound effect and
        // voice ids below.
        if (data.bgm_id != 0)
        {
            PlayBGM(player, data.bgm_id);
        }

        yield return StartCoroutine(PlayPreFade(data.fade_code));
        yield return StartCoroutine(PlayScreenEffect(player, data.effect_code));

        // Masks are applied before the entrances, so characters appear already tinted.
        UpdateCharactersMask(data);
        yield return StartCoroutine(ApperCharacters(data));

        // Shakes start but are not awaited.
        PlayShakeCharacters(data);

        if (data.se_id !=  0)
        {
            PlaySE(player, data.se_id);
        }

        if (data.voice_id != 0)
        {
            // voice_id indexes player.voices directly, with no presence check.
            G.audioManager.PlayScenarioVoice(player.voices[data.voice_id], eSOUNDPRIORITY.JINGLE_SE);
        }

        // Waits only for entrance tweens before the text starts.
        yield return StartCoroutine(WaitCharacterAnimationEnd());

        // A non-empty message blocks until the message component reports IsDone, which follows a
        // tap or the auto timer. An empty message instead removes whatever text is still shown.
        if(string.IsNullOrEmpty(data.message) == false)
        {
            messageComponent.SetMessage(data.talking_character_name, data.message);
            while(messageComponent.IsDone == false)
            {
                yield return null;
            }
        }
        else
        {
            yield return StartCoroutine(messageComponent.ClearMessage());
        }

        yield return StartCoroutine(ExitCharacters(data));
        // All exit tweens must finish before the closing fade, so characters are not cut off
        // mid-move.
        yield return StartCoroutine(WaitCharacterAnimationEnd());

        yield return StartCoroutine(PlayPostFade(data.fade_code));

        IsDone = true;
    }

    private void SetBackGround(ScenarioPlayer player, ushort id)
    {
        // An id of zero hides the whole background root in battle mode. Outside battle mode it
        // keeps the previous background.
        if(id == 0)
        {
            if(isBattleScenarioMode)
            {
                backScreenRoot.SetActive(false);
            }
            return;
        }

        backScreenRoot.SetActive(true);
        backGround.enabled = true;
        backGround.sprite2D = player.backgrounds[id];
    }

    private void SetCharacters(ScenarioPlayer player, LANRIVEX.Tables.Scenario data)
    {
        SetCharacter(eSTANDINGPOSITION.LEFT, player, data.left);
        SetCharacter(eSTANDINGPOSITION.CENTER, player, data.center);
        SetCharacter(eSTANDINGPOSITION.RIGHT, player, data.right);
    }

    private void SetCharacter(eSTANDINGPOSITION posIndex, ScenarioPlayer player, LANRIVEX.Tables.Scenario.Character character)
    {
        // A char_id of zero leaves that stand as it was, but its Appear and Exit calls still run
        // with the entry's entrance value.
        if(character.char_id == 0)
        {
            return;
        }

        Sprite body;
        Sprite face;
        Vector2 faceOffset;
        player.GetCharacterSpriteSet(character.char_id, out body, out faceOffset, out face);

        characters[posIndex].Setup(body, faceOffset, face, character.char_entrance);

        // LinkEffect stops the previously linked effect whenever a different controller comes
        // back.
        characters[posIndex].LinkEffect(player.GetCharacterEffect(character.char_effect));
    }

    /// <summary>
    /// Has the same body as ApperCharacters: it only plays entrances and finishes at once. The
    /// waiting is done separately by WaitCharacterAnimationEnd.
    /// </summary>
    public IEnumerator SetupAndApperCharacters(LANRIVEX.Tables.Scenario data)
    {
        characters[eSTANDINGPOSITION.LEFT].Appear(data.left.char_entrance);
        characters[eSTANDINGPOSITION.CENTER].Appear(data.center.char_entrance);
        characters[eSTANDINGPOSITION.RIGHT].Appear(data.right.char_entrance);

        yield break;
    }

    public IEnumerator ApperCharacters(LANRIVEX.Tables.Scenario data)
    {
        characters[eSTANDINGPOSITION.LEFT].Appear(data.left.char_entrance);
        characters[eSTANDINGPOSITION.CENTER].Appear(data.center.char_entrance);
        characters[eSTANDINGPOSITION.RIGHT].Appear(data.right.char_entrance);

        yield break;
    }

    public void UpdateCharactersMask(LANRIVEX.Tables.Scenario data)
    {
        // Only the side stands are masked. With LEFT priority the left character is normal and the
        // right is gray. Any other priority grays the left one and leaves the right normal. The
        // center stand is never masked.
        characters[eSTANDINGPOSITION.LEFT].SetMask(!(data.priority == LANRIVEX.Tables.Scenario.ePRIORITY.LEFT));
        characters[eSTANDINGPOSITION.RIGHT].SetMask((data.priority == LANRIVEX.Tables.Scenario.ePRIORITY.LEFT));
    }

    public IEnumerator ExitCharacters(LANRIVEX.Tables.Scenario data)
    {
        characters[eSTANDINGPOSITION.LEFT].Exit(data.left.char_entrance);
        characters[eSTANDINGPOSITION.CENTER].Exit(data.center.char_entrance);
        characters[eSTANDINGPOSITION.RIGHT].Exit(data.right.char_entrance);

        yield break;
    }

    private IEnumerator WaitCharacterAnimationEnd()
    {
        // Rechecks every frame until no stand reports IsAnimationPlaing.
        while(true)
        {
            bool isAnimationsEnd = true;
            foreach(var chara in characters)
            {
                if(chara.Value.IsAnimationPlaing == true)
                {
                    isAnimationsEnd = false;
                    break;
                }
            }

            if(!isAnimationsEnd)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }
    }

    private void PlayShakeCharacters(LANRIVEX.Tables.Scenario data)
    {
        PlayShakeCharacter(characters[eSTANDINGPOSITION.LEFT], data.left);
        PlayShakeCharacter(characters[eSTANDINGPOSITION.CENTER], data.center);
        PlayShakeCharacter(characters[eSTANDINGPOSITION.RIGHT], data.right);
    }

    private void PlayShakeCharacter(ScenarioCharacterComponent chara, LANRIVEX.Tables.Scenario.Character data)
    {
        if(data.is_chara_shake)
        {
            chara.Shake();
        }
    }

    private IEnumerator PlayPreFade(LANRIVEX.Tables.Scenario.eFADE fade)
    {
        // Only BLACK_IN and WHITE_IN fade before the entry, while the OUT values are handled by
        // PlayPostFade after it. Any other value passes through without waiting.
        switch (fade)
        {
            case LANRIVEX.Tables.Scenario.eFADE.BLACK_IN:
                SetBlackFadeColor();
                FadeIn();
                while(IsFading)
                {
                    yield return null;
                }
                break;

            case LANRIVEX.Tables.Scenario.eFADE.WHITE_IN:
                SetWhiteFadeColor();
                FadeIn();
                while (IsFading)
                {
                    yield return null;
                }
                break;
        }
    }

    private IEnumerator PlayPostFade(LANRIVEX.Tables.Scenario.eFADE effect)
    {
        switch (effect)
        {
            case LANRIVEX.Tables.Scenario.eFADE.BLACK_OUT:
                SetBlackFadeColor();
                FadeOut();
                while(IsFading)
                {
                    yield return null;
                }
                break;

            case LANRIVEX.Tables.Scenario.eFADE.WHITE_OUT:
                SetWhiteFadeColor();
                FadeOut();
                while (IsFading)
                {
                    yield return null;
                }
                break;
        }
    }

    public void FadeOut()
    {
        IsFading = true;
        // The completion callback is reassigned on every call, replacing any earlier one on that
        // tween.
        screenFade[eANIMATION.SCREEN_FADEOUT].OnAnimationComplete = OnFadeEnd;
        screenFade[eANIMATION.SCREEN_FADEOUT].Play();
    }

    public void FadeIn()
    {
        IsFading = true;
        screenFade[eANIMATION.SCREEN_FADEIN].OnAnimationComplete = OnFadeEnd;
        screenFade[eANIMATION.SCREEN_FADEIN].Play();
    }

    private void OnFadeEnd()
    {
        IsFading = false;
    }

    private void SetBlackFadeColor()
    {
        fadeSprite.color = Color.black;
    }

    private void SetWhiteFadeColor()
    {
        fadeSprite.color = Color.white;
    }

    private IEnumerator PlayScreenEffect(ScenarioPlayer player, byte id)
    {
        // An id missing from the player's table stops the current screen effect. A present id with
        // a null controller leaves the current effect running. A valid one stops the previous
        // effect and then waits for the new one to finish.
        if (player.screenEffects.ContainsKey(id) == true)
        {
            ScenarioEffectController effectCtrl = player.screenEffects[id];
            if(effectCtrl != null)
            {
                StopScreenEffect();
                screenEffect = effectCtrl;
                yield return StartCoroutine(screenEffect.PlayAndEndWait(this.transform));
            }
        }
        else
        {
            StopScreenEffect();
        }
    }

    private void StopScreenEffect()
    {
        if(screenEffect != null)
        {
            screenEffect.Stop();
            screenEffect = null;
        }
    }

    private void PlayBGM(ScenarioPlayer player, ushort id)
    {
        // Prefers a clip loaded by the player, and otherwise hands only the id to the audio
        // manager.
        if(player.bgm.ContainsKey(id))
        {
            G.audioManager.PlayBGM(id, player.bgm[id], 1.0f);
        }
        else
        {
            G.audioManager.PlayBGM(id, 1.0f);
        }
    }

    private void PlaySE(ScenarioPlayer player, ushort id)
    {
        if(player.se.ContainsKey(id))
        {
            G.audioManager.PlaySE(player.se[id], eSOUNDPRIORITY.JINGLE_SE);
        }
        else
        {
            G.audioManager.PlaySE(id, eSOUNDPRIORITY.JINGLE_SE);
        }
    }

    public void CleanupScenarioForBattle()
    {
        // Clears the speaker name and text immediately, without the remove animation.
        messageComponent.CleanupForBattle();
    }

    private void OnTapScreen()
    {
        messageComponent.OnTapScreen();
    }

    private void OnTapAuto(bool isActive)
    {
        messageComponent.IsAutoMessage = isActive;
    }
}
