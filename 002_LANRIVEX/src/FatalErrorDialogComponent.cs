/*
 * Overrides removal to destroy the dialog and call LoadTaskManager.GotoTitle, skipping both
 * callbacks.
 */
using UnityEngine;

public class FatalErrorDialogComponent : ErrorDialogComponent
{
	public override void RemoveDialog()
	{
		NGUITools.Destroy(this.gameObject);
		LoadTaskManager.GotoTitle();
	}
}
