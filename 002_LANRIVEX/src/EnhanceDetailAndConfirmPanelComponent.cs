/*
 * Previews an item enhancement and collects the player's actions for it. SetupByGameObjectData
 * receives named child objects one at a time and wires them to labels, sprites, icons, buttons and
 * tweens. Open then reads the base item and material ids and fills in the level, the remaining
 * exp, four stats, the skill, eight material slots, the gold cost and a campaign caption. Taps on
 * the base icon, the material slots and the enhance button are not handled here; they post
 * ItemEnhance task messages. Open uses the wired fields without null checks, so the setup cases
 * must have run before Open is called.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UniLinq;
using UniRx;
using String = LANRIVEX.Tables.String;
using Skill = LANRIVEX.Tables.Skill;
using ItemBattleStatus = LANRIVEX.Tables.ItemBattleStatus;
using Item = LANRIVEX.Tables.Item;

public class EnhanceDetailAndConfirmPanelComponent : GameObjectListComponentBase, IItemEnhanceStatePanelComponent
{
	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_PowerUpMix_AddDetail";
		}
	}
	UILabel itemName;
	UILabel currentLevel;
	UILabel itemLimitLevel;
	UILabel itemEnhancedLevel;
	ItemIconComponent baseItemIcon;
	UILabel afterExp;
	UISprite expBarSprite;
	GameObject expLeveluppedBarBackGround;
	UILabel currentAttack;
	UILabel currentDefense;
	UILabel currentEvasion;
	UILabel currentAccuracy;
	UILabel enhancedAttack;
	UILabel enhancedDefense;
	UILabel enhancedEvasion;
	UILabel enhancedAccuracy;
	UISprite needExpSprite;
	ConsumeGoldComponent goldConsumeUI;
	SkillOutlineComponent skillOutlineComponent;
	/// <summary>
	/// Filled by the list1 case with four arrow sprites; EnableEnhancedStatus shows or hides them
	/// together with the enhanced stat labels.
	/// </summary>
	List<UISprite> ArrowIcons = new List<UISprite>();
	UIButton enhanceButton;
	/// <summary>
	/// Holds exactly eight slots, created by the list3 case; slot i shows materialIds[i].
	/// </summary>
	List<ItemIconComponent> materialIcons = new List<ItemIconComponent>();
	/// <summary>
	/// Holds only the tweens whose objects arrived during setup, which is why Open and Close check
	/// ContainsKey; Dictionary.Add throws if the same tween name is delivered twice.
	/// </summary>
	public Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();
	/// <summary>
	/// As a default struct it has a null root, so Setup would throw until the list5 case replaces
	/// it.
	/// </summary>
	AppealObject appealObject = new AppealObject();
	public enum AnimationType
	{
		Open,
		Close,
	}

	/// <summary>
	/// Dispatches on the child object's name; each case looks up its widgets inside that child by
	/// their own names.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "list0":
			{
				var list = obj.obj.GetComponent<Art_GameObjectList>();
				itemName = list.FindByName("text0").GetComponent<UILabel>();
				currentLevel = list.FindByName("text1").GetComponent<UILabel>();
				itemLimitLevel = list.FindByName("text2").GetComponent<UILabel>();
				itemEnhancedLevel = list.FindByName("text3").GetComponent<UILabel>();
				break;
			}
		case "list1":
			{
				var list = obj.obj.GetComponent<Art_GameObjectList>();
				afterExp = list.FindByName("text0").GetComponent<UILabel>();
				expBarSprite = list.FindByName("icon0").GetComponent<UISprite>();
				currentAttack = list.FindByName("text1").GetComponent<UILabel>();
				enhancedAttack = list.FindByName("text2").GetComponent<UILabel>();
				currentDefense = list.FindByName("text3").GetComponent<UILabel>();
				enhancedDefense = list.FindByName("text4").GetComponent<UILabel>();
				currentAccuracy = list.FindByName("text5").GetComponent<UILabel>();
				enhancedAccuracy = list.FindByName("text6").GetComponent<UILabel>();
				currentEvasion = list.FindByName("text7").GetComponent<UILabel>();
				enhancedEvasion = list.FindByName("text8").GetComponent<UILabel>();
				ArrowIcons.Add(list.FindByName("icon1").GetComponent<UISprite>());
				ArrowIcons.Add(list.FindByName("icon2").GetComponent<UISprite>());
				ArrowIcons.Add(list.FindByName("icon3").GetComponent<UISprite>());
				ArrowIcons.Add(list.FindByName("icon4").GetComponent<UISprite>());
				needExpSprite = list.FindByName("icon5").GetComponent<UISprite>();
				expLeveluppedBarBackGround = list.FindByName("icon6");
				break;
			}
		case "list2":
			{
				var list = obj.obj.GetComponent<Art_GameObjectList>();
				// The skill outline component is added at runtime and given its two sprites, two
				// labels and button.
				skillOutlineComponent = obj.obj.AddComponent<SkillOutlineComponent>();
				skillOutlineComponent.SelfSetupObjectData(list.FindByName("icon1").GetComponent<UISprite>(), list.FindByName("icon0").GetComponent<UISprite>(), list.FindByName("text0").GetComponent<UILabel>(), list.FindByName("text1").GetComponent<UILabel>(), list.FindByName("button0").GetComponent<UIButton>());
				break;
			}
		case "list3":
			{
				var list = obj.GetComponent<Art_GameObjectList>();
				// The slot count is fixed at 8 and does not depend on how many materials are
				// passed to Open.
				for (int i = 0; i < 8; i++)
				{
					var parent = list.FindByName("button" + i);
					var iconObject = NGUITools.AddChild(parent, ItemIconComponent.ItemIconPrefab);
					var icon_ = iconObject.AddComponent<ItemIconComponent>();
					materialIcons.Add(icon_);
					// A tap on any slot, empty or filled, asks the enhance task to open material
					// selection and ignores the tapped item; a long tap opens the item detail only
					// when the slot holds an item.
					icon_.OnTapItemButton = (ItemInfo item) => {
						G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_OpenSelectMaterialPanel, null);
					};
					icon_.OnLongTapItemButton = (ItemInfo item) => {
						if (item != null)
						{
							LANRIVEX.Task.CommonUITask.OpenItemDetail(item, CommonItemDetailComponent.eUIType.LockGuardButton);
						}
					};
				}
				break;
			}
		case "list4":
			{
				// This child is hidden at setup and never shown again in this class.
				obj.obj.SetActive(false);
				break;
			}
		case "list5":
			appealObject = new AppealObject(obj.GetComponent<Art_GameObjectList>());
			break;
		case "node0":
			var iconObj = NGUITools.AddChild(obj.obj, ItemIconComponent.ItemIconPrefab);
			baseItemIcon = iconObj.AddComponent<ItemIconComponent>();
			// A tap on the base icon posts ShowBaseSelect; the tapped item is ignored.
			baseItemIcon.OnTapItemButton = OnBaseSelect;
			break;
		case "button0":
			enhanceButton = obj.GetComponent<UIButton>();
			// ThrottleFirst lets the first click through and drops further clicks for one second,
			// so a double tap posts only one confirm message.
			enhanceButton.ClickAsObservable()
				.ThrottleFirst(TimeSpan.FromMilliseconds(1000))
				.Subscribe(_ => {
					OnEnhance();
				})
				.AddTo(this);
			break;
		case "tween0":
			animations.Add(AnimationType.Open,obj.GetComponent<Art_UIPlayTweens>());
			animations[AnimationType.Open].AttachTweenObserver();
			break;
		case "tween1":
			animations.Add(AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
			animations[AnimationType.Close].AttachTweenObserver();
			break;
		case "node1":
			// The gold cost UI comes from its prefab, is parented under node1 with its transform
			// reset, and then gets its component.
			var goldIns = UnityEngine.Object.Instantiate(ConsumeGoldComponent.UIPrefab) as GameObject;
			goldIns.transform.SetParentAndReset(obj.obj.transform);
			goldConsumeUI = goldIns.AddComponent<ConsumeGoldComponent>();
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		//Arrowが一定間隔で点滅する  Updateでやると邪魔なので2秒に1回呼ぶ
		Observable.Interval(TimeSpan.FromSeconds(2f))
			.Subscribe(l => UpdateSkillOutline(l%2==0))
			.AddTo(this);
		// The panel starts hidden and becomes visible only when Open is called.
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Expects baseItemId to exist in the inventory; materialIds may be null or empty, which leaves
	/// a preview with no enhancement and a disabled button.
	/// </summary>
	public void Open(ulong baseItemId,List<ulong> materialIds)
	{
		this.gameObject.SetActive(true);
       //演出
		if(animations.ContainsKey(AnimationType.Open))
			animations[AnimationType.Open].Play();
		//ベースアイテム情報表示
		var baseItem = G.ItemInventory.Inventory.GetItemInfoById(baseItemId);
		itemName.text = baseItem.Master.name_str_id;
		currentLevel.text = baseItem.Level.ToString();
		itemLimitLevel.text = "/ " + baseItem.GetMaxLevelCurrentEvolve().ToString(); 
		
		//現在のステータス
		var current = baseItem.CurrentLevelStatus();
		currentAttack.text = current.GetStatus(Item.eStatus.ATTACK).ToString();
		currentDefense.text = current.GetStatus(Item.eStatus.DEFENSE).ToString();
		currentEvasion.text = current.GetStatus(Item.eStatus.EVASION).ToString();
		currentAccuracy.text = current.GetStatus(Item.eStatus.ACCURACY).ToString();
		//強化後のアイテム情報
		var enhanceAfterItem = baseItem.CalcEnhancedItemInfo(materialIds);
		var enhancedStatus = baseItem.LevelStatus(enhanceAfterItem.Level);
		UpdateEnhancedStatus(current, enhancedStatus);
		// Enhanced values are still computed with no materials but are hidden along with the
		// arrows.
		EnableEnhancedStatus(materialIds != null && materialIds.Count>0);
		itemEnhancedLevel.text = enhanceAfterItem.Level.ToString();
		// Shows the exp still needed to reach the next level, for example 500 needed and 320 held
		// gives "180"; at max level a table string is shown and the need-exp icon is hidden.
		afterExp.text = !enhanceAfterItem.IsLevelMax() ?
			(enhanceAfterItem.GetNeedNextLevelExp() - enhanceAfterItem.Exp).ToString() :
			String.ConvertString(85588u);
		needExpSprite.gameObject.SetActive(!enhanceAfterItem.IsLevelMax());
		// If the base item is already at max level the bar is full; otherwise it shows the
		// enhanced item's ratio, or full if the materials reach max level.
		expBarSprite.fillAmount = !baseItem.IsLevelMax()?
			(!enhanceAfterItem.IsLevelMax() ? enhanceAfterItem.GetCurrentExpRatio(): 1f) //Baseがレベルマックスじゃなくて　素材追加したら変わる
			: 1f; //レベルマックスはベースのバー100%
		// The level-up background appears only when the materials would change the level.
		expLeveluppedBarBackGround.SetActive(baseItem.Level != enhanceAfterItem.Level);
		baseItemIcon.Initialize(baseItem);
		var skill = new Skill(baseItem.Master.skill1);
		skillOutlineComponent.SetSkill(skill, baseItem.Skill1Lv);
		UpdateMaterialIcons(materialIds);
		//強化費用
		var needGold = ItemTaskUtils.CalcItemEnhancePrice(baseItem, (uint)(materialIds==null?0:materialIds.Count));
		goldConsumeUI.SetNeedGold(needGold);
		goldConsumeUI.SetEnhanceAppeal();
		// The button's enabled flag, its collider and its visual state follow the same condition,
		// so the button both looks disabled and ignores touches.
		enhanceButton.enabled = materialIds != null && materialIds.Count > 0;
		enhanceButton.GetComponent<BoxCollider>().enabled = materialIds != null && materialIds.Count > 0;
		if (materialIds != null && materialIds.Count > 0)
		{
			enhanceButton.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			enhanceButton.SetState(UIButtonColor.State.Disabled, true);
		}

		// An empty caption hides the appeal root, so the banner shows only while the campaign is
		// found.
		var CampaignInfo = G.CampaignModel.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEvolve,
			Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP);
		if (CampaignInfo != null)
		{
			appealObject.Setup(CampaignInfo.GetCampaignText());
		}
		else
		{
			appealObject.Setup(string.Empty);
		}
	}

	/// <summary>
	/// An enhanced stat gets the STATUS_PLUS color only when it is strictly higher than the current
	/// one; for example, attack 120 → 135 is highlighted, while an equal value stays white.
	/// </summary>
	void UpdateEnhancedStatus(ItemBattleStatus current, ItemBattleStatus enhancedStatus)
	{
		var plusColor = G.ArtParams.FindOtherColorData("STATUS_PLUS");
		Color normalColor = Color.white;
		enhancedAttack.text = enhancedStatus.GetStatus(Item.eStatus.ATTACK).ToString();
		enhancedDefense.text = enhancedStatus.GetStatus(Item.eStatus.DEFENSE).ToString();
		enhancedEvasion.text = enhancedStatus.GetStatus(Item.eStatus.EVASION).ToString();
		enhancedAccuracy.text = enhancedStatus.GetStatus(Item.eStatus.ACCURACY).ToString();
		Action<UILabel, Item.eStatus> SetColor = (UILabel label, Item.eStatus Type) => {
			label.color = current.GetStatus(Type) >= enhancedStatus.GetStatus(Type) ? normalColor : (Color)plusColor.color;
		};
		SetColor(enhancedAttack, Item.eStatus.ATTACK);
		SetColor(enhancedDefense, Item.eStatus.DEFENSE);
		SetColor(enhancedEvasion, Item.eStatus.EVASION);
		SetColor(enhancedAccuracy, Item.eStatus.ACCURACY);
	}

	void EnableEnhancedStatus(bool isEnable)
	{
		enhancedAttack.gameObject.SetActive(isEnable);
		enhancedDefense.gameObject.SetActive(isEnable);
		enhancedEvasion.gameObject.SetActive(isEnable);
		enhancedAccuracy.gameObject.SetActive(isEnable);
		ArrowIcons.ForEach(icon => icon.gameObject.SetActive(isEnable));
	}

	void UpdateMaterialIcons(List<ulong> materialIds)
	{
		// The loop runs over the slots, not the ids: ids beyond the eighth are ignored, and slots
		// past the end of the list are cleared with null.
		for (int i = 0; i < materialIcons.Count; i++)
		{
			if (materialIds == null || materialIds.Count <= i)
			{
				materialIcons[i].Initialize(null);
			}
			else
			{
				var item = G.ItemInventory.Inventory.GetItemInfoById(materialIds[i]);
				materialIcons[i].Initialize(item);
			}
		}

		// Called without showWeight, so the outline is reset to the base skill after the slots
		// change.
		UpdateSkillOutline();
	}

	/// <summary>
	/// The weight is computed from the base item and all eight slot items, empty ones included as
	/// null.
	/// </summary>
	void UpdateSkillOutline(bool showWeight = false)
	{
		//加算される重みを素材から取得
		int weight = baseItemIcon.currentItemInfo != null
			? baseItemIcon.currentItemInfo.GetEnhancedSkillLevelUpProbabilityWeight(materialIcons
				.Select(icon => icon.currentItemInfo).ToList()) : 0;
		if (weight > 0 && showWeight == true)
		{
			//加算　レアリティSRの重み50の場合は0.5%が表示
			var param = G.stringsParamHolder.Param<string>(105548u,1);
			// The weight is divided by 100 to give a percentage: 50 gives 0.5 and shows "0.5"; 150
			// gives 1.5 and is floored to "1".
			float percentage = weight / 100f;
			string value =
				percentage < 1 ? percentage.ToString("0.0") : Math.Floor(percentage).ToString("###");
			skillOutlineComponent.detailLabel.text = param + value + "%";
		}
		else if (baseItemIcon.currentItemInfo != null)
		{
			//Baseで初期化
			var skill = new Skill(baseItemIcon.currentItemInfo.Master.skill1);
			skillOutlineComponent.SetSkill(skill, baseItemIcon.currentItemInfo.Skill1Lv);
		}
	}

	/// <summary>
	/// Deactivates the panel only in the Close tween's completion callback; if no Close tween was
	/// registered, the call does nothing.
	/// </summary>
	public void Close()
	{
		if(animations.ContainsKey(AnimationType.Close))
			animations[AnimationType.Close].Play(() => 
			{
				this.gameObject.SetActive(false);
			}
		);
	}
	
	public void OnRelease()
	{

	}

	/// <summary>
	/// Executing the enhancement is left to whoever receives this message; only the request is
	/// posted here.
	/// </summary>
	void OnEnhance()
	{
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ConfirmAndExecEnhance, null);
	}

	void OnBaseSelect(ItemInfo currentBaseItem)
	{
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ShowBaseSelect, null);
	}

	/// <summary>
	/// Pairs the campaign banner's root with its caption label; Setup shows the root only when the
	/// caption is non-empty.
	/// </summary>
	struct AppealObject
	{
		private GameObject root;
		private UILabel captionLabel;

		public AppealObject(Art_GameObjectList objList)
		{
			this.root = objList.gameObject;
			this.captionLabel = objList.FindByName("text0").GetComponent<UILabel>();
		}

		public void Setup(string caption)
		{
			this.root.SetActive(!string.IsNullOrEmpty(caption));
			this.captionLabel.text = caption;
		}
	};
}
