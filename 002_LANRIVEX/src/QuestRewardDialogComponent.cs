/*
 * Shows a quest reward dialog with a gem summary line and two rows of item icons. The setup pass
 * caches the gem label and icon, builds a 5-slot row for clear rewards and a 10-slot row for
 * drops, wires the close button to OnClose, and fills four static labels from the string table.
 * Setup(gems, clearItems, dropItems) then fills the gem line and both rows. Open shows the
 * collider object before its tween, and Close hides it only after its tween ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Tables;
using LANRIVEX.Api;

public class QuestRewardDialogComponent : GameObjectListComponentBase {
    private UILabel gemNameLabel;
    private UISprite gemIconSprite;
    private RewardItems clearItemIcons;
    private RewardItems dropItemIcons;
    private Collider uiCollider;

    public System.Action OnClose;

    /// <summary>
    /// Indexed by a jewel's series, so series values must be 0 to 11.
    /// </summary>
    static readonly uint[] jewelNameIds = {
        2621461u,
        2621462u,
        2621463u,
        2621464u,
        2621465u,
        2621466u,
        2621467u,
        2621468u,
        2621469u,
        2621470u,
        2621471u,
        2621472u
    };

    /// <summary>
    /// Indexed by socket minus one, so sockets 1 to 6 map to entries 0 to 5.
    /// </summary>
    static readonly uint[] jewelSlotIds = {
        2621481u,
        2621482u,
        2621483u,
        2621484u,
        2621485u,
        2621486u
    };

    /// <summary>
    /// Placed between two slot names and never before the first one.
    /// </summary>
    static readonly uint jewelCommaId = 2621487u;

    private enum eANIMATION : byte
    {
        OPEN,
        CLOSE,
    }

    private Dictionary<eANIMATION,Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    private void tapToClose()
    {
        if (OnClose != null)
            OnClose();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
		case "text0":
			gemNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			gemIconSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "list0":
			// The slot count fixes how many icons the row looks up, here icon0 to icon4. Items
			// past that count are never shown.
			clearItemIcons = new RewardItems(obj.obj.GetComponent<Art_GameObjectList>(), 5);
			break;
		case "list1":
			dropItemIcons = new RewardItems(obj.obj.GetComponent<Art_GameObjectList>(), 10);
			break;
        case "button0":
            {
                UIButton button = obj.obj.GetComponent<UIButton>();

                EventDelegate.Add(button.onClick, tapToClose);
                button.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            }
		case "collision":
			uiCollider = obj.obj.GetComponent<Collider>();
			break;
        case "text1":
            {
                UILabel label = obj.obj.GetComponent<UILabel>();
                label.text = LANRIVEX.Tables.String.ConvertString(332783u);
                break;
            }
        case "text2":
            {
                UILabel label = obj.obj.GetComponent<UILabel>();
                label.text = LANRIVEX.Tables.String.ConvertString(398320u);
                break;
            }
        case "text3":
            {
                UILabel label = obj.obj.GetComponent<UILabel>();
                label.text = LANRIVEX.Tables.String.ConvertString(398321u);
                break;
            }
        case "text4":
            {
                UILabel label = obj.obj.GetComponent<UILabel>();
                label.text = LANRIVEX.Tables.String.ConvertString(398322u);
                break;
            }
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Both tweens must have been registered during setup, otherwise the dictionary lookup
        // throws.
        anim[eANIMATION.OPEN].AttachTweenObserver();
        anim[eANIMATION.CLOSE].AttachTweenObserver();
    }

	public void Setup(List<LANRIVEX.Tables.JewelDrop> gems, List<uint> clearItems, List<uint> dropItems)
	{
		// All three lists must be non-null, because SetupGem and RewardItems.Setup read Count
		// without a null check.
		SetupGem(gems);
		clearItemIcons.Setup(clearItems);
		dropItemIcons.Setup(dropItems);
	}

	/// <summary>
	/// Wraps a fixed number of icon slots found by name inside one object list.
	/// </summary>
	private class RewardItems
	{
		private List<MultipleItemIconComponent> iconUIs = new List<MultipleItemIconComponent>();

		public RewardItems(Art_GameObjectList objList, int slotCount)
		{
			for(int i = 0 ; i < slotCount; i++)
			{
				// Each name from icon0 up to icon(slotCount-1) must exist under the list for the
				// component to be added.
				GameObject  obj = objList.FindByName(("icon" + i));

				iconUIs.Add(obj.AddComponent<MultipleItemIconComponent>());
			}
		}
		
		/// <summary>
		/// Slot i shows items[i] and any slot past the list is cleared. For example, 3 items in 5
		/// slots fill slots 0 to 2 and clear 3 and 4, while 12 items in 10 slots drop the last two.
		/// Stacked items are built as StackedItemInfo with 0u as the second argument.
		/// </summary>
		public void Setup(List<uint> items)
		{
			for(int i = 0 ; i < iconUIs.Count ; i++)
			{
				if(i < items.Count)
				{
					if(items[i].IsStackedItem())
					{
						iconUIs[i].Setup(new StackedItemInfo(items[i], 0u));
					}
					else
					{
						iconUIs[i].Setup(new ItemInfo(items[i]));
					}
				}
				else
				{
					iconUIs[i].Clear();
				}
			}
		}
	}

	/// <summary>
	/// Handles three cases: no jewels (hidden icon and "-"), jewels that all share one series (icon
	/// plus name and socket list), and mixed series (hidden icon and a fixed message).
	/// </summary>
	private void SetupGem(List<JewelDrop> jewels)
	{
        if (jewels.Count == 0)
        {
            this.gemIconSprite.enabled = false;
            this.gemNameLabel.text = "-";
        }
        else if (!IsRandomJewel(jewels))
        {
            bool[] socketListed = new bool[6];
            this.gemIconSprite.enabled = true;
            // All jewels share a series in this branch, so the first jewel's series picks both the
            // icon and the name.
            this.gemIconSprite.spriteName = string.Format("spr_gem_smallIcon_{0}", jewels[0].Master.series);

            StringBuilder sbJewel = new StringBuilder();

            sbJewel.Append(G.stringsParamHolder.Param<string>(jewelNameIds[jewels[0].Master.series], 1));

            // Builds a set of distinct sockets. Out-of-range sockets are logged and skipped, and
            // repeats are skipped.
            for (int i = 0; i < jewels.Count; ++i)
            {
                int socket = jewels[i].Master.socket - 1;

                if (socket < 0 || socket > 5)
                {
                    TriLogger.LogError("gem socket ragne error : range 1 - 6 : num(" + jewels[i].Master.socket + ")");
                    continue;
                }

                if (socketListed[socket])
                {
                    continue;
                }

                socketListed[socket] = true;
            }

            // Appends slot names in socket order, not list order. For example, sockets 3, 1, 3
            // give the name, then slot 1, the comma, and slot 3.
            bool commaFlg = false;
            for (int i = 0; i < socketListed.Length; i++)
            {
                if (socketListed[i])
                {
                    if (commaFlg)
                    {
                        sbJewel.Append(G.stringsParamHolder.Param<string>(jewelCommaId, 1));
                    }
                    sbJewel.Append(G.stringsParamHolder.Param<string>(jewelSlotIds[i], 1));
                    commaFlg = true;
                }
            }

            this.gemNameLabel.text = sbJewel.ToString();
        }
        else
        {
            this.gemIconSprite.enabled = false;

            this.gemNameLabel.text = LANRIVEX.Tables.String.ConvertString(2621488u);
        }
	}

    /// <summary>
    /// Returns true only when there are at least two jewels and some series differs from the first.
    /// A null list, an empty list or a single jewel returns false.
    /// </summary>
    private bool IsRandomJewel(List<JewelDrop> jewels)
    {
        if (jewels == null || jewels.Count < 2)
        {
            return false;
        }

        byte series = jewels[0].Master.series;

        for(int i = 1; i < jewels.Count; i++)
        {
            if (jewels[i].Master.series != series)
            {
                return true;
            }
        }

        return false;
    }

	public void Open(Action onTweenEnd)
	{
		// The collider object is active from the start of the open tween until the end of the
		// close tween.
		uiCollider.gameObject.SetActive(true);
		anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(Action onTweenEnd)
    {
		anim[eANIMATION.CLOSE].Play(()=>
		{
			uiCollider.gameObject.SetActive(false);
			if(onTweenEnd != null)
				onTweenEnd();
		});
    }
}
