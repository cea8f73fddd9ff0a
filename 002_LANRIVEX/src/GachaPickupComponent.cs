/*
 * Shows one picked-up gacha item: a nested object list supplies labels, sprites and an item icon
 * that UpdateUI fills from an item table row, and a separate model root receives the player model
 * taken from a GachaPlayerModelHolder entry. SetupPickup shows the panel and switches at once,
 * UpdatePickup plays the close tween first and switches in its callback, and Close plays both
 * close tweens. Two dictionaries hold the open and close tweens for the UI and for the model.
 * activeGachaModel records which model is attached, so the model tweens run only when it changes,
 * and each tap area invokes OnNextPickup.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

/// <summary>
/// アイテムピックアップのコンポーネント
/// </summary>
public class GachaPickupComponent : GameObjectListComponentBase {

	private enum eANIMATION : byte {
		OPEN = 0,
		CLOSE
	}
	private UILabel skillLevelLabel;
	private UILabel itemNameLabel;
	private ItemIconComponent itemIcon;
	private UILabel attackParamLabel;
	private UILabel defendParamLabel;
	private UISprite elementSprite;
	private UISprite skillSprite;
	private UISprite raritySprite;
	private UILabel skillNameLabel;
	private GameObject pickupModelRoot;
	private UILabel skillInfoLabel;
	private UILabel skillCostLabel;

	/// <summary>
	/// The model currently parented under pickupModelRoot; only SwitchPickup changes it, so
	/// comparing against it decides whether the model tweens run.
	/// </summary>
	private GachaPlayerModelHolder.ModelAndItem activeGachaModel;

	/// <summary>
	/// Keyed by OPEN and CLOSE from the setup names; Add throws if the same name appears twice, and
	/// the indexers in the public methods throw if a tween was never registered.
	/// </summary>
	private Dictionary<eANIMATION, Art_UIPlayTweens> pickupUIAnim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private Dictionary<eANIMATION, Art_UIPlayTweens> pickupModelAnim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private GameObject pickupRoot;

	/// <summary>
	/// Callers can assign but not read the callback; pushPickup is its only reader, and with no
	/// callback set every tap does nothing.
	/// </summary>
	public System.Action OnNextPickup
	{
		private get; set;
	}

	private void pushPickup()
	{
		if(OnNextPickup != null)
		{
			OnNextPickup();
		}
	}

	/// <summary>
	/// ゲームオブジェクトのセットアップ終了処理.
	/// ※ SetupGameObjectData(GameObject) メソッドをオーバーライドして
	/// 引数objのゲームオブジェクトで選択した場合のセットアップ処理を記述させることも可能です.
	/// この場合引数objが持つゲームオブジェクトを取得するには
	/// newObj.obj.gameObject とするなど objプロパティを使用することで
	/// インスペクタのGameObjectListコンポーネントに登録されているゲームオブジェクトを取得できます。
	/// </summary>
	/// <param name="obj">オブジェクト.</param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name) {
		case "collision0":
			// The tap collider gets a new UIEventTrigger, whereas trigger0 in the nested list uses
			// one already on its object.
			var trigger = obj.obj.AddComponent<UIEventTrigger>();
			EventDelegate.Add(trigger.onClick, pushPickup);
			break;
		case "node1":
			pickupModelRoot = obj.obj;
			break;
		case "tween2":
			pickupUIAnim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween3":
			pickupUIAnim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween4":
			pickupModelAnim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween5":
			pickupModelAnim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	protected void SetupPickupUI(GameObjectData obj)
	{
		switch (obj.name) {
		case "text0":
			skillLevelLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			itemNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "node0":
			var baseObject = obj.obj;
			// The icon is cloned from the shared prefab and reparented under node0 with its
			// transform reset; tapping it does the same as tapping the panel and ignores the
			// tapped item.
			var iconObject = UnityEngine.Object.Instantiate(ItemIconComponent.ItemIconPrefab) as GameObject;
			itemIcon = iconObject.AddComponent<ItemIconComponent>();
			itemIcon.transform.SetParentAndReset(baseObject.transform);
			itemIcon.OnTapItemButton = (ItemInfo item) => {
				pushPickup();
			};
			break;
		case "text2":
			attackParamLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text3":
			defendParamLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			elementSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			skillSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "icon2":
			raritySprite = obj.obj.GetComponent<UISprite>();
			break;
		case "text4":
			skillNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text5":
			skillInfoLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text6":
			skillCostLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "trigger0":
			var triggerEvent = obj.obj.GetComponent<UIEventTrigger>();
			EventDelegate.Add(triggerEvent.onClick, pushPickup);
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		var parent = this.CurrentGameObjectList;
		// The labels and icons live in the child list named list1, so its entries go through
		// SetupPickupUI and its object becomes the root that SetActiveUI shows and hides.
		var uiGameObjectList = parent.FindByName("list1").GetComponent<Art_GameObjectList>();
		foreach (var obj in uiGameObjectList.GameObjectList) {
			SetupPickupUI(obj);
		}
		pickupRoot = uiGameObjectList.gameObject;
	}

	/// <summary>
	/// Monoで使用するとプレハブにアタッチしても初期化されないので、コンポーネントから呼びます。
	/// </summary>
	public void InitalizeHideUI()
	{
		SetActiveUI(false);
	}

	private void SetActiveUI(bool isActive)
	{
		pickupRoot.gameObject.SetActive(isActive);
	}

	public void SetupPickup(LANRIVEX.Tables.Item item, GachaPlayerModelHolder.ModelAndItem gachaModel, System.Action onOpenTweenEnd)
	{
		var isChangeModel = activeGachaModel != gachaModel;

		/// UI
		SetActiveUI(true);
		// Stopping the close tweens keeps a close still running from Close or UpdatePickup from
		// finishing over the opening that SwitchPickup starts.
		pickupUIAnim [eANIMATION.CLOSE].Stop();
		if (isChangeModel) {
			pickupModelAnim [(eANIMATION.CLOSE)].Stop();
		}
		SwitchPickup(item, gachaModel, isChangeModel, onOpenTweenEnd);
	}

	public void UpdatePickup(LANRIVEX.Tables.Item item, GachaPlayerModelHolder.ModelAndItem gachaModel, System.Action onOpenTweenEnd)
	{
		// Captured before the close tween starts, so the deferred SwitchPickup still knows whether
		// the model differed at call time; the switch itself waits for the close tween's callback.
		var IsChangeModel = activeGachaModel != gachaModel;

		SetActiveUI(true);
		pickupUIAnim[eANIMATION.CLOSE].Play(delegate {
			SwitchPickup(item, gachaModel, IsChangeModel, onOpenTweenEnd);
		});
		if(activeGachaModel != gachaModel)
		{
			pickupModelAnim [eANIMATION.CLOSE].Play();
		}
	}

	public void Close()
	{
		// All four tweens are stopped first so an unfinished open cannot run alongside the close;
		// the model close plays even when the model did not change.
		pickupUIAnim [eANIMATION.OPEN].Stop();
		pickupUIAnim [eANIMATION.CLOSE].Stop();
		pickupModelAnim [eANIMATION.OPEN].Stop();
		pickupModelAnim [eANIMATION.CLOSE].Stop();

		pickupUIAnim[eANIMATION.CLOSE].Play();
		pickupModelAnim [eANIMATION.CLOSE].Play();
	}

	private void SwitchPickup(LANRIVEX.Tables.Item item, GachaPlayerModelHolder.ModelAndItem gachaModel, bool isChangeModel, System.Action onOpenTweenEnd)
	{
		var model = gachaModel.Model;
		// A model is attached only if it has a unit object, is in the WAITING state and is not
		// already attached; otherwise activeGachaModel stays as it was, while the UI update and
		// open tweens below still run.
		if (model != null
		    && model.UnitObject != null
		    && model.State == LANRIVEX.Units.eUNITSTATE.WAITING
		    && activeGachaModel != gachaModel)
		{
			if (activeGachaModel != null)
			{
				activeGachaModel.UnLink();
			}
			model.UnitObject.transform.SetParentAndReset(pickupModelRoot.transform);
			model.UnitObject.SetActive(true);
			// The unit takes the root's layer so it is drawn with the rest of the pickup view.
			model.SetLayer(pickupModelRoot.layer);
			model.Fighting();

			activeGachaModel = gachaModel;
		}

		UpdateUI(item);
		pickupUIAnim[eANIMATION.OPEN].Play(onOpenTweenEnd);
		if (isChangeModel) {
			pickupModelAnim [eANIMATION.OPEN].Play();
		}
	}

	private void UpdateUI(LANRIVEX.Tables.Item item)
	{
		itemNameLabel.text = item.name_str_id;
		itemIcon.Initialize(item.item_id);
		attackParamLabel.text = item.atk.ToString();
		defendParamLabel.text = item.def.ToString();
		var skillData = new LANRIVEX.Tables.Skill(item.skill1);
		// Enum values are cast to byte and appended, e.g. a sub_attribute of 3 gives the sprite
		// name ico_skills_element_3.
		elementSprite.spriteName = string.Format("ico_skills_element_{0}", (byte)skillData.sub_attribute);
		skillSprite.spriteName = string.Format("ico_skills_mark_{0}", (byte)skillData.mark_category);
		raritySprite.spriteName = SpriteNameFormat.GetCompositionResultRarityLogoSpriteName(item.DisplayRarity);
		skillNameLabel.text = skillData.oneLineSkillName;
		skillInfoLabel.text = skillData.skill_simple_str_id;
		skillCostLabel.text = skillData.skill_cost.ToString();
		skillLevelLabel.text = string.Empty;
	}
}
