/*
 * Drives the startup download screen. It forwards progress and message updates to a progress bar
 * added to the same object, and lets callers show, hide and change a tips area.
 */
using UnityEngine;

public class StartupBundleComponent : GameObjectListComponentBase
{
	DownloadProgressBarComponent progressBar;
	GameObject tipsRoot;
	UILabel tips;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "node1":
				tipsRoot = obj.obj;
				break;
			case "text0":
				tips = obj.obj.GetComponent<UILabel>();
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// The progress bar exists only after this runs, so UpdateProgress and
		// UpdateProgressMessage must be called after it.
		progressBar = base.gameObject.AddComponent<DownloadProgressBarComponent>();
	}

	public void Initialize()
	{
		// Tips start hidden. UpdateTips changes the text even while hidden, and ShowTips makes it
		// visible.
		HideTips();
	}

	public void UpdateProgress(int nowCount, int progressMax)
	{
		progressBar.UpdateProgress(nowCount, progressMax);
	}

	public void UpdateProgressMessage(DownloadProgressBarComponent.eDOWNLOAD_PROGRESS progress)
	{
		progressBar.UpdateProgressMessage(progress);
	}

	public void ShowTips()
	{
		tipsRoot.SetActive(true);
		tips.enabled = true;
	}

	public void HideTips()
	{
		tipsRoot.SetActive(false);
		tips.enabled = false;
	}

	public void UpdateTips(string newTips)
	{
		tips.text = newTips;
	}
}
