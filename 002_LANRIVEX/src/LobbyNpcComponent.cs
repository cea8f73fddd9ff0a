/*
 * Spawns and manages one lobby character for another user. InstantiateNpc creates the object and
 * the model, and Initialize parents it, stores the spawn data and builds a name plate. LateUpdate
 * polls the model until it reaches WAITING and then starts ModelInitialize once. That step moves
 * the character to its spawn spot under LobbyPlayersRoot, adds a collider and reports the friend
 * code through the spawn callback. Other public methods recolor or rename the plate, hide the
 * character when the camera is close, refetch the profile at most once per 30 seconds, and play
 * one-shot chat motions.
 */
using System;
using System.Collections;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using UnityEngine;

/// <summary>ロビー画面NPCコンポーネントクラス.</summary>
public class LobbyNpcComponent : MonoBehaviour
{
	/// <summary>座標情報クラス.</summary>
	private class SpawnLocation
	{
		/// <summary>スポーンポジション公開用.</summary>
		public Vector3 SpawnPositition
		{
			get;
			private set;
		}

		/// <summary>スポーン方向公開用.</summary>
		public Quaternion SpawnDirection
		{
			get;
			private set;
		}

		/// <summary>スポーン大きさ公開用.</summary>
		public Vector3 SpawnScale
		{
			get;
			private set;
		}

		/// <summary>コンストラクタ.</summary>
		/// <param name="position">ポジション.</param>
		/// <param name="direction">向き.</param>
		/// <param name="scale">スケール.</param>
		public SpawnLocation(Vector3 position, Quaternion direction, Vector3 scale)
		{
			SpawnPositition = position;
			SpawnDirection = direction;
			SpawnScale = scale;
		}
	}

	/// <summary>モデル生成済みか.</summary>
	private bool IsInitializeStart;

	/// <summary>モデル生成完了か.</summary>
	private bool IsInitializeEnd;

	/// <summary>NPCネームプレート公開用.</summary>
	public GameObject NamePlate;

	/// <summary>スポーン座標情報.</summary>
	private SpawnLocation spawnLocation;

	/// <summary>停止向き公開用.</summary>
	public Vector3 standEulerRotation = Vector3.zero;

	/// <summary>前回プロフィール更新時間.</summary>
	private DateTime lastProfileUpdateTime = default(DateTime);

	/// <summary>カメラ接近で非表示か公開用.</summary>
	private bool isCameraZoomHide;

	/// <summary>The name text mesh.</summary>
	private OutlineTextMesh nameTextMesh;

	/// <summary>The oneshot motion progress.</summary>
	private IEnumerator oneshotMotionProgress;

	/// <summary>ロビーNPCの親Transform.</summary>
	public static Transform LobbyPlayersRoot;

	/// <summary>モデル公開用.</summary>
	public PlayerModel Model
	{
		get;
		private set;
	}

	/// <summary>フレンドコード公開.</summary>
	public string FriendCode
	{
		get;
		private set;
	}

	/// <summary>UserProfile公開用.</summary>
	public UserProfile profile
	{
		get;
		private set;
	}

	/// <summary>スポーン完了時の呼び出し.</summary>
	private Action<string> OnSpawnComplete
	{
		get;
		set;
	}

	/// <summary>ロビー待機NPCのインスタンス生成.</summary>
	/// <param name="charaFactoryRoot">参照親.</param>
	/// <param name="friendcode">フレンドコード.</param>
	/// <param name="exterior">外装サーバー結果.</param>
	/// <param name="spawnPositition">スポーン位置.</param>
	/// <param name="quaternion">スポーン向き.</param>
	/// <param name="onSpawnComplete">コールバック.</param>
	/// <returns>lobbyNpcComponent.</returns>
	public static LobbyNpcComponent InstantiateNpc(Transform charaFactoryRoot, string friendcode, Exterior exterior, Vector3 spawnPositition, Quaternion quaternion, Action<string> onSpawnComplete)
	{
		// The model is given OnModelBaseCreated so that its base object is parented under this new
		// "npc" object once it is created.
		GameObject gameObject = new GameObject("npc");
		LobbyNpcComponent lobbyNpcComponent = gameObject.AddComponent<LobbyNpcComponent>();
		PlayerModel playerModel = new PlayerModel(lobbyNpcComponent.OnModelBaseCreated, exterior);
		lobbyNpcComponent.Initialize(charaFactoryRoot, playerModel, friendcode, spawnPositition, quaternion, exterior, onSpawnComplete);
		return lobbyNpcComponent;
	}

	/// <summary>破棄の際にモデルを削除.</summary>
	private void OnDestroy()
	{
		// This deletes the model however the object gets destroyed, not only through Remove.
		if (Model != null)
		{
			Model.Delete();
		}
	}

