/*
 * Drives the arena top screen: SetupByGameObjectData binds named children, wrapping the
 * player-detail and arena-title lists in the nested GrpPlayerDetail and GrpArenaTitle helpers,
 * which bind their own children by name. Button clicks, including those raised inside the helpers,
 * are forwarded to public Action fields that the owner assigns. The owner pushes state in through
 * the Set* methods, mostly from ArenaMenuInfo values, and UpdateNextOpenTime runs a coroutine that
 * rewrites the countdown label every half second. The player's character model is reparented under
 * a node and ticked from Update while it is set.
 */
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaTopComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE
	}

	/// <summary>
	/// Binds every child of the player-detail list in its constructor and exposes setters for its
	/// labels, face sprites, rank icon and the two reward icons.
	/// </summary>
	private class GrpPlayerDetail
	{
		public enum eLabel : byte
		{
			RANKING,
			SCORE,
			USERNAME,
			TOTALPOWER
		}

		public Action PushRecord;

		private UIButton recordButton;

		private BoxCollider recordCollider;

		private UISprite hair;

		private UISprite face;

		private UISprite rankIcon;

		private ArenaRankingRewardBannerComponent.UIItemIcon stoneItem;

		private ArenaRankingRewardBannerComponent.UIItemIcon arenaItem;

		/// <summary>
		/// Holds only the four keys added in the constructor; SetLabel skips any key not present.
		/// </summary>
		private Dictionary<ArenaTopComponent.GrpPlayerDetail.eLabel, UILabel> labels = new Dictionary<ArenaTopComponent.GrpPlayerDetail.eLabel, UILabel>();

		public GrpPlayerDetail(Art_GameObjectList objlist)
		{
			this.labels.Add(ArenaTopComponent.GrpPlayerDetail.eLabel.RANKING, objlist.FindByName("text0").GetComponent<UILabel>());
			this.labels.Add(ArenaTopComponent.GrpPlayerDetail.eLabel.SCORE, objlist.FindByName("text1").GetComponent<UILabel>());
			this.labels.Add(ArenaTopComponent.GrpPlayerDetail.eLabel.USERNAME, objlist.FindByName("text2").GetComponent<UILabel>());
			this.labels.Add(ArenaTopComponent.GrpPlayerDetail.eLabel.TOTALPOWER, objlist.FindByName("text4").GetComponent<UILabel>());
			this.recordButton = objlist.FindByName("button0").GetComponent<UIButton>();
			this.recordCollider = objlist.FindByName("button0").GetComponent<BoxCollider>();
			EventDelegate.Add(this.recordButton.onClick, new EventDelegate.Callback(this.OnPushRecord));
			this.hair = objlist.FindByName("icon0").GetComponent<UISprite>();
			this.face = objlist.FindByName("icon1").GetComponent<UISprite>();
			this.rankIcon = objlist.FindByName("icon2").GetComponent<UISprite>();
			this.stoneItem = new ArenaRankingRewardBannerComponent.UIItemIcon(objlist.FindByName("list0").GetComponent<Art_GameObjectList>());
			this.arenaItem = new ArenaRankingRewardBannerComponent.UIItemIcon(objlist.FindByName("list1").GetComponent<Art_GameObjectList>());
		}

		private void OnPushRecord()
		{
			if (this.PushRecord != null)
			{
				this.PushRecord();
			}
		}

		public void SetCharacterFace(uint hairid, uint faceid)
		{
			// Each id is split into at least three bytes, formatted as 2-, 3- and 3-digit
			// zero-padded numbers; bytes 1, 2 and 30 would give "pc_01_002_030".
			byte[] hairBytes = NyIDParser.PcNpcBytesFromID(hairid);
			this.hair.spriteName = "pc_" + hairBytes[0].ToString("D2") + "_" + hairBytes[1].ToString("D3") + "_" + hairBytes[2].ToString("D3");
			byte[] faceBytes = NyIDParser.PcNpcBytesFromID(faceid);
			this.face.spriteName = "pc_" + faceBytes[0].ToString("D2") + "_" + faceBytes[1].ToString("D3") + "_" + faceBytes[2].ToString("D3");
		}

		private void SetLabel(ArenaTopComponent.GrpPlayerDetail.eLabel label, string value)
		{
			if (!this.labels.ContainsKey(label))
			{
				return;
			}
			this.labels[label].text = value;
		}

		public void SetUserName(string name)
		{
			this.SetLabel(ArenaTopComponent.GrpPlayerDetail.eLabel.USERNAME, name);
		}

		public void SetTotalPower(uint power)
		{
			// The "#,0" format groups thousands with the current culture's separator and drops
			// decimals, e.g. 1234567 becomes "1,234,567" under an English culture.
			this.SetLabel(ArenaTopComponent.GrpPlayerDetail.eLabel.TOTALPOWER, power.ToString("#,0"));
		}

		public void SetArenaScore(int score)
		{
			this.SetLabel(ArenaTopComponent.GrpPlayerDetail.eLabel.SCORE, score.ToString());
		}

		public void SetRanking(int ranking)
		{
			// A ranking of 0 is shown as "-"; any other value is grouped in thousands like total
			// power.
			if (ranking == 0)
			{
				this.SetLabel(ArenaTopComponent.GrpPlayerDetail.eLabel.RANKING, "-");
			}
			else
			{
				this.SetLabel(ArenaTopComponent.GrpPlayerDetail.eLabel.RANKING, ranking.ToString("#,0"));
			}
		}

		public void SetRankIcon(int rank)
		{
			// The rank is zero-padded to two digits, so rank 3 selects "ico_arena_rank_03".
			this.rankIcon.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
		}

		public void SetRankReward()
		{
			// Reads the reward row for G.UserInfo.ArenaRank, not the rank passed to SetRankIcon;
			// when no row exists both reward icons are put in their none state.
			ArenaRankData rankData = ArenaRankData.Get((byte)G.UserInfo.ArenaRank);
			if (rankData == null)
			{
				this.stoneItem.SetStoneItemNone();
				this.arenaItem.SetArenaItemNone();
			}
			else
			{
				this.stoneItem.SetStoneItem(rankData.stone_event_end);
				this.arenaItem.SetArenaItem(rankData.point_event_end);
			}
		}
	}

	/// <summary>
	/// Binds the arena title list and its nested element list ("list0"), owning that list's norma
	/// button, element and boost icons and labels; detail and norma clicks are forwarded to
	/// PushDetail and PushNorm.
	/// </summary>
	private class GrpArenaTitle
	{
		public enum eLabel : byte
		{
			ARENA_NAME,
			ELEMENT,
			BOOST,
			APPEAL,
			ARENA_END
		}

		/// <summary>
		/// ELEMENT and BOOST labels come from the nested element list, the other three from the
		/// title list itself.
		/// </summary>
		private Dictionary<ArenaTopComponent.GrpArenaTitle.eLabel, UILabel> Labels = new Dictionary<ArenaTopComponent.GrpArenaTitle.eLabel, UILabel>();

		private UITexture obeliskTexture;

		private UI2DSprite bg1;

		private GameObject appealNode;

		public Action PushDetail;

		private UIButton detailButton;

		private BoxCollider detailCollider;

		private GameObject openNode;

		private GameObject closeNode;

		private GameObject elementNode;

		public Action PushNorm;

		private UIQuestNormaButton normaButton;

		private UISprite elementIcon;

		private UISprite boostIcon;

		public GrpArenaTitle(Art_GameObjectList objlist)
		{
			this.Labels.Add(ArenaTopComponent.GrpArenaTitle.eLabel.ARENA_NAME, objlist.FindByName("text0").GetComponent<UILabel>());
			this.Labels.Add(ArenaTopComponent.GrpArenaTitle.eLabel.APPEAL, objlist.FindByName("text3").GetComponent<UILabel>());
			this.Labels.Add(ArenaTopComponent.GrpArenaTitle.eLabel.ARENA_END, objlist.FindByName("text4").GetComponent<UILabel>());
			this.obeliskTexture = objlist.FindByName("texture0").GetComponent<UITexture>();
			this.bg1 = objlist.FindByName("sprite0").GetComponent<UI2DSprite>();
			this.appealNode = objlist.FindByName("node0");
			this.detailButton = objlist.FindByName("button0").GetComponent<UIButton>();
			this.detailCollider = objlist.FindByName("button0").GetComponent<BoxCollider>();
			EventDelegate.Add(this.detailButton.onClick, new EventDelegate.Callback(this.OnPushDetail));
			this.openNode = objlist.FindByName("node1");
			this.closeNode = objlist.FindByName("node2");
			Art_GameObjectList elementList = objlist.FindByName("list0").GetComponent<Art_GameObjectList>();
			// The element list's own GameObject is kept so SetArenaOpen can show or hide the whole
			// element block.
			this.elementNode = elementList.gameObject;
			this.normaButton = new UIQuestNormaButton(elementList.FindByName("button0"));
			this.elementIcon = elementList.FindByName("icon0").GetComponent<UISprite>();
			this.boostIcon = elementList.FindByName("icon1").GetComponent<UISprite>();
			this.Labels.Add(ArenaTopComponent.GrpArenaTitle.eLabel.ELEMENT, elementList.FindByName("text0").GetComponent<UILabel>());
			this.Labels.Add(ArenaTopComponent.GrpArenaTitle.eLabel.BOOST, elementList.FindByName("text1").GetComponent<UILabel>());
			this.normaButton.OnButtonClick = new Action(this.OnPushNorm);
		}

		private void OnPushDetail()
		{
			if (this.PushDetail != null)
			{
				this.PushDetail();
			}
		}

		private void OnPushNorm()
		{
			if (this.PushNorm != null)
			{
				this.PushNorm();
			}
		}

		private void SetLabel(ArenaTopComponent.GrpArenaTitle.eLabel label, string value)
		{
			if (!this.Labels.ContainsKey(label))
			{
				return;
			}
			this.Labels[label].text = value;
		}

		public void SetArenaName(string name)
		{
			this.SetLabel(ArenaTopComponent.GrpArenaTitle.eLabel.ARENA_NAME, name);
		}

		public void SetElement(eSUBATTRIBUTE element)
		{
			// The icon uses the byte value of the element returned by Skill.GetWeakElement, and
			// the label shows the weak-element string, so both describe the weakness rather than
			// the arena's own attribute.
			this.elementIcon.spriteName = "ico_small_element_" + (byte)Skill.GetWeakElement(element);
			this.SetLabel(ArenaTopComponent.GrpArenaTitle.eLabel.ELEMENT, global::LANRIVEX.Tables.String.GetWeakElementString(element));
		}

		public void SetBoost(eSPECIES species)
		{
			// The species' byte value forms the sprite name, so a species with value 2 gives
			// "ico_small_tribe_2".
			this.boostIcon.spriteName = "ico_small_tribe_" + (byte)species;
			this.SetLabel(ArenaTopComponent.GrpArenaTitle.eLabel.BOOST, global::LANRIVEX.Tables.String.GetSpeciesString(species));
		}

		public void SetAppeal(string appeal)
		{
			// A null or empty appeal hides the appeal node; the label is still written, which is
			// how SetArenaTitle clears it by passing null.
			this.appealNode.SetActive(!string.IsNullOrEmpty(appeal));
			this.SetLabel(ArenaTopComponent.GrpArenaTitle.eLabel.APPEAL, appeal);
		}

		public void SetArenaOpen(bool flag)
		{
			// The open and closed nodes are mutually exclusive, and the element block shows only
			// while open.
			if (flag)
			{
				this.openNode.SetActive(true);
				this.closeNode.SetActive(false);
				this.elementNode.SetActive(true);
			}
			else
			{
				this.openNode.SetActive(false);
				this.closeNode.SetActive(true);
				this.elementNode.SetActive(false);
			}
		}

		public void SetObeliskTexture(uint modelid)
		{
			this.obeliskTexture.mainTexture = G.dataloadManager.LoadAsBossImage(modelid);
		}

		public void SetMapImages(ushort modelid)
		{
			// Only the first element parsed from the model id selects the area image set; the
			// sprite named "img1" from it is used, and if none has that name Array.Find leaves bg1
			// with null.
			ushort[] elements = NyIDParser.MapElementsFromID(modelid);
			Sprite[] areaImages = G.dataloadManager.LoadAsAreaImages((byte)elements[0]);
			this.bg1.sprite2D = Array.Find<Sprite>(areaImages, (Sprite sprite) => sprite.name.Equals("img1"));
		}

		public void SetNorma(ArenaData data)
		{
			// The norma button is told whether arena data exists and is given the cleared norm
			// mission count read from the static ArenaSelectController.arenaStageInfo.
			this.normaButton.Setup(data != null, ArenaSelectController.arenaStageInfo.ClearedNormMissionCount);
		}
	}

	public Action pushRanking;

	private UIButton rankingButton;

	private BoxCollider rankingCollider;

	public Action pushStore;

	private UIButton storeButton;

	private BoxCollider storeCollider;

	public Action pushEntry;

	private UIButton entryButton;

	private BoxCollider entryCollider;

	public Action PushMockBattle;

	private UIButton mockBattleButton;

	private BoxCollider mockBattleCollider;

	public Action pushNorma;

	private GameObject nextArenaNode;

	private GameObject playerModelNode;

	private GameObject onGoingNode;

	private UILabel nextArenaCountDown;

	private UILabel arenaPoint;

	private UILabel nextArenaTime;

	private ArenaTopComponent.GrpPlayerDetail playerDetail;

	public Action pushDetail;

	private ArenaTopComponent.GrpArenaTitle arenaTitle;

	private UISprite stopArenaInfoSprite;

	private BoxCollider collision;

	private UILabel arenaPlayCountLabel;

	private PlayerModel showCharacter;

	/// <summary>
	/// Running countdown coroutine, kept so UpdateNextOpenTime can stop it; UpdateCountDown sets it
	/// back to null when it runs out.
	/// </summary>
	private IEnumerator countdownProgress;

	/// <summary>
	/// PlayTween returns early for a type missing here, so an unbound tween means no animation and
	/// no callback.
	/// </summary>
	private Dictionary<ArenaTopComponent.eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<ArenaTopComponent.eAnimationType, Art_UIPlayTweens>();

	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		// The shown model's LateUpdate is driven from this component's Update once
		// SetMyCharacterModel has set it.
		if (this.showCharacter != null)
		{
			this.showCharacter.LateUpdate();
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "button0":
			this.rankingButton = obj.obj.GetComponent<UIButton>();
			this.rankingCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.rankingButton.onClick, new EventDelegate.Callback(this.OnPushRanking));
			break;
		case "button1":
			this.storeButton = obj.obj.GetComponent<UIButton>();
			this.storeCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.storeButton.onClick, new EventDelegate.Callback(this.OnPushStore));
			break;
		case "button2":
			this.entryButton = obj.obj.GetComponent<UIButton>();
			this.entryCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.entryButton.onClick, new EventDelegate.Callback(this.OnPushEntry));
			break;
		case "button3":
			this.mockBattleButton = obj.obj.GetComponent<UIButton>();
			this.mockBattleCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.mockBattleButton.onClick, new EventDelegate.Callback(this.OnPushMockBattle));
			break;
		case "node0":
			this.nextArenaNode = obj.obj;
			break;
		case "node1":
			this.playerModelNode = obj.obj;
			break;
		case "node2":
			this.onGoingNode = obj.obj;
			break;
		case "text0":
			this.nextArenaCountDown = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			this.arenaPoint = obj.obj.GetComponent<UILabel>();
			break;
		case "text2":
			this.nextArenaTime = obj.obj.GetComponent<UILabel>();
			break;
		case "icon1":
			this.stopArenaInfoSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "list0":
			this.playerDetail = new ArenaTopComponent.GrpPlayerDetail(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list2":
			this.arenaTitle = new ArenaTopComponent.GrpArenaTitle(obj.obj.GetComponent<Art_GameObjectList>());
			// Title clicks go through this component's own handlers, which read pushDetail and
			// pushNorma at click time, so those public fields can be assigned after binding.
			this.arenaTitle.PushDetail = new Action(this.OnPushDetail);
			this.arenaTitle.PushNorm = new Action(this.OnPushNorma);
			break;
		case "tween0":
			this.Tweens.Add(ArenaTopComponent.eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.Tweens.Add(ArenaTopComponent.eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "text3":
			this.arenaPlayCountLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "collision":
			this.collision = obj.obj.GetComponent<BoxCollider>();
			break;
		}
	}

	/// <summary>
	/// Each OnPush handler reads its Action when clicked, so owners may assign or replace it at any
	/// time; a null Action makes the click do nothing.
	/// </summary>
	private void OnPushRanking()
	{
		if (this.pushRanking != null)
		{
			this.pushRanking();
		}
	}

	private void OnPushStore()
	{
		if (this.pushStore != null)
		{
			this.pushStore();
		}
	}

	private void OnPushEntry()
	{
		if (this.pushEntry != null)
		{
			this.pushEntry();
		}
	}

	private void OnPushMockBattle()
	{
		if (this.PushMockBattle != null)
		{
			this.PushMockBattle();
		}
	}

	private void OnPushNorma()
	{
		if (this.pushNorma != null)
		{
			this.pushNorma();
		}
	}

	private void OnPushDetail()
	{
		if (this.pushDetail != null)
		{
			this.pushDetail();
		}
	}

	public void PlayTween(ArenaTopComponent.eAnimationType type, Action action = null)
	{
		if (!this.Tweens.ContainsKey(type))
		{
			return;
		}
		// The collision object is switched on before the open tween starts and off only after the
		// close tween finishes, so it stays active through both animations; the caller's action
		// runs after the tween's completion delegate fires.
		if (type == ArenaTopComponent.eAnimationType.OPEN)
		{
			this.collision.gameObject.SetActive(true);
		}
		Art_UIPlayTweensExtensions.Play(this.Tweens[type], delegate
		{
			if (type == ArenaTopComponent.eAnimationType.CLOSE)
			{
				this.collision.gameObject.SetActive(false);
			}
			if (action != null)
			{
				action();
			}
		});
	}

	public void SetMyCharacterModel(PlayerModel character, bool isArenaOpen)
	{
		// Reparents the model under playerModelNode and resets it to the node's origin with unit
		// scale and no rotation.
		character.UnitObject.transform.parent = this.playerModelNode.transform;
		character.UnitObject.transform.localPosition = Vector3.zero;
		character.UnitObject.transform.localScale = Vector3.one;
		character.UnitObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		// A closed arena gets the LOBBY_NORMAL_NG idle motion instead of LOBBY_NORMAL.
		if (isArenaOpen)
		{
			character.SetIdleMotion(eUNITMOTION.LOBBY_NORMAL);
		}
		else
		{
			character.SetIdleMotion(eUNITMOTION.LOBBY_NORMAL_NG);
		}
		character.Fighting();
		this.showCharacter = character;
		// The detail panel's hair and face sprites are taken from the model's own ids.
		this.playerDetail.SetCharacterFace(this.showCharacter.HairId, this.showCharacter.FaceId);
		// The model is left on the background layer; ShowPlayerModel(true) brings it to the
		// foreground later.
		this.ShowPlayerModel(false);
	}

	public void ShowPlayerModel(bool isShow)
	{
		// Needs showCharacter, so SetMyCharacterModel must have run first.
		ChangeLayer.Change(this.showCharacter.UnitObject, isShow ? ChangeLayer.eLAYER.FOREGROUND : ChangeLayer.eLAYER.BACKGROUND, true);
	}

	public void UnsetMyCharacterModel()
	{
		G.cachedObjectManager.RecoveryMyCharacterModel();
	}

	public void SetNextArena(ArenaMenuInfo activeInfo)
	{
		// With an active arena the ongoing node shows, and the next-arena node is hidden if the
		// door is open or no time zone is known; otherwise it shows a next-meeting or cancelled
		// sprite depending on IsPlayable. Without an active arena both nodes are hidden.
		if (activeInfo.Exists)
		{
			this.onGoingNode.SetActive(true);
			if (activeInfo.IsOpenDoor)
			{
				this.nextArenaNode.SetActive(false);
				return;
			}
			if (activeInfo.NearestTimeZone == null)
			{
				this.nextArenaNode.SetActive(false);
				return;
			}
			this.nextArenaNode.SetActive(true);
			if (activeInfo.IsPlayable)
			{
				this.stopArenaInfoSprite.spriteName = "txt_gachaSizeWide_nextMeeting";
			}
			else
			{
				this.stopArenaInfoSprite.spriteName = "txt_gachaSizeWide_cancelled";
			}
		}
		else
		{
			this.nextArenaNode.SetActive(false);
			this.onGoingNode.SetActive(false);
		}
	}

	public void SetArenaPoint(uint point)
	{
		this.arenaPoint.text = point.ToString();
	}

	public void SetActiveRanking(bool flag)
	{
		// The button component and its collider are toggled together, and the visual state is set
		// at once to Normal or Disabled to match; the other SetActive methods follow the same
		// pattern.
		this.rankingButton.enabled = flag;
		this.rankingCollider.enabled = flag;
		if (flag)
		{
			this.rankingButton.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			this.rankingButton.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void SetActiveStore(bool flag)
	{
		this.storeButton.enabled = flag;
		this.storeCollider.enabled = flag;
		if (flag)
		{
			this.storeButton.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			this.storeButton.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void SetActiveEntry(bool flag)
	{
		this.entryButton.enabled = flag;
		this.entryCollider.enabled = flag;
		if (flag)
		{
			this.entryButton.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			this.entryButton.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void SetActiveArenaMockBattle(bool flag)
	{
		this.mockBattleButton.enabled = flag;
		this.mockBattleCollider.enabled = flag;
		if (flag)
		{
			this.mockBattleButton.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			this.mockBattleButton.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void SetPlayerDetail(string username, uint totalpower, ushort level, int score, int ranking, int rank)
	{
		this.playerDetail.SetUserName(username);
		this.playerDetail.SetTotalPower(totalpower);
		this.playerDetail.SetArenaScore(score);
		this.playerDetail.SetRanking(ranking);
		this.playerDetail.SetRankIcon(rank);
		this.playerDetail.SetRankReward();
	}

	public void SetRecordAction(Action action)
	{
		this.playerDetail.PushRecord = action;
	}

	public void SetArenaTitle(ArenaMenuInfo info)
	{
		// With no arena only the name and appeal are cleared; element, boost, textures and norma
		// keep their previous values, while SetArenaOpen(false) hides the element block.
		if (info.Exists)
		{
			ArenaData arenaData = info.arenaData;
			this.arenaTitle.SetArenaName(arenaData.boss_name_str_id);
			this.arenaTitle.SetElement(arenaData.sub_attribute);
			this.arenaTitle.SetBoost(arenaData.species);
			this.arenaTitle.SetObeliskTexture(arenaData.model_npc_id);
			this.arenaTitle.SetMapImages(arenaData.boss_model_id);
			this.arenaTitle.SetAppeal(info.MasterInfo.AppealMessage);
			this.arenaTitle.SetNorma(arenaData);
		}
		else
		{
			this.arenaTitle.SetArenaName(string.Empty);
			this.arenaTitle.SetAppeal(null);
		}
		this.arenaTitle.SetArenaOpen(info.Exists);
	}

	public void SetNextTimeZone(ArenaMenuInfo activeinfo, ArenaMenuInfo nearestInfo)
	{
		if (activeinfo.Exists)
		{
			// An active arena with a time zone shows its first two entries as start and end times
			// in HH:mm; without one a fixed string id is used. With no active arena, the nearest
			// arena's Unix start and end times are shown as yyyy/MM/dd dates, or another fixed
			// string if none exists.
			if (activeinfo.NearestTimeZone != null)
			{
				this.nextArenaTime.text = LANRIVEX.Tables.String.Format(331697u, new object[]
				{
					activeinfo.NearestTimeZone[0].ToString("HH:mm"),
					activeinfo.NearestTimeZone[1].ToString("HH:mm")
				});
				return;
			}
			this.nextArenaTime.text = LANRIVEX.Tables.String.ConvertString(331699u);
		}
		else
		{
			if (nearestInfo.Exists)
			{
				this.nextArenaTime.text = LANRIVEX.Tables.String.Format(331697u, new object[]
				{
					nearestInfo.MasterInfo.StartAt.UnixTimeToDateTime().ToString("yyyy/MM/dd"),
					nearestInfo.MasterInfo.EndAt.UnixTimeToDateTime().ToString("yyyy/MM/dd")
				});
				return;
			}
			this.nextArenaTime.text = LANRIVEX.Tables.String.ConvertString(331700u);
		}
	}

	public void SetPlayCount(int playCount)
	{
		this.arenaPlayCountLabel.text = playCount.ToString();
	}

	public void UpdateNextOpenTime(ArenaMenuInfo info)
	{
		// A countdown starts only for an existing, playable arena with a known time zone, counting
		// to its first entry.
		if (info.Exists && info.IsPlayable && info.NearestTimeZone != null)
		{
			this.countdownProgress = this.UpdateCountDown(info.NearestTimeZone[0]);
			base.StartCoroutine(this.countdownProgress);
		}
		else
		{
			// Otherwise any running countdown is stopped and the label is blanked.
			if (this.countdownProgress != null)
			{
				base.StopCoroutine(this.countdownProgress);
				this.countdownProgress = null;
			}
			this.nextArenaCountDown.text = string.Empty;
		}
	}

	private IEnumerator UpdateCountDown(DateTime targetTime)
	{
		// The span is computed before the first write, so a target already in the past leaves the
		// label blank and ends the coroutine at once.
		TimeSpan span = targetTime - G.gameDateTime.Now;
		this.nextArenaCountDown.text = string.Empty;
		while (span.TotalSeconds > 0.0)
		{
			// Hours are total hours, not capped at 24, with minutes as the remainder and seconds
			// dropped: 26h 5m 30s left shows "26:05". The span is recomputed after the write, so
			// the label trails the clock by up to half a second.
			this.nextArenaCountDown.text = string.Format("{0:D2}:{1:D2}", (int)span.TotalHours, span.Minutes);
			span = targetTime - G.gameDateTime.Now;
			yield return new WaitForSeconds(0.5f);
		}
		this.nextArenaCountDown.text = string.Empty;
		// Clearing the field marks that no countdown is running.
		this.countdownProgress = null;
		yield break;
	}
}
