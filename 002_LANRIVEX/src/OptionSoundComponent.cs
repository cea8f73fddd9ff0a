/*
 * Builds the sound options panel, with three sliders for BGM, sound effects and voice. Each slider
 * starts at the audio manager's stored volume, converted from decibels to the slider's linear
 * value. Each change writes a decibel value back and switches that row's off/on icon pair. The
 * guide labels found during setup get their texts in Start. Open and Close post messages to the
 * option task and play the matching tween. The modal background collider is switched on in Open
 * and off only when the close tween finishes. Start, Open, Close and the slider handlers all use
 * fields and tween entries that only setup fills in, so setup has to run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionSoundComponent : GameObjectListComponentBase
{
    // slider
    GameObject bgmIcoOff;
    /// <summary>
    /// Each off/on pair is switched together by SetIcons, so exactly one icon of a pair is active
    /// after any call.
    /// </summary>
    GameObject bgmIcoOn;

    GameObject seIcoOff;
    GameObject seIcoOn;

    GameObject voiceIcoOff;
    GameObject voiceIcoOn;

    // etc
    BoxCollider modalBgCollision;

    public enum eAnimationType
    {
        Open,
        Close,
    }

    /// <summary>
    /// Filled from "tween0" and "tween1" during setup. Dictionary.Add throws if the same tween name
    /// is handled twice, and PlayAnimation indexes without a check, so a missing entry throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    UILabel bgmGuideLabel;
    UILabel seGuideLabel;
    UILabel voiceGuildeLabel;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Handles one named child object per call; names that match no case are ignored.
        switch (obj.name)
        {
            case "BGM_objectList":
                {
                    Art_GameObjectList objectList = obj.obj.GetComponent<Art_GameObjectList>();

                    UISlider slider = objectList.FindByName("slider").GetComponent<UISlider>();

                    // Seeds the slider from the stored decibel level, so the panel opens showing
                    // the current setting rather than a default.
                    slider.value = G.audioManager.ConvertDecibelToLinearValue(eVOLUME.BGM);

                    bgmIcoOff = objectList.FindByName("ico_off");
                    bgmIcoOn = objectList.FindByName("ico_on");

                    // Icons are synced to the seeded value before any change handler exists, so
                    // the first display already matches the volume.
                    SetIcons(slider.value, bgmIcoOff, bgmIcoOn);

                    // The handler reads UIProgressBar.current for its value rather than this local
                    // slider, so it must only run from the slider's onChange.
                    EventDelegate.Add(slider.onChange, OnChangeBgmSlider);
                }
                break;
            case "effect_objectList":
                {
                    Art_GameObjectList objectList = obj.obj.GetComponent<Art_GameObjectList>();

                    UISlider slider = objectList.FindByName("slider").GetComponent<UISlider>();

                    slider.value = G.audioManager.ConvertDecibelToLinearValue(eVOLUME.SE);

                    seIcoOff = objectList.FindByName("ico_off");
                    seIcoOn = objectList.FindByName("ico_on");

                    SetIcons(slider.value, seIcoOff, seIcoOn);

                    EventDelegate.Add(slider.onChange, OnChangeEffectSlider);
                }
                break;
            case "Voice_objectList":
                {
                    Art_GameObjectList objectList = obj.obj.GetComponent<Art_GameObjectList>();

                    UISlider slider = objectList.FindByName("slider").GetComponent<UISlider>();

                    slider.value = G.audioManager.ConvertDecibelToLinearValue(eVOLUME.VOICE);

                    voiceIcoOff = objectList.FindByName("ico_off");
                    voiceIcoOn = objectList.FindByName("ico_on");

                    SetIcons(slider.value, voiceIcoOff, voiceIcoOn);

                    EventDelegate.Add(slider.onChange, OnChangeVoiceSlider);
                }
                break;
            case "button0":
                {
                    UIButton a = obj.obj.GetComponent<UIButton>();
                    // The close button only asks the option task to move home; it does not play
                    // the close tween itself.
                    EventDelegate.Add(a.onClick, OnClickCloseButton);

                    // 端末の戻りボタン
                    a.gameObject.AddComponent<UIBackKeyEventComponent>();
                }
                break;
            case "collision":
                // Kept so Open can enable it and the close tween's callback can disable it again.
                modalBgCollision = obj.obj.GetComponent<BoxCollider>();
                break;
            case "text0":
                bgmGuideLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                seGuideLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text2":
                voiceGuildeLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "tween0":
                {
                    m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                }
                break;
            case "tween1":
                {
                    m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                }
                break;

            case "text3":
                {
                    UILabel a = obj.obj.GetComponent<UILabel>();
                    // The label text comes from the string table by numeric id and is set during
                    // setup, not in Start.
                    a.text = LANRIVEX.Tables.String.ConvertString(347711u);
                }
                break;

        }
    }

    void Start()
    {
        // These labels are assigned only if "text0" to "text2" were found in setup; otherwise the
        // field is null and this line throws.
        bgmGuideLabel.text = G.stringsParamHolder.Param<string>(393617, 1);
        seGuideLabel.text = G.stringsParamHolder.Param<string>(393618, 1);
        voiceGuildeLabel.text = G.stringsParamHolder.Param<string>(393619, 1);
    }

    public void Open()
    {
        // Sends true to the modal background toggle before the open tween starts, and the tween's
        // callback sends false once it completes.
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenu_ModalBG_onOff, true);

        PlayAnimation(eAnimationType.Open, delegate()
        {
            G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenu_ModalBG_onOff, false);
        });

        // 戻るキーの処理用にコリジョンをONにする
        NGUITools.SetActive(modalBgCollision.gameObject, true);
    }

    private void OnClickCloseButton()
    {
        // Plays a fixed system sound effect by id before requesting the move home.
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);

        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenu_moveHome);
    }

    public void Close()
    {
        // The close message is posted first; the collider stays active until the close tween
        // reports completion.
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, (ushort)UI_ref.eEvent_Controller.optionMenuSound_close);

        PlayAnimation(eAnimationType.Close, OnCloseAnimationFinished);
    }

    /// <summary>
    /// Runs as the close tween's completion callback, so the collider used for back-key handling
    /// stays on for the whole close animation.
    /// </summary>
    void OnCloseAnimationFinished()
    {
        // 戻るキーの処理用にコリジョンをOFFにする
        NGUITools.SetActive(modalBgCollision.gameObject, false);
    }

    public void PlayAnimation(eAnimationType type)
    {
        // Throws KeyNotFoundException if the matching tween object was not registered during
        // setup.
        m_animations[type].Play();
    }

    public void PlayAnimation(eAnimationType type, System.Action onComplete)
    {
        m_animations[type].Play(onComplete);
    }

    void OnChangeBgmSlider()
    {
        // UIProgressBar.current is the slider that raised onChange; its linear value is converted
        // back to decibels for this channel before being stored.
        SetIcons(UIProgressBar.current.value, bgmIcoOff, bgmIcoOn);
        G.audioManager.SetVolume(eVOLUME.BGM, G.audioManager.ConvertLinearValueToDecibel(eVOLUME.BGM, UIProgressBar.current.value));
    }

    void OnChangeEffectSlider()
    {
        SetIcons(UIProgressBar.current.value, seIcoOff, seIcoOn);
        G.audioManager.SetVolume(eVOLUME.SE, G.audioManager.ConvertLinearValueToDecibel(eVOLUME.SE, UIProgressBar.current.value));
    }

    void OnChangeVoiceSlider()
    {
        SetIcons(UIProgressBar.current.value, voiceIcoOff, voiceIcoOn);
        G.audioManager.SetVolume(eVOLUME.VOICE, G.audioManager.ConvertLinearValueToDecibel(eVOLUME.VOICE, UIProgressBar.current.value));
    }

    /// <summary>
    /// The test is exact equality with zero. A value of 0.01 shows the on icon, and only a value of
    /// exactly 0 shows the off icon.
    /// </summary>
    void SetIcons(float value, GameObject icoOff, GameObject icoOn)
    {
        icoOff.SetActive(value == 0);
        icoOn.SetActive(value != 0);
    }
}
