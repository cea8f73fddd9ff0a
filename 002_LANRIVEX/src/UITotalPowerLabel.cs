using UnityEngine;

/// <summary>
/// A total power display: a caption label and a value label in a node of an object list. The
/// node is hidden while there is no power to show.
/// </summary>
public class UITotalPowerLabel
{
    GameObject root;
    UILabel captionLabel;
    UILabel valueLabel;

    public UITotalPowerLabel(Art_GameObjectList objList, string captionName, string valueName)
        : this(objList, objList.gameObject, captionName, valueName)
    {
    }

    public UITotalPowerLabel(Art_GameObjectList objList, GameObject root, string captionName, string valueName)
    {
        this.root = root;
        captionLabel = objList.FindByName(captionName).GetComponent<UILabel>();
        valueLabel = objList.FindByName(valueName).GetComponent<UILabel>();
    }

    /// <summary>
    /// Shows the power with thousands separators, e.g. 12345 as "12,345".
    /// </summary>
    public void Setup(uint totalPower)
    {
        root.SetActive(true);
        captionLabel.gameObject.SetActive(true);
        valueLabel.gameObject.SetActive(true);
        valueLabel.text = totalPower.ToString(ValueTextFormat.LargeValueTextToStringFormat);
    }

    /// <summary>
    /// Synced power: the party's power is evened out, so only the caption shows.
    /// </summary>
    public void SetSync()
    {
        root.SetActive(true);
        captionLabel.gameObject.SetActive(true);
        valueLabel.gameObject.SetActive(false);
    }

    public void Hide()
    {
        root.SetActive(false);
    }
}
