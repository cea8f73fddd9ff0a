/*
 * Fills a popup list with strings looked up by code. At Start it uses the serialized codes, and a
 * push sound plays when the selection changes while the list is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupListSetupComponent : MonoBehaviour
{
	[SerializeField]
	private UIPopupList popupList;

	[SerializeField]
	private List<uint> stringCodes = new List<uint>();

	private void Start()
	{
		SetData(stringCodes);
	}

	public void SetData(List<uint> stringcodes)
	{
		TriLogger.Log("stringcodes: " + ((stringcodes != null) ? stringcodes.Count : 0));
		// Returns without touching the popup when the string holder is missing or the list is null
		// or empty. Otherwise the codes are stored and the items rebuilt.
		if (!(G.stringsParamHolder == null) && stringcodes != null && stringcodes.Count != 0)
		{
			stringCodes = stringcodes;
			popupList.Clear();
			stringcodes.ForEach(delegate(uint item)
			{
				popupList.AddItem(G.stringsParamHolder.Param<string>(item, 1));
			});
			EventDelegate.Add(popupList.onChange, delegate
			{
				// The sound plays only while the popup is open.
				if (UIPopupList.isOpen)
				{
					SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);
				}
			});
		}
	}
}
