/*
 * Runs a chain of checks before a quest starts. Each check takes an onNext continuation and either
 * calls it or stops the chain through a dialog that ends in OnCancel. The owner path runs item
 * overflow, then recommended power (skipped for FORCE battle sync), then consumption item, then
 * stamina. The member path stops after the consumption item. A stamina shortage can lead to a
 * stone-paid recovery through ApiStaminaHeal, which updates UserInfo and then calls OnComplete.
 * OnComplete and OnCancel are invoked without null checks, so they must be assigned before either
 * Start method.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;

public class QuestStartCheckController : QuestListController.IStageSelectController
{
    public Action OnComplete = null;
    public Action OnCancel = null;
    public Action OnGotoShop = null;

    /// <summary>
    /// Stored by the Start methods and used only to tag the stamina heal request.
    /// </summary>
    private ApiErrorConfig.eSCREENID screenId;

    private StageData stage = null;

    public QuestStartCheckController()
    {

    }

    public void StartForOwner(ApiErrorConfig.eSCREENID _screenId, StageData data)
    {
        screenId = _screenId;
        stage = data;

        // With FORCE battle sync the recommended total power check is left out, but the stamina
        // check still runs last.
        if (stage.battle_sync_flag == eBATTLESYNCTYPE.FORCE)
        {
            CheckStackedItemOverflow(stage, ()=> {
                CheckConsumeItem(stage, () => {

                    CheckStaminaShort(stage, () => { OnComplete(); });

                });
                
            });
            return;
        }
        else
        {
            CheckStackedItemOverflow(stage, () => {
                CheckStageSuggestedTotalPower(stage, () =>
                {
                    CheckConsumeItem(stage, () => { 

                        CheckStaminaShort(stage, ()=> { OnComplete(); });

                    });
                });
                
            });
            return;
        }
    }

    /// <summary>
    /// Unlike the owner path, members never go through the stamina check or recovery.
    /// </summary>
    public void StartForMember(ApiErrorConfig.eSCREENID _screenId, StageData data)
    {
        screenId = _screenId;
        stage = data;

        CheckStackedItemOverflow(stage, () => {
            CheckStageSuggestedTotalPower(stage, () =>
            {
                CheckConsumeItem(stage, () => { OnComplete(); });
            });
        });
    }

    public void Close(Action onTweenEnd)
    {
        if( onTweenEnd != null )
        {
            onTweenEnd();
        }
    }

    public void OnRelease()
    {
    }


    /// <summary>
    /// With no overflowing items it continues at once. Otherwise the overflow dialog shows the
    /// names, and its two choices lead to OnCancel or OnNext.
    /// </summary>
    private void CheckStackedItemOverflow(StageData stage, Action OnNext)
    {
        var overflowItemNames = GetStackedItemOverflowItemNames(stage);
        if (overflowItemNames.Count == 0) {
            OnNext();
            return;
        }

        LANRIVEX.Task.CommonUITask.ShowStackItemOverflowDialog(overflowItemNames, OnCancel, OnNext);
    }

    /// <summary>
    /// Gathers candidate item ids: gold, this boss stage's norm mission rewards, the hero store
    /// point, three stage-clear drop lists and two region drop lists. Only stacked items are kept,
    /// with no duplicates. The candidates are then filtered down to the names of those that would
    /// overflow.
    /// </summary>
    private List<string> GetStackedItemOverflowItemNames(LANRIVEX.Tables.StageData stage)
    {
        List<uint> itemIds = new List<uint>();

        // gold_boss is tested with > 0 and gold_lesser with != 0. Both add the same gold id, so
        // when both are set the gold id is still listed once.
        if ( stage.gold_boss > 0 ) {
            itemIds = CheckAndAddStackedItem(itemIds, EtcItemData.Gold.ItemId);
        }
        if ( stage.gold_lesser != 0 ) {
            itemIds = CheckAndAddStackedItem(itemIds, EtcItemData.Gold.ItemId);
        }
        itemIds = ChoiceNormStackedItem(itemIds, stage.boss_stage_id);

        itemIds = CheckAndAddStackedItem(itemIds, EtcItemData.StorePoint.IdForHero);
        itemIds = ChoiceStackedItem(itemIds, ItemDrop.GetStageClearDropItems(stage.drop_stageclear1));
        itemIds = ChoiceStackedItem(itemIds, ItemDrop.GetStageClearDropItems(stage.drop_stageclear2));
        itemIds = ChoiceStackedItem(itemIds, ItemDrop.GetStageClearDropItems(stage.drop_stageclear3));

        itemIds = ChoiceStackedItem(itemIds, ItemDrop.GetStageRegionDropItems(stage.drop_id1));
        itemIds = ChoiceStackedItem(itemIds, ItemDrop.GetStageRegionDropItems(stage.drop_id2));

        List<string> overflowItemNames = new List<string>();

        
        foreach (uint itemId in itemIds)
        {
            EtcItemData etcItem = EtcItemData.Get(itemId);
            // Items whose master data has stage_check off are never reported. For the rest,
            // overflow is judged against the item's caution_cost.
            if (etcItem.stage_check == false)
            {
                continue;
            }

            if ( G.StackedItemInventory.IsItemOverflow((uint)itemId, (uint)etcItem.caution_cost) )
            {
                overflowItemNames.Add(etcItem.name_str_id);
            }
        }

        return overflowItemNames;
    }

    /// <summary>
    /// Drops ids that are not stacked items, skips ids already present using a linear search, and
    /// returns the same list instance it was given.
    /// </summary>
    private List<uint> CheckAndAddStackedItem(List<uint> list, uint itemId)
    {
        if (!itemId.IsStackedItem()) {
            return list;
        }

        var found = list.Exists( (id) => { return id == itemId; } );
        if (found) {
            return list;
        }

        list.Add(itemId);
        return list;
    }

    private List<uint> ChoiceStackedItem(List<uint> list, List<LANRIVEX.Tables.ItemDrop> dropItems)
    {
        foreach (LANRIVEX.Tables.ItemDrop dropItem in dropItems)
        {
            list = CheckAndAddStackedItem(list, dropItem.item_id);
        }

        return list;
    }

    /// <summary>
    /// Scans every mission and adds the reward item of each NORM mission whose clear_stage_id is
    /// this boss stage.
    /// </summary>
    private List<uint> ChoiceNormStackedItem(List<uint> list, ushort stageId)
    {
        foreach (var mission in G.missionDataHolder)
        {
            LANRIVEX.Tables.Mission mst = mission.Value;
            if (mst.clear_stage_id != stageId) {
                continue;
            }

            if (mst.mission_type != LANRIVEX.Tables.Mission.eTYPE.NORM) {
                continue;
            }

            list = CheckAndAddStackedItem(list, mst.reward_item_id);
        }

        return list;
    }

    /// <summary>
    /// If current total power is below the recommendation, a back/OK dialog shows both numbers
    /// formatted with "#,0" (for example 12345 becomes "12,345"). Back cancels and OK continues; at
    /// or above the recommendation it continues silently.
    /// </summary>
    private void CheckStageSuggestedTotalPower(LANRIVEX.Tables.StageData stage, Action onNext)
    {
        if (G.UserInfo.CalculateTotalBattlePower() < stage.recommend_totalpower)
        {
            string text = LANRIVEX.Tables.String.Format(398323, G.UserInfo.CalculateTotalBattlePower().ToString("#,0"), stage.recommend_totalpower.ToString("#,0"));
            LANRIVEX.Task.CommonUITask.ShowBackOkDialog(text, OnCancel, onNext);
        }
        else
        {
            onNext();
        }
    }

    /// <summary>
    /// It passes when the boss stage has no active info or no consumption item. It blocks when the
    /// required count exceeds the held count: needing 3 with 2 held shows the message and then
    /// OnCancel, while 3 held continues.
    /// </summary>
    private void CheckConsumeItem(LANRIVEX.Tables.StageData stage, Action onNext)
    {
        var bossStageId = stage.boss_stage_id;
        if (!G.UserInfo.ActiveStageInfos.ContainsKey(bossStageId))
        {
            onNext();
            return;
        }

        LANRIVEX.Api.MasterAbstractItem consumeItem = G.UserInfo.ActiveStageInfos[bossStageId].PlayLimit.ConsumptionItem;
        if (consumeItem == null) {
            onNext();
            return;
        }

        if (consumeItem.Count > G.StackedItemInventory.GetCount((uint)consumeItem.Id))
        {
            G.ShowCommonDialogMessage(LANRIVEX.Tables.String.ConvertString(398326), OnCancel);
            return;
        }

        onNext();
        return;
    }

    private void CheckStaminaShort(LANRIVEX.Tables.StageData stage, Action onNext)
    {
        // When stamina is short, onNext is never called, and the flow finishes instead through the
        // recovery dialog, the heal API or OnCancel.
        if (IsStaminaShort(stage)) { AskStaminaRecovery(); } else { onNext(); }
    }

    private bool IsStaminaShort(LANRIVEX.Tables.StageData stage)
    {
        // Stamina equal to the stage's consumption counts as enough.
        return G.UserInfo.stamina < stage.ConsumeStamina();
    }

    private bool IsStaminaRecoveryStoneShort()
    {
        // Compares the total stone count with the threshold read from the config table.
        return (G.UserInfo.stone.GetTotalStone() < G.configParamHolder.Param<uint>(4098u, 1));
    }

    /// <summary>
    /// Without enough stones it only shows the stone-short dialog, which leads to OnCancel.
    /// Otherwise both modal buttons close the modal first, then either send the heal request or
    /// cancel.
    /// </summary>
    private void AskStaminaRecovery()
    {
        if (IsStaminaRecoveryStoneShort())
        {
            StaminaAndStoneShort();
            return;
        }

        Action onNext = () => LANRIVEX.Task.CommonUITask.CloseModalStoneDialog(ExecApiUseStone);
        Action onBack = () => LANRIVEX.Task.CommonUITask.CloseModalStoneDialog(OnCancel);

        LANRIVEX.Task.CommonStoneModalWindowData data = new LANRIVEX.Task.CommonStoneModalWindowData();
        data.text = G.stringsParamHolder.Param<string>(332681u, 1);
        data.onNext = onNext;
        data.onBack = onBack;

        LANRIVEX.Task.CommonUITask.OpenModalStoneDialog(data);
    }

    private void StaminaAndStoneShort()
    {
        LANRIVEX.Task.CommonUITask.ShowStoneShortDialog(LANRIVEX.Tables.String.ConvertString(332686), OnCancel);
    }

    private void ExecApiUseStone()
    {
        LANRIVEX.Api.ApiStaminaHeal api = new LANRIVEX.Api.ApiStaminaHeal();
        api.Initialize(screenId, this.ApiStaminaHealComplete, this.ApiStaminaHealError);

        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Replaces the cached stones, stamina and stamina update time from the response. Only after
    /// the confirmation message closes does it call OnComplete, so the quest starts with refreshed
    /// values.
    /// </summary>
    private void ApiStaminaHealComplete(LANRIVEX.Api.ApiBase data)
    {
        var janken = (LANRIVEX.Api.ApiStaminaHeal)data;

        G.UserInfo.stone = new UserInfo.StoneInfo(janken.ApiResponse.Value.Stones);
        G.UserInfo.stamina = (ushort)janken.ApiResponse.Value.Stamina.Value;
        G.UserInfo.staminaLastUpdateTime = (uint)janken.ApiResponse.Value.Stamina.UpdatedAt;

        G.ShowCommonDialogMessage(LANRIVEX.Tables.String.ConvertString(332685), OnComplete);
    }

    /// <summary>
    /// Every API error cancels the start, whatever reaction the error config supplies.
    /// </summary>
    private void ApiStaminaHealError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        OnCancel();
    }
}
