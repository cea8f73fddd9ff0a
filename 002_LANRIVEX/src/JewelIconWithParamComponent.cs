using UnityEngine;

/// <summary>
/// Jewel icon that also shows the power of the jewel's main effect; the lists of the jewel
/// screens pool and reuse it.
/// </summary>
public class JewelIconWithParamComponent : JewelIconComponent
{
    public static new GameObject JewelIconPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Btn_ItemIcon_GemParam") as GameObject;
        }
    }

    UILabel paramLabel;

    public static new JewelIconWithParamComponent InstantiateComponent(GameObject parent, bool isEnableButton)
    {
        GameObject go = NGUITools.AddChild(parent, JewelIconPrefab);
        JewelIconWithParamComponent icon = go.AddComponent<JewelIconWithParamComponent>();
        icon.SetEnableButton(isEnableButton);
        return icon;
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        if (obj.name == "label1")
        {
            paramLabel = obj.obj.GetComponent<UILabel>();
        }
    }

    public override void Initialize(JewelInfo info)
    {
        base.Initialize(info);
        paramLabel.enabled = info != null;
        if (info != null)
        {
            paramLabel.text = "+" + info.GetJewelBonusPower(JewelTypeInfo.eOptionType.Main);
        }
    }

    /// <summary>
    /// A disabled icon is covered and cannot be tapped.
    /// </summary>
    public void SetEnableIcon(bool isEnable)
    {
        disableSprite.enabled = !isEnable;
        SetEnableButton(isEnable);
    }
}
