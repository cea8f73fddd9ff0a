/*
 * Single-player stage detail: Open goes through the base's asset-bundle load to OnOpenUI, which
 * applies the single layout and plays the open animation, and the start button plays a sound
 * before raising OnStageStart.
 */
using UnityEngine;
using LANRIVEX;

public class QuestStageDetailForSingleController : QuestStageDetailControllerBase
{
	protected override LANRIVEX.Tables.ApiErrorConfig.eSCREENID ScreenId {
		get {
			// The free-matching stage-detail screen id is used for errors and for the equipment
			// dialog.
			return LANRIVEX.Tables.ApiErrorConfig.eSCREENID.FREEMATCHING_STAGEDETAIL;
		}
	}

	public System.Action OnStageStart;

	private void	stageStart ()
	{
		PlaySE(1000);

		if (OnStageStart != null) {
			OnStageStart();
		}
	}

	protected override void AddCallback (QuestStageDetailComponent component)
	{
		component.OnStageStart = stageStart;
	}

	public void Open(QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		InternalOpen (info, onTweenEnd);
	}

	protected override void OnOpenUI (QuestListController.StageInfo info, System.Action onTweenEnd)
	{
		stageDetailComponent.SetupForSingle (info);
		stageDetailComponent.Open (onTweenEnd);
	}

	/// <summary>
	/// A single-player stage has no other members, so profile taps do nothing.
	/// </summary>
	protected override void openOtherProfile (int index)
	{
	}
}
