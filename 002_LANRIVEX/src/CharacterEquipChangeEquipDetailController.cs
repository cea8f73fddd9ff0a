/*
 * Wraps the equipment change detail panel: OnInitialize creates the UI manager, MakeUI loads the
 * panel and finds its component, and Open and Close then show and hide it. Pressing OK on the
 * panel posts the equip change message to CharacterEquipTask.
 */
using UnityEngine;
using LANRIVEX.Task;

public class CharacterEquipChangeEquipDetailController
{
    public CharacterEquipChangeEquipDetailController()
    {
    }

    /// <summary>比較今付けている装備</summary>
    public ItemInfo SelectedEquipmentItemInfo { get; private set; }

    public bool IsEnable { get; private set; }
    private UIManager uiManager;
    private ushort pnlId;
    //キャラの状態説明Componetの参照
    private CharacterEquipChangeDetailComponent changeDetailComponent;

    //パネルのprefab
    const string prefabName = "UI/Common/Component/pre_Pnl_EquipChangeDetail";

    public void OnInitialize()
    {
        uiManager = new UIManager();
        this.IsEnable = false;
    }

    public void MakeUI()
    {
        // Needs OnInitialize to have run first, since uiManager is created there.
        pnlId = uiManager.addPanel(prefabName);
        var panelGameObject = uiManager.getTransform(pnlId).gameObject;
        changeDetailComponent = panelGameObject.GetComponent<CharacterEquipChangeDetailComponent>();
        // Uses the component already on the prefab when there is one, and adds one only if it is
        // absent.
        if (changeDetailComponent == null) {
            changeDetailComponent = panelGameObject.AddComponent<CharacterEquipChangeDetailComponent>();
        }
    }

    public void Open(ItemInfo afterItemInfo, LANRIVEX.Utils.Equipment.RegionSlot regionSlot, LANRIVEX.Tables.eCLASS classcode)
    {
        IsEnable = true;
        this.SelectedEquipmentItemInfo = afterItemInfo;
		changeDetailComponent.Open ();
        changeDetailComponent.SetData(regionSlot, afterItemInfo, classcode);

        //説明パネル上でOKボタンを押されたとき.
        changeDetailComponent.PushOK = () =>
        {
            // This handler is reassigned on each Open and replaces the previous one;
            // CharacterEquipTask answers this ID by calling ApiChangeEquipment on its top
            // controller.
            G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, CharacterEquipTask.MessageID_ChangeEquip);
        };
    }

    public void Close()
    {
        // SelectedEquipmentItemInfo is not cleared here, so it keeps the last item after closing.
        IsEnable = false;
		changeDetailComponent.Close ();
    }

    public void OnFinalize()
    {
        uiManager.cleanUp();
    }
}
