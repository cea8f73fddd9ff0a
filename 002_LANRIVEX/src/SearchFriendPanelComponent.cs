/*
 * Runs the friend search panel: a name tab and a friend-code tab, open and close tweens, a close
 * button and a collider. SetupByGameObjectData binds named children and wires the toggles and the
 * close button. Awake subscribes to currentTab so only the chosen tab's view stays active, and
 * starts on the name tab. Switching tabs here only shows or hides views and does not redraw them.
 * The collider changes only when a tween completes, while IsOpened is set at once on Open and
 * cleared after the close tween.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class SearchFriendPanelComponent : GameObjectListComponentBase
{
    private UIButton closeButton;

    public enum TabType
    {
        SearchId,
        SearchName,
    }

    public enum AnimationType
    {
        Open,
        Close,
    }

    public SearchNameTabViewComponent SearchNameTabView;
    public SearchFriendCodeTabViewComponent SearchFriendCodeView;

    public UILabel CurrentFriendCount;
    public UILabel LimitFriendCount;

    private UnityEngine.Collider panelCollider;

    public bool IsOpened = false;

    private Dictionary<AnimationType , Art_UIPlayTweens> animations = new Dictionary<AnimationType , Art_UIPlayTweens>();
    private Dictionary<TabType , UIToggle> tabs  = new Dictionary<TabType , UIToggle>();
    private ReactiveProperty<TabType> currentTab = new ReactiveProperty<TabType> ();

    public static string PrefabPath
    {
        get{ return "UI/Common/Component/"+ "pre_Pnl_Friend_Search"; }
    }

    protected override void SetupByGameObjectData( GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch( obj.name )
        {
            case "list0":
                {
                    // Here button0 is the name tab and button1 the friend-code tab.
                    tabs.Add(TabType.SearchName, obj.GetComponent<Art_GameObjectList>().FindByName("button0").GetComponent<UIToggle>());
                    tabs.Add(TabType.SearchId, obj.GetComponent<Art_GameObjectList>().FindByName("button1").GetComponent<UIToggle>());

					// Each toggle's activation selects its tab; the emitted value is ignored.
					tabs[TabType.SearchId].ActiveAsObservable().Subscribe(_=>currentTab.Value=TabType.SearchId).AddTo(this);
					tabs[TabType.SearchName].ActiveAsObservable().Subscribe(_=>currentTab.Value=TabType.SearchName).AddTo(this);
                }
                break;
            case "list1":
                {
                    SearchNameTabView = obj.obj.AddComponent<SearchNameTabViewComponent>();
                }
                break;
            case "list2":
                {
                    SearchFriendCodeView = obj.obj.AddComponent<SearchFriendCodeTabViewComponent>();
                }
                break;

            case "text0": 
                CurrentFriendCount = obj.GetComponent<UILabel>(); 
                break;
            case "text1":
                LimitFriendCount = obj.GetComponent<UILabel>(); 
                break;
            case "text2":
                obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(328401,1); 
                break;
            case "tween0":
                animations.Add(AnimationType.Open,obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(AnimationType.Close,obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "button0":
                closeButton = obj.GetComponent<UIButton>();
                // The close button is wired at setup time rather than in Awake, and the back-key
                // component is attached to the same object.
                closeButton.ClickAsObservable().Subscribe( _ => Close() ).AddTo(this);
                closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "collision":
                panelCollider = obj.GetComponent<UnityEngine.Collider>();
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        currentTab.Subscribe( state => {
            // Null checks let list1 or list2 be absent. Each view is active only while its tab is
            // current.
            if(SearchNameTabView != null)
            {
                SearchNameTabView.gameObject.SetActive( state == TabType.SearchName );
            }

            if(SearchFriendCodeView != null)
            {
                SearchFriendCodeView.gameObject.SetActive( state == TabType.SearchId );
            }
        }).AddTo(this);

        // The property's default is SearchId, the first enum member, so setting SearchName is a
        // change and notifies the subscription.
        currentTab.Value = TabType.SearchName;
    }

    public void Open()
    {
        // IsOpened is set at once, but the collider turns on only in the Open tween's completion
        // callback. With no Open tween, the collider is left as it was.
        IsOpened = true;

        if(animations.ContainsKey(AnimationType.Open))
        {
            animations[AnimationType.Open].Play(()=>{
                panelCollider.gameObject.SetActive(true);
            });
        }
    }

    public void Close()
    {
        if(animations.ContainsKey(AnimationType.Close))
        {
            // IsOpened and the collider are cleared only after the Close tween completes. With no
            // Close tween, neither changes.
            animations[AnimationType.Close].Play(()=>{
                IsOpened = false;
                panelCollider.gameObject.SetActive(false);
            });
        }
    }
}
