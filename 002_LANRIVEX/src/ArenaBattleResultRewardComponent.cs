/*
 * Builds and plays the reward part of the arena battle result: one reward box for each reward in
 * the result data, opened one after another, followed by a wait for OK. SetupByGameObjectData
 * gathers the grid, scroll view, light root, OK button and tweens by child name, and clears
 * placeholder children. Open fills the grid through MakeItemBox, hides the OK button and starts
 * StartProgress, which lays out the grid, resets the scroll view and plays the OPEN tween. That
 * tween's callback runs Progress, which enables skipping, runs BoxOpen, WaitOK and CollectItems in
 * turn, then sets IsDone. boxList carries the boxes from building to opening, and IsOk carries the
 * button press into WaitOK.
 */
using LANRIVEX;
using LANRIVEX.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アリーナバトルリザルトの報酬画面.
/// </summary>
public partial class ArenaBattleResultRewardComponent : ArenaBattleResultProgressComponent
{
    /// <summary>
    /// Keys for anim, mapped from the children "tween0" to "tween4" in order.
    /// </summary>
    enum eANIMATION
    {
        OPEN,
        CLOSE,
        POP_COLLECTOR,
        COLLECTING,
        MOVETOPLAYER,
    }
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private GameObject itemCollector;
    private UIScrollView itemScrollView;
    private GameObject lightRoot;
    private UIButton okButton;
    private UIGrid itemGrid;
    /// <summary>
    /// Set by onOk and polled by WaitOK.
    /// </summary>
    private bool IsOk;

    /// <summary>
    /// 次に遷移する先を教えてくれるデリゲート.
    /// </summary>
    public Func<IResultProgressComponent> Pickup;

