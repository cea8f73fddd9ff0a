/*
 * Shows the result of an item enhancement and plays its animations. SetupByGameObjectData binds
 * labels, sprites, buttons and tween sets by child name, and Awake builds the level-up and
 * skill-up animation helpers on top of them. Open fills the panel from the inventory item and a
 * preview computed from the chosen materials. PlayResultAnimation stores the before and after item
 * and sets a reactive UI state, which steps through LevelUpAnimation, SkillUpAnimation and
 * Finished. The skip button moves the state on by one step, and Finished swaps the skip button for
 * close and next.
 */
using System.Collections.Generic;
using System.Text;
using UniRx;
using UnityEngine;

/// <summary>
/// 強化結果画面 描画Componentクラス
/// </summary>
public class EnhanceResultPanelComponent : GameObjectListComponentBase, IItemEnhanceStatePanelComponent
{
	//===Overrides：UnityEngine.MonoBehaviour==============
	/// <summary>プレハブファイルパス</summary>
	public static string PrefabPath { get { return "UI/Common/Component/pre_Pnl_PowerUpMix_Result"; } }

	/// <summary>暫定：UI物体リストより対応する値を取得して設定</summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		// Children are matched by exact name, and names not listed are ignored; Awake later
		// indexes the fields and animation entries bound here, so a missing child or tween leaves
		// a null or throws there.
		switch (obj.name)
		{
		case "list0":
			{
				Art_GameObjectList component = obj.obj.GetComponent<Art_GameObjectList>();
				itemName = component.FindByName("text0").GetComponent<UILabel>();
				currentLevel = component.FindByName("text1").GetComponent<UILabel>();
				itemLimitLevel = component.FindByName("text2").GetComponent<UILabel>();
				itemEnhancedLevel = component.FindByName("text3").GetComponent<UILabel>();
			}
			break;
		case "list2":
			{
				Art_GameObjectList component = obj.obj.GetComponent<Art_GameObjectList>();
				// The outline component is added at runtime to the list object; icon1 goes in as
				// the first sprite argument and icon0 as the second.
				skillOutlineComponent = obj.obj.AddComponent<SkillOutlineComponent>();
				skillOutlineComponent.SelfSetupObjectData(component.FindByName("icon1").GetComponent<UISprite>(), component.FindByName("icon0").GetComponent<UISprite>(), component.FindByName("text0").GetComponent<UILabel>(), component.FindByName("text1").GetComponent<UILabel>(), component.FindByName("button0").GetComponent<UIButton>());
			}
			break;
		case "list1":
			{
				Art_GameObjectList component = obj.obj.GetComponent<Art_GameObjectList>();
				currentExp = component.FindByName("text0").GetComponent<UILabel>();
				expBarSprite = component.FindByName("icon0").GetComponent<UISprite>();
				currentAttack = component.FindByName("text1").GetComponent<UILabel>();
				enhancedAttack = component.FindByName("text2").GetComponent<UILabel>();
				currentDefense = component.FindByName("text3").GetComponent<UILabel>();
				enhancedDefense = component.FindByName("text4").GetComponent<UILabel>();
				currentAccuracy = component.FindByName("text5").GetComponent<UILabel>();
				enhancedAccuracy = component.FindByName("text6").GetComponent<UILabel>();
				currentEvasion = component.FindByName("text7").GetComponent<UILabel>();
				enhancedEvasion = component.FindByName("text8").GetComponent<UILabel>();
				// This marker is shown only while the item is below max level; the setters and the
				// Finished handler toggle it.
				expMoreObject = component.FindByName("icon5");
			}
			break;
		case "node0":
			{
				// The item icon prefab is created as a child of node0 and gets its component here,
				// so each setup pass makes a new icon.
				GameObject gameObject = NGUITools.AddChild(obj.obj, ItemIconComponent.ItemIconPrefab);
				baseItemIcon = gameObject.AddComponent<ItemIconComponent>();
			}
			break;
		case "list3":
			// The campaign appeal starts hidden, and Open shows it only when an experience-up
			// campaign is found.
			obj.obj.SetActive(false);
			appealRoot = obj.obj;
			appealinfoLabel = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
			break;
		case "node1":
			onemoreMessageFrame = obj.obj;
			break;
		case "text0":
			informationLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "button0":
			skipButton = obj.GetComponent<UIButton>();
			EventDelegate.Add(skipButton.onClick, OnSkipButton);
			break;
		case "button1":
			closeButton = obj.GetComponent<UIButton>();
			EventDelegate.Add(closeButton.onClick, OnCloseButton);
			// The back-key component is attached to the close button, which ties the device back
			// key to the same exit.
			closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
			break;
		case "button2":
			nextButton = obj.GetComponent<UIButton>();
			EventDelegate.Add(nextButton.onClick, OnNextEnhanceButton);
			break;
		case "icon0":
			nextTextSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "tween0":
			// Dictionary.Add throws on a duplicate key, so each tween name may appear only once in
			// the object list.
			animations.Add(AnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			animations.Add(AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween2":
			animations.Add(AnimationType.LevelUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween3":
			animations.Add(AnimationType.StopLevelUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween4":
			animations.Add(AnimationType.SkillUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween5":
			animations.Add(AnimationType.StopSkillUp, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween6":
			animations.Add(AnimationType.GreatSuccess, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween7":
			animations.Add(AnimationType.StopGreatSuccess, obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "text1":
			// This label's text comes from the string table once at setup and is not changed
			// later.
			obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(85584u, 1);
			break;
		}
	}
	//===Monobehaviour==============
	/// <summary>ゲームオブジェクト有効になったとき</summary>
	protected override void Awake()
	{
		base.Awake();
		// Both animation helpers are added to this same GameObject and receive the labels, sprites
		// and tweens bound during setup.
		levelupAnimationComponent = base.gameObject.AddComponent<ItemEnhanceLevelUpAnimation>();
		levelupAnimationComponent.Initialize(expBarSprite, currentExp, animations[AnimationType.LevelUp], currentLevel, itemEnhancedLevel);
		skillLevelupAnimationComponent = base.gameObject.AddComponent<EnhanceSkillLevelupAnimation>();
		skillLevelupAnimationComponent.Initialize(skillOutlineComponent.nameLabel, animations[AnimationType.SkillUp], animations[AnimationType.StopSkillUp]);
		// UniRx ReactiveProperty sends its current value on subscribe, so this runs once with
		// Open: close, next, message frame and information are hidden, and skip is shown.
		uiState.Subscribe(delegate(UIStateType state)
		{
			bool finished = state == UIStateType.Finished;
			if (finished)
			{
				// afterItemInfo is only read on Finished, so PlayResultAnimation must have set it
				// before that state; at max level the bar is forced full.
				expMoreObject.SetActive(!afterItemInfo.IsLevelMax());
				expBarSprite.fillAmount = (afterItemInfo.IsLevelMax() ? 1f : afterItemInfo.GetCurrentExpRatio());
			}
			closeButton.gameObject.SetActive(finished);
			nextButton.gameObject.SetActive(finished);
			skipButton.gameObject.SetActive(!finished);
			onemoreMessageFrame.SetActive(finished);
			informationLabel.gameObject.SetActive(finished);
			if (finished && isGreatSuccess)
			{
				animations[AnimationType.StopGreatSuccess].Play();
			}
			// When the level-up animation ends, its callback moves the state on, which starts the
			// next step of the chain.
			if (state == UIStateType.LevelUpAnimation)
			{
				levelupAnimationComponent.Play(beforeItemInfo, afterItemInfo, delegate
				{
					uiState.Value = UIStateType.SkillUpAnimation;
				});
			}
			if (state == UIStateType.SkillUpAnimation)
			{
				// Skipping the level-up helper first settles its display. Its callback then plays
				// the skill animation only if Skill1Lv rose; for example, 2 to 4 plays two steps,
				// while 3 to 3 goes straight to Finished.
				levelupAnimationComponent.Skip(delegate
				{
					if (beforeItemInfo.Skill1Lv < afterItemInfo.Skill1Lv)
					{
						skillLevelupAnimationComponent.Play(beforeItemInfo.Skill1Lv, afterItemInfo, delegate
						{
							uiState.Value = UIStateType.Finished;
						});
					}
					else
					{
						uiState.Value = UIStateType.Finished;
					}
				});
			}
		}).AddTo(this);
		// The panel stays hidden until Open activates it.
		base.gameObject.SetActive(false);
	}
	//===Processes==============
	public void Initialize()
	{
	}

	/// <summary>画面開始時演出</summary>
	public void Open(ulong baseItemId, List<ulong> materialIds)
	{
		base.gameObject.SetActive(true);
		animations[AnimationType.Open].Play();
		// Resetting the state to Open matters for the next run, because ReactiveProperty only
		// notifies on a change; without it, a second LevelUpAnimation would not fire.
		uiState.Value = UIStateType.Open;
		ItemInfo itemInfoById = G.ItemInventory.Inventory.GetItemInfoById(baseItemId);
		SetBeforeItemInfoUI(itemInfoById);
		// The preview level comes from the computed enhanced copy, but the stat table is looked up
		// on the base item at that level.
		ItemInfo afterItem = itemInfoById.CalcEnhancedItemInfo(materialIds);
		LANRIVEX.Tables.ItemBattleStatus statusData = itemInfoById.LevelStatus(afterItem.Level);
		SetAfterItemInfoUI(itemInfoById.CurrentLevelStatus(), statusData);
		baseItemIcon.Initialize(itemInfoById);
		LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(itemInfoById.Master.skill1);
		SetSkillUI(skill, itemInfoById.Skill1Lv);
		SetupNextSpriteName(itemInfoById);
		informationLabel.text = GetInformation(itemInfoById);
		CampaignInfo campaignInfoByCategoryAndType = G.CampaignModel.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEnhance, Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP);
		appealRoot.SetActive(campaignInfoByCategoryAndType != null);
		if (campaignInfoByCategoryAndType != null)
		{
			appealinfoLabel.text = campaignInfoByCategoryAndType.GetCampaignText();
		}
		// The header and footer are hidden for as long as the panel is open.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_HideHeaderFooterAll, false);
	}

	/// <summary>
	/// Chooses the next button's sprite and the action it runs. By default it posts the same item
	/// back as the enhance base. At max level, evolution takes priority over awakening; for
	/// example, a max-level item that cannot evolve but can awaken gets the awakening sprite and
	/// message.
	/// </summary>
	private void SetupNextSpriteName(ItemInfo current)
	{
		string nextText = "txt_normal_ok";
		System.Action action = delegate
		{
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SetEnhanceBase, current.Id);
		};
		if (current.IsLevelMax())
		{
			if (current.CanEvolve())
			{
				nextText = "txt_normal_evolution";
				action = delegate
				{
					G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_GoToEvolution, current.Id);
				};
			}
			else if (current.CanAwakening())
			{
				nextText = "txt_normal_awakening";
				action = delegate
				{
					G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_GoToAwakening, current.Id);
				};
			}
		}
		nextTextSprite.spriteName = nextText;
		onNextAction = action;
		// A max-level item that can neither evolve nor awaken keeps the default action, but the
		// button is enabled only while Skill1 is below its max.
		nextButton.isEnabled = (current.CanAwakening() || current.CanEvolve() || !current.IsLevelMax() || !current.IsLevelMaxSkill1());
	}

	/// <summary>
	/// Builds up to two lines: 85589 when Skill1 is at max, then one level message. Both max-level
	/// branches pick 85592 if the item can evolve and 85591 if not, and below max level the message
	/// is 327691.
	/// </summary>
	private string GetInformation(ItemInfo current)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (current.IsLevelMaxSkill1())
		{
			stringBuilder.AppendLine(LANRIVEX.Tables.String.ConvertString(85589u));
		}
		if (current.IsLevelMaxSkill1() && current.IsLevelMax())
		{
			if (current.CanEvolve())
			{
				stringBuilder.Append(LANRIVEX.Tables.String.ConvertString(85592u));
			}
			else
			{
				stringBuilder.Append(LANRIVEX.Tables.String.ConvertString(85591u));
			}
		}
		else if (current.IsLevelMax())
		{
			if (current.CanEvolve())
			{
				stringBuilder.Append(LANRIVEX.Tables.String.ConvertString(85592u));
			}
			else
			{
				stringBuilder.Append(LANRIVEX.Tables.String.ConvertString(85591u));
			}
		}
		else
		{
			stringBuilder.Append(LANRIVEX.Tables.String.ConvertString(327691u));
		}
		return stringBuilder.ToString();
	}

	/// <summary>ベースアイテムの情報からパラメータUIを更新</summary>
	public void SetBeforeItemInfoUI(ItemInfo item)
	{
		currentItemInfo = item;
		itemName.text = item.Master.name_str_id;
		currentLevel.text = item.Level.ToString();
		// The limit is the max level for the current evolution stage, shown after a slash next to
		// the current level.
		itemLimitLevel.text = "/ " + item.GetMaxLevelCurrentEvolve();
		itemEnhancedLevel.text = item.Level.ToString();
		// Remaining experience is the next-level requirement minus current experience; for
		// example, 500 needed and 320 held shows "180". At max level a fixed string is shown
		// instead.
		currentExp.text = ((!item.IsLevelMax()) ? (item.GetNeedNextLevelExp() - item.Exp).ToString() : LANRIVEX.Tables.String.ConvertString(85588u));
		expMoreObject.SetActive(!item.IsLevelMax());
		expBarSprite.fillAmount = (item.IsLevelMax() ? 1f : item.GetCurrentExpRatio());
		LANRIVEX.Tables.ItemBattleStatus itemBattleStatus = item.CurrentLevelStatus();
		currentAttack.text = itemBattleStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Attack).ToString();
		currentDefense.text = itemBattleStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Defense).ToString();
		currentEvasion.text = itemBattleStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Evasion).ToString();
		currentAccuracy.text = itemBattleStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Accuracy).ToString();
	}

	/// <summary>強化後のステータスからパラメータUIを更新</summary>
	public void SetAfterItemInfoUI(LANRIVEX.Tables.ItemBattleStatus beforeStatus, LANRIVEX.Tables.ItemBattleStatus enhancedStatus)
	{
		enhancedAttack.text = enhancedStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Attack).ToString();
		enhancedDefense.text = enhancedStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Defense).ToString();
		enhancedEvasion.text = enhancedStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Evasion).ToString();
		enhancedAccuracy.text = enhancedStatus.GetStatus(LANRIVEX.Tables.Item.eStatus.Accuracy).ToString();
		enhancedAttack.color = GetParamTextColor(beforeStatus, enhancedStatus, LANRIVEX.Tables.Item.eStatus.Attack);
		enhancedDefense.color = GetParamTextColor(beforeStatus, enhancedStatus, LANRIVEX.Tables.Item.eStatus.Defense);
		enhancedEvasion.color = GetParamTextColor(beforeStatus, enhancedStatus, LANRIVEX.Tables.Item.eStatus.Evasion);
		enhancedAccuracy.color = GetParamTextColor(beforeStatus, enhancedStatus, LANRIVEX.Tables.Item.eStatus.Accuracy);
	}

	private Color GetParamTextColor(LANRIVEX.Tables.ItemBattleStatus beforeStatus, LANRIVEX.Tables.ItemBattleStatus enhancedStatus, LANRIVEX.Tables.Item.eStatus statusType)
	{
		ColorData colorData = G.ArtParams.FindOtherColorData("STATUS_DEFAULT");
		ColorData colorData2 = G.ArtParams.FindOtherColorData("STATUS_PLUS");
		ColorData colorData3 = G.ArtParams.FindOtherColorData("STATUS_MINUS");
		// A higher enhanced value uses STATUS_PLUS, a lower one uses STATUS_MINUS, and an equal
		// one uses STATUS_DEFAULT; for example, attack 120 to 135 is drawn with the plus colour.
		ColorData colorData4 = (beforeStatus.GetStatus(statusType) < enhancedStatus.GetStatus(statusType)) ? colorData2 : ((beforeStatus.GetStatus(statusType) > enhancedStatus.GetStatus(statusType)) ? colorData3 : colorData);
		return colorData4.color;
	}

	/// <summary>スキル情報からUIを更新</summary>
	public void SetSkillUI(LANRIVEX.Tables.Skill skill, byte level)
	{
		skillOutlineComponent.SetSkill(skill, level);
	}

	/// <summary>
	/// The before item fills the base UI first, and then the level and experience fields are
	/// overwritten with the after values. Setting the state last starts the animation chain through
	/// the subscription, unless it already holds that value.
	/// </summary>
	public void PlayResultAnimation(ItemInfo beforeItem, ItemInfo afterItem, bool isExcellent, UIStateType animationState = UIStateType.LevelUpAnimation)
	{
		beforeItemInfo = beforeItem;
		afterItemInfo = afterItem;
		SetBeforeItemInfoUI(beforeItem);
		itemEnhancedLevel.text = afterItem.Level.ToString();
		SetAfterItemInfoUI(beforeItem.CurrentLevelStatus(), afterItem.CurrentLevelStatus());
		isGreatSuccess = isExcellent;
		currentExp.text = ((!afterItem.IsLevelMax()) ? (afterItem.GetNeedNextLevelExp() - afterItem.Exp).ToString() : LANRIVEX.Tables.String.ConvertString(85588u));
		expMoreObject.SetActive(!afterItem.IsLevelMax());
		// Unlike the other setters, this sets the ratio without a max-level check; the Finished
		// handler later sets the bar full at max.
		expBarSprite.fillAmount = afterItem.GetCurrentExpRatio();
		if (isGreatSuccess)
		{
			animations[AnimationType.GreatSuccess].Play();
		}
		uiState.Value = animationState;
	}

	public void SkipAnimationAndShowResult(ItemInfo beforeItem, ItemInfo afterItem, bool isExcellent)
	{
		// Passing Finished skips both animation steps, so only the Finished branch of the
		// subscription runs.
		PlayResultAnimation(beforeItem, afterItem, isExcellent, UIStateType.Finished);
	}

	public void PlayLevelupAnimation(ItemInfo beforeItem, ItemInfo afterItem)
	{
	}

	/// <summary>強化画面閉じる演出</summary>
	public void Close()
	{
		if (isGreatSuccess)
		{
			animations[AnimationType.StopGreatSuccess].Play();
		}
		skillLevelupAnimationComponent.Close();
		// The panel is deactivated only in the close tween's completion callback, after the
		// animation has played.
		animations[AnimationType.Close].Play(delegate
		{
			base.gameObject.SetActive(false);
		});
	}

	/// <summary>オブジェクト解放</summary>
	public void OnRelease()
	{
	}

	private void OnCloseButton()
	{
		// Closing posts a request to return to base-item selection rather than hiding the panel
		// directly.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ShowBaseSelect, null);
	}

	private void OnNextEnhanceButton()
	{
		// onNextAction is assigned only in SetupNextSpriteName, so Open must run before this
		// button is pressed.
		onNextAction();
	}

	/// <summary>
	/// Each press moves one step: LevelUpAnimation goes to SkillUpAnimation and SkillUpAnimation
	/// goes to Finished. In Open or Finished a press does nothing.
	/// </summary>
	private void OnSkipButton()
	{
		if (uiState.Value == UIStateType.LevelUpAnimation)
		{
			uiState.Value = UIStateType.SkillUpAnimation;
		}
		else if (uiState.Value == UIStateType.SkillUpAnimation)
		{
			uiState.Value = UIStateType.Finished;
		}
	}

	//===Members==============

	private ItemInfo beforeItemInfo;

	/// <summary>
	/// Set by PlayResultAnimation and read by the subscription's Finished and animation branches.
	/// </summary>
	private ItemInfo afterItemInfo;

	private UILabel itemName;

	private UILabel currentLevel;

	private UILabel itemLimitLevel;

	private UILabel itemEnhancedLevel;

	private ItemIconComponent baseItemIcon;

	private UILabel currentExp;

	private UISprite expBarSprite;

	private GameObject expMoreObject;

	private UILabel currentAttack;

	private UILabel currentDefense;

	private UILabel currentEvasion;

	private UILabel currentAccuracy;

	private UILabel enhancedAttack;

	private UILabel enhancedDefense;

	private UILabel enhancedEvasion;

	private UILabel enhancedAccuracy;

	private UILabel informationLabel;

	private GameObject appealRoot;

	private UILabel appealinfoLabel;

	private SkillOutlineComponent skillOutlineComponent;

	private ItemInfo currentItemInfo;

	private ItemInfo enhancedItemInfo;

	private UIButton skipButton;

	private UIButton closeButton;

	private UIButton nextButton;

	private UISprite nextTextSprite;

	private GameObject onemoreMessageFrame;

	public enum AnimationType
	{
		Open,
		Close,
		LevelUp,
		StopLevelUp,
		SkillUp,
		StopSkillUp,
		GreatSuccess,
		StopGreatSuccess
	}

	/// <summary>
	/// The subscription moves forward through these states in declaration order, starting from
	/// Open.
	/// </summary>
	public enum UIStateType
	{
		Open,
		LevelUpAnimation,
		SkillUpAnimation,
		Finished
	}

	private ItemEnhanceLevelUpAnimation levelupAnimationComponent;

	private EnhanceSkillLevelupAnimation skillLevelupAnimationComponent;

	/// <summary>
	/// Set from the result and used so that Finished and Close play the matching stop tween.
	/// </summary>
	private bool isGreatSuccess;

	private System.Action onNextAction;

	/// <summary>
	/// Filled by name in SetupByGameObjectData and read by AnimationType; a missing key throws on
	/// lookup.
	/// </summary>
	public Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// Starts at Open; every change runs the handler subscribed in Awake.
	/// </summary>
	private ReactiveProperty<UIStateType> uiState = new ReactiveProperty<UIStateType>(UIStateType.Open);
}
