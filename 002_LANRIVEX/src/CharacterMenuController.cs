/*
 * Turns the enhance, evolve and sell buttons of the character menu into messages posted to the
 * CharacterMenuTask, and fills three campaign balloons with text from G.CampaignModel.
 * SetupByGameObjectData finds the buttons and balloons by child name, Start wires the click
 * handlers, and UpdateCampaigns, called from CharacterMenuTaskComponent, refreshes the balloon
 * text.
 */
using UnityEngine;

public class CharacterMenuController : GameObjectListComponentBase {
	[SerializeField] private UIButton goEnhanceButton;
	[SerializeField] private UIButton goEvolveButton;
	[SerializeField] private UIButton goSellButton;
	private SpriteAndLabelComponent campaignBalloonPowerUp;
	private SpriteAndLabelComponent campaignBalloonEvolve;
	private SpriteAndLabelComponent campaignBalloonItemInventory;
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		
		// A serialized button reference is kept when set; otherwise the child is used. Note the
		// mapping: "button0" feeds Evolve and "button1" feeds Enhance, while "button2" feeds Sell.
		switch (obj.name) {
		case "button0":
			if (goEvolveButton == null) goEvolveButton = obj.obj.GetComponent<UIButton>();
			SoundTriggerComponent.AddSoundComponent(goEvolveButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK);
			break;
		case "button1":
			if (goEnhanceButton == null) goEnhanceButton = obj.obj.GetComponent<UIButton>();
			SoundTriggerComponent.AddSoundComponent(goEnhanceButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK);
			break;
		case "button2":
			if (goSellButton == null) goSellButton = obj.obj.GetComponent<UIButton>();
			SoundTriggerComponent.AddSoundComponent(goSellButton.gameObject, SoundTriggerComponent.eSoundType.SE_OK);
			break;

		case "list0":
			campaignBalloonPowerUp = AttachBalloonComponent(obj.obj);
			break;
		case "list1":
			campaignBalloonEvolve = AttachBalloonComponent(obj.obj);
			break;
		case "list2":
			campaignBalloonItemInventory = AttachBalloonComponent(obj.obj);
			break;
		}
	}
	
	/// <summary>
	/// Adds a new SpriteAndLabelComponent to the balloon object and points it at its "text0" child,
	/// so calling this twice on one object leaves two components.
	/// </summary>
	private SpriteAndLabelComponent AttachBalloonComponent(GameObject balloonRoot)
	{
		var campaignBalloon = balloonRoot.AddComponent<SpriteAndLabelComponent>();
		campaignBalloon.Setup(string.Empty, "text0");
		return campaignBalloon;
	}
	
	/// <summary>
	/// Dereferences all three buttons, so each must be non-null by now, from the inspector or a
	/// matching child, or these calls throw.
	/// </summary>
	private void Start() {
		EventDelegate.Add(goEnhanceButton.onClick, OnEnhanceSceneButton);
		EventDelegate.Add(goEvolveButton.onClick, OnEvolveSceneButton);
		EventDelegate.Add(goSellButton.onClick, OnSellSceneButton);
	}
	
	private void OnEnhanceSceneButton() {
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_GotoEnhance);
	}
	
	private void OnEvolveSceneButton() {
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_GotoEvolve);
	}
	
	private void OnSellSceneButton() {
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.CharacterMenuTask, CharacterMenuTask.MessageID_GotoSell);
	}

	/// <summary>
	/// Toggles the Collider as well as the UIButton component; each button must carry a Collider,
	/// or GetComponent returns null and this throws.
	/// </summary>
	public void SetMenuButtonsEnable(bool isEnable)
	{
		goEnhanceButton.enabled = isEnable;
		goEnhanceButton.GetComponent<Collider>().enabled = isEnable;
		goEvolveButton.enabled = isEnable;
		goEvolveButton.GetComponent<Collider>().enabled = isEnable;
		goSellButton.enabled = isEnable;
		goSellButton.GetComponent<Collider>().enabled = isEnable;
	}

	public void UpdateCampaigns()
	{
		// A balloon stays null when its "list" child was never found, so each update is skipped on
		// its own; the item inventory balloon is always cleared to empty text.
		if (campaignBalloonPowerUp != null) UpdateEnhanceCampaign();
		if (campaignBalloonEvolve != null) UpdateEvolveCampaign();
		if (campaignBalloonItemInventory != null) campaignBalloonItemInventory.SetText(string.Empty);
	}
	
	private void UpdateEnhanceCampaign()
	{
		var expCampaignInfo = G.CampaignModel
			.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEnhance, Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP);
		var costCampaignInfo = G.CampaignModel
			.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEnhance, Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT);
		
		var text = string.Empty;
		
		// Joins up to two campaign texts with a newline only between them: exp text "A" and cost
		// text "B" give "A\nB", cost alone gives "B", and neither gives an empty balloon.
		if (expCampaignInfo != null) {
			text += expCampaignInfo.GetCampaignText();
		}
		if (costCampaignInfo != null) {
			if (!string.IsNullOrEmpty(text)) {
				text += "\n";
			}
			text += costCampaignInfo.GetCampaignText();
		}
		
		campaignBalloonPowerUp.SetText(text);
	}
	
	private void UpdateEvolveCampaign()
	{
		var campaignInfo = G.CampaignModel
			.GetCampaignInfoByCategoryAndType(CampaignModel.eCampaignCategory.ItemEvolve,
			                                  Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT);
		// Setting empty text when no campaign is found removes text left from an earlier call.
		if (campaignInfo != null) {
			campaignBalloonEvolve.SetText(campaignInfo.GetCampaignText());
		}
		else {
			campaignBalloonEvolve.SetText(string.Empty);
		}
	}
}
