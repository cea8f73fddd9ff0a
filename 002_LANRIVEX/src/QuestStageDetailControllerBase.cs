/*
 * Shared base for stage-detail screens. OnInitialize builds the detail panel, wires the reward,
 * norm, equipment and profile handlers, lets the subclass add its own callbacks, and prepares the
 * three sub-dialogs. InternalOpen starts a coroutine that loads the stage's asset bundle and then
 * calls the subclass's OnOpenUI, unless Close was requested during the download. Close unloads
 * that bundle and plays the panel's close animation.
 */
using System.Collections;
using UnityEngine;
using LANRIVEX;

public abstract class QuestStageDetailControllerBase : QuestListController.IStageSelectController
{
	/// <summary>
	/// Passed to the equipment dialog; subclasses also use it as their API error screen.
	/// </summary>
	protected abstract LANRIVEX.Tables.ApiErrorConfig.eSCREENID ScreenId { get; }

	private UIManager m_UIManager;

	protected QuestStageDetailComponent stageDetailComponent;

	/// <summary>
	/// Set when a download starts so Close can unload the same bundle.
	/// </summary>
	private string loadedStageAssetBundleName;

	/// <summary>
	/// Reset by InternalOpen and set by Close; checked once the download finishes.
	/// </summary>
	private bool requestClose = false;

	private QuestRewardDialogController rewardDialogControl = new QuestRewardDialogController();
	private QuestNormDialogController normDialogControl = new QuestNormDialogController();
	private QuestEquipmentSetController equipmentSetControl = new QuestEquipmentSetController();

	public void OnInitialize ()
	{
		m_UIManager = new UIManager ();
		var panel = m_UIManager.addPanel (QuestStageDetailComponent.PrefabPath);
		if (panel == 0) {
			TriLogger.Log ("pre_Pnl_Quest_Top load error");
			return;
		}
		stageDetailComponent = m_UIManager.getTransform (panel).gameObject.AddComponent<QuestStageDetailComponent> ();
		stageDetailComponent.OnOpenStageReward = openStageReward;
		stageDetailComponent.OnOpenNorm = openStageNorm;
		stageDetailComponent.OnOpenEquipmentSet = openEquipmentSet;
		stageDetailComponent.OnOpenOtherProfile = openOtherProfile;
		// Subclass callbacks are added after the shared ones, so they can set further handlers on
		// the component.
		AddCallback (stageDetailComponent);

		rewardDialogControl.OnInitialize ();
		normDialogControl.OnInitialize ();
		equipmentSetControl.OnInitialize ();
	}

	protected abstract void AddCallback(QuestStageDetailComponent component);

	public void OnRelease ()
	{
		rewardDialogControl.OnRelease ();
		normDialogControl.OnRelease ();
		equipmentSetControl.OnRelease ();
		// Cleared before cleanUp so later polling replies see a null component and stop.
		stageDetailComponent = null;
		m_UIManager.cleanUp ();
	}

	protected void InternalOpen (QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		requestClose = false;
		// The coroutine runs on G.dataloadManager, because the component may not exist yet.
		G.dataloadManager.StartCoroutine (DownloadStageDataAssetBundle (info, onTweenEnd));
	}

	public void Close(System.Action onTweenEnd)
	{
		requestClose = true;
		G.GetAssetBundleManager ().UnloadAssetBundle (loadedStageAssetBundleName);

		stageDetailComponent.Close (onTweenEnd);
	}

	private IEnumerator DownloadStageDataAssetBundle (QuestListController.StageInfo info,System.Action onTweenEnd)
	{
		var stage = info.Master;

		// The bundle name is built from the stage's last stage id, with a stage_ prefix and a
		// .unity3d suffix.
		loadedStageAssetBundleName = "stage_" + NyIDParser.StageStringFromID (stage.GetLastStageId()) + ".unity3d";
		yield return G.dataloadManager.StartCoroutine (G.GetAssetBundleManager ().LoadAssetBundle (loadedStageAssetBundleName));

		// If Close ran during the download, the UI is never opened and onTweenEnd is never called.
		if (requestClose) {
			yield break;
		}

		OnOpenUI (info, onTweenEnd);
	}

	protected abstract void OnOpenUI (QuestListController.StageInfo info, System.Action onTweenEnd);

	private void	openStageReward (LANRIVEX.Tables.StageData stage)
	{
		PlaySE(1000);

		rewardDialogControl.Open (stage);
	}

	private void	openStageNorm (QuestListController.StageInfo stage)
	{
		PlaySE (1000);

		normDialogControl.Open (stage);
	}

	private void	openEquipmentSet ()
	{
		PlaySE (1000);

		equipmentSetControl.Open (ScreenId);
	}

	/// <summary>
	/// Receives a member slot index from the panel.
	/// </summary>
	protected abstract void	openOtherProfile (int index);

	/// <summary>SE</summary>
	protected void PlaySE(ushort id)
	{
		G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
	}
}
