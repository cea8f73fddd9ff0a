/*
 * Renders one arena rating ranking banner from an ArenaRateRanker: the name, either the ranking or
 * an out-of-ranking node, the rate, the leader's face icons and the rank icon. For the logged-in
 * user's own entry, the own-player node is shown and the button is disabled. For any other user,
 * the button is enabled and PushBanner is set to request that user's profile over the web API and
 * open it in a dialog. A loading overlay appears when the request starts and is hidden once the
 * dialog opens or the request fails.
 */
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Api;

public class ArenaRankingBannerComponent : GameObjectListComponentBase
{
	private UIButton bannerButton;
	public System.Action PushBanner;
	private UILabel nameLabel;
	private UILabel rankingLabel;
	private UILabel rateLabel;
	private UISprite hairSprite;
	private UISprite faceSprite;
	private UISprite rankSprite;
	private GameObject rankingNode;
	private GameObject unrankNode;
	private GameObject myNode;
	private GameObject detailNode;

	/// <summary>
	/// Handle returned by LoadingUITask.Show, kept so that the success or error path can hide the
	/// same overlay.
	/// </summary>
	private byte loadingUI;

	/// <summary>
	/// Owns the profile dialog panel, which is removed when the dialog's close callback runs.
	/// </summary>
	private UIManager uiManager = new UIManager();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "button"	:	// ボタン
								this.bannerButton = obj.obj.GetComponent<UIButton>();
								EventDelegate.Add(this.bannerButton.onClick, new EventDelegate.Callback(this.OnPushBanner));
								break;
			case "text0"	:	// プレイヤー名
								this.nameLabel = obj.obj.GetComponent<UILabel>();
								break;
			case "text2"	:	// レートの値
								this.rateLabel = obj.obj.GetComponent<UILabel>();
								break;
			case "icon0"	:	// 髪のアイコン
								this.hairSprite = obj.obj.GetComponent<UISprite>();
								break;
			case "icon1"	:	// 顔のアイコン
								this.faceSprite = obj.obj.GetComponent<UISprite>();
								break;
			case "icon2"	:	// ランクのアイコン
								this.rankSprite = obj.obj.GetComponent<UISprite>();
								break;
			case "list0"	:	// ランキング仕込み対象
								this.rankingNode = obj.obj;
								this.rankingLabel = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
								break;
			case "node0"	:	// ランキング圏外の見た目
								this.unrankNode = obj.obj;
								break;
			case "node1"	:	// 自分だった場合
								this.myNode = obj.obj;
								break;
			case "node2"	:	// 自分以外だった場合
								this.detailNode = obj.obj;
								break;
		}
	}

	/// <summary>
	/// A null ranking shows the unranked node instead of a number, a null rate shows 0, and a null
	/// rank uses the rank icon 00. A rank of 5 gives ico_arena_rank_05.
	/// </summary>
	public void Setup(ArenaRateRanker data)
	{
		this.nameLabel.text = data.Name;
		if (data.RankingNullable == null) {
			this.rankingNode.SetActive(false);
			this.unrankNode.SetActive(true);
		} else {
			this.rankingNode.SetActive(true);
			this.unrankNode.SetActive(false);
			this.rankingLabel.text = data.Ranking.ToString("#,0");
		}

		this.rateLabel.text = data.ArenaRateNullable != null ? data.ArenaRate.ToString("#,0") : "0";

		this.hairSprite.spriteName = FaceIconComponent.GetHairSpriteName((uint)data.Leader.HairCode);
		this.faceSprite.spriteName = FaceIconComponent.GetFaceSpriteName((uint)data.Leader.FaceCode);
		this.rankSprite.spriteName = data.ArenaRankNullable != null? string.Format("ico_arena_rank_{0:D2}", data.ArenaRankNullable) : string.Format("ico_arena_rank_{0}", "00");

		// Comparing friend codes separates the user's own banner from others. For the own banner
		// PushBanner is not reassigned, but the button is disabled.
		if (data.FriendCode == G.UserInfo.FriendCode) {
			// 自分
			this.myNode.SetActive(true);
			this.detailNode.SetActive(false);
			this.bannerButton.enabled = false;
		} else {
			// 自分以外だった場合
			this.myNode.SetActive(false);
			this.detailNode.SetActive(true);
			this.bannerButton.enabled = true;

			// プロフィールを表示するので通信
			PushBanner = () => {
				RequestUserProfile(data.FriendCode, (profile) => {
					ShowOtherProfile(profile);
				});
			};
		}
	}

	private void RequestUserProfile(string friendCode, System.Action<UserProfile> OnComplete)
	{
		loadingUI = LANRIVEX.Task.LoadingUITask.Show();

		UserProfileRequest param = new UserProfileRequest();
		param.FriendCode = friendCode;

		ApiUserProfile request;
		request = new ApiUserProfile(param);
		request.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ARENA, (ApiBase data) => {
			var userProfileData = data as ApiUserProfile;
			OnComplete(new UserProfile(userProfileData));
		}, (ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => {
			// On failure the button is disabled and the overlay hidden, and OnComplete is not
			// called.
			this.bannerButton.enabled = false;
			LANRIVEX.Task.LoadingUITask.Hide(loadingUI);
		});

		WebRequestManager.WebRequest(request);
	}

	private void ShowOtherProfile(UserProfile profile)
	{
		ushort profileui = this.uiManager.addPanel("UI/Common/Component/pre_Pnl_OtherProfileDialog");
		OtherCharacterProfileComponent profileComp = this.uiManager.getTransform(profileui).gameObject.AddComponent<OtherCharacterProfileComponent>();
		profileComp.Open(profile, () => {
			this.uiManager.remove(profileui);
		});
		// The overlay is hidden only after the dialog has been opened.
		LANRIVEX.Task.LoadingUITask.Hide(loadingUI);
	}

	private void OnPushBanner()
	{
		if(this.PushBanner != null)
			PushBanner();
	}
}
