using UnityEngine;

public class EvolveBaseSelectItemIconComponent : RecyclableItemIconComponent
{
	private GameObject overlayIconObject;

	// 再生用のエフェクトオブジェクトをResources.Loadで取得します。
	public static GameObject TwinklePrefab
	{
		get
		{
			return Resources.Load("UI/Common/Component/pre_Grp_IconTwinkle") as GameObject;
		}
	}

	// アイコンを新規作成
	public static EvolveBaseSelectItemIconComponent GenerateIcon(GameObject twinklePrefab)
	{
		// Icons are built in code on the GUI layer rather than from a prefab.
		GameObject obj = new GameObject("EvolveBaseSelectItemIcon");
		ChangeLayer.Change(obj, ChangeLayer.eLAYER.GUI, false);

		EvolveBaseSelectItemIconComponent icon = obj.AddComponent<EvolveBaseSelectItemIconComponent>();
		icon.AttachOverlayIcon(twinklePrefab);
		return icon;
	}

	protected override void OnReplaceItemIcon()
	{
		// The tap handler is rebound each time the recycled icon is given a new item.
		Icon.OnTapItemButton = OnTapItemButton;

		// 表示を更新。
		this.UpdateEvolveState();
	}

	private void OnTapItemButton(ItemInfo info)
	{
		G.audioManager.PlaySE( ( ushort )SE_ID.SE_SYSTEM_SELECT , eSOUNDPRIORITY.SYSTEM_SE);
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ITEM_ENHANCE, LANRIVEX.Task.TaskEventId.SELECT_ITEM, info.Id);
	}

	public void AttachOverlayIcon(GameObject prefab)
	{
		// Only one overlay is created per icon, even if this is called again.
		if (overlayIconObject == null)
		{
			overlayIconObject = GameObject.Instantiate(prefab);
			overlayIconObject.transform.SetParentAndReset(transform);
		}
	}

	// セット。
	public override void Initialize(ItemInfo info, bool isLocked)
	{
		base.Initialize(info, isLocked);

		// 表示を更新。
		this.UpdateEvolveState();
	}
	
	public void UpdateEvolveState()
	{
		// Items at their evolve limit are shown disabled, with no cover and no twinkle.
		this.Icon.IsEnabled = !currentItemInfo.IsEvolveLimit();

		if (Icon.IsEnabled)
		{
			// The twinkle shows only when the item can evolve and enough stacked material is held
			// for it.
			var canEvolve = this.currentItemInfo.CanEvolve() && !G.StackedItemInventory.HaveNotEnoghMaterial(this.currentItemInfo);

			// 限界突破可能な装備品が対象
			this.Icon.SetCoverSprite(this.currentItemInfo.IsEvolveLimit());
			overlayIconObject.SetActive(canEvolve);
		}
		else
		{
			Icon.SetCoverSprite(false);
			overlayIconObject.SetActive(false);
		}
	}
}
