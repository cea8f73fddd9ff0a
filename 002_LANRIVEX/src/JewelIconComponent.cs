using System;
using UnityEngine;

/// <summary>
/// Icon of a jewel: picture, rarity frame and level. A tap reports the jewel; with the cursor
/// enabled a tap also marks the icon as selected, and the next tap clears the mark.
/// </summary>
public class JewelIconComponent : GameObjectListComponentBase
{
    public static GameObject JewelIconPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_Gem") as GameObject;
        }
    }

    const string EmptyTexturePath = "ItemIcons/00/ic_none";

    protected UITexture iconTexture;
    protected UIButton itemButton;
    protected UISprite rarityBG;
    protected UILabel levelLabel;
    protected UISprite cursorSprite;
    protected UISprite disableSprite;

    bool isCursorEnabled = true;

    public JewelInfo currentInfo { get; private set; }

    /// <summary>
    /// アイコンをタップした時に呼ばれる
    /// </summary>
    public Action<JewelInfo> OnTapItemButton;

    /// <summary>
    /// Adds a jewel icon under parent; isEnableButton says whether it can be tapped.
    /// </summary>
    public static JewelIconComponent InstantiateComponent(GameObject parent, bool isEnableButton)
    {
        GameObject go = NGUITools.AddChild(parent, JewelIconPrefab);
        JewelIconComponent icon = go.AddComponent<JewelIconComponent>();
        icon.SetEnableButton(isEnableButton);
        return icon;
    }

    protected override void Awake()
    {
        base.Awake();
        iconTexture = GetComponent<UITexture>();
        itemButton = GetComponent<UIButton>();
        EventDelegate.Add(itemButton.onClick, OnItemButton);
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "icon0":
                rarityBG = obj.obj.GetComponent<UISprite>();
                break;
            case "label0":
                levelLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon1":
                cursorSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "icon2":
                disableSprite = obj.obj.GetComponent<UISprite>();
                break;
        }
    }

    public virtual void Initialize(JewelInfo info)
    {
        if (info == null)
        {
            ShowEmptyIcon();
            return;
        }

        currentInfo = info;
        iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(info.Master.gemId);
        rarityBG.enabled = true;
        rarityBG.spriteName = SpriteNameFormat.GetItemRarityIconName(info.Master.rarity);
        levelLabel.enabled = true;
        levelLabel.text = info.Level.ToString();
    }

    /// <summary>
    /// 宝石がない状態の表示にする
    /// </summary>
    public void ShowEmptyIcon()
    {
        currentInfo = null;
        iconTexture.mainTexture = G.dataloadManager.LoadAsTexture(EmptyTexturePath);
        rarityBG.spriteName = "ico_equip_none";
        levelLabel.enabled = false;
        ClearCursor();
    }

    public void SetEnableButton(bool isEnable)
    {
        itemButton.isEnabled = isEnable;
    }

    /// <summary>
    /// With the cursor disabled a tap only reports the jewel, and the mark is cleared.
    /// </summary>
    public void SetEnableCursor(bool isEnable)
    {
        isCursorEnabled = isEnable;
        if (!isEnable)
        {
            ClearCursor();
        }
    }

    /// <summary>
    /// カーソルを未選択状態にします
    /// </summary>
    public void ClearCursor()
    {
        if (cursorSprite != null)
        {
            cursorSprite.enabled = false;
        }
    }

    void OnItemButton()
    {
        if (isCursorEnabled && cursorSprite != null)
        {
            cursorSprite.enabled = !cursorSprite.enabled;
        }

        if (OnTapItemButton != null)
        {
            OnTapItemButton(currentInfo);
        }
    }
}
