/*
 * Builds a play-style selection panel from named child objects and exposes its four buttons as
 * public actions. SetupByGameObjectData matches each child by name, caches the widgets it needs,
 * and wires each button's click to a private handler that forwards to the matching action. Open,
 * which relies on that setup, shows the back collision, sets the title, locks or unlocks the three
 * multiplayer buttons from the stage-select restriction flag, sets the tutorial object, then plays
 * the open tween. Close plays the close tween and hides the collision only when the tween ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestPlayStyleSelectConponent : GameObjectListComponentBase
{
	private UIButton findRoomButton;
	private UIButton createRoomButton;
	private UIButton inputRoomCodeButton;
	private UIRestrictionFeatureFilter lockObject;
    private GameObject backCollision;

    public System.Action OnClickCreateFreePlay;
    public System.Action OnClickFindRoom;
    public System.Action OnClickCreateMultiRoom;
    public System.Action OnClickInputRoomCode;

	private UILabel     titleLabel;
	private GameObject navigationObject;

	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE,
	}

	private Dictionary<eANIMATION,Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	/// <summary>
	/// Each handler checks for null, so a click on a button whose action was never assigned does
	/// nothing.
	/// </summary>
	private void onClickCreateFreePlay()
    {
        if (OnClickCreateFreePlay != null)
            OnClickCreateFreePlay();
    }

    private void onClickFindRoom()
    {
        if (OnClickFindRoom != null)
            OnClickFindRoom();
    }

    private void onClickCreateMultiRoom()
    {
        if (OnClickCreateMultiRoom != null)
            OnClickCreateMultiRoom();
    }

    private void onClickInputRoomCode()
    {
        if (OnClickInputRoomCode != null)
            OnClickInputRoomCode();
    }

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		// The free-play button is not stored, so UnlockMultiPlayButtons never disables it and it
		// stays clickable while multiplayer is locked.
		case "button0":
			{
				UIButton button = obj.obj.GetComponent<UIButton>();

				EventDelegate.Add(button.onClick, onClickCreateFreePlay);
				break;
			}
		case "button1":
			findRoomButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(findRoomButton.onClick, onClickFindRoom);
			break;
		case "button2":
			createRoomButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(createRoomButton.onClick, onClickCreateMultiRoom);
			break;
		case "button3":
			inputRoomCodeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(inputRoomCodeButton.onClick, onClickInputRoomCode);
			break;
		case "localize0":
			titleLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "unlock0":
			// The filter is added rather than fetched, so each setup pass over an "unlock0" child
			// attaches another instance.
			lockObject = obj.obj.AddComponent<UIRestrictionFeatureFilter>();
			break;
		case "tween0":
			// Dictionary.Add throws on a second "tween0" child; Open and Close index this map and
			// throw if the tween was never registered.
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
        case "collision":
            backCollision = obj.obj;
            break;
		case "tutorial":
			navigationObject = obj.obj;
			break;
		}
	}

	public void Open(Action onTweenEnd)
	{
		this.backCollision.SetActive(true);
		titleLabel.text = G.stringsParamHolder.Param<string>(86537u, 1);

		UnlockMultiPlayButtons(G.RestrictionFeature.IsUnlockStageSelectFeature);
		// The tutorial object is optional; when present it is shown unless the navigation-disable
		// restriction flag is set.
		if(navigationObject != null)
		{
			if(G.RestrictionFeature.IsUnlockNavigationDisableId)
			{
				navigationObject.SetActive(false);
			}
			else
			{
				navigationObject.SetActive(true);
			}
		}
		anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(Action onTweenEnd)
	{
		// The back collision stays active until the close tween finishes, so it keeps blocking
		// input for the whole closing animation.
		anim[eANIMATION.CLOSE].Play(()=>
			{
				this.backCollision.SetActive(false);
				if(onTweenEnd != null)
					onTweenEnd();
			});
	}

	private void UnlockMultiPlayButtons(bool isUnlock)
	{
		// The filter is active exactly when multiplayer is locked. Disabling the colliders makes
		// the buttons ignore taps, and this needs all three buttons to have been found during
		// setup.
		lockObject.SetActive(3276853u, !isUnlock);

		findRoomButton.GetComponent<Collider>().enabled = isUnlock;
		createRoomButton.GetComponent<Collider>().enabled = isUnlock;
		inputRoomCodeButton.GetComponent<Collider>().enabled = isUnlock;
	}
}
