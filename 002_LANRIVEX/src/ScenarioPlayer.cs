/*
 * Plays a scenario one row at a time and caches the assets each row refers to. Setup must run
 * first: it loads every scenario's rows through the scenario data loader and creates the character
 * controller, the per-kind asset dictionaries and the standby effect root. After that, Reset picks
 * a scenario id and rewinds, and Pop returns rows in order until IsDone. Before a row is shown,
 * LoadCommandData waits for the assets it needs, one after another. Each asset is stored in a
 * dictionary keyed by its id, so an id already loaded is not fetched again, even across scenarios.
 */
using LANRIVEX.Tables;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// シナリオ
/// </summary>
public class ScenarioPlayer
{
    /// 描画する背景のSpriteが格納された辞書
    public Dictionary<uint, Sprite> backgrounds { get; private set; }
    /// 画面全体にわたって描画するエフェクトが格納された辞書
    public Dictionary<byte, ScenarioEffectController> screenEffects { get; private set; }
    /// キャラクターのボイスデータが格納された辞書
    public Dictionary<ushort, AudioClip> voices { get; private set; }
    /// シナリオで再生するSEデータが格納された辞書
    public Dictionary<ushort, AudioClip> se { get; private set; }
    /// シナリオで再生するBGMデータが格納された辞書
    public Dictionary<ushort, AudioClip> bgm { get; private set; }

    /// 待機中のエフェクトのRoot
    GameObject standbyEffectRoot;

    /// 読み込んだシナリオデータ
    private Dictionary<ushort, List<Scenario>> playScenarioDatas;
    /// キャラクター描画を行うコントローラ
    private ScenarioCharacter character;
    /// 現在再生中のシナリオID
    private ushort nowPlayingScenarioId;
    /// 現在のシナリオ再生位置
    private int nowIndex;

