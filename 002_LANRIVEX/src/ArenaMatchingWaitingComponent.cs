/*
 * Drives the arena matchmaking waiting screen. Named child objects are wired into fields and small
 * helper groups as they arrive, and the public methods then fill those groups from arena table
 * data and matched members. Two views share the screen: a waiting view with the member count, a
 * countdown and the local player's card, and a match view with three other-player slots.
 * ChangeMode chooses which view is active. UpdateFinishTime stores the deadline that the coroutine
 * started by StatCountDown redraws every half second, and PlayTween runs the open and close
 * tweens, toggling the collision object around them.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

using LANRIVEX;

public class ArenaMatchingWaitingComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Box collider whose GameObject is switched on before the OPEN tween and switched off after
	/// the CLOSE tween has finished.
	/// </summary>
	private UnityEngine.BoxCollider collision;

	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
		OPEN_MEMBER,
		CLOSE_MEMBER,
	}

	public System.Action PushBack;
	private UIButton backButton;
	private BoxCollider backCollider;
	private GrpTitle title;
	private GrpWeakness weakness;
	private GrpWaiting waiting;
	private GameObject waitingNode;
	private GrpMatch match;
	private GameObject matchNode;
	/// <summary>
	/// Filled from tween0 to tween3. A type with no entry makes PlayTween return without playing
	/// anything or running the callback.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	/// <summary>
	/// Deadline last given to UpdateFinishTime, which the countdown coroutine reads on each tick.
	/// Until it is set it holds default(DateTime), which is in the past and so displays as 0.
	/// </summary>
	private DateTime waitFinishTime;

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Stores each named child into its field or helper group, and names that are not listed are
	/// ignored. Each tween name may occur only once, because Dictionary.Add throws on a repeated
	/// key.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "button0"      :	// 戻る
									this.backButton   = obj.obj.GetComponent<UIButton>();
									this.backCollider = obj.obj.GetComponent<BoxCollider>();
									// A click runs OnPushBack, which forwards to PushBack only
									// when a handler has been assigned.
									EventDelegate.Add(this.backButton.onClick, new EventDelegate.Callback(this.OnPushBack));
									this.backButton.gameObject.AddComponent<UIBackKeyEventComponent>();
									break;
			case "list0"	:	// タイトルグループ
									this.title = new GrpTitle(obj.obj.GetComponent<Art_GameObjectList>());
									break;
			case "list1"		:	// 属性関係
									this.weakness = new GrpWeakness(obj.obj.GetComponent<Art_GameObjectList>());
									break;
			case "list2"		:	// 待機状態時の参加者
									this.waiting = new GrpWaiting(obj.obj.GetComponent<Art_GameObjectList>());
									this.waitingNode = obj.obj;
									break;
			case "list3"		:	// マッチング終了時の参加者
									this.match = new GrpMatch(obj.obj.GetComponent<Art_GameObjectList>());
									this.matchNode = obj.obj;
									break;
			case "tween0"	:	this.Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
								break;
			case "tween1"	:	this.Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
								break;
			case "tween2"	:	this.Tweens.Add(eAnimationType.OPEN_MEMBER, obj.obj.GetComponent<Art_UIPlayTweens>());
								break;
			case "tween3"	:	this.Tweens.Add(eAnimationType.CLOSE_MEMBER, obj.obj.GetComponent<Art_UIPlayTweens>());
								break;
			case	"collision" :	collision = obj.obj.GetComponent<BoxCollider>();
								break;
		}
	}

	private void OnPushBack()
	{
		if(this.PushBack != null)
			this.PushBack();
	}

	/// <summary>
	/// Keeps the button visible but toggles its input and collider, then sets the NGUI state with
	/// the immediate flag so the tint changes at once.
	/// </summary>
	public void SetActiveBackButton(bool flag)
	{
		this.backButton.enabled = flag;
		this.backCollider.enabled = flag;
		if (flag)
			this.backButton.SetState(UIButtonColor.State.Normal, true);
		else
			this.backButton.SetState(UIButtonColor.State.Disabled, true);
	}

	/// <summary>
	/// Unlike SetActiveBackButton, this also shows or hides the button's GameObject and leaves its
	/// color state unchanged.
	/// </summary>
	public void ShowBackButton(bool isShow)
	{
		this.backButton.enabled = isShow;
		this.backCollider.enabled = isShow;
		this.backButton.gameObject.SetActive(isShow);
	}

	public enum eMODE
	{
		WAITING,
		START
	}


	/// <summary>
	/// For OPEN, the collision object is enabled before the tween plays. For CLOSE, it is disabled
	/// only inside the completion callback, after the tween has finished, and the caller's action
	/// runs after that.
	/// </summary>
	public void PlayTween(eAnimationType type, Action action = null)
	{
		if (false == this.Tweens.ContainsKey(type)) return;

		if (type == eAnimationType.OPEN) {
			collision.gameObject.SetActive(true);
		}

		this.Tweens[type].Play(() => {
			if (type == eAnimationType.CLOSE) {
				collision.gameObject.SetActive(false);
			}
			if (action != null) action();
		});
	}



	/// <summary>
	/// Fills the title and weakness groups from one arena table row, so list0 and list1 must
	/// already have been wired.
	/// </summary>
	public void SetArenaTitle(LANRIVEX.Tables.ArenaData data, bool isMockMode)
	{
		this.title.SetArenaName(data.boss_name_str_id);
		this.weakness.SetElement(data.sub_attribute);
		this.weakness.SetBoost(data.species);
		this.title.SetMapImages(data.boss_model_id);
		this.title.SetArenaNorm(isMockMode);
	}

	public void SetNormaAction(Action action)
	{
		title.PushNorma = action;
	}

	private class GrpTitle
	{
		private UIQuestNormaButton normaButton;
		private UILabel arenaName;
		private UI2DSprite bg1;
		public Action PushNorma;

		public GrpTitle(Art_GameObjectList objlist)
		{
			normaButton = new UIQuestNormaButton(objlist.FindByName("button0"));		// ノルマボタン
			// The click is relayed through OnPushNorma to whatever PushNorma holds at click time,
			// so SetNormaAction can be called after construction.
			normaButton.OnButtonClick = new Action(this.OnPushNorma);

			arenaName = objlist.FindByName("text0").GetComponent<UILabel>();		// アリーナの名前

			bg1 = objlist.FindByName("sprite0").GetComponent<UI2DSprite>();		// 背景画像
		}

		private void OnPushNorma()
		{
			if(this.PushNorma != null)
				PushNorma();
		}

		public void SetArenaName(string name)
		{
			this.arenaName.text = name;
		}

		public void SetMapImages(ushort modelid)
		{
			// mapの画像を変更する
			ushort[] model = NyIDParser.MapElementsFromID(modelid);
			// The first value decoded from the model id selects the area image set. The background
			// takes the sprite named img1 from that set, and Array.Find yields null if no sprite
			// matches.
			UnityEngine.Sprite[] sprites = G.dataloadManager.LoadAsAreaImages((byte)model[0]);
			bg1.sprite2D = Array.Find(sprites, (Sprite sprite) => { return sprite.name.Equals("img1"); });
		}

		public void SetArenaNorm(bool isMockMode)
		{
			// Passes false in mock mode and true otherwise, together with the cleared norm mission
			// count from the arena stage info.
			this.normaButton.Setup(isMockMode ? false : true, LANRIVEX.Controller.ArenaSelectController.arenaStageInfo.ClearedNormMissionCount);
		}
	}

	private class GrpWeakness
	{
		private UISprite elementIcon;
		private UILabel elementLabel;
		private UISprite boostIcon;
		private UILabel boostLabel;

		public GrpWeakness(Art_GameObjectList objlist)
		{
			elementIcon = objlist.FindByName("icon0").GetComponent<UISprite>();		// 属性アイコン
			elementLabel = objlist.FindByName("text0").GetComponent<UILabel>();		// 属性名
			boostIcon = objlist.FindByName("icon1").GetComponent<UISprite>();		// 種族対抗アイコン
			boostLabel = objlist.FindByName("text1").GetComponent<UILabel>();			// 種族名
		}

		public void SetElement(LANRIVEX.Tables.eSUBATTRIBUTE element)
		{
			// The icon shows the element that this sub attribute is weak to, appended as its byte
			// value to the sprite name prefix.
			elementIcon.spriteName = "ico_small_element_" + (byte)LANRIVEX.Tables.Skill.GetWeakElement(element);
			elementLabel.text = LANRIVEX.Tables.String.GetWeakElementString(element);
		}

		public void SetBoost(LANRIVEX.Tables.eSPECIES species)
		{
			// The sprite name is the prefix plus the species' numeric value; for example, species
			// value 3 gives ico_small_tribe_3.
			boostIcon.spriteName = "ico_small_tribe_" + (byte)species;
			boostLabel.text = LANRIVEX.Tables.String.GetSpeciesString(species);
		}

	}

	/// <summary>
	/// Waiting-view wrapper that forwards calls to the member counter built from list0 and the
	/// local player card built from list1.
	/// </summary>
	private class GrpWaiting
	{
		private GrpMembers members;
		private GrpPlayerDetail playerDetail;

		public GrpWaiting(Art_GameObjectList objlist)
		{
			members = new GrpMembers(objlist.FindByName("list0").GetComponent<Art_GameObjectList>());		// 参加者情報
			playerDetail = new GrpPlayerDetail(objlist.FindByName("list1").GetComponent<Art_GameObjectList>());		// プレイヤー情報
		}

		public void SetActiveMembers(int num)
		{
			members.SetActiveMembers(num);
		}

		public void UpdateFinishTime(System.DateTime limit)
		{
			members.UpdateFinishTime(limit);
		}

		public void SetPlayerDetail(uint hairid, uint faceid, uint power, int rank)
		{
			playerDetail.SetCharacterFace(hairid, faceid);
			playerDetail.SetTotalPower(power);
			playerDetail.SetRank(rank);
		}
	}

	private class GrpMembers
	{
		private List<UISprite> memberIcons = new List<UISprite>();
		private UILabel memberNowLabel;
		private UILabel memberMaxLabel;
		private UILabel countDownLabel;

		public GrpMembers(Art_GameObjectList objlist)
		{
			memberIcons.Add (objlist.FindByName ("icon0").GetComponent<UISprite> ());		// 参加者アイコン
			memberIcons.Add (objlist.FindByName ("icon1").GetComponent<UISprite> ());
			memberIcons.Add (objlist.FindByName ("icon2").GetComponent<UISprite> ());
			memberIcons.Add (objlist.FindByName ("icon3").GetComponent<UISprite> ());
			memberIcons.Add (objlist.FindByName ("icon4").GetComponent<UISprite> ());
			memberIcons.Add (objlist.FindByName ("icon5").GetComponent<UISprite> ());

			this.memberNowLabel = objlist.FindByName("text0").GetComponent<UILabel>();		// 参加人数
			this.memberMaxLabel = objlist.FindByName("text1").GetComponent<UILabel>();		// 最大参加人数
			this.countDownLabel = objlist.FindByName("text2").GetComponent<UILabel>();		// 開始カウントダウン

			// The maximum is written once here from the constant; only the current count changes
			// later.
			this.memberMaxLabel.text = Constants.ARENA_MATCHING_GROUP_MEMBER_LIMIT.ToString ();
		}

		/// <summary>
		/// Hides all six icons, then shows the first num of them, so num must not exceed six. For
		/// example, num 2 shows icon0 and icon1 and sets the label to 2.
		/// </summary>
		public void SetActiveMembers(int num)
		{
			foreach(UISprite icon in memberIcons)
				icon.gameObject.SetActive(false);
			for(int i = 0;i < num;i++)
				memberIcons[i].gameObject.SetActive(true);
			this.memberNowLabel.text = num.ToString();
		}

		/// <summary>
		/// Shows whole seconds remaining, truncated. A limit 12.7 seconds after the game clock's
		/// now shows 12, and a limit at or before now shows 0.
		/// </summary>
		public void UpdateFinishTime(DateTime limit)
		{
			var now = G.gameDateTime.Now;
			if (limit > now) {
				var time = (limit - now);
				this.countDownLabel.text = ((int)time.TotalSeconds).ToString();

			} else {
				this.countDownLabel.text = "0";
			}
		}
	}

	private class GrpPlayerDetail
	{
		private UISprite hair;
		private UISprite face;
		private UISprite rankIcon;
		private UILabel totalPower;

		public GrpPlayerDetail(Art_GameObjectList objlist)
		{
			hair = objlist.FindByName("icon0").GetComponent<UISprite>();
			face = objlist.FindByName("icon1").GetComponent<UISprite>();
			rankIcon = objlist.FindByName("icon2").GetComponent<UISprite>();	// ランクアイコン
			totalPower = objlist.FindByName("text0").GetComponent<UILabel>();		// 総戦力
		}

		public void SetCharacterFace(uint hairid, uint faceid)
		{
			// 画像を読みなおす
			byte[] hairdec = NyIDParser.PcNpcBytesFromID(hairid);
			// Each id decodes to three bytes formatted with two, three and three digits; for
			// example, bytes 1, 23 and 4 give pc_01_023_004.
			hair.spriteName = "pc_" + hairdec[0].ToString("D2") + "_" + hairdec[1].ToString("D3") + "_" + hairdec[2].ToString("D3");

			byte[] facedec = NyIDParser.PcNpcBytesFromID(faceid);
			face.spriteName = "pc_" + facedec[0].ToString("D2") + "_" + facedec[1].ToString("D3") + "_" + facedec[2].ToString("D3");
		}

		public void SetRank(int rank)
		{
			// The rank is zero-padded to two digits; for example, 7 gives ico_arena_rank_07.
			this.rankIcon.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
		}

		public void SetTotalPower(uint power)
		{
			// The #,0 format groups thousands, so 1234567 becomes 1,234,567 with the current
			// culture's separator.
			this.totalPower.text = power.ToString("#,0");
		}
	}

	private class GrpMatch
	{
		/// <summary>
		/// Three slots built from list0, list1 and list2. The index passed to SetPlayerDetail and
		/// SetNpc follows this order.
		/// </summary>
		private List<GrpOtherPlayerDetail> playerDetails = new List<GrpOtherPlayerDetail>();

		public GrpMatch(Art_GameObjectList objlist)
		{
			playerDetails.Add(new GrpOtherPlayerDetail (objlist.FindByName("list0").GetComponent<Art_GameObjectList>()));
			playerDetails.Add(new GrpOtherPlayerDetail (objlist.FindByName("list1").GetComponent<Art_GameObjectList>()));
			playerDetails.Add(new GrpOtherPlayerDetail (objlist.FindByName("list2").GetComponent<Art_GameObjectList>()));
		}

		public void SetPlayerDetail(int index, LANRIVEX.Api.ArenaMember member)
		{
			if (playerDetails.Count < index)
				return;
			// Switches the slot to PLAYER before filling it so that the normal node is visible.
			// The casts convert the member's power and face codes to uint for the shared
			// formatting.
			playerDetails[index].ChangeMode(GrpOtherPlayerDetail.eMODE.PLAYER);
			playerDetails[index].SetUserName(member.Name);
			playerDetails[index].SetTotalPower((uint)member.TotalPower);
			playerDetails[index].SetRank(member.ArenaRank);
			playerDetails[index].SetCharacterFace((uint)member.Leader.HairCode, (uint)member.Leader.FaceCode);
		}

		public void SetNpc(int index)
		{
			if (playerDetails.Count < index) return;
			playerDetails[index].ChangeMode(GrpOtherPlayerDetail.eMODE.NPC);
		}
	}

	private class GrpOtherPlayerDetail
	{
		public enum eMODE : byte
		{
			PLAYER = 0,
			NPC,
		}

		private UISprite hair;
		private UISprite face;
		private UISprite rankIcon;
		private UILabel totalPower;
		private UILabel userName;
		private GameObject normalNode;
		private GameObject npcNode;


		private UILabel npc;

		public GrpOtherPlayerDetail(Art_GameObjectList objlist)
		{
			hair = objlist.FindByName("icon0").GetComponent<UISprite>();
			face = objlist.FindByName("icon1").GetComponent<UISprite>();
			rankIcon = objlist.FindByName("icon2").GetComponent<UISprite>();	// ランクアイコン
			totalPower = objlist.FindByName("text0").GetComponent<UILabel>();		// 総戦力
			userName = objlist.FindByName("text1").GetComponent<UILabel>();

			npc = objlist.FindByName("text2").GetComponent<UILabel>();

			normalNode = objlist.FindByName("node0");
			npcNode = objlist.FindByName("node1");
		}

		public void SetCharacterFace(uint hairid, uint faceid)
		{
			// 画像を読みなおす
			byte[] hairdec = NyIDParser.PcNpcBytesFromID(hairid);
			hair.spriteName = "pc_" + hairdec[0].ToString("D2") + "_" + hairdec[1].ToString("D3") + "_" + hairdec[2].ToString("D3");

			byte[] facedec = NyIDParser.PcNpcBytesFromID(faceid);
			face.spriteName = "pc_" + facedec[0].ToString("D2") + "_" + facedec[1].ToString("D3") + "_" + facedec[2].ToString("D3");
		}

		public void SetRank(int rank)
		{
			this.rankIcon.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
		}

		public void SetTotalPower(uint power)
		{
			// Unlike the waiting-view card, this shows the power without thousands separators.
			this.totalPower.text = power.ToString();
		}

		public void SetUserName(string username)
		{
			userName.text = username;
		}

		/// <summary>
		/// PLAYER shows node0 and hides node1. NPC does the reverse and also hides the user name
		/// label.
		/// </summary>
		public void ChangeMode(eMODE mode)
		{
			switch (mode) {
			case eMODE.PLAYER	:	normalNode.SetActive(true);
									npcNode.SetActive(false);
									break;
			case eMODE.NPC		:	normalNode.SetActive(false);
									npcNode.SetActive(true);
									userName.gameObject.SetActive(false);
									break;
			}
		}
	}

	public void SetActiveMembers(int num)
	{
		this.waiting.SetActiveMembers(num);
	}

	public void UpdateFinishTime(System.DateTime limit)
	{
		waitFinishTime = limit;
		this.waiting.UpdateFinishTime(limit);
	}

	public void SetPlayerDetail(uint hairid, uint faceid, uint totalpower, int rank)
	{
		this.waiting.SetPlayerDetail(hairid, faceid, totalpower, rank);
	}

	/// <summary>
	/// After the call, exactly one of the waiting view (list2) and the match view (list3) is
	/// active.
	/// </summary>
	public void ChangeMode(eMODE mode)
	{
		switch (mode) {
		case eMODE.WAITING	:	this.waitingNode.SetActive(true);
								this.matchNode.SetActive(false);
								break;
		case eMODE.START	:	this.waitingNode.SetActive(false);
								this.matchNode.SetActive(true);
								break;
		}
	}

	//カウントダウン
	public void StatCountDown(){
		// Each call starts another loop. A loop runs until the component's coroutines stop, for
		// example when its GameObject is deactivated or destroyed.
		this.StartCoroutine (UpdateCountDown ());
	}
	private System.Collections.IEnumerator UpdateCountDown()
	{
		// Redraws from waitFinishTime every half second, so a new deadline passed to
		// UpdateFinishTime appears within half a second.
		while (true) {
			this.waiting.UpdateFinishTime (waitFinishTime);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Fills match slots in list order up to ARENA_QUEUE_MEMBER_LIMIT and drops any extra members,
	/// then marks each remaining slot below the limit as NPC. With a limit of 3, one member fills
	/// slot 0 and slots 1 and 2 become NPC; an empty list makes every slot an NPC.
	/// </summary>
	public void SetMatchingMembersInfo(List<LANRIVEX.Api.ArenaMember> members)
	{
		int count = 0;
		foreach (LANRIVEX.Api.ArenaMember member in members) {
			if (count >= Constants.ARENA_QUEUE_MEMBER_LIMIT) break;
			this.match.SetPlayerDetail(count, member);			
			count++;
		}
		// 残り人数分のNPC
		for (int i = count; i < Constants.ARENA_QUEUE_MEMBER_LIMIT; i++)
			this.match.SetNpc(i);
	}
}
