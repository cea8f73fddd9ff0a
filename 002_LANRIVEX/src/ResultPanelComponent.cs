/*
 * Holds four callback slots for the end buttons of result panels. Each public click handler
 * returns at once when its slot is empty; otherwise it plays sound 1000 and invokes the slot.
 * `Awake` clears only `ResultEndDelegate`, so the other three keep any value set before `Awake`.
 */
using UnityEngine;

[RequireComponent(typeof(ResultPanelComponent))]
public class ResultPanelComponent : MonoBehaviour {

    public OnPushDelegate ResultEndDelegate; // 戦闘結果画面バック
    public OnPushDelegate LevelUpEndDelegate;// レベルアップ種火終了バック
    public OnPushDelegate GemGetEndDelegate; // 武器入手結果画面バック
    public OnPushDelegate StageOpenEndDelegate; // 新規コンテンツ提示終了バック

    // Use this for initialization
    private void Awake()
    {
        // Any result callback assigned before `Awake` is dropped here.
        this.ResultEndDelegate = null;
    }

    // Update is called once per frame
    public void Update()
    {

    }

    //================================================================================
    // 戦闘結果画面
    //
    public void onResultEndClickEvent()
    {
        // The null check comes before the sound, so a press with no callback stays silent. The
        // other three handlers follow the same pattern.
        if (this.ResultEndDelegate == null) { return; }

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        this.ResultEndDelegate();
    }

    //================================================================================
    // レベルアップ種火終了バック
    //
    public void onLevelupEndClickEvent()
    {
        if (this.LevelUpEndDelegate == null) { return; }

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        this.LevelUpEndDelegate();
    }

    //================================================================================
    // 武器入手結果画面
    //
    public void onGemGetEndClickEvent()
    {
        if (this.GemGetEndDelegate == null) { return; }

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        this.GemGetEndDelegate();
    }

    //================================================================================
    // 新規コンテンツ提示終了バック
    //
    public void onStageOpenEndClickEvent()
    {
        if (this.StageOpenEndDelegate == null) { return; }

        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        this.StageOpenEndDelegate();
    }
}
