/*
 * Shows or hides an alert icon on a GameObject based on a count; the label is fixed to "!".
 */
using LANRIVEX.Tables;
using UnityEngine;

public class CommonAlertIconComponent : MonoBehaviour
{
    private UISprite alertIcon;
    private UILabel alertCount;

    public static CommonAlertIconComponent AddComponent(GameObject root, UISprite sprite, UILabel label)
    {
        var component = root.AddComponent<CommonAlertIconComponent>();
        component.Initialize(sprite, label);

        return component;
    }

    public void Initialize(UISprite icon, UILabel label)
    {
        alertIcon = icon;
        alertCount = label;
        alertCount.text = "!";
    }

    public void SetCount(int count)
    {
        // The count only toggles visibility, and the label keeps its "!" text.
        var active = count > 0;
        gameObject.SetActive(active);
    }
}
