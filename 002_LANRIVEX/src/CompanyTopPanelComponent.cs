/*
 * Runs a four-tab panel (friends, guild, team history, block list) with open and close animations.
 * SetupByGameObjectData reads named children: "list0" provides the four tab toggles, whose taps go
 * to OnTapTabState; "node0" to "node3" each get a sub-prefab instantiated under them, and that
 * sub-prefab's list is exposed; "tween0" and "tween1" supply the open and close tweens. Awake
 * picks the starting tab from the user's guild membership, so the tab toggles must already be
 * registered by then. TabState holds the selected tab, and other code can observe it.
 */
using System.Collections.Generic;
using LANRIVEX;
using UniRx;
using UnityEngine;

public class CompanyTopPanelComponent : GameObjectListComponentBase
{
     // ボタンのアニメーション
     public enum AnimationType : int
     {
          Open,
          Close
     }

     /// <summary>
     /// Holds at most one tween per animation type; the first one registered for a type is kept.
     /// </summary>
     private Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();
     /// <summary>
     /// Filled only from "list0". Dictionary.Add throws if the same tab is added twice, so "list0"
     /// must be set up only once.
     /// </summary>
     public Dictionary<CompanyTaskModel.UIStateType, UIToggle> TabButtons = new Dictionary<CompanyTaskModel.UIStateType, UIToggle>();

     /// <summary>
     /// Null until Awake runs; OnTapTabState replaces its value on each tab tap.
     /// </summary>
     public ReactiveProperty<CompanyTaskModel.UIStateType> TabState;

     public static string TopPrefabPath
     {
          get { return "UI/Common/Component/pre_Pnl_CompanyTop"; }
     }

     public static string BlockListPrefabPath
     {
          get { return "UI/Common/Component/pre_Grp_company_block"; }
     }

     public static string TeamHistoryPrefabPath
     {
          get { return "UI/Common/Component/pre_Grp_company_teamHistory"; }
     }

     public static string FriendListPrefabPath
     {
          get { return "UI/Common/Component/pre_Grp_company_friendList"; }
     }

     public static string GuildPrefabPath
     {
          get { return "UI/Common/Component/pre_Grp_company_guild"; }
     }

     public Art_GameObjectList FriendListGameObjectList
     {
          get;
          private set;
     }

     public Art_GameObjectList TeamHistoryGameObjectList
     {
          get;
          private set;
     }

     public Art_GameObjectList BlockListGameObjectList
     {
          get;
          private set;
     }

     public Art_GameObjectList GuildGameObjectList
     {
          get;
          private set;
     }

