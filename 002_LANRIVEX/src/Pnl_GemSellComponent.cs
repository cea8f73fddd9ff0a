/*
 * Runs the confirmation dialog for selling jewels. Open fills ten pre-built icons, a count message
 * and the summed sell price, shows a blocking back collider and plays the open tween. The sell
 * button only plays a sound and raises OnSellDecide, leaving the sale itself to the owner. The
 * close button plays the close tween, then hides the collider and the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using System;

public class Pnl_GemSellComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open,
		Close,
	}

	private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	public UIButton SellButton;
	public UIButton CloseButton;
	private UILabel informationMessage;

	private UIGrid uigrid;
	private Collider backscreenCollider;

	private ConsumeGoldComponent goldConsumeUI;

    /// <summary>
    /// Pool of ten icons created in Awake and reused on every Open.
    /// </summary>
    List<JewelIconWithParamComponent> iconList = new List<JewelIconWithParamComponent>();

    public Action OnSellDecide;

    public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemSell";

    public static Pnl_GemSellComponent AddPanel(UIManager uimanager)
    {
        ushort panelid = uimanager.addPanel(PrefabPath);
        return uimanager.getTransform(panelid).gameObject.AddComponent<Pnl_GemSellComponent>();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {

            case "text0":

                obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(stringdId: 328793u);
                break;

            case "text1":
                informationMessage= obj.GetComponent<UILabel>();
                break;

            case "button0":
                CloseButton = obj.GetComponent<UIButton>();
                break;

            case "button1":
                SellButton = obj.GetComponent<UIButton>();
                EventDelegate.Add(SellButton.onClick, PushDecide);
                break;

            case "grid":
                uigrid = obj.GetComponent<UIGrid>();
                break;

            case "collision":
                backscreenCollider = obj.GetComponent<Collider>();
                break;

            case "node0":
                obj.obj.DestroyAllChildren();

                var cnsmge = GameObject.Instantiate(ConsumeGoldComponent.UIPrefab);
                cnsmge.transform.SetParentAndReset(obj.obj.transform);

                goldConsumeUI = cnsmge.AddComponent<ConsumeGoldComponent>();
                break;

            case "tween0":
                animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // AddTo ties the subscription to this component's lifetime.
        CloseButton.ClickAsObservable().Subscribe(_ =>
        {
            G.audioManager.PlaySE((ushort)1001, eSOUNDPRIORITY.SYSTEM_SE);
            Close();
        }).AddTo(this);

        // Grid children from the layout are cleared before the ten pooled icons are added.
        uigrid.gameObject.DestroyAllChildren();

        //売却アイテム数十個分、先に生成しておく
        for (int i = 0; i < 10; i++)
        {
            iconList.Add(JewelIconWithParamComponent.InstantiateComponent(this.uigrid.gameObject, true));
        }

        uigrid.DelayReposition();

        // The collider and the panel start hidden; Open turns both on.
        backscreenCollider.gameObject.SetActive(false);
        animations[eAnimationType.Open].AttachTweenObserver();
        animations[eAnimationType.Close].AttachTweenObserver();

        gameObject.SetActive(false);
    }

	public void Open(List<JewelInfo> jewels, uint currentGold)
	{
		this.gameObject.SetActive (true);

        //売却するアイテムリストごとにアイコンを表示。
        currentJewels = jewels;

		// The count followed by a localized string, e.g. three jewels give "3" and then that text.
		informationMessage.text = jewels.Count.ToString () + G.stringsParamHolder.Param<string> (stringdId: 394328u);

		// Totals the sell price of every given jewel, including any beyond the ten icons shown.
		uint sumOfGold = 0;

        foreach (var selectedItemSellPrice in jewels.Select(jewel=> jewel.SellPrice()))
        {
            sumOfGold += selectedItemSellPrice;
        }

		goldConsumeUI.SetSellingPrice(sumOfGold);

        OpenConfirmDialog();

        backscreenCollider.gameObject.SetActive(true);
    }

    /// <summary>
    /// 選択した装備の売却。
    /// </summary>
    private List<JewelInfo> currentJewels = new List<JewelInfo>();
    /// <summary>
    /// Icon i shows currentJewels[i] when i is below the count; unused icons are hidden and moved
    /// out of the grid so that Reposition lays out only the shown ones. With more than ten jewels,
    /// only the first ten appear.
    /// </summary>
    private void OpenConfirmDialog()
    {
        for (int i = 0; i < 10; i++)
        {
            //選択した装備のアイコンをあらかじめ生成しておいた物に入れていく。あらかじめ生成していたアイコンが余ったら非表示
            var isActive = i < currentJewels.Count;
            iconList[i].gameObject.SetActive(isActive);
            iconList[i].transform.parent = (isActive == false) ? transform : uigrid.transform;
            if (isActive == true)
            {
                iconList[i].Initialize(currentJewels[i]);

            }
        }

        uigrid.Reposition();
        animations[eAnimationType.Open].Play();
    }

	public void Close()
	{
		animations[eAnimationType.Close].Play(() => {
            backscreenCollider.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Raises OnSellDecide, which must be assigned before the button is pressed.
    /// </summary>
    private void PushDecide()
    {
        G.audioManager.PlaySE((ushort)1000, eSOUNDPRIORITY.SYSTEM_SE);
		this.OnSellDecide();
    }
}
