/*
 * Plays a click sound for NGUI buttons. AddSoundComponent reuses or adds one component per
 * GameObject and sets its sound type. OnClick skips disabled UIButtons, and PlaySound turns the
 * type into an SE id through GetSEID before asking the audio manager to play it at the given
 * priority.
 */
using UnityEngine;

/// <summary>
/// ボタンを押した時にSEを鳴らすコンポーネント
/// </summary>
public class SoundTriggerComponent : MonoBehaviour
{
    public enum eSoundType : byte
    {
        SE_PUSH,
        SE_OK,
        SE_CANCEL,
    }

    public eSoundType soundType;

    /// <summary>
    /// target に付ける (付いていれば種類を変える)
    /// </summary>
    public static SoundTriggerComponent AddSoundComponent(GameObject target, eSoundType type)
    {
        // Reusing an existing component keeps one sound per click instead of stacking components.
        SoundTriggerComponent component = target.GetComponent<SoundTriggerComponent>();
        if (component == null)
        {
            component = target.AddComponent<SoundTriggerComponent>();
        }
        component.soundType = type;
        return component;
    }

    public static SoundTriggerComponent AddSoundComponent(Component target, eSoundType type)
    {
        return AddSoundComponent(target.gameObject, type);
    }

    public static void PlaySound(eSoundType type, eSOUNDPRIORITY priority)
    {
        G.audioManager.PlaySE(GetSEID(type), priority);
    }

    private static ushort GetSEID(eSoundType type)
    {
        // SE_OK plays 1002 (strong decide), SE_CANCEL plays 1001, and SE_PUSH or any other value
        // plays 1000.
        switch (type)
        {
            case eSoundType.SE_OK:
                return SESetting.SE_DECIDEMIDDLE;
            case eSoundType.SE_CANCEL:
                return eSEID.SE_UI_CANCEL_02;
            default:
                return eSEID.SE_UI_DECIDE_01;
        }
    }

    /// <summary>NGUI のクリック (押せないボタンでは鳴らさない)</summary>
    private void OnClick()
    {
        UIButton button = GetComponent<UIButton>();
        if (button != null && !button.isEnabled)
        {
            return;
        }
        PlaySound(soundType, eSOUNDPRIORITY.SYSTEM_SE);
    }
}
