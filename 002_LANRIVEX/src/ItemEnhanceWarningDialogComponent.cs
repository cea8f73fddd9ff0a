/*
 * Confirmation dialog that shows a warning message and forwards its OK and return buttons to
 * caller-supplied actions.
 */
using UnityEngine;
using LANRIVEX;
using System;

public class ItemEnhanceWarningDialogComponent : MonoBehaviour
{
    private UILabel label;
    private UIButton btnOK;
    private UIButton btnNO;

    private Action onOkButton;
    private Action onNoButton;

    void Awake()
    {
        // These child paths must exist. The buttons are wired once here, so Initialize only swaps
        // the callbacks they reach.
        label = gameObject.FindChild("Grp_Bottom_Anim/Spr_Sale_Dialog/Lbl_WarningMessage").GetComponent<UILabel>();
        btnOK = gameObject.FindChild("Grp_Bottom_Anim/Spr_Sale_Dialog/Btn_Decide").GetComponent<UIButton>();
        btnNO = gameObject.FindChild("Grp_Bottom_Anim/Spr_Sale_Dialog/Btn_Return").GetComponent<UIButton>();

        EventDelegate.Add(btnOK.onClick, OnOkButton);
        EventDelegate.Add(btnNO.onClick, OnNoButton);
    }

    public void Initialize(Action onOk, Action onNo)
    {
        // The text stays empty until SetDialog supplies it; null actions make the buttons do
        // nothing.
        label.text = string.Empty;
        onOkButton = onOk;
        onNoButton = onNo;
    }

    public void SetDialog(string text)
    {
        label.text = text;
    }

    public void OnOkButton()
    {
        if (onOkButton != null)
            onOkButton();
    }

    public void OnNoButton()
    {
        if (onNoButton != null)
            onNoButton();
    }
}
