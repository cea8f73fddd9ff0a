/*
 * Runs the friend-request panel, which has an approval tab and an applying tab, open and close
 * tweens, count labels and a collider. SetupByGameObjectData maps named children to tab toggles,
 * tab views, labels, tweens and the collider. Awake then subscribes to currentTab, so each change
 * shows only the matching tab view and redraws it from the model's ApprovalFriends or
 * ApplyingFriends value. Toggle activation writes currentTab, and Open forces a notification so
 * the approval list is rebuilt on every open. Either tab view's close button leads to Close, which
 * clears IsOpened only when the close tween finishes.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class ManageFriendRequestPanelComponent : GameObjectListComponentBase
{
    public enum TabType
    {
        Approval,
        Applying,
    }

    public  enum AnimationType
    {
        Open,
        Close,
    }

    public ManageApprovalFriendRequestTabViewComponent ApprovalTabView;
    public ManageApplyingFriendRequestTabViewComponent ApplyingTabView;
    /// <summary>
    /// Entries are added with Dictionary.Add, which throws on a duplicate key, so each of list0,
    /// tween0 and tween1 can be set up only once.
    /// </summary>
    private Dictionary<TabType , UIToggle> tabs  = new Dictionary<TabType , UIToggle>();
    private Dictionary<AnimationType , Art_UIPlayTweens> animations = new Dictionary<AnimationType , Art_UIPlayTweens>();

    public static string PrefabPath
    {
        get{ return "UI/Common/Component/"+ "pre_Pnl_Friend_ApplicationState"; }
    }

    /// <summary>
    /// Holds the single value for which tab is shown. Toggles write it, and the Awake subscription
    /// reacts to it.
    /// </summary>
    private ReactiveProperty<TabType> currentTab = new ReactiveProperty<TabType> ();

    public bool IsOpened = false;

    public UILabel CurrentFriendCount;
    public UILabel LimitFriendCount;

    private UnityEngine.Collider panelCollider;

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        base.SetupByGameObjectData( obj );

        switch( obj.name )
        {
            case "list0":
                {
                    // button0 maps to Approval and button1 to Applying.
                    tabs.Add(TabType.Approval, obj.GetComponent<Art_GameObjectList>().FindByName("button0").GetComponent<UIToggle>());
                    tabs.Add(TabType.Applying, obj.GetComponent<Art_GameObjectList>().FindByName("button1").GetComponent<UIToggle>());
					// Each toggle's activation moves currentTab to that toggle's tab; the emitted
					// value itself is ignored.
					tabs[TabType.Approval].ActiveAsObservable().Subscribe(_=>currentTab.Value=TabType.Approval).AddTo(this);
					tabs[TabType.Applying].ActiveAsObservable().Subscribe(_=>currentTab.Value=TabType.Applying).AddTo(this);
                }
                break;
            case "list1":
                {
                    ApprovalTabView = obj.obj.AddComponent<ManageApprovalFriendRequestTabViewComponent>();
                }
                break;
            case "list2":
                {
                    ApplyingTabView = obj.obj.AddComponent<ManageApplyingFriendRequestTabViewComponent>();
                }
                break;

            case "text0": CurrentFriendCount            = obj.GetComponent<UILabel>() ; break ;
            case "text1": LimitFriendCount              = obj.GetComponent<UILabel>() ; break;
            case "text2": obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(328400,1);                                    break;
            case "tween0":
                {
                    animations.Add(AnimationType.Open,obj.GetComponent<Art_UIPlayTweens>()); 
                    animations[AnimationType.Open].AttachTweenObserver();
                }
                break;
            case "tween1":
                {
                    animations.Add(AnimationType.Close,obj.GetComponent<Art_UIPlayTweens>());
                    animations[AnimationType.Close].AttachTweenObserver();
                }
                break;
            case "collision":
                {
                    panelCollider = obj.GetComponent<UnityEngine.Collider>();
                }
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        currentTab.Subscribe( state => {
            // Marks the chosen toggle on, so a tab set from code, such as by Open, shows the
            // matching toggle. tabs[state] throws if list0 was never bound.
            tabs[state].value =true;
            // Null checks let list1 or list2 be absent. The inactive view is hidden, and only the
            // active view is redrawn.
            if(ApprovalTabView != null)
            {
                ApprovalTabView.gameObject.SetActive( state == TabType.Approval );
                if ( state == TabType.Approval ) 
                {
                    ApprovalTabView.Show( G.FriendModel.ApprovalFriends.Value );
                }
            }

            if(ApplyingTabView != null)
            {
                ApplyingTabView.gameObject.SetActive( state == TabType.Applying );
                if ( state == TabType.Applying ) 
                {
                    ApplyingTabView.Show( G.FriendModel.ApplyingFriends.Value );
                }
            }
        }).AddTo(this);

        currentTab.Value = TabType.Approval;

        // Both close buttons lead to the same Close, so either tab can dismiss the panel.
        ApprovalTabView.CloseButton.ClickAsObservable().Subscribe( _ => {
            Close();
        }).AddTo(this);

        ApplyingTabView.CloseButton.ClickAsObservable().Subscribe( _ => {
            Close();
        }).AddTo(this);
    }

    private void ShowApprovalTab()
    {
    }

    private void ShowApplyingTab()
    {
    }

    public void Open()
    {
        IsOpened = true;

        G.FriendModel.UpdateLastCheckTimeInFriendRequest();
        // SetValueAndForceNotify reruns the subscription even when currentTab is already Approval.
        // A plain assignment of an unchanged value would not notify, and the approval list would
        // not be rebuilt from the latest model data.
        currentTab.SetValueAndForceNotify( TabType.Approval );

        // With no Open tween, the panel is still marked open, but the tween and the collider are
        // left untouched.
        if(animations.ContainsKey(AnimationType.Open))
        {
            animations[AnimationType.Open].Play();
            // The collider is turned on immediately here, while SearchFriendPanelComponent waits
            // for the tween's completion callback.
            panelCollider.gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        // IsOpened and the collider change only in the completion callback, so the panel still
        // reports itself open during the close animation. With no Close tween, neither changes.
        if(animations.ContainsKey(AnimationType.Close))
        {
            animations[AnimationType.Close].Play(()=>{
                IsOpened = false;
                panelCollider.gameObject.SetActive(false);
            });
        }
    }
}
