/*
 * Shows a popup of equipment-set banners with class tabs. When the "grid" child is wired,
 * AttachBannerComponents creates a fixed number of banners, and Setup or SwitchTab fill them
 * through the UpdateBanner coroutine. Tab picks go from ClassTabControl to OnSelectTab, banner
 * edits go to OnSelectItem, and button0 or the back key goes to OnClose. Open and Close toggle the
 * object and its collider around the tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;

public class QuestEquipmentSetListComponent : GameObjectListComponentBase
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	private UnityEngine.Collider uiCollider;

	private UIScrollView bannerScrollView;

	private UIGrid bannerRootGrid;

	private ClassTabControl tab = new ClassTabControl();

	/// <summary>
	/// Tabs button1 to button3 map by index to KNIGHT, HEALER and HUNTER, so button2 gives index 1
	/// and HEALER.
	/// </summary>
	private class ClassTabControl
	{
		private static readonly LANRIVEX.Tables.eCLASS[] tabClassCode = {
			LANRIVEX.Tables.eCLASS.KNIGHT,
			LANRIVEX.Tables.eCLASS.HEALER,
			LANRIVEX.Tables.eCLASS.HUNTER
		};
		private UITabControl tab = new UITabControl();

		public System.Action<LANRIVEX.Tables.eCLASS> OnSelectTab { get; set; }

		public void AttachTabObjects(Art_GameObjectList artObj)
		{
			for (int i = 0; i < tabClassCode.Length; i++)
			{
				tab.AddTab(artObj.FindByName("button" + (i + 1)), (index) =>
				{
					SelectTab(tabClassCode[index]);
				});
			}
		}

		/// <summary>
		/// A class not in tabClassCode leaves the tab selection unchanged.
		/// </summary>
		public void SetDefaultTab(LANRIVEX.Tables.eCLASS classCode)
		{
			for (int i = 0; i < tabClassCode.Length; i++)
			{
				if (tabClassCode[i] == classCode)
				{
					tab.SetDefaultTab(i);
					break;
				}
			}
		}

		private void SelectTab(LANRIVEX.Tables.eCLASS classCode)
		{
			if (OnSelectTab != null)
			{
				OnSelectTab(classCode);
			}
		}
	}

	private void selectTab(LANRIVEX.Tables.eCLASS classCode)
	{
		if (OnSelectTab != null)
		{
			OnSelectTab(classCode);
		}
	}

	public System.Action<LANRIVEX.Tables.eCLASS> OnSelectTab;

	public System.Action<CharacterEquipSetController.EditEquipmentSet> OnSelectItem;

	public System.Action OnClose;

	private List<CharacterSetEquipBannerComponent> banners = new List<CharacterSetEquipBannerComponent>();

	private void selectedEquipmentSet(CharacterEquipSetController.EditEquipmentSet obj)
	{
		if (OnSelectItem != null)
		{
			OnSelectItem(obj);
		}
	}

	private void close()
	{
		if (OnClose != null)
		{
			OnClose();
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name) {
		case "collision":
			this.uiCollider = obj.obj.GetComponent<UnityEngine.Collider>();
			break;
		case "scrollview":
			this.bannerScrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "grid":
			this.bannerRootGrid = obj.obj.GetComponent<UIGrid>();
			AttachBannerComponents(this.bannerRootGrid);
			break;
		case "button0":
			var bg = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(bg.onClick, close);
			// The back key component sits on the close button, so the back key leads to the same
			// close handler.
			bg.gameObject.AddComponent<UIBackKeyEventComponent>();
			break;
		case "tween0":
			this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "text0":
			var label = obj.obj.GetComponent<UILabel>();
			label.text = LANRIVEX.Tables.String.ConvertString(105559u);
			break;
		}
	}

	/// <summary>
	/// Tabs are wired after the whole list is walked, so the buttons can be found through
	/// CurrentGameObjectList.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList()
	{
		this.tab.OnSelectTab = selectTab;
		this.tab.AttachTabObjects(this.CurrentGameObjectList);
	}

	private GameObject LoadBannerPrefab()
	{
		return Resources.Load("UI/Common/Component/pre_Grp_equipSetBanner") as GameObject;
	}

	/// <summary>
	/// Clears the grid, then adds EQUIPMENT_SET_SIZE banners, loading the prefab through
	/// Resources.Load on each pass. The banners are built once and reused by every UpdateBanner
	/// call.
	/// </summary>
	private void AttachBannerComponents(UIGrid grid)
	{
		GameObjectExtensions.DestroyAllChildren(grid.gameObject);

		for (byte i = 0; i < Constants.EQUIPMENT_SET_SIZE; ++i)
		{
			var banner = NGUITools.AddChild(grid.gameObject, LoadBannerPrefab());
			var script = banner.gameObject.AddComponent<CharacterSetEquipBannerComponent>();
			script.OnEditEquipSet = selectedEquipmentSet;
			banners.Add(script);
		}
		grid.Reposition();
	}

	public void Setup(LANRIVEX.Tables.eCLASS defaultClassCode, LANRIVEX.Tables.ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		this.gameObject.SetActive(true);
		this.tab.SetDefaultTab(defaultClassCode);

		this.SwitchTab(defaultClassCode, characterStatus, setItems);
	}

	public void SwitchTab(LANRIVEX.Tables.eCLASS activeClassCode, LANRIVEX.Tables.ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		this.gameObject.SetActive(true);

		StartCoroutine(UpdateBanner(characterStatus, setItems));
	}

	/// <summary>
	/// Fills banners in order with setItems. With 3 banners and 2 items, the third banner keeps
	/// whatever it showed before; items beyond the banner count are ignored.
	/// </summary>
	private IEnumerator UpdateBanner(LANRIVEX.Tables.ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		yield return new WaitForEndOfFrame();

		//一回Position設定してやる
		bannerScrollView.ResetPosition();
		for (int i = 0; i < banners.Count; ++i)
		{
			if (i < setItems.Count)
			{
				banners[i].Setup(characterStatus, setItems[i]);
			}
		}
		bannerRootGrid.enabled = true;
		//gridグリッドがポジションをリセットをかけないとタッチ判定できない（ＵＩＰａｎｅｌが判定できない）
		yield return new WaitForEndOfFrame();
		bannerRootGrid.Reposition();
	}

	public void Open()
	{
		this.gameObject.SetActive(true);
		this.uiCollider.gameObject.SetActive(true);
		this.anim[eANIMATION.OPEN].Play();
	}

	/// <summary>
	/// The collider and object are hidden only after the close tween completes, while Open shows
	/// them before its tween plays.
	/// </summary>
	public void Close()
	{
		this.anim[eANIMATION.CLOSE].Play(() =>
		{
			this.uiCollider.gameObject.SetActive(false);
			this.gameObject.SetActive(false);
		});
	}
}
