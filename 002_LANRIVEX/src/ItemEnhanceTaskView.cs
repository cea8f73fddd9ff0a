/*
 * Builds the enhance screen's panels, keys five of them by UIStateType, and switches between them
 * as the task's state changes. CreateUI must run before OpenUI, OpenCurrentUI or Release, since
 * the panel table is filled there. Its callback waits for both the base list and the material list
 * to finish setup. The animation panel's end and skip are posted as messages to ItemEnhanceTask
 * rather than handled here.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.ItemUI;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// 装備強化画面のUI
/// One panel per ItemEnhanceTask.UIStateType; a state change closes the panel of the previous
/// state and opens the one of the new state.
/// </summary>
public class ItemEnhanceTaskView
{
    public const string ANIMATION_PANEL_PATH = "UI/Common/Component/pre_Pnl_PowerUpMix_Animation";
    public const string COMPOSITION_RESULT_PANEL_PATH = "UI/Common/Component/pre_Pnl_compositionResult";

    /// <summary>クラスタブの並び (タブ番号 → クラス)</summary>
    public static readonly eCLASS[] TabOrder = { eCLASS.ALL, eCLASS.KNIGHT, eCLASS.HEALER, eCLASS.HUNTER };

    /// <summary>クラスのタブ番号 (並びにないクラスは先頭の ALL)</summary>
    public static int ClassCodeToTabIndex(eCLASS classCode)
    {
        // For example, HEALER is at index 2. A class not in TabOrder gives -1 and therefore tab 0.
        int index = Array.IndexOf(TabOrder, classCode);
        return index < 0 ? 0 : index;
    }

    public EquipItemSelectListComponent mixBaseItemSelectPanel { get; private set; }
    public EnhanceMaterialSelectItemComponent selectMaterialPanel { get; private set; }
    public EnhanceAnimationPanelComponent animationPanel { get; private set; }
    public EnhanceResultPanelComponent resultPanel { get; private set; }

    private UIManager uiManager = new UIManager();
    private Dictionary<int, IItemEnhanceStatePanelComponent> panels = new Dictionary<int, IItemEnhanceStatePanelComponent>();

    private T AddPanel<T>(string path) where T : Component
    {
        ushort id = uiManager.addPanel(path);
        // A new component of the requested type is added to the created panel's object and
        // returned.
        return uiManager.getGameObject(id).AddComponent<T>();
    }

    /// <summary>
    /// パネルを作る。2つの一覧のアイコンができたら onComplete
    /// </summary>
    public void CreateUI(Action onComplete)
    {
        mixBaseItemSelectPanel = AddPanel<EquipItemSelectListComponent>(EquipItemSelectListComponent.GetPrefabPath);
        EnhanceDetailAndConfirmPanelComponent detailPanel = AddPanel<EnhanceDetailAndConfirmPanelComponent>(EnhanceDetailAndConfirmPanelComponent.PrefabPath);
        selectMaterialPanel = AddPanel<EnhanceMaterialSelectItemComponent>(EnhanceMaterialSelectItemComponent.PrefabPath);
        animationPanel = AddPanel<EnhanceAnimationPanelComponent>(ANIMATION_PANEL_PATH);
        resultPanel = AddPanel<EnhanceResultPanelComponent>(EnhanceResultPanelComponent.PrefabPath);

        // The composition result panel is created here but not put in the table, so state changes
        // never open or close it directly.
        animationPanel.Initialize(AddPanel<UICompositionResultController>(COMPOSITION_RESULT_PANEL_PATH));
        // 演出の最後のタップで結果画面へ、スキップでは結果の演出も飛ばして結果画面へ
        animationPanel.OnEndAnimation = () => G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ShowResultPanel, null);
        animationPanel.OnSkipAnimation = () => G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SkipResultAnimationAndShowResultPanel, null);
        resultPanel.Initialize();

        // OpenUI and OpenCurrentUI index this table directly, so every state they receive must be
        // one of these five keys.
        panels.Add((int)ItemEnhanceTask.UIStateType.BaseSelect, mixBaseItemSelectPanel);
        panels.Add((int)ItemEnhanceTask.UIStateType.EnhanceDetail, detailPanel);
        panels.Add((int)ItemEnhanceTask.UIStateType.SelectMaterial, selectMaterialPanel);
        panels.Add((int)ItemEnhanceTask.UIStateType.EnhanceAnimation, animationPanel);
        panels.Add((int)ItemEnhanceTask.UIStateType.EnhanceResult, resultPanel);

        // onComplete runs on the second call of onListComplete (2 → 1 → 0). Any further call takes
        // the count below zero and does not run it again.
        int waiting = 2;
        Action onListComplete = () =>
        {
            waiting--;
            if (waiting == 0 && onComplete != null)
            {
                onComplete();
            }
        };
        mixBaseItemSelectPanel.Setup(EquipItemSelectListComponent.eUIMODE.ENHANCE_BASESELECT, eCLASS.ALL, string.Empty, onListComplete);
        selectMaterialPanel.Setup(onListComplete);
    }

    /// <summary>ベース選択の一覧を作る</summary>
    public void InitializeInventoryUI(List<ItemInfo> items)
    {
        mixBaseItemSelectPanel.UpdateItemList(items);
    }

    /// <summary>ベースが変わった時、素材選択を更新する (パネルを作る前は何もしない)</summary>
    public void UpdateUI(ulong baseItemId, List<ulong> materialIds)
    {
        if (selectMaterialPanel != null)
        {
            selectMaterialPanel.UpdateUI(baseItemId, materialIds);
        }
    }

    /// <summary>前の状態のパネルを閉じて、今の状態のパネルを開く</summary>
    public void OpenUI(int currentState, int previousState, ulong baseItemId, List<ulong> materialIds)
    {
        // When the state is unchanged, its panel is not closed; it is only opened again with the
        // new ids.
        if (currentState != previousState)
        {
            panels[previousState].Close();
        }
        panels[currentState].Open(baseItemId, materialIds);
    }

    /// <summary>今の状態のパネルを開き直す</summary>
    public void OpenCurrentUI(int currentState, ulong baseItemId, List<ulong> materialIds)
    {
        panels[currentState].Open(baseItemId, materialIds);
    }

    public void Release()
    {
        foreach (IItemEnhanceStatePanelComponent panel in panels.Values)
        {
            // Each panel in the table releases itself before the UIManager cleans up. The
            // composition result panel is not in the table and gets no OnRelease.
            panel.OnRelease();
        }
        uiManager.cleanUp();
    }
}
