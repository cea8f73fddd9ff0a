/*
 * Manages the list of replacement equipment. MakeUI builds the panel once and hides it, Open fills
 * it with the items that fit the chosen region and class, and Close plays the close animation
 * before hiding it. IsEnable guards both calls, so a repeated Open or Close is ignored.
 */
using UnityEngine;
using LANRIVEX;
using RegionSlot = LANRIVEX.Utils.Equipment.RegionSlot;
using LANRIVEX.Tables;

/// <summary>装備一覧を作負けるコントローラ</summary>
public class CharacterEquipSelectEquipChangeController
{
    //パネルのprefab元
    const string prefabName = "UI/Common/Component/pre_Pnl_EquipChange";

    //▼のプロパティ系

    /// <summary>選択されている装備</summary>
    public ItemInfo CurrentEquipmentItemInfo { get; private set; }

    /// <summary>現在のクラスコード</summary>
    public eCLASS CurrentClassCode { get; private set; }

    /// <summary>選択されている持ち主の番号</summary>
    public RegionSlot SelectedRegionSlot { get; set; }

    public bool IsEnable { get; private set; }
    private UIManager uiManager;
    private ushort pnlId;
    //componentの参照
    private CharacterEquipSelectEquipChangeComponent equipChangeComponent;

    public void OnInitialize()
    {
        uiManager = new UIManager();
        IsEnable = false;
    }

    public void MakeUI()
    {
        //キャラのステータスの一覧のUIを作る.
        pnlId = uiManager.addPanel(prefabName);
        // Adds the component at run time and then hides the panel, so it appears only after Open.
        equipChangeComponent = uiManager.getTransform(pnlId).gameObject.AddComponent<CharacterEquipSelectEquipChangeComponent>();
        uiManager.setActive(pnlId, false);
    }

    public void Open(ItemInfo currentItemInfo, RegionSlot regionSlot, eCLASS classcode)
    {
        // A second Open while the list is showing is ignored, so a new item or slot passed in then
        // does not refresh the list.
        if (IsEnable)
            return;

        uiManager.setActive(pnlId, true);
        IsEnable = true;
        this.CurrentEquipmentItemInfo = currentItemInfo;
        // Must be set before SetData, because the candidate items are fetched with
        // SelectedRegionSlot.Region.
        this.SelectedRegionSlot = regionSlot;
        this.CurrentClassCode = classcode;

		equipChangeComponent.PlayAnimation (CharacterEquipSelectEquipChangeComponent.eAnimationType.Open);
		equipChangeComponent.SetData(currentItemInfo, regionSlot
                , CharacterUtil.GetEquipItems(SelectedRegionSlot.Region, classcode));
    }

    /// <summary>交換リストを閉じる</summary>
    public void Close()
    {
        if (!IsEnable)
            return;

		equipChangeComponent.PlayAnimation (CharacterEquipSelectEquipChangeComponent.eAnimationType.Close, () =>
			{
				// Hiding the panel and clearing IsEnable wait for the close animation. While it
				// plays, Open is still ignored and Close can start the animation again.
				uiManager.setActive(pnlId, false);
				IsEnable = false;
			})
			;
    }
    public void OnFinalize()
    {
        uiManager.cleanUp();
    }
}
