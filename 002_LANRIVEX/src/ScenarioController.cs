/*
 * Plays a scenario as a sequence of rows in its own panel. Calls must run in order: construct with
 * a mode, `LoadData` builds the panel, component and player and waits for setup, `LoadBGAssets`
 * loads each background bundle once, and `Play` resets the player and starts a coroutine. That
 * coroutine hands each popped row to the component and waits on it before the next. `IsDone` goes
 * true when the rows run out, and `UnloadTaskData` removes the panel and unloads the recorded
 * bundles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Managers.AssetBundleFeature;

/// <summary>
/// シナリオ(会話シーン)の再生制御。ウィンドウのパネルとシナリオプレイヤーを持ち、1行ずつ再生する
/// </summary>
public class ScenarioController
{
    public enum eMODE : byte
    {
        NORMAL,
        TUTORIAL_BATTLE,
    }

    /// シナリオウィンドウのパネル
    private const string PANEL_PATH = "UI/Common/Component/pre_Pnl_talk";

    private eMODE mode;
    private UIManager uiManager;
    private ushort panelId;
    private ScenarioComponent component;
    private ScenarioPlayer player;

    /// 背景のために読み込んだバンドル
    private List<string> loadedBGBundles = new List<string>();

    /// 再生中か
    private bool isPlaying = false;

    public ScenarioController( eMODE mode )
    {
        this.mode = mode;
    }

    /// <summary>
    /// 再生が終わっているか
    /// </summary>
    public bool IsDone
    {
        get { return !isPlaying; }
    }

    /// <summary>
    /// シナリオに要るバンドル (キャラクターは共通バンドルにある)
    /// </summary>
    public List<string> GetRequiredBundles()
    {
        // Returns a new list on every call, so the caller may change it.
        return new List<string>() { "ts_efx.unity3d", "ts_voice.unity3d" };
    }

    /// <summary>
    /// ウィンドウを作り、シナリオデータを読み込む
    /// </summary>
    public IEnumerator LoadData( List<ushort> playScenarioIds )
    {
        // `ShowWindow`, `Play` and `CleanupScenarioForBattle` use the objects made here, so they
        // need `LoadData` first.
        uiManager = new UIManager();
        panelId = uiManager.addPanel( PANEL_PATH );
        GameObject panel = uiManager.getGameObject( panelId );

        component = panel.AddComponent<ScenarioComponent>();
        component.SetScenarioMode( mode );
        // The battle-scenario flag is on only in `TUTORIAL_BATTLE` mode.
        component.SetBattleScenarioMode( mode == eMODE.TUTORIAL_BATTLE );

        player = new ScenarioPlayer( this );
        // Yields until the player has finished setting up from the talk scene loader.
        yield return G.dataloadManager.StartCoroutine( player.Setup( G.dataloadManager.TalkSceneDataLoader, panel, playScenarioIds ) );
    }

    /// <summary>
    /// 背景のバンドルを読み込む
    /// </summary>
    public IEnumerator LoadBGAssets( ushort backgroundId )
    {
        // Id 0 means no background, so nothing is loaded.
        if ( backgroundId == 0 ) yield break;

        string bundleName = AssetBundlePathManager.GetBundleName.ObjectType.All( DataPathManager.ScenarioBackGroundPrefabPath( backgroundId ) );
        // The name is recorded before the load starts, so a second request for the same bundle
        // skips it even while the first is still loading.
        if ( string.IsNullOrEmpty( bundleName ) || loadedBGBundles.Contains( bundleName ) ) yield break;

        loadedBGBundles.Add( bundleName );
        yield return G.dataloadManager.StartCoroutine( G.GetAssetBundleManager().LoadAssetBundle( bundleName ) );
    }

    public void ShowWindow( bool isShow )
    {
        uiManager.setActive( panelId, isShow );
    }

    /// <summary>
    /// シナリオを最初から再生する
    /// </summary>
    public void Play( ushort scenarioId )
    {
        // Resetting before the flag makes each play start from the scenario's first row.
        player.Reset( scenarioId );
        // Set before the coroutine starts, so `IsDone` is false straight after `Play`.
        isPlaying = true;
        G.dataloadManager.StartCoroutine( PlayProgress() );
    }

    private IEnumerator PlayProgress()
    {
        while ( !player.IsDone )
        {
            // The row's coroutine clears IsDone before its first yield, so the wait below is for this row.
            component.PlayScenario( player, player.Pop() );
            while ( !component.IsDone )
            {
                yield return null;
            }
        }
        // Reached once the player has no rows left.
        isPlaying = false;
    }

    /// <summary>
    /// バトル中の再生の後片付け (メッセージを消す)
    /// </summary>
    public void CleanupScenarioForBattle()
    {
        component.CleanupScenarioForBattle();
    }

    /// <summary>
    /// ウィンドウと読み込んだバンドルを解放する
    /// </summary>
    public void UnloadTaskData()
    {
        // Guarded because unloading may come before `LoadData` or twice.
        if ( uiManager != null )
        {
            uiManager.cleanUp();
            uiManager = null;
        }
        foreach ( string bundleName in loadedBGBundles )
        {
            G.GetAssetBundleManager().UnloadAssetBundle( bundleName );
        }
        // Clearing lets a later `LoadBGAssets` load the same bundles again.
        loadedBGBundles.Clear();
        component = null;
        player = null;
        isPlaying = false;
    }
}