    /// シナリオデータのローダー
    private DataloadManager.ScenarioDataLoader dataLoader;
    /// シナリオ制御
    private ScenarioController controller;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ScenarioPlayer( ScenarioController controller )
    {
        // Kept only for LoadBGAssets in LoadCommandData.
        this.controller = controller;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public IEnumerator Setup( DataloadManager.ScenarioDataLoader dataLoader, GameObject parent, List<ushort> playScenarioIds )
    {
        this.dataLoader = dataLoader;

        // Runs on G.dataloadManager and waits for it to finish; the callback swaps in a dictionary
        // that maps each scenario id to its rows in playback order.
        yield return G.dataloadManager.StartCoroutine( this.dataLoader.LoadScenarioData(
            ( Dictionary<ushort, List<Scenario>> scenarios ) =>
            {
                playScenarioDatas = scenarios;
            } ) );

        // nowPlayingScenarioId is not set here, so it stays 0 until Reset chooses another id, and
        // IsDone and Pop read scenario 0 until then.
        nowIndex = 0;

        character = new ScenarioCharacter( this.dataLoader );

        // パフォーマンスオブジェクトの初期化
        backgrounds = new Dictionary<uint, Sprite>();
        screenEffects = new Dictionary<byte, ScenarioEffectController>();
        voices = new Dictionary<ushort, AudioClip>();
        se = new Dictionary<ushort, AudioClip>();
        bgm = new Dictionary<ushort, AudioClip>();

        // Effect controllers made in LoadScreenEffect are parented to this root, so loaded effects
        // sit under the caller's parent until they are used.
        standbyEffectRoot = new GameObject( "StandbyEffectRoot" );
        standbyEffectRoot.transform.SetParentAndReset( parent.transform );
    }

    /// <summary>
    /// シナリオを再スタートさせる
    /// </summary>
    /// <param name="scenarioId"></param>
    public void Reset( ushort scenarioId )
    {
        // Only the playback position changes; assets already loaded stay cached for the next
        // scenario.
        nowPlayingScenarioId = scenarioId;
        nowIndex = 0;
    }

    /// <summary>
    /// 1行分のデータを取得
    /// </summary>
    /// <returns></returns>
    public Scenario Pop()
    {
        // Once the end is reached, Pop returns null and nowIndex stops moving. With three rows,
        // four calls return rows 0, 1 and 2, then null, and nowIndex stays at 3.
        if ( !IsDone )
        {
            Scenario ret = playScenarioDatas[ nowPlayingScenarioId ][ nowIndex ];
            nowIndex++;
            return ret;
        }
        return null;
    }

    /// <summary>
    /// 再生完了しているか
    /// </summary>
    public bool IsDone
    {
        get
        {
            // The dictionary indexer throws KeyNotFoundException if the current id was not in the
            // loaded data. An empty row list counts as done at once.
            return playScenarioDatas[ nowPlayingScenarioId ].Count <= nowIndex;
        }
    }

    /// <summary>
    /// キャラクターのSprite情報を取得
    /// </summary>
    /// <param name="id"></param>
    /// <param name="body"></param>
    /// <param name="faceOffset"></param>
    /// <param name="face"></param>
    public void GetCharacterSpriteSet( uint id, out Sprite body, out Vector2 faceOffset, out Sprite face )
    {
        // Sprite lookup is handed to ScenarioCharacter, which holds the character assets loaded in
        // LoadCommandData.
        character.GetCharacterSpriteSet( id, out body, out faceOffset, out face );
    }

    /// <summary>
    /// キャラクターのエフェクト情報を取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ScenarioEffectController GetCharacterEffect( byte id )
    {
        return character.GetCharacterEffect( id );
    }

    /// <summary>
    /// データのローディング
    /// </summary>
    /// <param name="loader"></param>
    /// <param name="data"></param>
    /// <param name="isTutorial"></param>
    /// <returns></returns>
    public IEnumerator LoadCommandData( MonoBehaviour loader, Scenario data, bool isTutorial )
    {
        // Each step waits for the one before it, so a row's assets are all ready before this
        // coroutine ends. LoadBGAssets is yielded directly, while the other steps are started on
        // the given MonoBehaviour. SE and BGM are loaded only for tutorials; otherwise this method
        // leaves those dictionaries unchanged.
        yield return loader.StartCoroutine( character.LoadCharacterData( standbyEffectRoot, data ) );
        yield return controller.LoadBGAssets( data.background_id );
        yield return loader.StartCoroutine( LoadBGSprite( data.background_id ) );
        yield return loader.StartCoroutine( LoadScreenEffect( data.effect_code ) );
        yield return loader.StartCoroutine( LoadVoice( data.voice_id ) );

        if ( isTutorial )
        {
            yield return loader.StartCoroutine( LoadSE( data.se_id ) );
            yield return loader.StartCoroutine( LoadBGM( data.bgm_id ) );
        }
    }

    /// <summary>
    /// ローディング：背景オブジェクト
    /// </summary>
    /// <param name="id"></param>
    private IEnumerator LoadBGSprite( ushort id )
    {
        // An id of 0 means the row has no background, so nothing is loaded. The other Load methods
        // treat 0 the same way.
        if ( id == 0 ) yield break;

        DataloadManager loader = G.dataloadManager;

        // Dictionary.Add in the callback throws on a key that is already present, so this check
        // limits each id to a single stored entry.
        if ( !backgrounds.ContainsKey( id ) )
        {
            yield return loader.StartCoroutine( LoadBackGround( id,
                ( Sprite texture2D ) =>
                {
                    backgrounds.Add( id, texture2D );
                } ) );
        }
    }

    /// <summary>
    /// ローディング：画面全体エフェクト
    /// </summary>
    /// <param name="id"></param>
    private IEnumerator LoadScreenEffect( byte id )
    {
        if ( id == 0 ) yield break;

        DataloadManager loader = G.dataloadManager;

        if ( !screenEffects.ContainsKey( id ) )
        {
            yield return loader.StartCoroutine( LoadScenarioEffectObject( dataLoader, ScenarioEffect.eEFFECT_TYPE.SCREEN, id,
                ( ScenarioEffect data, GameObject effectObject ) =>
                {
                    // The raw effect object is wrapped with its table row in a controller that is
                    // parented to the standby root.
                    screenEffects.Add( id, new ScenarioEffectController( standbyEffectRoot, data, effectObject ) );
                } ) );
        }
    }

    /// <summary>
    /// ローディング：ボイス
    /// </summary>
    /// <param name="id"></param>
    private IEnumerator LoadVoice( ushort id )
    {
        if ( id == 0 ) yield break;

        DataloadManager loader = G.dataloadManager;

        if ( !voices.ContainsKey( id ) )
        {
            yield return loader.StartCoroutine( LoadScenarioVoice( id,
                ( AudioClip voiceObject ) =>
                {
                    voices.Add( id, voiceObject );
                } ) );
        }
    }

    /// <summary>
    /// ローディング：SE
    /// </summary>
    /// <param name="id"></param>
    private IEnumerator LoadSE( ushort id )
    {
        if ( id == 0 ) yield break;

        DataloadManager loader = G.dataloadManager;

        if ( !se.ContainsKey( id ) )
        {
            yield return loader.StartCoroutine( LoadScenarioSE( id,
                ( AudioClip seObject ) =>
                {
                    se.Add( id, seObject );
                } ) );
        }
    }

    /// <summary>
    /// ローディング：BGM
    /// </summary>
    /// <param name="id"></param>
    private IEnumerator LoadBGM( ushort id )
    {
        if ( id == 0 ) yield break;

        DataloadManager loader = G.dataloadManager;

        if ( !bgm.ContainsKey( id ) )
        {
            yield return loader.StartCoroutine( LoadScenarioBGM( id,
                ( AudioClip bgmObject ) =>
                {
                    bgm.Add( id, bgmObject );
                } ) );
        }
    }

    /// <summary>
    /// 背景用Spriteのローディング
    /// </summary>
    /// <param name="id"></param>
    /// <param name="onComplete"></param>
    private IEnumerator LoadBackGround( ushort id, Action<Sprite> onComplete )
    {
        DataloadManager loader = G.dataloadManager;

        // The asset path is built from the id alone, and the sprite goes straight to onComplete.
        yield return loader.StartCoroutine( dataLoader.LoadAsSpriteAsset(
            DataPathManager.ScenarioBackGroundPrefabPath( id ),
            onComplete ) );
    }

    /// <summary>
    /// シナリオエフェクトのローディング
    /// </summary>
    /// <param name="dataLoader"></param>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="onComplete"></param>
    public static IEnumerator LoadScenarioEffectObject( DataloadManager.ScenarioDataLoader dataLoader, ScenarioEffect.eEFFECT_TYPE type, byte id, Action<ScenarioEffect, GameObject> onComplete )
    {
        // Static and given its loader as a parameter, so it works without a player instance. The
        // effect table row picked by type and id supplies the asset path.
        ScenarioEffect data = ScenarioEffect.Get( type, id );

        DataloadManager loader = G.dataloadManager;

        yield return loader.StartCoroutine( dataLoader.LoadAsGameObjectAsset( data.effect_path,
            ( GameObject gameObject ) =>
            {
                // The material step runs before onComplete, so callers receive the object only
                // after it.
                G.dataloadManager.RepairMaterialOfInstantiatedObject( gameObject );
                onComplete.Invoke( data, gameObject );
            } ) );
    }

    /// <summary>
    /// ボイスデータのローディング
    /// </summary>
    /// <param name="id"></param>
    /// <param name="onComplete"></param>
    private IEnumerator LoadScenarioVoice( ushort id, Action<AudioClip> onComplete )
    {
        DataloadManager loader = G.dataloadManager;

        // Voice, SE and BGM share LoadAsAudioClipAsset and differ only in the path built from the
        // id.
        yield return loader.StartCoroutine( dataLoader.LoadAsAudioClipAsset(
            DataPathManager.ScenarioVoicePrefabPath( id ),
            onComplete ) );
    }

    /// <summary>
    /// SEデータのローディング
    /// </summary>
    /// <param name="id"></param>
    /// <param name="onComplete"></param>
    private IEnumerator LoadScenarioSE( ushort id, Action<AudioClip> onComplete )
    {
        DataloadManager loader = G.dataloadManager;

        yield return loader.StartCoroutine( dataLoader.LoadAsAudioClipAsset(
            DataPathManager.ScenarioSEPrefabPath( id ),
            onComplete ) );
    }

    /// <summary>
    /// BGMデータのローディング
    /// </summary>
    /// <param name="id"></param>
    /// <param name="onComplete"></param>
    private IEnumerator LoadScenarioBGM( ushort id, Action<AudioClip> onComplete )
    {
        DataloadManager loader = G.dataloadManager;

        yield return loader.StartCoroutine( dataLoader.LoadAsAudioClipAsset(
            DataPathManager.ScenarioBGMPrefabPath( id ),
            onComplete ) );
    }
}
