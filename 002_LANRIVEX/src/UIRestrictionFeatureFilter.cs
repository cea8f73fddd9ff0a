using UnityEngine;

/// <summary>
/// The lock cover of a feature the player has not unlocked yet; it covers the feature's button and
/// tells how to unlock it.
/// </summary>
public class UIRestrictionFeatureFilter : MonoBehaviour
{
    /// <summary>
    /// Shows the cover with the text of messageId, or hides it.
    /// </summary>
    public void SetActive(uint messageId, bool isActive)
    {
        if (isActive)
        {
            UILabel label = GetComponentInChildren<UILabel>(true);
            if (label != null)
            {
                label.text = LANRIVEX.Tables.String.ConvertString(messageId);
            }
        }
        gameObject.SetActive(isActive);
    }
}
