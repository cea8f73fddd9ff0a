/*
 * Plays one rare reward large, as a pickup step of the battle result sequence. SetItem stores the
 * item, and Open fills the texture, name and rarity logo from that item's master data, plays a
 * jingle and runs the open tween. Only the screen button sets IsDone; a tap never does.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;

/// <summary>
/// リザルト画面：レア報酬のピックアップComponent. It shows one rare item large until its
/// screen button is tapped.
/// </summary>
public class BattleResultPickupComponent : BattleResultProgressComponent
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private UITexture itemTexture;
    private UILabel itemNameLabel;
    private UISprite rarityLogo;
    /// <summary>
    /// Must be set through SetItem before Open; a null item makes Open throw at its first line.
    /// </summary>
    private ItemInfo currentItem;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "texture0":
                itemTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "text0":
                itemNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":
                rarityLogo = obj.obj.GetComponent<UISprite>();
                break;
            case "button0":
                // The button is the only way to finish; this step never calls OnTapValid, so OnTap
                // cannot skip it.
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, () => IsDone = true);
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// The item the next Open shows.
    /// </summary>
    public void SetItem(ItemInfo item)
    {
        currentItem = item;
    }

    public override void Open(UIBattleResultData resultData)
    {
        itemTexture.mainTexture = currentItem.Master.GetItemTexture();
        itemNameLabel.text = currentItem.Master.name_str_id;
        // The logo sprite is chosen from the item's display rarity.
        rarityLogo.spriteName = SpriteNameFormat.GetCompositionResultRarityLogoSpriteName(currentItem.Master.DisplayRarity);
        G.audioManager.PlaySE(1014, eSOUNDPRIORITY.JINGLE_SE);
        anim[eANIMATION.OPEN].Play();
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get { return anim[eANIMATION.CLOSE]; }
    }
}
