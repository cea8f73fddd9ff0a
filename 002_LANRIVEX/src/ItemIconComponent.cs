/*
 * Draws an equipment item icon and turns short and long taps into callbacks that carry the current
 * item. The icon shows the texture, rarity background and stars, a level badge or level-max
 * animation, a skill mark and the equip state. Awake caches the widgets and builds the state icon;
 * SetupByGameObjectData caches nodes by name. Initialize records the item and picks a locked,
 * empty or filled display. The filled path goes through SetItemInfo, whose helpers read
 * currentItemInfo, and subclasses can override its virtual hooks.
 */
using System;
using UnityEngine;
using LANRIVEX;

/// <summary>
/// Lets other code read the item an icon shows without depending on the icon's concrete type.
/// </summary>
public interface IItemInfomation
{
    ItemInfo currentItemInfo { get; }
}

/// <summary>
/// Guarantees the long-tap component that Awake fetches with GetComponent.
/// </summary>
[RequireComponent(typeof(UIButtonLongTapComponent))]
public class ItemIconComponent : GameObjectListComponentBase, IItemInfomation
{
    public static GameObject ItemIconPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Equip") as GameObject;
        }
    }

    protected UITexture iconTexture;
    protected UISprite iconBG;
    protected UISprite skillIcon;
    private UIButton itemButton;
    private BoxCollider itemButtonCollider;
    private UISprite coverSprite;
    private ItemStateIconComponent itemStateIcon;

    #region Variables

    private UILabel levelLabel;
    private UISprite levelSprite;
    private UISprite raritySprite;
    private UISprite disableSprite;

    private GameObject levelMaxAnimationNode;
    private UILabel levelMaxLabel;

    /// <summary>
    /// Holds whatever Initialize last received: null for an empty slot, and also the info given for
    /// a locked slot.
    /// </summary>
    public ItemInfo currentItemInfo { get; private set; }
    public bool IsLocked { get; protected set; }

    const string RarityStarNameFormat = "ico_starRankYerrow_{0}";
    const string EvolvedMaxRarityStarNameFormat = "ico_starRankRed_{0}";
    const string EmptyTexturePath = "ItemIcons/00/ic_none";
    const string SmallSkillIconNameFormat = "ico_skills_small_{0}_{1}";
    const string EvolveMarkNameFormat = "ico_skills_small_{0}_{1}";

    #endregion

    #region Action

    /// <summary>
    /// アイテムボタンを短押しした時に呼ばれる
    /// </summary>
    public Action<ItemInfo> OnTapItemButton;
    /// <summary>
    /// アイテムボタンを長押しした時に呼ばれる
    /// </summary>
    public Action<ItemInfo> OnLongTapItemButton;

    #endregion

    /// <summary>
    /// ボタンが押せるかのプロパティ
    /// </summary>
    public virtual bool IsEnabled
    {
        // Wraps UIButton.isEnabled, unlike SetActiveButton, which switches the button and collider
        // components themselves.
        get { return itemButton.isEnabled; }
        set { itemButton.isEnabled = value; }
    }

    protected override void Awake()
    {
        //処理の流れを共通にする為にオーバーライトする(せざるを得ない)
        base.Awake();
        //Setup完了後に処理するので、Awake
        gameObject.GetComponent<UIButtonLongTapComponent>().SetButtonAction(OnItemButton, OnLongTapButton);
        iconTexture = gameObject.GetComponent<UITexture>();
        iconBG = gameObject.FindChild("Spr_bg").GetComponent<UISprite>();
        itemButton = GetComponent<UIButton>();
        itemButtonCollider = GetComponent<BoxCollider>();
        skillIcon = gameObject.FindChild("Spr_skill").GetComponent<UISprite>();
        itemStateIcon = gameObject.AddComponent<ItemStateIconComponent>();
        // Looked up by name: icon9, list0 and list1 must all be present, or Awake throws.
        itemStateIcon.Initialize(
            CurrentGameObjectList.FindByName("icon9").GetComponent<UISprite>(),
            CurrentGameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>(),
            CurrentGameObjectList.FindByName("list1").GetComponent<Art_GameObjectList>()
        );
    }

    /// <summary>
    /// コンポーネントを引いてきたときに取得したノードに分けるための処理
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            // item level
            case "label0":
                levelLabel = obj.obj.GetComponent<UILabel>();
                break;
            // item bage
            case "icon6":
                levelSprite = obj.obj.GetComponent<UISprite>();
                break;
            // item disable
            case "icon7":
                disableSprite = obj.obj.GetComponent<UISprite>();
                break;
            // item cover
            case "icon8":
                coverSprite = obj.obj.GetComponent<UISprite>();
                break;
            // item icon star
            case "icon11":
                raritySprite = obj.obj.GetComponent<UISprite>();
                break;
            // item icon level animation
            case "node0":
                levelMaxAnimationNode = obj.obj;
                break;
            // item icon level max anim
            case "text1":
                levelMaxLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    public virtual void Initialize(ItemInfo info)
    {
        Initialize(info, false);
    }

    /// <summary>
    /// マスターデータのみを参照して初期化したい場合
    /// </summary>
    public virtual void Initialize(uint masterId)
    {
        // Id 0 with only MasterItemId set, so the icon is drawn from master data alone.
        ItemInfo info = new ItemInfo();
        info.Id = 0;
        info.MasterItemId = masterId;
        Initialize(info, false);
    }

    public virtual void Initialize(ItemInfo info, bool isLocked)
    {
        IsLocked = isLocked;
        // Stored before SetItemInfo runs because UpdateLevel reads currentItemInfo rather than its
        // argument. Locked takes priority, then null gives an empty slot.
        currentItemInfo = info;
        if (IsLocked)
            SetLockedIcon();
        else if (info == null)
            SetEmptyIcon();
        else
            SetItemInfo(info);
    }

    /// <summary>
    /// 装備、売却ボタンを一本化するうえで呼ばれるメソッド
    /// </summary>
    public void SetCoverSprite(bool isEnable)
    {
        // Half-transparent when enabled and fully transparent otherwise; the sprite itself is
        // never disabled here.
        coverSprite.alpha = isEnable ? 0.5f : 0f;
    }

    /// <summary>
    /// ボタンの状態をRowに応じて変更します。
    /// </summary>
    protected virtual void SetEnableButton(ItemInfo info)
    {
    }

    public void SetActiveButton(bool flag)
    {
        itemButton.enabled = flag;
        // The collider is switched together with the button component.
        itemButtonCollider.enabled = flag;
    }

    protected virtual void SetItemInfo(ItemInfo info)
    {
        LANRIVEX.Tables.Item item = info.Master;

        iconTexture.enabled = true;
        SetItemTexture(info);
        // The background falls back to ITEM_RARITY_SR when the evolve rarity is 0, while the stars
        // below are hidden for 0.
        SetRarityBG(info.EvolveRarity() != 0 ? info.EvolveRarity() : Constants.ITEM_RARITY_SR);
        UpdateLevel();
        SetStatusIcon(info);
        SetSkillIcon(item.skill1);
        SetRarityStar(info.EvolveRarity());
        SetEnableButton(info);

        // An evolve rarity of 0 also turns off the button and its collider, whatever
        // SetEnableButton did.
        if (info.EvolveRarity() == 0)
            SetActiveButton(false);
    }

    /// <summary>
    /// ロック状態であることを表す表示にする
    /// </summary>
    public void SetLockedIcon()
    {
        // SetEmptyIcon runs first, so the lines after it override its background sprite and also
        // hide the texture.
        SetEmptyIcon();
        gameObject.GetComponent<UIButton>().isEnabled = false;
        iconTexture.enabled = false;
        disableSprite.enabled = false;
        iconBG.enabled = true;
        iconBG.spriteName = "ico_equip_unlock";
    }

    public void SetEnableBGSprite(bool isEnable)
    {
        iconBG.enabled = isEnable;
    }

    protected virtual void SetEmptyIcon()
    {
        // Resets every part a filled icon may have turned on, so an icon reused for an empty slot
        // keeps no stale level, skill, stars or state.
        SetItemTexture(null);
        iconBG.spriteName = "ico_equip_none";
        iconBG.enabled = true;
        levelLabel.enabled = false;
        levelSprite.enabled = false;
        gameObject.FindChild("Spr_skill").GetComponent<UISprite>().enabled = false;
        raritySprite.enabled = false;
        levelMaxAnimationNode.SetActive(false);
        itemStateIcon.Hide();
    }

    /// <summary>
    /// imgを設定する
    /// </summary>
    protected virtual void SetItemTexture(ItemInfo info)
    {
        if (info != null)
            iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(info.MasterItemId);
        else
            iconTexture.mainTexture = G.dataloadManager.LoadAsTexture(EmptyTexturePath);
    }

    /// <summary>
    /// アイテムの再生されるべきレア度に合わせた背景演出を設定する。0指定で無効
    /// </summary>
    private void SetRarityBG(byte rarity)
    {
        // Spr_bg is the same node cached as iconBG; rarity 0 hides it and leaves the sprite name
        // unchanged.
        UISprite rarityIcon = gameObject.FindChild("Spr_bg").GetComponent<UISprite>();
        rarityIcon.enabled = rarity != 0;
        if (rarityIcon.enabled)
            rarityIcon.spriteName = SpriteNameFormat.GetItemRarityIconName(rarity);
    }

    /// <summary>
    /// アイテムのレベルを設定する。0でLv1相当として表示しない
    /// </summary>
    private void UpdateLevel()
    {
        // Level 0 hides all level parts. Level 5 below max shows "5" with its badge. At max, the
        // badge hides and the max animation shows the level.
        if (currentItemInfo.Level == 0)
        {
            levelLabel.enabled = false;
            levelSprite.enabled = false;
            levelMaxAnimationNode.SetActive(false);
        }
        else
        {
            levelLabel.enabled = !currentItemInfo.IsLevelMax();
            levelSprite.enabled = !currentItemInfo.IsLevelMax();
            levelLabel.text = currentItemInfo.Level.ToString();
            levelMaxLabel.text = currentItemInfo.Level.ToString();
            levelMaxAnimationNode.SetActive(currentItemInfo.IsLevelMax());
        }
    }

    public void RestartIconAnimation()
    {
        // Only tweeners in group 0 rewind. With no tweeners under the node, the method returns
        // before the state icon's animation restarts.
        var tweeners = levelMaxAnimationNode.GetComponentsInChildren<UITweener>();
        if (tweeners.Length == 0)
            return;

        foreach (var tweener in tweeners)
        {
            if (tweener.tweenGroup == 0)
                tweener.ResetToBeginning();
        }

        itemStateIcon.RestartAnimation();
    }

    /// <summary>
    /// 装備状態に合わせたアイコンを設定する
    /// </summary>
    protected void SetStatusIcon(ItemInfo itemInfo)
    {
        // Null hides the state icon; any other item goes to the state icon, which chooses what to
        // show.
        if (itemInfo == null)
        {
            itemStateIcon.Hide();
            return;
        }

        itemStateIcon.Show(itemInfo);
    }

    /// <summary>
    /// スキルの属性とマーク種別に応じたスキルアイコンを設定する
    /// </summary>
    private void SetSkillIcon(ushort skillId)
    {
        // sub_attribute 2 and mark_category 1 give the sprite "ico_skills_small_2_1". skillIcon is
        // looked up again if it is still null.
        var skillMaster = new LANRIVEX.Tables.Skill(skillId);
        if (skillIcon == null)
            skillIcon = gameObject.FindChild("Spr_skill").GetComponent<UISprite>();

        skillIcon.enabled = true;
        skillIcon.spriteName = string.Format(SmallSkillIconNameFormat, (byte)skillMaster.sub_attribute, (byte)skillMaster.mark_category);
    }

    /// <summary>
    /// レアリティを表す星アイコンを表示する。0は無効
    /// </summary>
    private void SetRarityStar(byte rarity)
    {
        if (rarity == 0)
        {
            raritySprite.enabled = false;
        }
        else
        {
            raritySprite.enabled = true;
            // Rarity 3 gives "ico_starRankYerrow_3".
            raritySprite.spriteName = string.Format(RarityStarNameFormat, rarity);
        }
    }

    public virtual void OnItemButton()
    {
        // The callback receives currentItemInfo even when it is null.
        if (OnTapItemButton != null)
            OnTapItemButton(currentItemInfo);
    }

    private void OnLongTapButton()
    {
        // A long-tap handler replaces the default, which opens the item detail only when an item
        // is set.
        if (OnLongTapItemButton != null)
            OnLongTapItemButton(currentItemInfo);
        else
            OnLongTapItemButtonDefault();
    }

    /// <summary>
    /// 長押し時初期処理
    /// </summary>
    public virtual void OnLongTapItemButtonDefault()
    {
        if (currentItemInfo != null)
            LANRIVEX.Task.CommonUITask.OpenItemDetail(currentItemInfo, CommonItemDetailComponent.eUIType.Default);
    }
}
