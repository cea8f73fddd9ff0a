using UnityEngine;

/// <summary>
/// Shows the item a gacha or an enhancement has just produced: its picture and rarity logo, and
/// the rarity effect when asked.
/// </summary>
public class UICompositionResultController : GameObjectListComponentBase
{
    UITexture itemTexture;
    UISprite rarityLogo;
    GameObject rarityEffect;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "texture0":
                itemTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "icon0":
                rarityLogo = obj.obj.GetComponent<UISprite>();
                break;
            case "node0":
                rarityEffect = obj.obj;
                break;
        }
    }

    public void Show(ItemInfo item, bool isRarityEffect = false)
    {
        gameObject.SetActive(true);
        itemTexture.mainTexture = item.Master.GetItemTexture();
        rarityLogo.spriteName = SpriteNameFormat.GetCompositionResultRarityLogoSpriteName(item.Master.DisplayRarity);
        rarityEffect.SetActive(isRarityEffect);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
