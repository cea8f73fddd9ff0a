/*
 * Plays background music, sound effects and voices through a fixed pool of AudioSource components
 * that Awake adds to this object and routes to groups of the mixer set in the editor. Music
 * alternates between two looping channels: PlayBGM puts the clip in the idle channel, and
 * CrossFadeRoutine fades the old channel out through the crossfade group while the new one fades
 * in. The fade counter, target volume and stored coroutine are shared so a later call can cut a
 * fade short. Effects and voices rotate through their pools, stopping whatever held the chosen
 * channel.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// サウンド管理
/// </summary>
public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Two channels are enough because a crossfade only overlaps the outgoing and incoming track;
    /// the channel index flips with (channel + 1) % 2.
    /// </summary>
    private const byte BGM_MAX = 2;		// 音楽バッファはcrossFadeするため2個
    /// <summary>
    /// A fifth effect reuses channel 0 and stops whatever was still playing there.
    /// </summary>
    private const byte SE_MAX = 4;		// 同時再生SEの最大数
    private const byte VOICE_MAX = 3;	// 同時再生ボイスの最大数

    /// <summary>
    /// These strings must match parameter names exposed by the mixer asset; SetFloat and GetFloat
    /// calls with a name the mixer does not expose have no effect.
    /// </summary>
    public const string PARAM_MASTER_VOLUME = "MasterVolume";
    public const string PARAM_BGM_VOLUME = "BGMVolume";
    /// <summary>
    /// Kept equal to the BGM volume outside a fade (SetVolume writes both), so a track moved onto
    /// the crossfade group starts at the same loudness.
    /// </summary>
    private const string PARAM_BGM_CROSSFADE_VOLUME = "BGMCrossFadeVolume";
    public const string PARAM_SE_VOLUME = "SEVolume";
    public const string PARAM_VOICE_VOLUME = "VOICEVolume";
    private const float BGM_FADE_DEFAULT_TIME = 1.0f;
    
    /// <summary>Unity Editor側から設定するMixer</summary>
    public AudioMixer m_Mixer = null;

    // 各オーディオミキサーグループ
    private AudioMixerGroup m_AmgMaster;
    private AudioMixerGroup m_AmgBGM;
    private AudioMixerGroup m_AmgBGMCrossFade;
    private AudioMixerGroup m_AmgSE;
    private AudioMixerGroup m_AmgVOICE;

    AudioSource[] m_AudioBGM;
    AudioSource[] m_AudioSE;
    AudioSource[] m_AudioVOICE;

    /// <summary>
    /// Index of the music channel treated as current; the next track always goes into the other
    /// one.
    /// </summary>
    private int m_BGMCurrentChannel;
    /// <summary>
    /// Round-robin cursor: the channel the next effect will take, advanced after each play and
    /// wrapped at SE_MAX.
    /// </summary>
    private int m_SECurrentChannel;
    private int m_VOICECurrentChannel;

    /// <summary>
    /// Seconds elapsed in the running fade; reset to 0 only when CrossFadeRoutine finishes, so a
    /// value above 0 tells PlayBGM that a fade was interrupted.
    /// </summary>
    private float m_CrossFadeCounter;
    /// <summary>
    /// BGM volume read at the start of the latest fade, used to restore the level when that fade is
    /// cut short.
    /// </summary>
    private float m_BGMFadeTargetVolume;

    /// <summary>
    /// Upper limits in dB for each slider; together with MIN_VOLUME they fix the span the linear
    /// conversions use, e.g. 18 − (−80) = 98 dB for BGM.
    /// </summary>
    public const float MAX_MASTER_VOLUME = 0f;
    public const float MAX_BGM_VOLUME = 18f;
    public const float MAX_SE_VOLUME = 18f;
    public const float MAX_VOICE_VOLUME = 25f;

    /// <summary>
    /// −80 dB serves as silence: it is the fade floor and the slider's zero point.
    /// </summary>
    public const float MIN_VOLUME = -80f;

    /// <summary>
    /// Starts at 0 and StopBGM sets it back to 0, so 0 means no music; PlayBGM with the current id,
    /// including 0 while silent, returns without doing anything.
    /// </summary>
    public ushort CurrentBGMId { get; private set; }

    /// <summary>
    /// Set by Awake, so the most recently awakened instance wins, and GetInstance returns null
    /// before any Awake.
    /// </summary>
    private static AudioManager Instance = null;

    public static AudioManager GetInstance() {
        if(Instance == null) {
            // Callers still receive null in this case and must handle it.
            TriLogger.LogE("AudioManager.GetInstance() : premature");
        }
        return Instance;
    }

    /// <summary>
    /// Must run before any play call, since every method indexes the arrays and mixer groups filled
    /// here.
    /// </summary>
    void Awake() {
        Instance = this;
        m_AudioBGM = new AudioSource[BGM_MAX];
        m_AudioSE = new AudioSource[SE_MAX];
        m_AudioVOICE = new AudioSource[VOICE_MAX];

        // 各グループ取得
        AudioMixerGroup[] amg = m_Mixer.FindMatchingGroups("Master");
        // Searching "Master" yields the Master group and groups beneath it; each is kept by exact
        // name, and a group missing from the mixer leaves its field null.
        foreach (AudioMixerGroup os in amg) {
            switch (os.name) {
                case "Master":      m_AmgMaster = os;     break;
                case "BGM":         m_AmgBGM = os;        break;
                case "BGMCrossFade":m_AmgBGMCrossFade= os;break;
                case "SE":          m_AmgSE = os;         break;
                case "VOICE":       m_AmgVOICE = os;      break;
            }
        }
        for (int i = 0; i < BGM_MAX; i++) {
            m_AudioBGM[i] = gameObject.AddComponent<AudioSource>();
            m_AudioBGM[i].loop = true;
            // Priority 0 is the highest AudioSource priority, so music is the last to be culled
            // when too many sources play at once.
            m_AudioBGM[i].priority = 0;
        }
        for (int i = 0; i < SE_MAX; i++) {
            m_AudioSE[i] = gameObject.AddComponent<AudioSource>();
            m_AudioSE[i].loop = false;
        }
        for (int i = 0; i < VOICE_MAX; i++) {
            m_AudioVOICE[i] = gameObject.AddComponent<AudioSource>();
            m_AudioVOICE[i].loop = false;
        }

        m_BGMCurrentChannel = 0;
        m_SECurrentChannel = 0;
        m_VOICECurrentChannel = 0;
    }

    string GetFileName(ushort id) {
        // Pads the id to four digits: id 7 becomes "sn0007", id 1234 "sn1234"; ids above 9999 give
        // five digits.
        return "sn" + id.ToString("D4");
    }
    
    string GetSoundFileName(ushort id) {
        // Ids below 1000 are music and the rest effects: 12 maps to "Sounds/BGM/sn0012", 1005 to
        // "Sounds/SE/sn1005".
        if (id < 1000) {
            return "Sounds/BGM/" + GetFileName(id);
        } else {
            return "Sounds/SE/" + GetFileName(id);
        }
    }

    string GetVoiceFilePath(ushort id) {
        return "Sounds/VOICE/" + GetFileName(id);
    }

    /// <summary>
    /// Switches playback to the other music channel, whose clip the caller has already set. With a
    /// track playing, the old channel moves to the crossfade group and the new one starts on the
    /// BGM group. Then, once per fixed update, both volumes step from the elapsed fraction t.
    /// Finally the old channel stops, the new one becomes current, and the crossfade level is reset
    /// to the captured BGM volume.
    /// </summary>
    IEnumerator CrossFadeRoutine( float FadeTime ) {
        float maxvolume = 0f;
        // The BGM level at this moment is the fade-in target, and later the value restored after
        // an interrupted fade.
        m_AmgBGM.audioMixer.GetFloat(PARAM_BGM_VOLUME, out maxvolume);
        m_BGMFadeTargetVolume = maxvolume;
        if (m_AudioBGM[m_BGMCurrentChannel].isPlaying) {
            // CrossFadeOut
            m_AudioBGM[m_BGMCurrentChannel].outputAudioMixerGroup = m_AmgBGMCrossFade;
            // FadeInの準備
            int NextBGMChannel = (m_BGMCurrentChannel + 1) % BGM_MAX;
            m_AudioBGM[NextBGMChannel].outputAudioMixerGroup = m_AmgBGM;
            m_AudioBGM[NextBGMChannel].Play();

            // フェード時間がゼロならクロスフェードしない
            if (FadeTime <= 0f) {
                // With zero or negative fade time the new track starts at full level at once and
                // the old one is stopped without any overlap.
                m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, maxvolume);
            } else {
                // Silences the BGM group before the loop so the incoming track does not sound at
                // full volume on its first frame.
                m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, MIN_VOLUME);

                while (m_CrossFadeCounter < FadeTime) {
                    m_CrossFadeCounter += Time.deltaTime;

                    // Fade-out is −80·t clamped between −80 and maxvolume; fade-in rises linearly
                    // from −80 to maxvolume. With maxvolume 0 dB and FadeTime 1 s, after 0.5 s
                    // both groups sit at −40 dB; at 1 s the old one reaches −80 and the new one 0.
                    float fade = Mathf.Max(MIN_VOLUME, Mathf.Min(maxvolume, MIN_VOLUME * (m_CrossFadeCounter / FadeTime)));
                    float volume = Mathf.Min(maxvolume, MIN_VOLUME - (MIN_VOLUME - maxvolume) * (m_CrossFadeCounter / FadeTime));

                    m_AmgBGMCrossFade.audioMixer.SetFloat(PARAM_BGM_CROSSFADE_VOLUME, fade);
                    m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, volume);

                    yield return new WaitForFixedUpdate();
                }
            }

            // Stopped only after the loop so the outgoing track stays audible for the whole fade.
            m_AudioBGM[m_BGMCurrentChannel].Stop();
            m_BGMCurrentChannel = NextBGMChannel;
            // AUDIO_MIXER_GROUPを戻してCrossSynth準備
            m_AmgBGMCrossFade.audioMixer.SetFloat(PARAM_BGM_CROSSFADE_VOLUME, maxvolume);
        } else {
            // BGMがない状態からPlayの場合
            int NextBGMChannel = (m_BGMCurrentChannel + 1) % BGM_MAX;
            // No track is playing: the next channel starts at once without a fade, but only if a
            // clip was placed there; otherwise the current channel stays unchanged.
            if(m_AudioBGM[NextBGMChannel].clip != null) {
                m_AudioBGM[NextBGMChannel].outputAudioMixerGroup = m_AmgBGM;
                m_AudioBGM[NextBGMChannel].Play();
                m_BGMCurrentChannel = NextBGMChannel;
            }
        }

        m_CrossFadeCounter = 0f;
    }
    
    /// <summary>
    /// Loads by id through the path rule of GetSoundFileName and hands over to the clip overload;
    /// the id check is repeated here so the current track is not loaded again.
    /// </summary>
    public void PlayBGM(ushort id, float crossfade = BGM_FADE_DEFAULT_TIME) {
        if(id == CurrentBGMId) {
            return;     // 同じIDは再生しない
        }
        PlayBGM(id, G.dataloadManager.LoadAsAudioClip(GetSoundFileName(id)), crossfade);
    }
    
    private Coroutine fadeCoroutine = null;
    /// <summary>
    /// Only one fade runs at a time: a running one is stopped and both music groups are set to one
    /// level, so the new fade starts from a known state.
    /// </summary>
    public void PlayBGM(ushort id, AudioClip clip, float crossfade = BGM_FADE_DEFAULT_TIME) {
        if (id == CurrentBGMId) {
            return; // 同じIDは再生しない
        }

        // 前のBGM再生が終わってない場合は止めておく
        // 前のBGMが次に何にするかIDだけ保持しているので、次を再生するときに初期状態にしておく必要がある
        if(fadeCoroutine != null) {
            StopCoroutine(fadeCoroutine);
            fadeCoroutine = null;

            float volumeValue = 0f;
            m_AmgBGM.audioMixer.GetFloat(PARAM_BGM_VOLUME, out volumeValue);
            // A counter above 0 means the fade had begun and the BGM group holds a partial value,
            // so the level captured at the fade's start is used instead.
            if (m_CrossFadeCounter > 0f) {
                volumeValue = m_BGMFadeTargetVolume;
            }
            m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, volumeValue);
            m_AmgBGMCrossFade.audioMixer.SetFloat(PARAM_BGM_CROSSFADE_VOLUME, volumeValue);
        }

        if (clip == null) {
            // By this point any interrupted fade has already been cancelled, and CurrentBGMId is
            // left as it was.
            TriLogger.Log("BGM Resource Load Error:" + GetSoundFileName(id));
            return;
        }

        // Set before the fade starts so a repeated request for this id during the fade is ignored.
        CurrentBGMId = id;

        int NextBGMChannel = (m_BGMCurrentChannel + 1) % BGM_MAX;
        // The clip goes into the idle channel; CrossFadeRoutine plays that channel and then makes
        // it current.
        m_AudioBGM[NextBGMChannel].clip = clip;
        fadeCoroutine = StartCoroutine(CrossFadeRoutine(crossfade));
        TriLogger.Log("PlayBGM:" + GetSoundFileName(CurrentBGMId) + "," + m_BGMCurrentChannel +","+crossfade);
    }

    /// <summary>
    /// Clears every channel's clip and resets CurrentBGMId to 0, so any nonzero id passed to
    /// PlayBGM afterwards is played again.
    /// </summary>
    public void StopBGM() {
        for (int i = 0; i < BGM_MAX; i++) {
            if (m_AudioBGM[i].isPlaying) {
                m_AudioBGM[i].clip = null;
                StartCoroutine(CrossFadeRoutine(BGM_FADE_DEFAULT_TIME));
            }
            m_AudioBGM[i].clip = null;
        }
        CurrentBGMId = 0;
    }

    /// <summary>
    /// Takes the cursor channel even when it is busy, cutting that effect off; with four effects
    /// still playing, a fifth replaces the one started four plays earlier.
    /// </summary>
    private void PlayAudioClipSE(AudioClip clip, eSOUNDPRIORITY priority, AudioMixerGroup amg) {
        if (m_AudioSE[m_SECurrentChannel].isPlaying) {
            m_AudioSE[m_SECurrentChannel].Stop();
        }
        m_AudioSE[m_SECurrentChannel].clip = clip;
        // The enum value is cast straight into AudioSource.priority, where lower numbers are kept
        // first.
        m_AudioSE[m_SECurrentChannel].priority = (int)priority;
        m_AudioSE[m_SECurrentChannel].outputAudioMixerGroup = amg;
        m_AudioSE[m_SECurrentChannel].Play();
        m_SECurrentChannel++;
        if (m_SECurrentChannel >= SE_MAX) {
            m_SECurrentChannel = 0;
        }
    }

    /// <summary>
    /// 開いてるチャネルに関係なくぶっ込む 基本的にシナリオボイスのため
    /// </summary>
    private void PlayAudioClipVOICE(AudioClip clip, eSOUNDPRIORITY priority, AudioMixerGroup amg) {
        if (m_AudioVOICE[m_VOICECurrentChannel].isPlaying) {
            m_AudioVOICE[m_VOICECurrentChannel].Stop();
        }
        m_AudioVOICE[m_VOICECurrentChannel].clip = clip;
        m_AudioVOICE[m_VOICECurrentChannel].priority = (int)priority;
        m_AudioVOICE[m_VOICECurrentChannel].outputAudioMixerGroup = amg;
        m_AudioVOICE[m_VOICECurrentChannel].Play();
        m_VOICECurrentChannel++;
        if (m_VOICECurrentChannel >= VOICE_MAX) {
            m_VOICECurrentChannel = 0;
        }
    }

    /// <summary>
    /// 指定したチャネルにぶっ込む (チャネルが塞がってても再生する)
    /// </summary>
    private void PlayAudioClipVOICE(AudioClip clip, eSOUNDPRIORITY priority, AudioMixerGroup amg, int channel) {
        // Channel numbers at or above VOICE_MAX are ignored.
        if (channel >= VOICE_MAX) {
            return;
        }
        if (m_AudioVOICE[channel].isPlaying) {
            m_AudioVOICE[channel].Stop();
        }
        m_AudioVOICE[channel].clip = clip;
        m_AudioVOICE[channel].priority = (int)priority;
        m_AudioVOICE[channel].outputAudioMixerGroup = amg;
        m_AudioVOICE[channel].Play();
    }

    // 戦闘中のダメージ音声を再生
    public void PlayDamagedVoiceByPriority(ushort id, eSOUNDPRIORITY priority) {
        AudioClip clip = G.dataloadManager.LoadAsAudioClip(GetVoiceFilePath(id));
        // 指定したpriorityに準じた再生設定
        for (int i = 0; i < VOICE_MAX; i++) {
            if (!m_AudioVOICE[i].isPlaying) {
                PlayAudioClipVOICE(clip, priority, m_AmgVOICE, i);
                return;
            }
        }
        // PriorityALWAYSはBGMの次に優先度が高いので強制再生する
        if (priority == eSOUNDPRIORITY.BATTLE_VOICE_ALWAYS) {
            for (int i = 0; i < VOICE_MAX; i++) {
                // The priority compared is the one written at that channel's last play, whether it
                // came from this method, PlayBattleVoice or PlayScenarioVoice.
                if (m_AudioVOICE[i].priority == (int)eSOUNDPRIORITY.BATTLE_VOICE_OCCASIONAL) {
                    PlayAudioClipVOICE(clip, priority, m_AmgVOICE, i);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Effects share the id scheme of music, so an id below 1000 loads from the BGM folder.
    /// </summary>
    public void PlaySE(ushort id, eSOUNDPRIORITY priority = eSOUNDPRIORITY.JINGLE_SE) {
        AudioClip clip = G.dataloadManager.LoadAsAudioClip(GetSoundFileName(id));
        if (clip == null) {
            TriLogger.Log("SE Resource Load Error : " + GetSoundFileName(id));
            return;
        }
        PlaySE(clip, priority);
    }

    public void PlaySE(AudioClip clip, eSOUNDPRIORITY priority = eSOUNDPRIORITY.JINGLE_SE) {
        if (clip == null) {
            TriLogger.Log("SE is null");
            return;
        }
        TriLogger.Log("PlaySE:" + clip.name + "," + m_SECurrentChannel);
        PlayAudioClipSE(clip, priority, m_AmgSE);
    }

    /// <summary>
    /// Goes through the rotating voice cursor, so a scenario line can cut off a battle voice on
    /// that channel.
    /// </summary>
    public void PlayScenarioVoice(AudioClip voiceClip, eSOUNDPRIORITY priority = eSOUNDPRIORITY.SCENARIO_VOICE) {
        if (voiceClip == null) {
            TriLogger.Log("PlayScenarioVoice: voice is null");
            return;
        }
        TriLogger.Log("PlayScenarioVoice:" + voiceClip.name + "," + m_VOICECurrentChannel);
        PlayAudioClipVOICE(voiceClip, priority, m_AmgVOICE);
    }

    public void PlayBattleVoice(ushort id) {
        AudioClip clip = G.dataloadManager.LoadAsAudioClip(GetVoiceFilePath(id));
        if (clip == null) {
            TriLogger.Log("BattleVoice Resource Load Error:" + GetVoiceFilePath(id));
            return;
        }
        TriLogger.Log("PlayBattleVoice:" + clip.name + "," + m_VOICECurrentChannel);
        // Tagged OCCASIONAL so that PlayDamagedVoiceByPriority may replace it with an ALWAYS
        // voice.
        PlayAudioClipVOICE(clip, eSOUNDPRIORITY.BATTLE_VOICE_OCCASIONAL, m_AmgVOICE);
    }

    /// <summary>
    /// Values are decibels. For BGM both music groups get the same value, so there is no level jump
    /// when a track moves onto the crossfade group. Unknown types are ignored.
    /// </summary>
    public void SetVolume(eVOLUME type, float volume) {
        switch (type) {
            case eVOLUME.MASTER:
                m_AmgMaster.audioMixer.SetFloat(PARAM_MASTER_VOLUME, volume);
                break;
            case eVOLUME.BGM:
                m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, volume);
                m_AmgBGMCrossFade.audioMixer.SetFloat(PARAM_BGM_CROSSFADE_VOLUME, volume);
                break;
            case eVOLUME.SE:
                m_AmgSE.audioMixer.SetFloat(PARAM_SE_VOLUME, volume);
                break;
            case eVOLUME.VOICE:
                m_AmgVOICE.audioMixer.SetFloat(PARAM_VOICE_VOLUME, volume);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reads the group's exposed parameter; an unhandled type returns 0.
    /// </summary>
    public float GetVolume(eVOLUME type) {
        float volume = 0f;
        switch (type) {
            case eVOLUME.MASTER:
                m_AmgMaster.audioMixer.GetFloat(PARAM_MASTER_VOLUME, out volume);
                break;
            case eVOLUME.BGM:
                m_AmgBGM.audioMixer.GetFloat(PARAM_BGM_VOLUME, out volume);
                break;
            case eVOLUME.SE:
                m_AmgSE.audioMixer.GetFloat(PARAM_SE_VOLUME, out volume);
                break;
            case eVOLUME.VOICE:
                m_AmgVOICE.audioMixer.GetFloat(PARAM_VOICE_VOLUME, out volume);
                break;
            default:
                break;
        }
        return volume;
    }

    /// <summary>
    /// スライダーから渡されたリニア値をデシベルに変換してAudioMixerに登録
    /// </summary>
    /// <param name="sliderValue">Slider.value</param>
    public float ConvertLinearValueToDecibel(eVOLUME type, float sliderValue) {
        // Maps 0–1 linearly onto MIN_VOLUME up to the type's maximum: for BGM the span is 98, so
        // 0.5 gives −80 + 49 = −31 dB and 1 gives 18 dB. The result is only returned; SetVolume is
        // what writes a level to the mixer.
        float range = 0f;

        switch (type) {
            case eVOLUME.MASTER: range = MAX_MASTER_VOLUME - MIN_VOLUME; break;
            case eVOLUME.BGM: range = MAX_BGM_VOLUME - MIN_VOLUME; break;
            case eVOLUME.SE: range = MAX_SE_VOLUME - MIN_VOLUME; break;
            case eVOLUME.VOICE: range = MAX_VOICE_VOLUME - MIN_VOLUME; break;
        }
        // 最低デシベル + (最高デシベル-最低デシベル)*sliderValue
        return MIN_VOLUME + range * sliderValue;
    }
    /// <summary>
    /// AudioMixerからデシベル値を取得して、Sliderがとるリニア値に変換する
    /// </summary>
    public float ConvertDecibelToLinearValue(eVOLUME type) {
        // Inverse of the mapping above, using the mixer's current value: a BGM level of −31 dB
        // gives (−31 + 80) / 98 = 0.5.
        float range = 0f;
        switch (type) {
            case eVOLUME.MASTER: range = MAX_MASTER_VOLUME - MIN_VOLUME; break;
            case eVOLUME.BGM: range = MAX_BGM_VOLUME - MIN_VOLUME; break;
            case eVOLUME.SE: range = MAX_SE_VOLUME - MIN_VOLUME; break;
            case eVOLUME.VOICE: range = MAX_VOICE_VOLUME - MIN_VOLUME; break;
        }
        //(現在の値-最低デシベル)÷(最高デシベル-最低デシベル)
        return (GetVolume(type) - MIN_VOLUME) / range;
    }

    /// <summary>
    /// SEが再生中かを返す
    /// </summary>
    public bool IsPlaySE(ushort id) {
        // Matches by clip name, so only clips named like GetFileName's output, e.g. "sn1005", are
        // found; clips passed straight to PlaySE under other names never match.
        string name = GetFileName(id);
        foreach (AudioSource c in m_AudioSE) {
            if (c == null) {
                continue;
            }
            if (c.clip == null) {
                continue;
            }
            if (c.clip.name == name && c.isPlaying) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// SEを止める
    /// </summary>
    public void StopSE(ushort id) {
        // Stops every effect channel playing a clip with that name, so copies started on several
        // channels all end.
        string name = GetFileName(id);
        foreach (AudioSource c in m_AudioSE) {
            if (c == null) {
                continue;
            }
            if (c.clip == null) {
                continue;
            }
            if (c.clip.name == name && c.isPlaying) {
                c.Stop();
            }
        }
    }

    /// <summary>
    /// 指定したIDの音声が再生中かを返す
    /// </summary>
    public bool IsPlayVOICE(ushort id) {
        // Same name rule as IsPlaySE, applied to the voice channels.
        string name = GetFileName(id);
        foreach (AudioSource c in m_AudioVOICE) {
            if (c == null) {
                continue;
            }
            if (c.clip == null) {
                continue;
            }
            if (c.clip.name == name && c.isPlaying) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したIDの音声を止める
    /// </summary>
    public void StopVOICE(ushort id) {
        // Stops each voice channel with a matching clip; the rotating cursor is not moved.
        string name = GetFileName(id);
        foreach (AudioSource c in m_AudioVOICE) {
            if (c == null) {
                continue;
            }
            if (c.clip == null) {
                continue;
            }
            if (c.clip.name == name && c.isPlaying) {
                c.Stop();
            }
        }
    }
}
