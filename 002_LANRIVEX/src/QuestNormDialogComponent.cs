/*
 * Runs the norm mission dialog for a stage. After the named children are collected,
 * InitializeAfterSetupGameObjectList places three banner instances from one prefab under node0,
 * node1 and node2 and attaches tween observers to both tweens. The public Setup overloads activate
 * the dialog and fill the three banners from a stage's or an arena stage's norm list. Open turns
 * on the collider and plays the open tween. Close plays the close tween, then turns off the
 * collider, calls back and deactivates the dialog. The close button forwards to OnClose and also
 * gets a UIBackKeyEventComponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;

public class QuestNormDialogComponent : GameObjectListComponentBase
{
    private enum eANIMATION : byte
    {
        OPEN,
        CLOSE,
    }

    private Collider uiCollider;
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Holds three banners after initialization, in node0, node1, node2 order.
    /// </summary>
    private List<MissionNormBannerComponent> banners = new List<MissionNormBannerComponent>();

    public Action OnClose;

    private void tapToClose()
    {
        if (OnClose != null)
        {
            OnClose();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "collision":
                uiCollider = obj.obj.GetComponent<Collider>();
                break;
            case "button0":
                var button = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(button.onClick, tapToClose);
                button.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "text0":
                var label = obj.obj.GetComponent<UILabel>();
                // The text0 label is filled once from the string table when it is reported.
                label.text = LANRIVEX.Tables.String.ConvertString(332782);
                break;
        }
    }
    
    protected override void InitializeAfterSetupGameObjectList()
    {
        var field = CurrentGameObjectList;
        
        // One prefab load serves all three banners, and each banner gets its own instance.
        var prefab = (Resources.Load("UI/Common/Component/pre_Grp_normaBanner") as GameObject);

        banners.Add(AttachBanner(field.FindByName("node0").transform, prefab));
        banners.Add(AttachBanner(field.FindByName("node1").transform, prefab));
        banners.Add(AttachBanner(field.FindByName("node2").transform, prefab));

        anim[eANIMATION.OPEN].AttachTweenObserver();
        anim[eANIMATION.CLOSE].AttachTweenObserver();
    }

    private MissionNormBannerComponent AttachBanner( Transform target, GameObject prefab )
    {
        var instance = GameObject.Instantiate(prefab) as GameObject;
        instance.transform.SetParentAndReset(target.transform);
        // The banner behaviour is added to each fresh instance here.
        return instance.AddComponent<MissionNormBannerComponent>();
    }

    private void Setup(List<QuestListController.NormInfo> norm)
    {
        // Banner i shows norm[i] only when that entry exists and has an active mission; otherwise
        // it is hidden, and norms past the third are not shown. E.g. two norms where the second
        // has no active mission give banner 0 shown and banners 1 and 2 hidden.
        for (int i = 0; i < banners.Count; i++)
        {
            if (i < norm.Count && norm[i].ActiveMission != null)
            {
                banners[i].Open(norm[i].ActiveMission);
            }
            else
            {
                banners[i].Hide();
            }
        }
    }
    
    public void Setup(QuestListController.StageInfo stage)
    {
        this.gameObject.SetActive(true);
        Setup(stage.NormMissions);
    }

    public void Setup(QuestListController.ArenaStageInfo stage)
    {
        this.gameObject.SetActive(true);
        Setup(stage.NormMissions);
    }
    
    public void Open(System.Action onTweenEnd)
    {
        this.gameObject.SetActive(true);
        // The collider goes on before the open tween starts and off only after the close tween
        // ends, so it stays up through both animations.
        uiCollider.gameObject.SetActive(true);

        anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close(System.Action onTweenEnd)
    {
        anim[eANIMATION.CLOSE].Play(
            () => {
                uiCollider.gameObject.SetActive(false);
                if(onTweenEnd != null)
                {
                    onTweenEnd();
                }
                // Deactivation comes last, after the callback, so the callback still runs while
                // the dialog object is active.
                this.gameObject.SetActive(false);
            }
        );
    }
}
