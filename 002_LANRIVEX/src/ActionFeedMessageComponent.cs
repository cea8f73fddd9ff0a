/*
 * Shows one activity-feed entry in the chat list and reacts to taps on it. During setup, child
 * nodes are matched by name to fill in the labels, the face icon, the tween table and the two tap
 * triggers. SetMessage stores the data in the inherited MessageData and redraws it, building the
 * text according to the feed type. A tap on the body sends gacha and evolve entries to
 * HeaderFooterTask as a go-to-gacha-top message. A tap on the name opens another player's profile
 * through QuestTask.
 */
using System.Collections.Generic;
using UnityEngine;


public class ActionFeedMessageComponent : ChatMessageComponent
{
	/// <summary>
	/// アニメーションタイプ
	/// </summary>
	private enum eAnimationType : byte
	{
		OPEN,   // 開く
		CLOSE,  // 閉じる
		DONE,   // 終了
	}

	private FaceIconComponent faceIconComponent;
	private UILabel messageLabel;
	private UILabel nameLabel;
	private UILabel timeLabel;
	private UIEventTrigger trigger;
	private UIEventTrigger nameTrigger;

	/// <summary>
	/// Filled from the tween0, tween1 and tween2 nodes; Dictionary.Add throws if the same node name
	/// is set up twice.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// Keys are ArenaRank values and values are string ids passed to ConvertString in
	/// UpdateMessage; e.g. rank 21 formats ConvertString(125641), while a rank missing from the
	/// map, such as 12, is formatted as the raw number.
	/// </summary>
	private Dictionary<byte, uint> feedList = new Dictionary<byte, uint>
													{{11,125643},
													{21,125640},
													{22,125641},
													{23,125642},
													{31,125637},
													{32,125638},
													{33,125639}};


	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Starts null so OnPushAction, OnPushName and UpdateMessage all return early until
		// SetMessage supplies data.
		MessageData = null;
	}

	/// <summary>
	/// Called once for each named child node; names not matched here are ignored.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj) // 子供のオブジェクトリストが設定されたある
	{
		switch (obj.name)
		{
		case "icon0":
			break;

		case "icon1":
			// icon1 is hidden, while icon0 is left in its prefab state.
			obj.obj.SetActive(false);
			break;

		case "node0":
			{
				// If AddChild returns null, faceIconComponent stays null and UpdateMessage skips
				// the face icon.
				var go = NGUITools.AddChild(obj.obj, FaceIconComponent.GetPrefab());
				if (go != null)
				{
					faceIconComponent = go.AddComponent<FaceIconComponent>();
				}
			}
			break;
		case "text0":
			{
				messageLabel = obj.obj.GetComponent<UILabel>();
			}
			break;
		case "text1":
			{
				nameLabel = obj.obj.GetComponent<UILabel>();
			}
			break;
		case "text2":
			{
				timeLabel = obj.obj.GetComponent<UILabel>();
			}
			break;
		case "tween0":
			{
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			}
			break;
		case "tween1":
			{
				Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			}
			break;
		case "tween2":
			{
				Tweens.Add(eAnimationType.DONE, obj.obj.GetComponent<Art_UIPlayTweens>());
			}
			break;
		case "trigger0":
			{
				trigger = obj.obj.GetComponent<UIEventTrigger>();
				trigger.gameObject.SetActive(true);
				EventDelegate.Add(trigger.onClick, OnPushAction);
				// UIDragScrollView passes drags on the tappable area to the enclosing NGUI scroll
				// view, so the list still scrolls when a drag starts on an entry.
				obj.obj.AddComponent<UIDragScrollView>();
			}
			break;
		case "trigger1":
			{
				nameTrigger = obj.obj.GetComponent<UIEventTrigger>();
				nameTrigger.gameObject.SetActive(true);
				EventDelegate.Add(nameTrigger.onClick, OnPushName);
			}
			break;
		}
	}

	private void OnPushAction()
	{
		if (MessageData == null)
		{
			return;
		}

		// SetMessage, the only assignment in this class that sets data, takes a FeedMessageData,
		// so the cast matches what it stores.
		var messageData = (LANRIVEX.Task.FeedMessageData)MessageData;

		if (messageData.param.FeedType == LANRIVEX.Task.eFEED_TYPE.GACHA)
		{
			G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);
			var gachaParam = (LANRIVEX.Task.GachaFeedParameters)messageData.param;
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_GoToGachaTop, new ItemInfo(gachaParam.ItemId));
		}
		else if (messageData.param.FeedType == LANRIVEX.Task.eFEED_TYPE.EVOLVE)
		{
			G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);
			var gachaParam = (LANRIVEX.Task.EvolveFeedParameters)messageData.param;

			var item = new ItemInfo(gachaParam.ItemId);
			// Evolution is assigned before Level is read, because the level is queried from the
			// item after the change; e.g. a max count of 3 sets Evolution to 2.
			item.Evolution = (byte)(item.GetMaxEvolveCount() - 1);
			item.Level = item.GetMinLevelCurrentEvolve();
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_GoToGachaTop, item);
		}
		else if (messageData.param.FeedType == LANRIVEX.Task.eFEED_TYPE.JEWEL)
		{
		}
	}

	private void OnPushName()
	{
		if (MessageData == null)
		{
			return;
		}

		// Tapping your own name does nothing; if QuestTask is not found, no sound plays and no
		// profile opens.
		if (MessageData.FriendCode != G.UserInfo.FriendCode)
		{
			var questTask = G.taskScheduler.GetTask(LANRIVEX.Task.TaskType.QuestTask) as LANRIVEX.Task.QuestTask;
			if (questTask != null)
			{
				G.audioManager.PlaySE((ushort)1002, eSOUNDPRIORITY.SYSTEM_SE);
				questTask.RequestAndOpenOtherProfile(MessageData.FriendCode);
			}
		}
	}

	private void UpdateMessage()
	{
		if (MessageData == null)
		{
			return;
		}

		var messageData = (LANRIVEX.Task.FeedMessageData)MessageData;

		// A feed type with no case here leaves messageLabel showing whatever text it had before.
		switch (messageData.param.FeedType)
		{
		case LANRIVEX.Task.eFEED_TYPE.GACHA:
			{
				var gachaParam = (LANRIVEX.Task.GachaFeedParameters)messageData.param;
				var itemInfo = new ItemInfo(gachaParam.ItemId);
				messageLabel.text = LANRIVEX.Tables.String.Format(125537, itemInfo.Master.DisplayRarity, itemInfo.Master.name_str_id);
			}
			break;
		case LANRIVEX.Task.eFEED_TYPE.EVOLVE:
			{
				var evolveParam = (LANRIVEX.Task.EvolveFeedParameters)messageData.param;
				var itemInfo = new ItemInfo(evolveParam.ItemId);
				messageLabel.text = LANRIVEX.Tables.String.Format(125538, itemInfo.Master.DisplayRarity, itemInfo.Master.name_str_id);
			}
			break;
		case LANRIVEX.Task.eFEED_TYPE.JEWEL:
			{
				var gachaParam = (LANRIVEX.Task.JewelFeedParameters)messageData.param;
				// ItemId is narrowed to ushort for the Jewel table lookup.
				var jewel = new LANRIVEX.Tables.Jewel((ushort)gachaParam.ItemId);
				messageLabel.text = LANRIVEX.Tables.String.Format(125542, jewel.rarity, jewel.name);
			}
			break;
		case LANRIVEX.Task.eFEED_TYPE.ARENA:
			{
				var arenaParam = (LANRIVEX.Task.ArenaFeedParameters)messageData.param;
				// Ranks found in feedList are shown as table text; any other rank is shown as its
				// number.
				if (feedList.ContainsKey(arenaParam.ArenaRank))
				{
					messageLabel.text = LANRIVEX.Tables.String.Format(125540, LANRIVEX.Tables.String.ConvertString(feedList[arenaParam.ArenaRank]));
				}
				else
				{
					messageLabel.text = LANRIVEX.Tables.String.Format(125540, arenaParam.ArenaRank);
				}
			}
			break;
		case LANRIVEX.Task.eFEED_TYPE.STORY_CLEAR:
			{
				var storyParam = (LANRIVEX.Task.StoryClearFeedParameters)messageData.param;
				// Story-clear text uses a fixed string with no arguments.
				messageLabel.text = LANRIVEX.Tables.String.ConvertString(125541);
			}
			break;
		}

		if (faceIconComponent != null)
		{
			faceIconComponent.UpdateIcon(MessageData.HairCode, MessageData.FaceCode);
		}

		// Name, time and face icon are refreshed for every feed type, including types the switch
		// does not handle.
		nameLabel.text = MessageData.Name;
		timeLabel.text = UpdateTimeMessage();
	}

	/// <summary>
	/// Replaces the stored data and redraws at once, so calling it again reuses this entry for a
	/// new message.
	/// </summary>
	public override void SetMessage(LANRIVEX.Task.FeedMessageData message)
	{
		MessageData = message;
		UpdateMessage();
	}
}
