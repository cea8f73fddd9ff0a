/*
 * Drives the character menu screen: a swipe view picks the class shown, a label tracks total
 * battle power from the equipment info stream, and buttons post navigation messages to the
 * CharacterMenuTask. Initialize must be called with a starting class; it subscribes to
 * G.rpCharactersEquipmentInfo, then refreshes campaigns and character models. currentClasscode is
 * shared by the swipe handler and the subscription, so each equipment update re-announces the
 * class last swiped to. Enabling or disabling buttons is also passed on to the
 * CharacterMenuController for its own buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LANRIVEX.Task;

public class CharacterMenuTaskComponent : GameObjectListComponentBase {
	[SerializeField] private UIButton goEquipButton;
	[SerializeField] private UIButton goJewelButton;
	[SerializeField] private UILabel totalBattlePower;
	[SerializeField] private CharacterJobInfomationView jobInfomationView;
	[SerializeField] private CharacterMenuController characterMenuController;
	[SerializeField] private ChangeSwipeCharacterView swipeComponent;
	private UIRestrictionFeatureFilter lockObjectNode;
	private SpriteAndLabelComponent campaignBalloonGem;
	[SerializeField] public UIButton reccomendEquipButton;
	/// <summary>
	/// Filled by SetupByGameObjectData from the children "tween0" to "tween2"; Dictionary.Add
	/// throws if two children map to the same key.
	/// </summary>
	Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    public enum eAnimationType
    {
		Open,
		Close,
		Powerup
    }

    protected override void Awake()
    {
		base.Awake();
		// Runs after base.Awake and dereferences goEquipButton and goJewelButton, so both must be
		// assigned by then, in the inspector or by a "button1" or "button2" child.
		InitializeChangeSceneButtons();
		swipeComponent.OnMove = OnChangeCharacter;
    }

	LANRIVEX.Tables.eCLASS currentClasscode;
	public void Initialize( LANRIVEX.Tables.eCLASS classcode )
	{
		currentClasscode = classcode;

        // AddTo(this) disposes the subscription when this component's GameObject is destroyed.
        // Each emission refreshes the cached models before recomputing power and re-posting the
        // current class.
        G.rpCharactersEquipmentInfo.Subscribe( characters =>
		{
			G.cachedObjectManager.RefreshMyCharacterModels();
            UpdateTotalPower( characters );
            OnChangeCharacter( currentClasscode );
        } )
		.AddTo( this );

		UpdateCampaigns();

		G.cachedObjectManager.RefreshMyCharacterModels();
		// Models are refreshed right before being handed to the swipe view, so it starts on
		// classcode with current data.
		swipeComponent.SetPlayerModel( G.cachedObjectManager.MyCharacters, currentClasscode );
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		
		switch (obj.name) {
		case "tween0":
			animations.Add (eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens> ());
			break;

		case "tween1":
			animations.Add (eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens> ());
			break;

		case "tween2":
			animations.Add (eAnimationType.Powerup, obj.obj.GetComponent<Art_UIPlayTweens> ());
			break;

		case "text0":
			if (totalBattlePower == null) totalBattlePower = obj.obj.GetComponent<UILabel> ();
			break;

		case "button0":
			// Unlike the other buttons, any serialized recommend button is replaced by the
			// child's, and its click handler is wired here rather than in Awake.
			reccomendEquipButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(reccomendEquipButton.onClick, OnRecommendEquip);
			SoundTriggerComponent.AddSoundComponent(reccomendEquipButton.gameObject, SoundTriggerComponent.eSoundType.SE_PUSH);
			break;
		case "button1":
			if (goEquipButton == null) goEquipButton = obj.obj.GetComponent<UIButton>();
			SoundTriggerComponent.AddSoundComponent(goEquipButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK);
			break;
		case "button2":
			if (goJewelButton == null) goJewelButton = obj.obj.GetComponent<UIButton>();
			SoundTriggerComponent.AddSoundComponent(goJewelButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK);
			break;

		case "unlock0":
			// SetBasicFeatureButtonsEnable dereferences this, so the screen needs an "unlock0"
			// child.
			lockObjectNode = obj.obj.AddComponent<UIRestrictionFeatureFilter>();
			break;


		case "collision1":
			waitCollision = obj.obj;
			break;

		case "list3":
			campaignBalloonGem = obj.obj.AddComponent<SpriteAndLabelComponent>();
			campaignBalloonGem.Setup(string.Empty, "text0");
			break;
		}
	}

	GameObject waitCollision;
	public void SetWaitCollision(bool flag)
	{
		waitCollision.SetActive(flag);
	}

	private void InitializeChangeSceneButtons() {
		EventDelegate.Add(goEquipButton.onClick, OnEquipSceneButton);
		EventDelegate.Add(goJewelButton.onClick, OnJewelSceneButton);
	}

	private void OnEquipSceneButton() {
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_GotoEquip);
	}
	
	private void OnJewelSceneButton() {
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_GotoJewelInventory);
	}

	/// <summary>
	/// Throws KeyNotFoundException if the matching tween child was not found during setup.
	/// </summary>
	public void PlayAnimation(eAnimationType type)
	{
		animations[type].Play();
	}
	public void UpdateTotalPower(List<CharacterInfoForEquipment> equips)
	{
		var power = UserInfo.CalculateTotalBattlePower(equips);
		totalBattlePower.text = power.ToString( ValueTextFormat.LargeValueTextToStringFormat );
	}

	/// <summary>
	/// Called by the swipe view and by the equipment subscription; storing the class first makes
	/// later subscription updates re-post this class. The job view is told whether this class is
	/// the user's leader job.
	/// </summary>
	public void OnChangeCharacter(LANRIVEX.Tables.eCLASS type)
	{
		currentClasscode = type;

		jobInfomationView.SetData (type, G.UserInfo.leaderJobCode == type);
		G.taskScheduler.PostMessage( LANRIVEX.Task.TaskType.CharacterMenuTask,
									CharacterMenuTask.MessageID_ChangeCurrentClass,
									type);
	}

	private void OnRecommendEquip()
	{
		// 推奨装備する際の確認ダイアログの表示
		CommonBackOkWindowData dialogData = new CommonBackOkWindowData();
		dialogData.text = G.stringsParamHolder.Param<string>(393336, 1);
		// OK posts RecommendEquip and then closes the dialog; Back only closes it, so nothing is
		// posted when the user backs out.
		dialogData.onOk = () => {
			G.taskScheduler.PostMessage( LANRIVEX.Task.TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_RecommendEquip);
			CommonUITask.CloseModalDialog();
		};
		dialogData.onBack = () => {
			CommonUITask.CloseModalDialog();
		};
		CommonUITask.OpenModalDialog(dialogData);
	}
	
	public void SetBasicFeatureButtonsEnable(bool isEnable)
	{
		goEquipButton.enabled = isEnable;
		goEquipButton.GetComponent<Collider>().enabled = isEnable;
		goJewelButton.enabled = isEnable;
		goJewelButton.GetComponent<Collider>().enabled = isEnable;
		// Also toggles the enhance, evolve and sell buttons through the controller, so one call
		// covers every menu button.
		characterMenuController.SetMenuButtonsEnable(isEnable);

		// The restriction filter is switched opposite to the buttons: it is active while they are
		// disabled, for the feature id passed here.
		lockObjectNode.SetActive(3276851, !isEnable);
	}
	
	/// <summary>
	/// Refreshes the jewel balloon here and the controller's three balloons; only Initialize calls
	/// this.
	/// </summary>
	private void UpdateCampaigns()
	{
		UpdateJewelCampaign();
		characterMenuController.UpdateCampaigns();
	}
	
	private void UpdateJewelCampaign()
	{
		var rateCampaignInfo = G.CampaignModel
			.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.Gem, Constants.CAMPAIGN_GEM_ENHANCEMENT_RATE_UP);
		var costCampaignInfo = G.CampaignModel
			.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.Gem, Constants.CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT);

		var text = string.Empty;
		
		// Same joining as the enhance balloon: rate text, a newline only if both exist, then cost
		// text; no campaigns gives an empty balloon.
		if (rateCampaignInfo != null) {
			text += rateCampaignInfo.GetCampaignText();
		}
		if (costCampaignInfo != null) {
			if (!string.IsNullOrEmpty(text)) {
				text += "\n";
			}
			text += costCampaignInfo.GetCampaignText();
		}
		
		campaignBalloonGem.SetText(text);
	}
}
