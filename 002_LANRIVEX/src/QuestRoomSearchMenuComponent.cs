/*
 * Builds the room-search menu from named child objects and turns its three buttons into callbacks
 * for all-room search, stage-ID search and roulette matching. SetupByGameObjectData receives each
 * named object and stores the tweens, collision object, roulette button, ticket label and
 * restriction filter. Open, Close and Setup read those fields later, so setup must have run first.
 * Setup enables or disables the roulette button according to an unlock check and shows the
 * revenge-ticket count against its limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// 部屋探しメニュー
/// </summary>
public class QuestRoomSearchMenuComponent : GameObjectListComponentBase
{
	enum eANIMATION
	{
		OPEN,
		CLOSE
	}
	public Action OnSelectedAllRoom;
	public Action OnSelectedStageId;
	/// <summary>
	/// ルーレットマッチング
	/// </summary>
	public Action OnSelectedRouletteMatching;

	/// <summary>
	/// Filled by the tween0 and tween1 cases. Dictionary.Add throws if either name arrives twice,
	/// and Open or Close throws if its entry was never added.
	/// </summary>
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private GameObject uiCollision;

	private UIButton rouletteMatchingButton;
	private UILabel numLabel;
	private	UIRestrictionFeatureFilter unlock;


	void selectedAllRoom() 
	{
		if(OnSelectedAllRoom != null) {
			OnSelectedAllRoom();
		}

	}

	void selectedStageId()
	{
		if(OnSelectedStageId != null) {
			OnSelectedStageId();
		}

	}

	void selectedRouletteMatching()
	{
		if(OnSelectedRouletteMatching != null) {
			OnSelectedRouletteMatching();
		}

	}

	/// <summary>
	/// Reads the nested list's own button0 and text0, which are not the top-level objects of the
	/// same names handled in SetupByGameObjectData.
	/// </summary>
	void SetupRouletteButton(Art_GameObjectList objlist)
	{
		rouletteMatchingButton = objlist.FindByName("button0").GetComponent<UIButton>();
		EventDelegate.Add(rouletteMatchingButton.onClick, selectedRouletteMatching);
		numLabel = objlist.FindByName("text0").GetComponent<UILabel>();
	}



	//============================================================

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name) {
		case "button0":
			var allRoomButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(allRoomButton.onClick, selectedAllRoom);
			break;
		case "button1":
			var stageIdButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(stageIdButton.onClick, selectedStageId);
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			uiCollision = obj.obj;
			break;
        case "text0":
                obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(86556);
            break;
        case "list0":
			SetupRouletteButton(obj.obj.GetComponent<Art_GameObjectList>());
            break;
        case "unlock0":
            unlock = obj.obj.AddComponent<UIRestrictionFeatureFilter>();
            break;

        }
    }


	/// <summary>
	/// Enables the collision object before the open tween starts.
	/// </summary>
	public void Open(Action onTweenEnd)
	{
	    uiCollision.SetActive(true);
		anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(Action onTweenEnd)
	{
	    uiCollision.SetActive(false);
		anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}

	public void Setup()
	{
        // Needs unlock0 and list0 to be set up already. When roulette matching is locked, the
        // filter is shown and the button is disabled; otherwise the filter is hidden and the
        // button is enabled.
        if( !G.RestrictionFeature.IsUnlockRouletteMatching ){
            unlock.SetActive( 3276859, true );
            rouletteMatchingButton.isEnabled = false;
        }
        else
        {
            unlock.SetActive( 0, false );
            rouletteMatchingButton.isEnabled = true;
        }

        // Shows the count over the limit, e.g. 2 held with a limit of 5 gives "2/5".
        numLabel.text = G.LimitedItemInventory.Get(Constants.STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET).Count + "/" + G.LimitedItemInventory.Get(Constants.STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET).LimitCount;

	}

}
