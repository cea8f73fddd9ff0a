/*
 * Drives a unit's HP gauge, HP-barrier gauge and up to eight status icons. SetupByGameObjectData
 * stores the two gauge lists and five tweens by child name. InitializeAfterSetupGameObjectList
 * collects the icon slots. Both must finish before any update call. UpdateStatus sets both gauges
 * straight from the model and refreshes the icons. UpdateHp and UpdateBarrier take before and
 * after fill ratios and animate the change through the stage UI manager's setFillAmount. In each
 * gauge, color1 and color2 are two stacked fills.
 */
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHpBuffComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Slots in numeric order, icon1 first, and only the numbers that exist.
    /// </summary>
    List<StatusIcon> icons = new List<StatusIcon>();

    private enum eAnimationType: byte
    {
        BLINKON = 0,
        BLINKOFF = 1,
        DAMAGE = 2,
        HP_BARRIER_ON = 3,
        HP_BARRIER_OFF = 4
    }

    /// <summary>
    /// Set in Awake to this component's own GameObject. SetActive toggles the whole panel through
    /// it.
    /// </summary>
    GameObject origin = null;
    /// <summary>
    /// Filled from tween0 to tween4. An entry that was never registered makes its indexer lookup
    /// throw.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    HpGauge gauges;
    HpBarrierGauge hpBarrierGauges;
    
    protected override void Awake() 
    {
        base.Awake();
        this.origin = this.gameObject;
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name) {
        case "list0":
            this.gauges = new HpGauge(obj.obj.GetComponent<Art_GameObjectList>());
            break;
        case "tween0":
            this.Tweens.Add(eAnimationType.BLINKON,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween1":
            this.Tweens.Add(eAnimationType.BLINKOFF,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween2":
            this.Tweens.Add(eAnimationType.DAMAGE,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "list1":
            this.hpBarrierGauges = new HpBarrierGauge(obj.obj.GetComponent<Art_GameObjectList>());
            break;
        case "tween3":
            this.Tweens.Add(eAnimationType.HP_BARRIER_ON,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween4":
            this.Tweens.Add(eAnimationType.HP_BARRIER_OFF,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Both fills start full.
    /// </summary>
    class HpGauge
    {
        public GameObject origin = null;
        public UISprite color1 = null;
        public UISprite color2 = null;
        public HpGauge(Art_GameObjectList objlist)
        {
            this.origin = objlist.gameObject;
            this.color1 = objlist.FindByName("icon0").GetComponent<UISprite>();
            this.color2 = objlist.FindByName("icon1").GetComponent<UISprite>();
            this.color1.fillAmount = 1.0f;
            this.color2.fillAmount = 1.0f;
        }
    }

    /// <summary>
    /// Same layout as HpGauge, but the barrier starts hidden until a barrier exists.
    /// </summary>
    class HpBarrierGauge
    {
        public GameObject origin = null;
        public UISprite color1 = null;
        public UISprite color2 = null;
        public HpBarrierGauge(Art_GameObjectList objlist)
        {
            this.origin = objlist.gameObject;
            this.color1 = objlist.FindByName("icon0").GetComponent<UISprite>();
            this.color2 = objlist.FindByName("icon1").GetComponent<UISprite>();
            this.color1.fillAmount = 1.0f;
            this.color2.fillAmount = 1.0f;
            this.origin.SetActive(false);
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Missing numbers are skipped, so fewer than eight slots can exist. Each found icon must
        // have a child named count.
        for(int i = 1;i <= 8;++i) {
            if(CurrentGameObjectList.FindByName("icon" + i) == null) {
                continue;
            }
            StatusIcon data = new StatusIcon();
            data.m_icon = CurrentGameObjectList.FindByName("icon" + i).GetComponent<UISprite>();
            data.m_turn = CurrentGameObjectList.FindByName("icon" + i).FindChild("count").GetComponent<UISprite>();
            data.m_icon.gameObject.SetActive(false);
            data.m_turn.gameObject.SetActive(false);
            icons.Add(data);
        }
    }

    private class BuffIcon
    {
       public UISprite   icon;
        public UISprite   turn;
    }
    public  void UpdateBuffs( UnitModel model)
    {

        // Every slot is hidden first, so slots past the new total do not keep the previous call's
        // icons.
        foreach(var icon in icons) {
			icon.m_icon.gameObject.SetActive(false);
			icon.m_turn.gameObject.SetActive(false);
        }

        // 追加済みのバフステータスの数をカウント.
        int addedStatusCount = 0;

		// Buffs and then debuffs fill the slots found; those beyond them are not shown.
		foreach (var buffdata in model.Param.Buffs)
		{
			if (addedStatusCount >= this.icons.Count) { break; }
			this.icons[addedStatusCount].m_icon.gameObject.SetActive(true);
			byte statusId = (byte)buffdata.m_effecttype;
            // Example: effect type 7 that can be cancelled gives "ico_status_007_0", and one that
            // cannot gives "ico_status_007_1". A turn value of 3 selects "ico_status_nums_3".
            this.icons[addedStatusCount].m_icon.spriteName =
                "ico_status_" + statusId.ToString("D3") +
                "_" + ((buffdata.m_cancelable) ? 0 : 1).ToString("D1");

			this.icons[addedStatusCount ].m_turn.gameObject.SetActive(true);
			this.icons[addedStatusCount ].m_turn.spriteName =
				"ico_status_nums_" + (buffdata.m_turn).ToString();
            ++addedStatusCount;
		}
		// Debuffs take the slots left after buffs and use the same sprite naming.
		foreach (var debuffdata in model.Param.Debuffs)
		{
			if (addedStatusCount >= this.icons.Count) { break; }
			this.icons[addedStatusCount ].m_icon.gameObject.SetActive(true);
			byte statusId = (byte)debuffdata.m_effecttype;
            this.icons[addedStatusCount ].m_icon.spriteName =
                "ico_status_" + statusId.ToString("D3") +
                "_" + ((debuffdata.m_cancelable) ? 0 : 1).ToString("D1");
			this.icons[addedStatusCount ].m_turn.gameObject.SetActive(true);
			this.icons[addedStatusCount ].m_turn.spriteName =
                "ico_status_nums_" + (debuffdata.m_turn).ToString();
            ++addedStatusCount;
		}

        // Five or more shown icons play BLINKON, and four or fewer play BLINKOFF.
        if (4 < addedStatusCount)
        {
            Tweens[eAnimationType.BLINKON].Play();
        }
        else
        {
            Tweens[eAnimationType.BLINKOFF].Play();
        }
    }

    public void UpdateStatus( UnitModel model)
    {
        this.gauges.color1.fillAmount = model.Param.LeftHpRatio();
        // The trailing fill is zeroed so only the current HP shows.
        this.gauges.color2.fillAmount = 0.0f;

        if (model.Param.HpBarrier.IsBarrier)
        {
            this.hpBarrierGauges.origin.SetActive(true);
            this.hpBarrierGauges.color1.fillAmount = model.Param.HpBarrier.LeftBarrierRatio();
            this.hpBarrierGauges.color2.fillAmount = 0.0f;
        }
        else
        {
            this.hpBarrierGauges.origin.SetActive(false);
        }

        UpdateBuffs(model);
    }

    public void UpdateBarrier(float before,float after,bool isDamage)
    {
        // Gain path: the gauge shows only when after is above zero. Both fills start at before,
        // then color1 moves to after over 0.5 seconds.
        if(isDamage == false) {
            if(after <= 0.0f) {
                this.hpBarrierGauges.origin.SetActive(false);
            } else {
                this.hpBarrierGauges.origin.SetActive(true);
            }
            this.Tweens[eAnimationType.HP_BARRIER_ON].Play();

            this.hpBarrierGauges.color1.fillAmount = before;
            this.hpBarrierGauges.color2.fillAmount = before;
            
            G.g_stageTask.m_uiManager.setFillAmount( this.hpBarrierGauges.color1, after, 0.5f);
        } else {
            // Damage path, for example before 0.8 and after 0.5: color1 drops to 0.5 at once and
            // color2 shrinks from 0.8 to 0.5 over 0.5 seconds.
            this.hpBarrierGauges.origin.SetActive(true);
            this.hpBarrierGauges.color1.fillAmount = after;
            this.hpBarrierGauges.color2.fillAmount = before;
            if(0.0f < after) {
                G.g_stageTask.m_uiManager.setFillAmount( this.hpBarrierGauges.color2, after, 0.5f);
            } else {
                // A barrier reduced to zero or below is emptied, plays the off tween and is
                // hidden.
                this.hpBarrierGauges.color1.fillAmount = 0.0f;
                this.hpBarrierGauges.color2.fillAmount = 0.0f;
                this.Tweens[eAnimationType.HP_BARRIER_OFF].Play();
                this.hpBarrierGauges.origin.SetActive(false);
            }
        }
    }
    
    public void UpdateHp(float before,float after,bool IsHeal)
    {
        if(IsHeal == false) {
            // Plays only on damage. Healing animates the gauge without it.
            this.Tweens[eAnimationType.DAMAGE].GetComponent<Art_UIPlayTweens>().Play();
            
            // Zero-duration calls set the starting values, then color2 moves to after over 0.5
            // seconds. Example: 0.7 to 0.4 shows color1 at 0.4 while color2 drains from 0.7.
            G.g_stageTask.m_uiManager.setFillAmount( this.gauges.color1, after, 0.0f);
            G.g_stageTask.m_uiManager.setFillAmount( this.gauges.color2, before, 0.0f);
            G.g_stageTask.m_uiManager.setFillAmount( this.gauges.color2, after, 0.5f);
        } else {
            // Heal mirrors damage: color2 stays at before and color1 grows to after. Example: from
            // 0.3 to 0.6, color1 rises over 0.5 seconds.
            G.g_stageTask.m_uiManager.setFillAmount( this.gauges.color1, before, 0.0f);
            G.g_stageTask.m_uiManager.setFillAmount( this.gauges.color2, before, 0.0f);
            G.g_stageTask.m_uiManager.setFillAmount( this.gauges.color1, after, 0.5f);
        }
    }

    public void SetHpActive(bool flag)
    {
        // Hides only the HP gauge. The barrier gauge and the icons are unaffected.
        this.gauges.origin.SetActive(flag);
    }

    public void SetActive(bool flag)
    {
        this.origin.SetActive(flag);
    }
}
