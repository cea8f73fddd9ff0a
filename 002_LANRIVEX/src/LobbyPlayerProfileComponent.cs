/*
 * Shows a lobby character's profile panel and speech bubble, wired from the child object lists
 * "list0" and "list1" during setup. PreOpen activates the panel with only a name filled in and
 * plays the panel's open tween. Open fills level, power, last stage and comment from the NPC's
 * profile, but plays only the bubble's open tween. Close plays the bubble's close tween, then the
 * panel's close tween, then runs the callback and hides the object. Whether the profile's friend
 * code matches the local user's decides which of the detail and ranking buttons shows, and their
 * taps send messages to the quest task.
 */
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyPlayerProfileComponent : GameObjectListComponentBase
{
	private enum eANIMATION : byte
	{
		OPEN = 1,
		CLOSE
	}

	private UserProfile profile;

	/// <summary>
	/// Panel tweens keyed OPEN and CLOSE, filled by AttachProfileItems from "tween0" and "tween1";
	/// Dictionary.Add throws if that setup runs twice on one instance.
	/// </summary>
	private Dictionary<LobbyPlayerProfileComponent.eANIMATION, Art_UIPlayTweens> uiAnim = new Dictionary<LobbyPlayerProfileComponent.eANIMATION, Art_UIPlayTweens>();

	private UILabel playerLevel;

	private UILabel playerName;

	private UILabel stageName;

	private UISprite difficultyIcon;

	private UITexture bossIcon;

	private UIButton detailButton;

	private GameObject lockIcon;

	private UITotalPowerLabel totalPowers;

	private UIButton rankingButton;

	/// <summary>
	/// Speech-bubble tweens, kept apart from uiAnim; Close plays these before the panel's own close
	/// tween.
	/// </summary>
	private Dictionary<LobbyPlayerProfileComponent.eANIMATION, Art_UIPlayTweens> uiSerifAnim = new Dictionary<LobbyPlayerProfileComponent.eANIMATION, Art_UIPlayTweens>();

	private UILabel serif;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		// Base setup runs first, then only the two named child lists are wired; any other name is
		// left to the base class.
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "list0":
			this.AttachProfileItems(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			this.AttachProfileSerifItems(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		}
	}

	public void PreOpen(string name)
	{
		base.gameObject.SetActive(true);
		this.PreOpenProfile(name);
		// Indexing throws KeyNotFoundException if "list0" was never set up, because
		// AttachProfileItems is what adds the OPEN tween.
		this.uiAnim[LobbyPlayerProfileComponent.eANIMATION.OPEN].Play();
	}

	public void Open(LobbyNpcComponent lobbyNpc)
	{
		base.gameObject.SetActive(true);
		// Kept so OnTapDetail can send the same profile later.
		this.profile = lobbyNpc.profile;
		this.UpdateProfile(this.profile);
		this.UpdateSerif(this.profile);
		this.uiSerifAnim[LobbyPlayerProfileComponent.eANIMATION.OPEN].Play();
	}

	public void UpdateMyUserName()
	{
		this.playerName.text = G.UserInfo.username;
	}

	public void UpdateMyUserComment()
	{
		this.serif.text = G.UserInfo.usercomment;
	}

	public void Close(Action onTweenEnd)
	{
		// The nested callbacks chain the steps: the bubble closes, then the panel closes, then
		// onTweenEnd runs, and only after that is the object deactivated, so the callback still
		// sees an active panel.
		this.uiSerifAnim[LobbyPlayerProfileComponent.eANIMATION.CLOSE].Play(delegate
		{
			this.uiAnim[LobbyPlayerProfileComponent.eANIMATION.CLOSE].Play(delegate
			{
				if (onTweenEnd != null)
				{
					onTweenEnd();
				}
				this.gameObject.SetActive(false);
			});
		});
	}

	private void AttachProfileItems(Art_GameObjectList artObject)
	{
		this.playerLevel = artObject.FindByName("text0").GetComponent<UILabel>();
		this.playerName = artObject.FindByName("text1").GetComponent<UILabel>();
		this.stageName = artObject.FindByName("text2").GetComponent<UILabel>();
		this.totalPowers = new UITotalPowerLabel(artObject, "text3", "text4");
		this.difficultyIcon = artObject.FindByName("icon0").GetComponent<UISprite>();
		this.bossIcon = artObject.FindByName("icon1").GetComponent<UITexture>();
		this.detailButton = artObject.FindByName("button0").GetComponent<UIButton>();
		EventDelegate.Add(this.detailButton.onClick, new EventDelegate.Callback(this.OnTapDetail));
		this.lockIcon = artObject.FindByName("unlock0");
		this.uiAnim.Add(LobbyPlayerProfileComponent.eANIMATION.OPEN, artObject.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
		this.uiAnim.Add(LobbyPlayerProfileComponent.eANIMATION.CLOSE, artObject.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
		this.rankingButton = artObject.FindByName("button1").GetComponent<UIButton>();
		EventDelegate.Add(this.rankingButton.onClick, new EventDelegate.Callback(this.OnTapTotalRanking));
	}

	/// <summary>
	/// Placeholder state: the name is shown, while level and stage are blanked and the power,
	/// icons, lock and both buttons are hidden until UpdateProfile fills them.
	/// </summary>
	private void PreOpenProfile(string name)
	{
		this.playerName.text = name;
		this.playerLevel.text = string.Empty;
		this.stageName.text = string.Empty;
		this.totalPowers.Hide();
		this.bossIcon.enabled = false;
		this.difficultyIcon.enabled = false;
		this.detailButton.gameObject.SetActive(false);
		this.lockIcon.SetActive(false);
		this.rankingButton.gameObject.SetActive(false);
	}

	private void UpdateProfile(UserProfile profile)
	{
		this.playerName.text = profile.Name;
		// "00" pads to at least two digits: level 7 shows "07", level 123 shows "123".
		this.playerLevel.text = profile.Level.ToString("00");
		this.totalPowers.Setup(profile.TotalPower);
		// The detail button is offered only for other players and the ranking button only for the
		// local user's own profile, so the two never show together.
		this.SetActiveDetailButton(G.UserInfo.FriendCode != profile.FriendCode);
		this.rankingButton.gameObject.SetActive(G.UserInfo.FriendCode == profile.FriendCode);
		if (profile.LastStage != null)
		{
			this.bossIcon.enabled = true;
			this.difficultyIcon.enabled = true;
			this.stageName.text = profile.LastStage.name;
			this.difficultyIcon.spriteName = "txt_stageDifficulty_" + ((byte)profile.LastStage.stage_difficulty).ToString();
			// The NPC id is split into three bytes that build the icon path, e.g. bytes 1, 23, 4
			// give "BossIcons/bo_01_023_004". If that load returns null, the third part is
			// replaced by 0 ("bo_01_023_000"), and that result is used even if it is null too.
			byte[] idBytes = NyIDParser.PcNpcBytesFromID(profile.LastStage.model_npc_id);
			Texture texture = G.dataloadManager.LoadAsTexture(string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}", idBytes[0], idBytes[1], idBytes[2]));
			if (texture == null)
			{
				texture = G.dataloadManager.LoadAsTexture(string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}", idBytes[0], idBytes[1], 0));
			}
			this.bossIcon.mainTexture = texture;
		}
		else
		{
			this.stageName.text = string.Empty;
			this.bossIcon.enabled = false;
			this.difficultyIcon.enabled = false;
		}
	}

	/// <summary>
	/// For another player's profile the button stays visible even when the feature is locked: the
	/// lock icon appears and the collider is disabled so taps do nothing. For the user's own
	/// profile both the button and the lock icon are hidden.
	/// </summary>
	private void SetActiveDetailButton(bool isActive)
	{
		if (isActive)
		{
			this.lockIcon.SetActive(!G.RestrictionFeature.IsUnlockOtherProfileFeature);
			this.detailButton.GetComponent<Collider>().enabled = G.RestrictionFeature.IsUnlockOtherProfileFeature;
			this.detailButton.gameObject.SetActive(isActive);
			return;
		}
		this.lockIcon.SetActive(false);
		this.detailButton.gameObject.SetActive(false);
	}

	private void AttachProfileSerifItems(Art_GameObjectList artObject)
	{
		this.uiSerifAnim.Add(LobbyPlayerProfileComponent.eANIMATION.OPEN, artObject.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
		this.uiSerifAnim.Add(LobbyPlayerProfileComponent.eANIMATION.CLOSE, artObject.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
		this.serif = artObject.FindByName("text0").GetComponent<UILabel>();
	}

	private void UpdateSerif(UserProfile profile)
	{
		if (!string.IsNullOrEmpty(profile.Comment))
		{
			// Literal two-character "\n" sequences in the stored comment become real line breaks;
			// a null or empty comment clears the label.
			this.serif.text = profile.Comment.Replace("\\n", "\n");
		}
		else
		{
			this.serif.text = string.Empty;
		}
	}

	private void OnTapDetail()
	{
		// Sends the profile stored by Open; before any Open this is null.
		G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_OpenCharacterDetailProfile, this.profile);
	}

	private void OnTapTotalRanking()
	{
		G.taskScheduler.SendMessage(TaskType.QuestTask, QuestTask.MessageID_OpenTotalPowerRanking, null);
	}
}
