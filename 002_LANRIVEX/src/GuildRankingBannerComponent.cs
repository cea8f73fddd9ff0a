/*
 * Fills one row of the guild ranking list. The base class hands each named child to
 * SetupByGameObjectData, which binds the button, the two point blocks, the labels and two marker
 * objects. Setup then writes a GuildPointRanker into them, showing only the point block for the
 * current mode and treating the player's own guild differently. A click plays a sound and passes
 * the stored guild id to OnClick, so Setup has to run before the row can be clicked.
 */
using System;
using UnityEngine;
using LANRIVEX.Api;

/// <summary>
/// ギルドバナーのコンポーネントです.
/// </summary>
public class GuildRankingBannerComponent : GameObjectListComponentBase
{
    /// <summary>
    /// UIPointを取り扱います.
    /// </summary>
    class UIPoint
    {
        GameObject root;    //!< ルートオブジェクト

        //　UIパーツ
        UILabel pointLabel; //!< ポイントラベル

        /// <summary>
        /// Initializes a new instance of the <see cref="GuildRankingBannerComponent.UIPoint"/> class.
        /// </summary>
        /// <param name="objList">Object list.</param>
        public UIPoint (Art_GameObjectList objList)
        {
            root = objList.gameObject;
            pointLabel = objList.FindByName ("text0").GetComponent<UILabel> ();
        }

        /// <summary>
        /// 情報のセットアップを行います.
        /// </summary>
        /// <param name="point">Point.</param>
        public void Setup (int point)
        {
            // The "#,0" format adds group separators and drops decimals, e.g. 1234567 shows as
            // 1,234,567 under a culture that groups with commas.
            pointLabel.text = point.ToString ("#,0");
        }

        /// <summary>
        /// アクティブ状態の変更.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public void SetActive (bool isActive)
        {
            root.SetActive (isActive);
        }
    }

    UIButton bannerButton;  //!< バナーボタン

    UIPoint arenaPoint; //!< アリーナポイント
    UIPoint bravePoint; //!< ブレイブポイント

    UILabel rankLabel;  //!< 順位ラベル
    UILabel nameLabel;  //!< 名前ラベル

    GameObject twinkleObject;   //!< きらきらオブジェクト
    GameObject detailIcon;  //!< 詳細ボタン

    /// <summary>
    /// バナーボタンを押下した際の処理をセットします.
    /// </summary>
    public Action<int> OnClick;

    /// <summary>
    /// Set by Setup and read by PushBanner; it stays null until Setup has run.
    /// </summary>
    LANRIVEX.Api.GuildPointRanker guildRankData; //!< ギルドランキングデータ

    /// <summary>
    /// プレファブを返します.
    /// </summary>
    /// <value>The prefab.</value>
    public static GameObject GetPrefab{
        // Loads the asset on every access; the as cast yields null if the path holds no
        // GameObject.
        get{ return (Resources.Load ("UI/Common/Component/pre_Grp_guildRankBanner") as GameObject); }
    }

    protected override void SetupByGameObjectData (GameObjectData obj)
    {
        base.SetupByGameObjectData (obj);

        switch (obj.name) 
        {
        case "button":
            bannerButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(bannerButton.onClick, PushBanner);
            break;
        case "list0":
            arenaPoint = new UIPoint (obj.obj.GetComponent<Art_GameObjectList> ());
            break;
        case "list1":
            bravePoint = new UIPoint (obj.obj.GetComponent<Art_GameObjectList> ());
            break;
        case "text1":
            rankLabel = obj.obj.GetComponent<UILabel>();
            break;
        case "text2":
            nameLabel = obj.obj.GetComponent<UILabel>();
            break;
        case "node0":
            twinkleObject = obj.obj;
            break;
        case "node1":
            detailIcon = obj.obj;
            break;
        }
    }

    /// <summary>
    /// データのセットアップを行います.
    /// </summary>
    /// <param name="isBraveMode">If set to <c>true</c> is brave mode.</param>
    /// <param name="data">Data.</param>
    public void Setup (bool isBraveMode, LANRIVEX.Api.GuildPointRanker data)
    {
        guildRankData = data;

        // Exactly one block is visible, and only the visible block receives the point value.
        arenaPoint.SetActive (!isBraveMode);
        bravePoint.SetActive (isBraveMode);
        if (isBraveMode) {
            bravePoint.Setup (data.Point);
        } else {
            arenaPoint.Setup (data.Point);
        }
        rankLabel.text = data.Ranking.ToString ("#,0");
        nameLabel.text = data.Name;

        // For the player's own guild the sparkle marker shows, the detail icon hides and the
        // button is disabled, so that row cannot open a detail screen.
        twinkleObject.SetActive (data.Id == G.UserInfo.GuildID);
        detailIcon.SetActive (data.Id != G.UserInfo.GuildID);
        bannerButton.isEnabled =  data.Id != G.UserInfo.GuildID;
    }

    /// <summary>
    /// ギルドの詳細画面を開くための処理を行います.
    /// </summary>
    void PushBanner ()
    {
        G.audioManager.PlaySE( 1002, eSOUNDPRIORITY.SYSTEM_SE );
        if (OnClick != null) {
            OnClick (guildRankData.Id);
        }
    }
}