	/// <summary>インスタンス初期化処理.</summary>
	/// <param name="charaFactoryRoot">参照親.</param>
	/// <param name="model">モデル.</param>
	/// <param name="friendCode">フレンドコード.</param>
	/// <param name="spawnPositition">スポーン位置.</param>
	/// <param name="quaternion">スポーン向き.</param>
	/// <param name="exterior">外装サーバー結果.</param>
	/// <param name="onSpawnComplete">スポーン処理完了コールバック.</param>
	public void Initialize(Transform charaFactoryRoot, PlayerModel model, string friendCode, Vector3 spawnPositition, Quaternion quaternion, Exterior exterior, Action<string> onSpawnComplete)
	{
		FriendCode = friendCode;
		Model = model;
		profile = new UserProfile(exterior.userName);
		spawnLocation = new SpawnLocation(spawnPositition, quaternion, Vector3.one);
		// The NPC waits under charaFactoryRoot; ModelInitialize later moves it under
		// LobbyPlayersRoot.
		base.transform.SetParentAndReset(charaFactoryRoot);
		OnSpawnComplete = onSpawnComplete;
		// If the prefab fails to load or instantiate, the method returns without setting
		// nameTextMesh. RefreshNamePlateColor and UpdateUserName depend on that field.
		GameObject gameObject = (GameObject)Resources.Load("System/ui_name3D");
		if (!(gameObject != null))
		{
			return;
		}
		NamePlate = UnityEngine.Object.Instantiate(gameObject);
		if (!(NamePlate != null))
		{
			return;
		}
		// An object named "MainCamera" must exist when this runs, because the constraint's target
		// comes from GameObject.Find.
		NamePlate.GetComponentInChildren<Art_Constraint>().targetTransform = GameObject.Find("MainCamera").transform;
		NamePlate.transform.parent = base.transform;
		NamePlate.transform.position = base.transform.position;
		NamePlate.transform.localRotation = base.transform.localRotation;
		nameTextMesh = NamePlate.GetComponentInChildren<OutlineTextMesh>();
		nameTextMesh.text = exterior.userName;
		this.RefreshNamePlateColor();
	}

	/// <summary>自分の名前の色を基準にネームプレートの色を設定する.</summary>
	public void RefreshNamePlateColor()
	{
		// The local player's own entry uses the default lobby colors. For anyone else, guild
		// membership is checked before friendship, so a guild member who is also a friend gets the
		// guild colors.
		if (G.UserInfo.FriendCode != this.FriendCode)
		{
			if (G.GuildModel.IsMyGuildMember(this.FriendCode))
			{
				nameTextMesh.mainColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-GUILDMEMBERS-MAIN").color;
				nameTextMesh.outlineColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-GUILDMEMBERS-OUTLINE").color;
			}
			else if (G.FriendModel.IsFriend(this.FriendCode))
			{
				nameTextMesh.mainColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-FRIENDS-MAIN").color;
				nameTextMesh.outlineColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-FRIENDS-OUTLINE").color;
			}
			else
			{
				nameTextMesh.mainColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-MAIN").color;
				nameTextMesh.outlineColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-OUTLINE").color;
			}
			return;
		}
		nameTextMesh.mainColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-MAIN").color;
		nameTextMesh.outlineColor = Art_GParams.FindColorData(G.ArtParams.CharacterNameColor, "LOBBY-OUTLINE").color;
	}

	/// <summary>モデルのベースクリエイト時に呼ばれるコールバック.</summary>
	/// <param name="modelBaseObject">model base object.</param>
	private void OnModelBaseCreated(GameObject modelBaseObject)
	{
		modelBaseObject.transform.SetParentAndReset(base.transform);
	}

	/// <summary>ユーザー名を更新する.</summary>
	/// <param name="username">後のユーザー名.</param>
	public void UpdateUserName(string username)
	{
		nameTextMesh.text = username;
	}

	/// <summary>モデルの初期化開始と毎フレームの後処理.</summary>
	private void LateUpdate()
	{
		// StartCoroutine runs ModelInitialize up to its first yield right away, which sets
		// IsInitializeStart and keeps the coroutine from starting twice. Between start and end the
		// model gets no LateUpdate.
		if (!IsInitializeStart)
		{
			if (Model != null && Model.State != eUNITSTATE.WAITING)
			{
				Model.LateUpdate();
			}
			else if (Model != null && Model.State == eUNITSTATE.WAITING)
			{
				StartCoroutine(ModelInitialize());
			}
		}
		else if (IsInitializeEnd)
		{
			Model.LateUpdate();
		}
	}

