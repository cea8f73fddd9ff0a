/*
 * Runs the guild search panel: a name input, two popup filters for initiation and recruitment that
 * each update an icon, a search button and a scrolling result list. A popup change maps the
 * selected label text back to an integer key through the label dictionaries on
 * PnlGuildInfoComponent and stores it, so GetInitiation and GetRecruitment return the last
 * selection. A search press only raises PushSearch; the caller reads the name and filters and
 * passes results to UpdateGuildList. Children are bound by name first, then
 * InitializeAfterSetupGameObjectList adds the scroll component that SetController,
 * CleanupGuildList and UpdateGuildList use.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using Api = LANRIVEX.Api;

/// <summary>
/// Pnl guild search component.
/// </summary>
public class PnlGuildSearchComponent : GameObjectListComponentBase
{
    private GuildBannerScrollComponent scroll;
    private UILabel guildName;
    private UILabel searchMessage;
    public System.Action PushClose;
    private UIButton closeButton;
    public System.Action PushSearch;
    private UIButton searchButton;
    private UISprite initiationIcon;
    private UISprite recruitmentIcon;
    public System.Action ChangeInitiation;
    private UIPopupList initiationPopup;
    public System.Action ChangeRecruitment;
    private UIPopupList recruitmentPopup;
    private UIInput guildNameInput;
    private UIGrid grid;
    private UIScrollView scrollView;
    private BoxCollider collision;
    /// <summary>
    /// Both stay 0 until their popup first changes, and become -1 when the popup text matches no
    /// known label.
    /// </summary>
    private int activeInitiation;
    private int activeRecruitment;

    public enum eAnimationType : byte
    {
        OPEN,
        CLOSE
    }

    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens> ();

    protected override void Awake ()
    {
        base.Awake ();
    }

    protected override void SetupByGameObjectData (GameObjectData obj)
    {
        base.SetupByGameObjectData (obj);

        switch (obj.name) 
        {
        case "text0":
            // The title text is written once from the string table.
            obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(328694);
            break;
        case "text1":
            guildName = obj.obj.GetComponent<UILabel>();
            break;
        case "text2":
            searchMessage = obj.obj.GetComponent<UILabel>();
            break;
        case "button0":
            closeButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(closeButton.onClick, OnPushClose);
            closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
            break;
        case "button1":
            initiationPopup = obj.obj.GetComponent<UIPopupList>();
            EventDelegate.Add(initiationPopup.onChange, OnChangeInitiation);
            break;
        case "button2":
            recruitmentPopup = obj.obj.GetComponent<UIPopupList>();
            EventDelegate.Add(recruitmentPopup.onChange, OnChangeRecruitment);
            break;
        case "button3":
            searchButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(searchButton.onClick, OnPushSearch);
            break;
        case "button4":
            guildNameInput = obj.obj.GetComponent<UIInput>();
            break;
        case "icon0":
            initiationIcon = obj.obj.GetComponent<UISprite>();
            break;
        case "icon1":
            recruitmentIcon = obj.obj.GetComponent<UISprite>();
            break;
        case "scrollview":
            scrollView = obj.obj.GetComponent<UIScrollView>();
            break;
        case "grid":
            grid = obj.obj.GetComponent<UIGrid>();
            break;
        case "tween0":
            Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween1":
            Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "collision":
            collision = obj.obj.GetComponent<BoxCollider>();
            break;
        }
    }

    /// <summary>
    /// リストの初期化終了時に呼ばれます.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList ()
    {
        scroll = gameObject.AddComponent<GuildBannerScrollComponent> ();
        scroll.Initialize (grid, scrollView);
    }

    /// <summary>
    /// Raises the push close event.
    /// </summary>
    void OnPushClose()
    {
        if (PushClose != null) {
            PushClose ();
        }
    }

    /// <summary>
    /// Raises the change initiation event.
    /// </summary>
    void OnChangeInitiation()
    {
        // The key selects an icon; a key with no icon, including -1, falls back to the sprite
        // txt_sort_17.
        activeInitiation = GetInitiationPopupValue();
        if (PnlGuildInfoComponent.initiationIcons.ContainsKey (activeInitiation)) {
            initiationIcon.spriteName = PnlGuildInfoComponent.initiationIcons [activeInitiation];
        } else {
            initiationIcon.spriteName = "txt_sort_17";
        }
    }

    /// <summary>
    /// Raises the change recruitment event.
    /// </summary>
    void OnChangeRecruitment()
    {
        // Same mapping as for initiation, using the recruitment dictionaries.
        activeRecruitment = GetRecruitmentPopupValue();
        if (PnlGuildInfoComponent.recruitmentIcons.ContainsKey (activeRecruitment)) {
            recruitmentIcon.spriteName = PnlGuildInfoComponent.recruitmentIcons [activeRecruitment];
        } else {
            recruitmentIcon.spriteName = "txt_sort_17";
        }
    }

    /// <summary>
    /// Raises the push search event.
    /// </summary>
    void OnPushSearch()
    {
        // An unset PushSearch makes the search button do nothing.
        if (PushSearch != null) {
            PushSearch ();
        }
    }

    public void SetController (GuildUIController controller)
    {
        scroll.SetController (controller);
    }

    public void SetupGuildNameInput(int namelimit, string defaultname)
    {
        // Each call adds one more onSubmit handler; handlers from earlier calls stay registered.
        guildNameInput.defaultText = defaultname;
        guildNameInput.onReturnKey = UIInput.OnReturnKey.Default;
        // The label is kept to a single line and input is capped at namelimit characters.
        guildNameInput.label.maxLineCount = 1;
        guildNameInput.characterLimit = namelimit;
        EventDelegate.Add(guildNameInput.onSubmit, () => {
            // On submit, the submitted text is copied into both the visible label and the input's
            // value, which GetGuildName returns.
            guildNameInput.label.text = UIInput.current.value;
            guildNameInput.value = UIInput.current.value;
        });
    }

    public void CleanupGuildList()
    {
        scroll.CleanupChild();
    } 

    public void UpdateGuildList (List<Api.GuildSummary> guildSummaries, Action OnComplete)
    {
        // OnComplete is assigned first so it is already in place when UpdateObjectList runs.
        scroll.OnComplete = OnComplete;
        scroll.UpdateObjectList (guildSummaries);
    }

    /// <summary>
    /// A missing tween returns without running the action; the collision turns on at the start of
    /// the open tween and off only after the close tween completes.
    /// </summary>
    public void PlayTween (eAnimationType type, Action action = null)
    {
        if (Tweens.ContainsKey (type) == false) {
            return;
        }

        //Openの場合のみ有効化する
        if (eAnimationType.OPEN == type) {
            collision.gameObject.SetActive (true);
        }

        Tweens [type].Play (() => {
            if (type == eAnimationType.CLOSE) {
                collision.gameObject.SetActive (false);
            }
            if (action != null) {
                action ();
            }
        });
    }

    /// <summary>
    /// ギルド名を取得します.
    /// </summary>
    /// <returns>The guild name.</returns>
    public string GetGuildName ()
    {
        return guildNameInput.value;
    }

    int GetInitiationPopupValue()
    {
        // Scans the label dictionary for an entry whose text equals the popup's current value and
        // returns its key; a popup showing the text stored at key 2 yields 2, and text found
        // nowhere yields -1. If two keys share a text, the first in enumeration order wins.
        if (PnlGuildInfoComponent.initiationLabels.Any (tmp => tmp.Value == initiationPopup.value) == false) {
            return -1;
        }
        return PnlGuildInfoComponent.initiationLabels.First (tmp => tmp.Value == initiationPopup.value).Key;
    }
    
    int GetRecruitmentPopupValue()
    {
        if (PnlGuildInfoComponent.recruitmentLabels.Any (tmp => tmp.Value == recruitmentPopup.value) == false) {
            return -1;
        }
        return PnlGuildInfoComponent.recruitmentLabels.First (tmp => tmp.Value == recruitmentPopup.value).Key;
    }

    /// <summary>
    /// Returns the value stored at the last popup change, not a fresh read of the popup.
    /// </summary>
    public int GetInitiation()
    {
        return activeInitiation;
    }

    public int GetRecruitment()
    {
        return activeRecruitment;
    }

    public void SetSearchMessage(string message)
    {
        searchMessage.text = message;
    }
}