    /// <summary>
    /// リザルト報酬の配置配置対象の取得.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Calls the base setup first, then handles the children this part knows by name.
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                UILabel rewardLabel = obj.obj.GetComponent<UILabel>();
                rewardLabel.text = LANRIVEX.Tables.String.ConvertString(328732);
                break;
            case "node0":
                Art_FieldToScreen  field = obj.obj.GetComponent<Art_FieldToScreen>();
                // The screen anchor follows the own team's center lane only when a stage task
                // exists; otherwise targetNode is left as it was.
                if (G.g_stageTask != null)
                {
                    field.targetNode = G.g_stageTask.GetMyTeamLane(LANRIVEX.Units.eLANETYPE.CENTER).gameObject;
                }
                break;
            case "node2": itemCollector = obj.obj; break;
            case "scrollview0": itemScrollView = obj.obj.GetComponent<UIScrollView>(); break;
            case "scrollview1": break;
            case "tween0": anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "tween1": anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "tween2": anim.Add(eANIMATION.POP_COLLECTOR, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "tween3": anim.Add(eANIMATION.COLLECTING, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            case "tween4": anim.Add(eANIMATION.MOVETOPLAYER, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
            // Registers onOk so the button press sets IsOk.
            case "button0": okButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(okButton.onClick, new EventDelegate.Callback(onOk));
                break;
            case "grid": itemGrid = obj.obj.GetComponent<UIGrid>();
                // Removes any children already under the grid and light root, so only boxes made
                // by MakeItemBox are shown.
                itemGrid.gameObject.DestroyAllChildren();
                break;
            case "node1": lightRoot = obj.obj;
                lightRoot.gameObject.DestroyAllChildren();
                break;
        }
    }

    /// <summary>
    /// 報酬パートを開ける.
    /// </summary>
    public override void Open(UIArenaBattleResultData uiResult)
    {
        // Boxes are created before the button is hidden and before StartProgress, which needs them
        // in the grid for layout.
        MakeItemBox(uiResult.ResultData);
        okButton.gameObject.SetActive(false);
        StartCoroutine(StartProgress(uiResult));
    }

    /// <summary>
    /// ボタンアクション.
    /// </summary>
    private void onOk()
    {
        // Plays a system sound effect, then sets the flag that ends WaitOK.
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        IsOk = true;
    }

    /// <summary>
    /// 報酬を箱詰めにする.
    /// 入っている物とそうでないものをフィルターする.
    /// </summary>
    private void MakeItemBox(LANRIVEX.Task.ArenaResultData resultData)
    {
        // Loads the box and light prefabs once and shares them across every box built below.
        GameObject itemBox = Resources.Load("UI/Battle/Component/pre_Grp_rewardItemIcon") as GameObject;
        GameObject itemLight= Resources.Load("UI/Battle/Component/pre_Grp_get_Effects") as GameObject;

        // Clears earlier boxes and lights, and empties boxList, so a second Open does not stack
        // rewards.
        lightRoot.DestroyAllChildren();
        itemGrid.gameObject.DestroyAllChildren();
        boxList.Clear();
        // Each non-null reward adds one box, in this fixed order: entry, win, then damage, kill,
        // recovery and guard MVP. The four MVP kinds share SetupArenaMVPReward, so with no rewards
        // the grid stays empty.
        if (resultData.Entry != null)
        {
            BattleResultRewardItemComponent box = MakeItemBox(itemBox, itemLight);
            box.SetupArenaEntryReward(resultData.Entry);
            boxList.Add(box);
        }
        if (resultData.Win != null)
        {
            BattleResultRewardItemComponent box = MakeItemBox(itemBox, itemLight);
            box.SetupArenaWinReward(resultData.Win);
            boxList.Add(box);
        }
        if (resultData.DamageMVP != null)
        {
            BattleResultRewardItemComponent box = MakeItemBox(itemBox, itemLight);
            box.SetupArenaMVPReward(resultData.DamageMVP);
            boxList.Add(box);
        }
        if (resultData.KillMVP != null)
        {
            BattleResultRewardItemComponent box = MakeItemBox(itemBox, itemLight);
            box.SetupArenaMVPReward(resultData.KillMVP);
            boxList.Add(box);
        }
        if (resultData.RecoveryMVP != null)
        {
            BattleResultRewardItemComponent box = MakeItemBox(itemBox, itemLight);
            box.SetupArenaMVPReward(resultData.RecoveryMVP);
            boxList.Add(box);
        }
        if (resultData.GuardMVP != null)
        {
            BattleResultRewardItemComponent box = MakeItemBox(itemBox, itemLight);
            box.SetupArenaMVPReward(resultData.GuardMVP);
            boxList.Add(box);
        }
    }

    /// <summary>
    /// 箱作る.
    /// </summary>
    private BattleResultRewardItemComponent MakeItemBox(GameObject boxPrefab, GameObject lightPrefab)
    {
        // Instantiates the box under the grid, adds its component and attaches a light under
        // lightRoot. The caller then fills it and adds it to boxList.
        GameObject product = GameObject.Instantiate(boxPrefab) as GameObject;
        product.transform.SetParentAndReset(itemGrid.transform);
        BattleResultRewardItemComponent itemBox = product.AddComponent<BattleResultRewardItemComponent>();
        itemBox.AttachItemLight(lightPrefab, this.lightRoot);
        return itemBox;
    }

    /// <summary>
    /// 報酬.
    /// </summary>
    private IEnumerator StartProgress(UIArenaBattleResultData resultData)
    {
        // Waits before laying out the grid so the boxes built in Open are in place. It waits one
        // more frame before resetting the scroll view to its start, so the reset sees the
        // repositioned boxes.
        yield return new WaitForFixedUpdate();
        itemGrid.enabled = true;
        itemGrid.Reposition();
        yield return null;
        itemScrollView.SetDragAmount(0.0f, 0.0f, updateScrollbars: true);
        itemScrollView.ResetPosition();
        // 開く.
        anim[eANIMATION.OPEN].Play(()=>
            {
                // Progress starts only after the OPEN tween finishes.
                StartCoroutine(Progress(resultData));
            });

    }

    /// <summary>
    /// 結果終了時のアニメーション.
    /// </summary>
    protected override Art_UIPlayTweens CloseAnimation { get { return anim[eANIMATION.CLOSE]; } }

    /// <summary>
    /// 報酬アニメーション一連の処理.
    /// </summary>
    private IEnumerator Progress(UIArenaBattleResultData resultData)
    {
        // スキップ有効化.
        OnTapValid();

        // The three steps run strictly in sequence, each ending early when IsSkip is set.
        yield return StartCoroutine(BoxOpen(resultData));
        yield return StartCoroutine(WaitOK());
        yield return StartCoroutine(CollectItems());

        this.IsDone = true;
    }

    /// <summary>
    /// Filled by MakeItemBox in reward order and walked twice by BoxOpen.
    /// </summary>
    private List<BattleResultRewardItemComponent> boxList = new List<BattleResultRewardItemComponent>();
    /// <summary>
    /// アイテムを順番に開ける.
    /// </summary>
    private IEnumerator BoxOpen(UIArenaBattleResultData uiResult)
    {
        // Opens boxes one at a time in list order. Each wait ends when the box's open callback
        // fires or a skip happens, and a skip leaves the loop, so the remaining boxes skip their
        // opening animation.
        foreach(var itemBox in boxList)
        {
            bool isOpened = false;
            itemBox.OpenBox(delegate()
            {
                G.audioManager.PlaySE(1003, eSOUNDPRIORITY.SYSTEM_SE);
                // Long tap stays locked on each box until every box has been handled.
                itemBox.LockLongTap(true);
                isOpened = true;
            });
            yield return StartCoroutine(WaitOneFrameOrSkip(() => isOpened));
            if( IsSkip)
            {
                break;
            }
        }
        // Runs for every box, including those skipped above, so all of them end opened with long
        // tap unlocked.
        foreach(var itemBox in boxList)
        {
            itemBox.LockLongTap(false);
            itemBox.SetOpened();
        }
    }

    /// <summary>
    /// OKボタンが押されるまで待機.
    /// </summary>
    private IEnumerator WaitOK()
    {
        okButton.gameObject.SetActive(true);

        // Ends on the button press or on IsSkip, so a skip also passes this step without a press.
        yield return StartCoroutine(WaitOneFrameOrSkip(() => IsOk));
        
        okButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts waitTime down by the frame time, ending once it runs out or a skip happens. A
    /// waitTime of zero or less returns without waiting a frame.
    /// </summary>
    private IEnumerator WaitForSecondOrSkip(float waitTime)
    {
        while (0 < waitTime && ! IsSkip)
        {
            yield return null;
            waitTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Checks isEnd before the first yield, so it returns within the same frame if the condition
    /// already holds.
    /// </summary>
    private IEnumerator WaitOneFrameOrSkip(Func<bool> isEnd)
    {
        while(isEnd() == false && ! IsSkip)
        {
            yield return null;
        }
    }
}
