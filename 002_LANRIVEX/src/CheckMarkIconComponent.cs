/*
 * Shows or hides a numbered check-mark icon, and can first move it under a given parent object.
 */
using UnityEngine;

public class CheckMarkIconComponent : MonoBehaviour
{
    [SerializeField]
    public UISprite markSprite;
    [SerializeField]
    public UILabel markNumberLabel;

    public static GameObject CheckMarkPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Spr_CheckMark_Red") as GameObject;
        }
    }

    public void SetData(int number, GameObject parent)
    {
        markNumberLabel.text = number.ToString();

        // A null parent leaves the icon where it is; otherwise it moves under parent with its
        // local transform reset.
        if (parent != null)
            transform.SetParentAndReset(parent.transform);

        gameObject.SetActive(true);
    }
    public void Hide(GameObject parent)
    {
        if (parent != null)
            transform.SetParentAndReset(parent.transform);

        gameObject.SetActive(false);
    }
}