     protected override void SetupByGameObjectData(GameObjectData obj)
     {
          base.SetupByGameObjectData(obj);

          switch (obj.name)
          {
               case "list0":
                    var component = obj.GetComponent<Art_GameObjectList>();
                    TabButtons.Add(CompanyTaskModel.UIStateType.Friend, component.FindByName("button0").GetComponent<UIToggle>());
                    TabButtons.Add(CompanyTaskModel.UIStateType.Guild, component.FindByName("button1").GetComponent<UIToggle>());
                    TabButtons.Add(CompanyTaskModel.UIStateType.TeamHistory, component.FindByName("button2").GetComponent<UIToggle>());
                    TabButtons.Add(CompanyTaskModel.UIStateType.BlockList, component.FindByName("button3").GetComponent<UIToggle>());

                    // A UIToggle group also fires a change on the tab being turned off, so the
                    // Where lets through only the toggle that became on; the isActiveAndEnabled
                    // check then drops changes from toggles that are inactive.
                    TabButtons[CompanyTaskModel.UIStateType.Friend].ChangeAsObservable()
                         .Where(x => TabButtons[CompanyTaskModel.UIStateType.Friend].value)
                              .Subscribe(_ => { if(UIToggle.current.isActiveAndEnabled) OnTapTabState(CompanyTaskModel.UIStateType.Friend); });

                    TabButtons[CompanyTaskModel.UIStateType.Guild].ChangeAsObservable()
                         .Where(x => TabButtons[CompanyTaskModel.UIStateType.Guild].value)
                              .Subscribe(_ => { if(UIToggle.current.isActiveAndEnabled) OnTapTabState(CompanyTaskModel.UIStateType.Guild); });

                    TabButtons[CompanyTaskModel.UIStateType.TeamHistory].ChangeAsObservable()
                         .Where(x => TabButtons[CompanyTaskModel.UIStateType.TeamHistory].value)
                              .Subscribe(_ => { if (UIToggle.current.isActiveAndEnabled) OnTapTabState(CompanyTaskModel.UIStateType.TeamHistory); });

                    TabButtons[CompanyTaskModel.UIStateType.BlockList].ChangeAsObservable()
                         .Where(x => TabButtons[CompanyTaskModel.UIStateType.BlockList].value)
                              .Subscribe(_ => { if (UIToggle.current.isActiveAndEnabled) OnTapTabState(CompanyTaskModel.UIStateType.BlockList); });
                   break;

               case "node0":
                   // Loads the prefab from Resources and instantiates it as a child of the "node0"
                   // object; the list component on that instance becomes FriendListGameObjectList.
                   var friend = NGUITools.AddChild(obj.obj, Resources.Load(FriendListPrefabPath) as GameObject);
                   FriendListGameObjectList = friend.GetComponent<Art_GameObjectList>();
                   break;

               case "node1":
                   var history = NGUITools.AddChild(obj.obj, Resources.Load(TeamHistoryPrefabPath) as GameObject);
                   TeamHistoryGameObjectList = history.GetComponent<Art_GameObjectList>();
                   break;

               case "node2":
                   var block = NGUITools.AddChild(obj.obj, Resources.Load(BlockListPrefabPath) as GameObject);
                    BlockListGameObjectList = block.GetComponent<Art_GameObjectList>();
                   break;

               case "node3":
                   var guild = NGUITools.AddChild(obj.obj, Resources.Load(GuildPrefabPath) as GameObject);
                   GuildGameObjectList = guild.GetComponent<Art_GameObjectList>();
                   break;

               case "tween0":
                    // Registers only the first "tween0" found, so a later duplicate does not
                    // replace it.
                    if(!animations.ContainsKey(AnimationType.Open))
                         InitializeAnimation(AnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
                    break;

               case "tween1":
                    if (!animations.ContainsKey(AnimationType.Close))
                         InitializeAnimation(AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
                    break;
          }
     }

     protected override void Awake()
     {
          base.Awake();

          // Guild members start on the Guild tab and everyone else on the Friend tab. startsActive
          // sets the toggle's initial state, and both entries must exist in TabButtons, or the
          // indexer throws.
          if (G.UserInfo.IsGuild)
          {
               TabState = new ReactiveProperty<CompanyTaskModel.UIStateType>(CompanyTaskModel.UIStateType.Guild);

               TabButtons[CompanyTaskModel.UIStateType.Guild].startsActive = true;
               TabButtons[CompanyTaskModel.UIStateType.Friend].startsActive = false;
          }
          else
          {
               TabState = new ReactiveProperty<CompanyTaskModel.UIStateType>(CompanyTaskModel.UIStateType.Friend);

               TabButtons[CompanyTaskModel.UIStateType.Guild].startsActive = false;
               TabButtons[CompanyTaskModel.UIStateType.Friend].startsActive = true;
          }
     }

     /// <summary>
     /// Plays the push sound effect, then publishes the tab. ReactiveProperty notifies subscribers
     /// only when the value actually changes.
     /// </summary>
     private void OnTapTabState(CompanyTaskModel.UIStateType stateType)
     {
          // サウンド演出のため
          SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);
          TabState.Value = stateType;
          // Switching to the Guild tab also asks the feature-guide task to show the guild guide,
          // with no completion callback.
          if (TabState.Value == CompanyTaskModel.UIStateType.Guild)
          {
              LANRIVEX.Task.FeatureGuideTask.CheckAndOpenFeatureGuide(LANRIVEX.Task.FeatureGuideTask.eGUIDEID.GUILD, null);
          }
     }

     /// <summary>
     /// Adds the tween only if its type is not yet registered, so the first tween for a type wins.
     /// </summary>
     private void InitializeAnimation(AnimationType type, Art_UIPlayTweens tween)
     {
          if (!animations.ContainsKey(type))
          {
               animations.Add(type, tween);
          }
     }

     /// <summary>
     /// Does nothing if no open tween was registered; Close works the same way.
     /// </summary>
     public void Open()
     {
          if (animations.ContainsKey(AnimationType.Open))
               animations[AnimationType.Open].Play();
     }

     public void Close()
     {
          if (animations.ContainsKey(AnimationType.Close))
               animations[AnimationType.Close].Play();
     }
}