	/// <summary>モデルの初期化処理.</summary>
	/// <returns>IEnumerator.</returns>
	private IEnumerator ModelInitialize()
	{
		IsInitializeStart = true;
		Model.UnitObject.transform.ResetLocalTransform();
		Model.SetShadow();
		Model.Show();
		Model.PlayLobbyIdle();
		// The move to the spawn transform waits until the model is shown, its idle motion has
		// started and one fixed update has passed.
		yield return new WaitForFixedUpdate();
		base.transform.parent = LobbyPlayersRoot;
		// Position and rotation are local to LobbyPlayersRoot, and the scale is Vector3.one as set
		// in Initialize.
		base.transform.localPosition = spawnLocation.SpawnPositition;
		base.transform.localRotation = spawnLocation.SpawnDirection;
		base.transform.localScale = spawnLocation.SpawnScale;
		standEulerRotation = spawnLocation.SpawnDirection.eulerAngles;
		base.gameObject.layer = LayerMask.NameToLayer("Player");
		AttachComponent();
		// The flag is set before the callback, so the callback sees a finished NPC and LateUpdate
		// resumes Model.LateUpdate.
		IsInitializeEnd = true;
		if (OnSpawnComplete != null)
		{
			OnSpawnComplete(FriendCode);
		}
	}

	/// <summary>NPCを削除する.</summary>
	public void Remove()
	{
		if (Model != null)
		{
			Model.Delete();
		}
		if (NamePlate != null)
		{
			UnityEngine.Object.Destroy(NamePlate);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>コライダを設定する.</summary>
	private void AttachComponent()
	{
		CapsuleCollider capsuleCollider = base.gameObject.AddComponent<CapsuleCollider>();
		// A 2-unit capsule centered 1 unit up covers local heights 0 to 2.
		capsuleCollider.center = new Vector3(0f, 1f, 0f);
		capsuleCollider.height = 2f;
	}

	/// <summary>カメラのズーム率が一定になった時にキャラを非表示にする.</summary>
	/// <param name="targetZ">対象のZ位置.</param>
	public void SetCameraZoomHide(float targetZ)
	{
		// The NPC is hidden only when its world z is past targetZ. With targetZ 5, an NPC at z 6
		// moves to the OBJECTHIDE layer, while one at z 4 is left unchanged. This method never
		// undoes the hide.
		if (base.transform.position.z > targetZ)
		{
			isCameraZoomHide = true;
			ChangeLayer.Change(base.gameObject, ChangeLayer.eLAYER.OBJECTHIDE, true);
		}
	}

	/// <summary>カメラの近接による非表示をリセットする.</summary>
	public void ResetCameraZoomHide()
	{
		// The PLAYER layer is restored only if this component did the hiding, but the name plate
		// is reactivated either way.
		if (isCameraZoomHide)
		{
			ChangeLayer.Change(base.gameObject, ChangeLayer.eLAYER.PLAYER, true);
			isCameraZoomHide = false;
		}
		NamePlate.SetActive(true);
	}

	/// <summary>プロフィールの再取得.</summary>
	/// <param name="OnComplete">成功時処理.</param>
	/// <returns>IEnumerator.</returns>
	public IEnumerator RequestProfile(Action<LobbyNpcComponent> OnComplete)
	{
		UserProfileRequest request = new UserProfileRequest();
		request.FriendCode = FriendCode;
		// A new request is sent only when more than 30 seconds have passed since the last one.
		// lastProfileUpdateTime starts at default(DateTime), so the first call requests. A call 20
		// seconds after a request reuses the stored profile and calls OnComplete at once.
		if (IsChangingProfile())
		{
			ApiUserProfile api = new ApiUserProfile(request);
			api.Initialize(ApiErrorConfig.eSCREENID.LOBBY_PLAYERCLOSEUP, delegate(ApiBase apibase)
			{
				profile = new UserProfile(apibase as ApiUserProfile);
				OnComplete(this);
			}, OnProfileApiError);
			WebRequestManager.WebRequest(api);
			// The time is recorded when the request is sent, not when it completes.
			lastProfileUpdateTime = G.gameDateTime.Now;
		}
		else
		{
			OnComplete(this);
			TriLogger.LogW("profile update pass");
		}
		// The coroutine ends at once; when a request is sent, its result arrives later through the
		// success delegate.
		yield break;
	}

	/// <summary>プロフィール情報を前回取得したときから時間がたっているか.</summary>
	/// <returns>時間が経っているならtrue.</returns>
	private bool IsChangingProfile()
	{
		return (G.gameDateTime.Now - lastProfileUpdateTime).TotalSeconds > 30.0;
	}

	/// <summary>The profile API error.</summary>
	/// <param name="api">API.</param>
	/// <param name="reaction">reaction.</param>
	private void OnProfileApiError(ApiBase api, ApiErrorConfig.eACTION reaction)
	{
	}

	/// <summary>チャット吹き出し表示用モーション再生.</summary>
	/// <param name="motionId">モーションID.</param>
	public void PlayChatVisibleMotion(int motionId)
	{
		if (Model != null && Model.m_motion != null)
		{
			// Any running one-shot motion is stopped first, so only the newest one plays. motionId
			// is cast straight to eUNITMOTION.
			if (oneshotMotionProgress != null)
			{
				StopCoroutine(oneshotMotionProgress);
			}
			oneshotMotionProgress = Model.PlayLobbyMotion((eUNITMOTION)motionId);
			StartCoroutine(oneshotMotionProgress);
		}
	}
}
