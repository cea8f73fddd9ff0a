/*
 * Drives a boss's on-field gauge (HP, barrier and tired bars, status icons and a name label) in a
 * UI group built once in the constructor, and mirrors every value to the battle header's status
 * panel. The constructor loads the group, gives the screen-tracking component the main and UI
 * cameras, maps tweens to hit types and collects the status icon slots. It then draws full HP,
 * zero tired and zero barrier, and hides the gauge. SetNode must run before the gauge follows a
 * unit, and Clear releases the group.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace LANRIVEX.Controller
{
public class BossGauge
{
	/// <summary>
	/// Handle of the UI group; 0 means the group could not be created.
	/// </summary>
	private ushort m_uiid;

	/// <summary>
	/// Screen-tracking component on the group root; it gets the two cameras here and its target
	/// node in SetNode.
	/// </summary>
	private Art_FieldToScreen m_fts;

	private UIWidget         m_widget;
	private Art_GameObjectList m_GameObjectList;

	/// <summary>
	/// Status icon slots taken from children "icon1" to "icon8"; missing children are skipped, so
	/// the count is at most 8.
	/// </summary>
	List<StatusIcon>             m_Buffs;
	/// <summary>
	/// Keyed by hit type; both dictionaries hold exactly NORMAL and HEAVY_BLOW, so indexing with
	/// either value is always valid.
	/// </summary>
	Dictionary<eANIMATION_TYPE,Art_UIPlayTweens> damageAnims = new Dictionary<eANIMATION_TYPE,Art_UIPlayTweens>();
	Dictionary<eANIMATION_TYPE,Art_UIPlayTweens> tiredAnims = new Dictionary<eANIMATION_TYPE,Art_UIPlayTweens>();


	public BossGauge()
	{
		m_uiid = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_bossGauge",
									  G.g_stageTask.m_uiManager.getTransform(G.g_stageTask.m_uiids[LANRIVEX.Task.eUIID.COMPONENT]),
									  String.Empty);
		// Each early return leaves the later fields unset, and the gauge is then not hidden by the
		// last line.
		if (m_uiid == 0) { return; }

		m_widget = G.g_stageTask.m_uiManager.getTransform(m_uiid).GetComponent<UIWidget>();
		if (m_widget == null) { return; }
		
		m_fts = G.g_stageTask.m_uiManager.getTransform(m_uiid).GetComponent<Art_FieldToScreen>();
		if (m_fts == null) { return; }
		
      m_fts.gameCamera = G.g_stageTask.m_objs [LANRIVEX.Task.eGOBJID.CUSTOM_UI_MANAGER].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
      m_fts.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

		m_GameObjectList = G.g_stageTask.m_uiManager.getGameObject(m_uiid).GetComponent<Art_GameObjectList>();
      
      tiredAnims.Add(eANIMATION_TYPE.HEAVY_BLOW, m_GameObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
      tiredAnims.Add(eANIMATION_TYPE.NORMAL, m_GameObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
      damageAnims.Add(eANIMATION_TYPE.HEAVY_BLOW, m_GameObjectList.FindByName("tween2").GetComponent<Art_UIPlayTweens>());
      damageAnims.Add(eANIMATION_TYPE.NORMAL, m_GameObjectList.FindByName("tween3").GetComponent<Art_UIPlayTweens>());

		m_Buffs = new List<StatusIcon>();

		// Slot order follows the child numbers, and UpdateBuffs fills slots from index 0 in that
		// order.
		for (int i = 1 ; i <= 8 ; ++i)
		{
			if (m_GameObjectList.FindByName("icon" + i) == null) { continue; }

			StatusIcon si = new StatusIcon();
			si.m_icon = m_GameObjectList.FindByName("icon" + i).GetComponent<UISprite>();
			si.m_turn = m_GameObjectList.FindByName("icon" + i).FindChild("count").GetComponent<UISprite>();

			si.m_icon.gameObject.SetActive(false);
			si.m_turn.gameObject.SetActive(false);

			m_Buffs.Add(si);
		}

		// Draws full HP, no tiredness and an empty barrier without animation, so the gauge opens
		// in a known state.
		UpdateHp(1.0f, false, false, false);
		UpdateTired(0.0f, false, false);
		
		UpdateBarrier(0, 0, false, false);

		// Hides the gauge until a caller shows it.
		SetActive(false);
	}

	/// <summary>
	/// Hides by setting the widget's alpha, so the group's GameObject itself stays active.
	/// </summary>
	public void SetActive(bool flag)
	{
	   if (flag == true) {
         m_widget.alpha = 1;
      }
      else {
         m_widget.alpha = 0;
      }
	}

	/// <summary>
	/// Does nothing if the model has no "root/hit_head" node, so the name label and header name are
	/// then left as they were.
	/// </summary>
	public void SetNode(LANRIVEX.Units.UnitModel model)
	{
		Transform targetTransform = model.UnitObject.transform.Find("root/hit_head");
		if (targetTransform == null || m_fts == null) {
			return;
		}
		GameObject target = targetTransform.gameObject;
		m_fts.targetNode = target;

		m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = G.g_stageTask.m_stage.boss_name_str_id;
      G.g_stageTask.BattleHeader.BattleStatus.UpdateBossName(G.g_stageTask.m_stage.boss_name_str_id);
	}

	/// <summary>
	/// Barrier bars are two sprites, icon0 and icon1 under list0, with fill in 0 to 1; isAnim
	/// stretches the move to 0.5 s.
	/// </summary>
	public void UpdateBarrier(float before, float after, bool isDamage, bool isAnim)
	{
	    // Without damage, both bars start at before and icon0 moves to after; e.g. before 0.2,
	    // after 0.6 fills icon0 from 0.2 up to 0.6 while icon1 stays at 0.2.
	    if (false == isDamage) {
	        if (after <= 0f) {
	            m_GameObjectList.FindByName("list0").SetActive(false);
	        }
	        else {
	            m_GameObjectList.FindByName("list0").SetActive(true);
	        }
	        m_GameObjectList.FindByName("tween11").GetComponent<Art_UIPlayTweens>().Play();
			
	        m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon0").GetComponent<UISprite>().fillAmount = before;
	        m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon1").GetComponent<UISprite>().fillAmount = before;
	        G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon0").GetComponent<UISprite>(), after, (true == isAnim) ? 0.5f : 0.0f);
	    }
	    else {
	        // With damage, icon0 drops to after at once while icon1 slides from before to after;
	        // e.g. before 0.8, after 0.3 shows a band from 0.3 to 0.8 that shrinks.
	        m_GameObjectList.FindByName("list0").SetActive(true);
	        m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon0").GetComponent<UISprite>().fillAmount = after;
	        m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon1").GetComponent<UISprite>().fillAmount = before;
	        if (after > 0f) {
	            G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon1").GetComponent<UISprite>(), after, (true == isAnim) ? 0.5f : 0.0f);
	        }
	        else {
	            // A broken barrier empties both bars, plays its break tween and hides the list.
	            m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon0").GetComponent<UISprite>().fillAmount = 0;
	            m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon1").GetComponent<UISprite>().fillAmount = 0;
	            m_GameObjectList.FindByName("tween12").GetComponent<Art_UIPlayTweens>().Play();
	            m_GameObjectList.FindByName("list0").SetActive(false);
	        }
	    }
	    // The battle header's barrier gauge follows.
	    G.g_stageTask.BattleHeader.BattleStatus.UpdateBossBarrier(after);
		
		}
        
	/// <summary>
	/// node0 and node1 are two HP bars; with isanim, the bar that moves second lags by 0.5 s. On
	/// damage node0 snaps and node1 trails, and on heal node0 rises over 0.5 s while node1 snaps.
	/// </summary>
	public void UpdateHp(float hpratio, bool isheal, bool isanim, bool isHeavyBrow)
	{
		if (isheal == false)
	        {
			G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node0").GetComponent<UISprite>(), hpratio);
			
			if( isanim == true)
			{
                    // The hit type picks which damage tween plays, and it is only played when the
                    // change is animated.
                    var slashType = isHeavyBrow ? eANIMATION_TYPE.HEAVY_BLOW : eANIMATION_TYPE.NORMAL;
                    damageAnims[slashType].Play();
				G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node1").GetComponent<UISprite>(), hpratio, 0.5f);
			}
			else
			{
				G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node1").GetComponent<UISprite>(), hpratio);
			}
	        }
	        else
	        {
			if( isanim == true)
			{
				G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node0").GetComponent<UISprite>(), hpratio, 0.5f);
			}
			else
			{
				G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node0").GetComponent<UISprite>(), hpratio);
			}
	            
			G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node1").GetComponent<UISprite>(), hpratio);
	        }
	        
	        G.g_stageTask.BattleHeader.BattleStatus.UpdateBossHp(hpratio);
	}
        
	public void UpdateTired(float tiredratio, bool isanim, bool isHeavyBrow)
	{
		// The label shows the ratio as a percent, e.g. 0.5 gives "50%"; no rounding is applied to
		// the product.
		m_GameObjectList.FindByName("text1").GetComponent<UILabel>().text = ((tiredratio) * 100.0f).ToString() + "%";
	        
		if( isanim == true)
		{
                var slashType = isHeavyBrow ? eANIMATION_TYPE.HEAVY_BLOW : eANIMATION_TYPE.NORMAL;
             // tween8 plays at once, and tween9 starts only when the chosen tired tween finishes.
             m_GameObjectList.FindByName("tween8").GetComponent<Art_UIPlayTweens>().Play();
			   tiredAnims[slashType].Play(() => {
                 m_GameObjectList.FindByName("tween9").GetComponent<Art_UIPlayTweens>().Play();
			   });
                
			G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>(), tiredratio, 0.5f);
		}
		else
		{
			G.g_stageTask.m_uiManager.setFillAmount(m_GameObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>(), tiredratio);
		}
		
		G.g_stageTask.BattleHeader.BattleStatus.UpdateBossTired(tiredratio);
	}
        
	/// <summary>
	/// Hides the tired bar; FaintRecover shows it again and redraws it without animation.
	/// </summary>
	public void PlayFaintDirection()
	{
		m_GameObjectList.FindByName("tween10").GetComponent<Art_UIPlayTweens>().Play();
		m_GameObjectList.FindByName("node2").SetActive(false);
	}
        
	public void FaintRecover(float tiredratio)
	{
		m_GameObjectList.FindByName("node2").SetActive(true);
		UpdateTired(tiredratio, false, false);
	}
        
		public void Clear()
		{
			G.g_stageTask.m_uiManager.remove(m_uiid);
		}

		/// <summary>
		/// Hides every slot first, so slots left over from a previous call are cleared.
		/// </summary>
		public void UpdateBuffs(LANRIVEX.Units.UnitModel monster)
		{
			foreach ( StatusIcon s in m_Buffs)
			{
				s.m_icon.gameObject.SetActive(false);
				s.m_turn.gameObject.SetActive(false);
			}

			int index = 0;

			foreach (LANRIVEX.Units.Buff b in monster.Param.Buffs)
			{
				// Buffs and debuffs share the slot list in that order. Entries beyond
				// m_Buffs.Count are not shown.
				if (index >= m_Buffs.Count) { break; }
				m_Buffs[index].m_icon.gameObject.SetActive(true);

				// Sprite name is the effect type as three digits plus 0 if cancelable, else 1;
				// e.g. type 7, cancelable, 3 turns gives "ico_status_007_0" and
				// "ico_status_nums_3".
				byte type = (byte)b.m_effecttype;
				m_Buffs[index].m_icon.spriteName = "ico_status_" + type.ToString("D3") + "_" + ((b.m_cancelable == true) ? 0 : 1).ToString("D1");
				m_Buffs[index].m_turn.gameObject.SetActive(true);
				m_Buffs[index].m_turn.spriteName = "ico_status_nums_" + b.m_turn.ToString();

				++index;
			}

			foreach (LANRIVEX.Units.DeBuff d in monster.Param.Debuffs)
			{
				if (index >= m_Buffs.Count) { break; }
				m_Buffs[index].m_icon.gameObject.SetActive(true);

				byte type = (byte)d.m_effecttype;
				m_Buffs[index].m_icon.spriteName = "ico_status_" + type.ToString("D3") + "_" + ((d.m_cancelable == true) ? 0 : 1).ToString("D1");
				m_Buffs[index].m_turn.gameObject.SetActive(true);
				m_Buffs[index].m_turn.spriteName = "ico_status_nums_" + d.m_turn.ToString();

				++index;
			}

			// More than four shown icons plays tween6; four or fewer plays tween7.
			if (index > 4)
			{
				m_GameObjectList.FindByName("tween6").GetComponent<Art_UIPlayTweens>().Play();
			}
			else
			{
				m_GameObjectList.FindByName("tween7").GetComponent<Art_UIPlayTweens>().Play();
			}

			G.g_stageTask.BattleHeader.BattleStatus.UpdateBossBuffs(monster);
		}
		
		/// <summary>
		/// Swaps the sprite of the top-level icon0, which is a different object from the barrier's
		/// icon0 under list0.
		/// </summary>
		public void SetAngryIcon(bool flag)
		{
			if (flag == true)
			{
				m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_shield";
			}
			else
			{
				m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_base";
			}
		}

        #region 애니메이션에 필요한 상수
         /// <summary>
         /// Selects the HEAVY_BLOW or NORMAL tween in the damage and tired dictionaries; Max is not
         /// a key in either.
         /// </summary>
         public enum eANIMATION_TYPE : byte
         {
            NORMAL = 00,
            HEAVY_BLOW = 01,
            Max = 02,
         }
        #endregion
    }

}
