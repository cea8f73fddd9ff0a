/*
 * Builds the battle target-selection panel once, then runs it for each command-input round.
 * Initialize loads the panel, the nine button nodes, the detail window and a screen marker.
 * UpdateButton maps each unit's npc id to a node, and SetTargetMarker fills the detail window for
 * the chosen unit. SetCommandInputTime opens a round, UpdateGauge drains its time gauge, and
 * TargetDecided and EndCommandInput close it. ClearButton must run before the npc ids are
 * registered again, because m_Parts.Add throws on an id that is already present. TargetSelector
 * picks an automatic target: a collapsible part first, then a faint part, then any live boss part,
 * then a lesser unit, each time the lowest id.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// Owns the UI handles and the maps from node, npc id and button. Shared state persists across
    /// rounds, apart from what ClearButton and SetCommandInputTime reset.
    /// </summary>
    public class TargetSelectController
    {
        /// <summary>
        /// Handle returned by addPanel, where 0 means loading failed; Initialize checks it before
        /// using it.
        /// </summary>
        private ushort m_PnlTargetSelect = 0;
        /// <summary>
        /// Handle of the marker group under the panel, which setActive shows and hides; 0 means
        /// loading failed.
        /// </summary>
        private ushort m_SprMarker = 0;

        private Art_GameObjectList m_GameObjectList = null;
        private Art_GameObjectList m_GrpTargetDetailWindow = null;
        private Art_GameObjectList m_GrpContentPvP = null;

        /// <summary>
        /// Keys 0 to 8 map to the "node1" to "node9" transforms, filled once by Initialize.
        /// </summary>
        private Dictionary<byte, Transform> m_PosNodes = new Dictionary<byte, Transform>();
        /// <summary>
        /// Keyed by the same node index as m_PosNodes; AddPartsButton adds only keys that exist
        /// there.
        /// </summary>
        private Dictionary<byte, TargetButton> m_Buttons = new Dictionary<byte, TargetButton>();
        /// <summary>
        /// Maps npc id to node index; ClearButton empties it each round while m_Buttons is kept.
        /// </summary>
        Dictionary<byte, byte> m_Parts = new Dictionary<byte, byte>();
        private Art_FieldToScreen m_fts = null;
        /// <summary>
        /// Buttons registered for suggestion this round; UpdateSuggest sorts them in place.
        /// </summary>
        private List<TargetButton> m_SuggestButtons = new List<TargetButton>();
        private GameObject panel = null;
        /// <summary>
        /// Makes the detail-window open tween play only once per input round; SetCommandInputTime
        /// resets it to false.
        /// </summary>
        private bool IsDetailOpen = false;
        /// <summary>
        /// Divisor for the gauge ratio in UpdateGauge; it stays 0 until SetCommandInputTime sets
        /// it.
        /// </summary>
        private float MaxInputTime = 0.0f;

        public int GetPartsNum()
        {
            return m_Parts.Count;
        }

        /// <summary>
        /// Returns false at the first missing prefab or component, leaving later fields unset.
        /// action is run on each click of button0 in the detail window.
        /// </summary>
        public bool Initialize(Action action)
        {
            m_PnlTargetSelect = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_TargetSelect");
            if (m_PnlTargetSelect == 0)
            {
                TriLogger.Log("pre_Pnl_TargetSelect prefab none");
                return false;
            }

            panel = G.g_stageTask.m_uiManager.getGameObject(m_PnlTargetSelect);
            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_PnlTargetSelect).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.Log("pre_Pnl_TargetSelect GameObjectList none");
                return false;
            }

            m_GrpTargetDetailWindow = m_GameObjectList.FindByName("list1").GetComponent<Art_GameObjectList>();
            if (m_GrpTargetDetailWindow == null)
            {
                TriLogger.Log("pre_Pnl_TargetSelct list1 none");
                return false;
            }

            // The PvP content list sits under the detail window's own "list1"; unlike the lists
            // above, it is not null-checked.
            m_GrpContentPvP = m_GrpTargetDetailWindow.FindByName("list1").GetComponent<Art_GameObjectList>(); ;

            // For example, i = 0 stores "node1" under key 0, and i = 8 stores "node9" under key 8.
            for (byte i = 0; i < 9; i++)
            {
                m_PosNodes.Add(i, m_GameObjectList.FindByName("node" + (byte)(i + 1)).transform);
            }

            // The marker is added as a group inside the target panel, so it hides along with the
            // panel.
            m_SprMarker = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Spr_marker", m_PnlTargetSelect, string.Empty);
            if (m_SprMarker == 0)
            {
                return false;
            }

            m_fts = G.g_stageTask.m_uiManager.getTransform(m_SprMarker).GetComponent<Art_FieldToScreen>();
            // Both cameras are set here, before SetTargetMarker assigns targetNode.
            m_fts.gameCamera = G.g_stageTask.m_objs[eGOBJID.GamesceCamera].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
            m_fts.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

            (m_GameObjectList.FindByName("icon0").GetComponent<UISprite>() as UIBasicSprite).fillAmount = 1.0f;
            // node0 holds the time gauge; it stays hidden until SetCommandInputTime shows it.
            m_GameObjectList.FindByName("node0").SetActive(false);

            EventDelegate.Add(m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().onClick, () =>
            {
                action();
            });

            // The panel starts hidden; SetCommandInputTime shows it.
            SetShowPanel(false);

            return true;
        }

        public void SetShowPanel(bool flag)
        {
            panel.SetActive(flag);
        }

        /// <summary>
        /// A pos outside 0 to 8 is ignored. A pos already present throws from Dictionary.Add.
        /// </summary>
        public void AddPartsButton(byte pos, TargetButton button)
        {
            if (m_PosNodes.ContainsKey(pos) == false)
            {
                return;
            }

            button.SetParent(m_PosNodes[pos]);
            m_Buttons.Add(pos, button);
        }

        public void SetButtonActive(byte pos, bool flag)
        {
            if (m_Buttons.ContainsKey(pos) == false)
            {
                return;
            }

            m_Buttons[pos].SetActive(flag);
        }

        /// <summary>
        /// Only m_Parts and the suggestion state are reset; the buttons stay on their nodes so they
        /// can be reused.
        /// </summary>
        public void ClearButton()
        {
            m_Parts.Clear();
            foreach (var button in m_SuggestButtons)
            {
                button.ClearSuggest();
            }

            m_SuggestButtons.Clear();
        }

        /// <summary>
        /// Returns the name wrapped in bracketed hex colour tags, ending with a white tag. Normal
        /// colour is used at an HP ratio of 0.6 or more, yellow from 0.3 up to 0.6, and red below
        /// 0.3. For example, a ratio of 0.45 gives yellow. As a side effect it sets the outline
        /// colour of the detail window's text0 label, including when the arena path writes the text
        /// to the PvP label.
        /// </summary>
        string CreateHpColor(UnitModel model, string name)
        {
            string colstring = string.Empty;

            colstring = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[(byte)STAGECOLOR.TARGET_MARKER_NAME_NORMAL].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";

            m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().effectColor = Color.black;

            if (model.Param.LeftHpRatio() < 0.3f)
            {
                colstring = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[(byte)STAGECOLOR.ARENA_BORDER_RED].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().effectColor = G.g_stageTask.m_colorData[(byte)STAGECOLOR.TARGET_MARKER_NAME_EFFECT_RED].color;
            }
            else if (model.Param.LeftHpRatio() < 0.6f && model.Param.LeftHpRatio() >= 0.3f)
            {
                colstring = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[(byte)STAGECOLOR.ARENA_BORDER_YELLOW].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().effectColor = G.g_stageTask.m_colorData[(byte)STAGECOLOR.TARGET_MARKER_NAME_EFFECT_YELLOW].color;
            }

            return colstring;
        }

        /// <summary>
        /// Returns the sprite name for a part's status, or an empty string. Lesser units always get
        /// an empty string. For other units the caution_region index is LocalNpcID - 100, so id 102
        /// reads entry 2. The checks run in order: hardening, then auto-collapse only if the model
        /// is torn, then a faint-id match.
        /// </summary>
        string GetPartsStatusSprite(UnitModel model)
        {
            // ザコは無条件に返す
            if (model.Param.NpcType == eNPCTYPE.LESSER)
            {
                return string.Empty;
            }

            int pos = model.LocalNpcID - 100;

            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[pos] == 0)
            {
                return string.Empty;
            }

            // 硬化
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[pos] == (byte)eRegionPatern.HARDENING)
            {
                return "ico_partsStatus_3";
            }

            // 崩壊ok
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[pos] == (byte)eRegionPatern.AUTO_COLLAPSE && model.IsTear())
            {
                return "ico_partsStatus_0";
            }

            // 気絶ok
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_pattern == (byte)eRegionBreakFaintPattern.KAUTO_BREAK || G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_pattern == (byte)eRegionBreakFaintPattern.KAUTO_FAINT)
            {
                if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id1 == model.LocalNpcID ||
                    G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id2 == model.LocalNpcID ||
                    G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id3 == model.LocalNpcID)
                {
                    return "ico_partsStatus_5";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives no status sprite and does not register for suggestion. A second registration of
        /// the same npc id throws.
        /// </summary>
        public void UpdateButton(byte pos, UnitModel model, string name)
        {
            if (m_Buttons.ContainsKey(pos) == false)
            {
                return;
            }

            m_Buttons[pos].UpdateButton(model, string.Empty, name);
            m_Parts.Add(model.LocalNpcID, pos);
        }

        public void UpdateButton(byte pos, UnitModel model)
        {
            if (m_Buttons.ContainsKey(pos) == false)
            {
                return;
            }

            // Unlike the overload above, it shows the part-status sprite and the model's own name.
            m_Buttons[pos].UpdateButton(model, GetPartsStatusSprite(model), model.Param.Name);
            m_Parts.Add(model.LocalNpcID, pos);

            // Suggestion priority is recorded only when suggestions are enabled for the stage.
            if (G.g_stageTask.IsSuggest() == false)
            {
                return;
            }

            m_Buttons[pos].SetSuggestPriority(model);
            m_SuggestButtons.Add(m_Buttons[pos]);
        }

        /// <summary>
        /// Two-step lookup from npc id to node to button; it returns null if either step has no
        /// entry.
        /// </summary>
        public TargetButton GetPartsButtonFromNpcid(byte npcid)
        {
            if (m_Parts.ContainsKey(npcid) == false)
            {
                return null;
            }

            if (m_Buttons.ContainsKey(m_Parts[npcid]) == false)
            {
                return null;
            }

            return m_Buttons[m_Parts[npcid]];
        }

        /// <summary>
        /// Ids of 100 or more count as boss parts. The order follows the dictionary's enumeration,
        /// not the id order.
        /// </summary>
        public List<byte> GetBossNpcidList()
        {
            List<byte> bosslist = new List<byte>();

            foreach (var key in m_Parts.Keys)
            {
                if (key >= 100)
                {
                    bosslist.Add(key);
                }
            }

            return bosslist;
        }

        /// <summary>
        /// Ids below 100 count as lesser units; this complements GetBossNpcidList.
        /// </summary>
        public List<byte> GetZakoNpcidList()
        {
            List<byte> zakolist = new List<byte>();

            foreach (var key in m_Parts.Keys)
            {
                if (key < 100)
                {
                    zakolist.Add(key);
                }
            }

            return zakolist;
        }

        /// <summary>
        /// Arena overload. front and deadstats are passed on, but SetTargetDetailArena does not
        /// read them.
        /// </summary>
        public void SetTargetMarker(UnitModel model, string name, eCLASS front, Dictionary<eCLASS, bool> deadstats)
        {
            // m_fts is null if Initialize stopped before the marker was set up.
            if (m_fts == null) return;

            G.g_stageTask.m_uiManager.setActive(m_SprMarker, true);
            m_fts.targetNode = model.GetNodeTransform(eMODELNODES.BODY).gameObject;
            SetTargetDetailArena(model, name, front, deadstats);
        }

        /// <summary>
        /// Regular overload. Unlike SetTargetDetailArena, the detail update it calls may return
        /// early, leaving the marker moved but the text unchanged.
        /// </summary>
        public void SetTargetMarker(UnitModel model)
        {
            if (m_fts == null) return;

            G.g_stageTask.m_uiManager.setActive(m_SprMarker, true);
            m_fts.targetNode = model.GetNodeTransform(eMODELNODES.BODY).gameObject;

            SetTargetDetail(model, GetPartsStatusSprite(model), model.Param.Name);
        }

        /// <summary>
        /// Shows the PvP content list1 instead of list0 and writes the HP-coloured name into its
        /// label.
        /// </summary>
        void SetTargetDetailArena(UnitModel model, string name, eCLASS front, Dictionary<eCLASS, bool> deadstats)
        {
            m_GrpTargetDetailWindow.FindByName("list0").SetActive(false);
            m_GrpTargetDetailWindow.FindByName("list1").SetActive(true);
            m_GrpContentPvP.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
            m_GrpContentPvP.FindByName("icon1").SetActive(false);

            // The open tween runs only on the first detail shown since SetCommandInputTime.
            if (IsDetailOpen == false)
            {
                m_GameObjectList.FindByName("list1").SetActive(true);
                m_GrpTargetDetailWindow.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
                IsDetailOpen = true;
            }
        }

        /// <summary>
        /// Skipped during the auto phase or while the panel is hidden.
        /// </summary>
        void SetTargetDetail(UnitModel model, string partsstatus, string name)
        {
            if (G.g_stageTask.PhaseAuto == true)
            {
                return;
            }

            if (panel.activeSelf == false)
            {
                return;
            }

            m_GrpTargetDetailWindow.FindByName("list0").SetActive(true);
            m_GrpTargetDetailWindow.FindByName("list1").SetActive(false);

            if (model.Param.NpcType == eNPCTYPE.LESSER)
            {
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
            }
            else if (model.Param.NpcType == eNPCTYPE.BOSS || model.Param.NpcType == eNPCTYPE.REGION || model.Param.NpcType == eNPCTYPE.REGION_SPARE)
            {
                // Outside the arena, boss parts get the boss name prefix. For example:
                // "[normal]BossName - [white]" followed by the coloured part name.
                if (G.g_stageTask.IsArena == true)
                {
                    m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
                }
                else
                {
                    m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text = "[" +
                                                                                               ColorX.RGBToHex(G.g_stageTask.m_colorData[(byte)STAGECOLOR.TARGET_MARKER_NAME_NORMAL].color) +
                                                                                               "]" + G.g_stageTask.m_stage.boss_name_str_id + " - " +
                                                                                               "[" + ColorX.RGBToHex(Color.white) + "]" +
                                                                                               CreateHpColor(model, name);
                }
            }
            else
            {
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
            }

            // アイテムドロップ持ち
            if (model.Param.DropNum > 0)
            {
                m_GrpTargetDetailWindow.FindByName("icon0").SetActive(true);
            }
            else
            {
                m_GrpTargetDetailWindow.FindByName("icon0").SetActive(false);
            }

            // An empty partsstatus, as GetPartsStatusSprite returns for lesser units, hides icon1.
            if (partsstatus == string.Empty)
            {
                m_GrpTargetDetailWindow.FindByName("icon1").SetActive(false);
            }
            else
            {
                m_GrpTargetDetailWindow.FindByName("icon1").SetActive(true);
                m_GrpTargetDetailWindow.FindByName("icon1").GetComponent<UISprite>().spriteName = partsstatus;
            }

            if (IsDetailOpen == false)
            {
                m_GameObjectList.FindByName("list1").SetActive(true);
                m_GrpTargetDetailWindow.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
                IsDetailOpen = true;
            }
        }

        /// <summary>
        /// Starts an input round. It fills the gauge and re-enables button0 in its Normal state
        /// with its collider on. It switches to node1, the "selecting" state, and clears
        /// IsDetailOpen so the next detail replays its tween. It then shows the panel and hides the
        /// marker until a target is set.
        /// </summary>
        public void SetCommandInputTime(float InputTime)
        {
            MaxInputTime = InputTime;
            (m_GameObjectList.FindByName("icon0").GetComponent<UISprite>() as UIBasicSprite).fillAmount = 1.0f;

            // ゲージを表示する時間情報
            m_GameObjectList.FindByName("node0").SetActive(true);

            // ボタンを再度押せるように
            m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().enabled = true;
            m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            m_GrpTargetDetailWindow.FindByName("button0").GetComponent<BoxCollider>().enabled = true;

            // 目標地点選択中
            m_GrpTargetDetailWindow.FindByName("node0").SetActive(false);
            m_GrpTargetDetailWindow.FindByName("node1").SetActive(true);

            IsDetailOpen = false;
            SetShowPanel(true);

            G.g_stageTask.m_uiManager.setActive(m_SprMarker, false);
        }

        /// <summary>
        /// time is the remaining input time. At 0 or less, the fill is set to 0 and the sprite is
        /// left unchanged. Otherwise the ratio picks the sprite. For example, with MaxInputTime 10:
        /// time 2 gives 0.2, so fg3 with icon1 shown; time 4 gives fg2; time 7 gives fg1.
        /// </summary>
        public void UpdateGauge(float time)
        {
            if (time <= 0.0f)
            {
                (m_GameObjectList.FindByName("icon0").GetComponent<UISprite>() as UIBasicSprite).fillAmount = 0.0f;
                return;
            }

            // 0.25以下だったら
            if (time / MaxInputTime <= 0.25f)
            {
                m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "spr_gageTimeLest_fg3";
                m_GameObjectList.FindByName("icon1").SetActive(true);
            }
            // 0.5以下
            else if (time / MaxInputTime <= 0.5)
            {
                m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "spr_gageTimeLest_fg2";
                m_GameObjectList.FindByName("icon1").SetActive(false);
            }
            else
            {
                m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "spr_gageTimeLest_fg1";
                m_GameObjectList.FindByName("icon1").SetActive(false);
            }

            (m_GameObjectList.FindByName("icon0").GetComponent<UISprite>() as UIBasicSprite).fillAmount = time / MaxInputTime;
            (m_GameObjectList.FindByName("icon1").GetComponent<UISprite>() as UIBasicSprite).fillAmount = time / MaxInputTime;
        }

        /// <summary>
        /// Ends the round: it disables every button and hides the panel, the gauge and the marker.
        /// list1 is switched off only if the detail window was opened.
        /// </summary>
        public void EndCommandInput()
        {
            foreach (var button in m_Buttons.Values)
            {
                button.SetButtonEnable(false);
            }

            if (IsDetailOpen == true)
            {
                m_GameObjectList.FindByName("list1").SetActive(false);
                SetShowPanel(false);
            }
            else
            {
                SetShowPanel(false);
            }

            m_GameObjectList.FindByName("node0").SetActive(false);
            G.g_stageTask.m_uiManager.setActive(m_SprMarker, false);
        }

        /// <summary>
        /// Locks input after a choice: it disables the buttons and button0, and switches node0 and
        /// node1 to the "decided" state. The panel stays visible until EndCommandInput.
        /// </summary>
        public void TargetDecided()
        {
            foreach (var button in m_Buttons.Values)
            {
                button.SetButtonEnable(false);
            }

            // 残り時間、押せなくする
            m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().enabled = false;
            m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            m_GrpTargetDetailWindow.FindByName("button0").GetComponent<BoxCollider>().enabled = false;

            // 目標地点選択完了
            m_GrpTargetDetailWindow.FindByName("node0").SetActive(true);
            m_GrpTargetDetailWindow.FindByName("node1").SetActive(false);
        }

        /// <summary>
        /// Ascending order, so the smallest m_SuggestPriority comes first.
        /// </summary>
        private int SortSuggestPriority(TargetButton a, TargetButton b)
        {
            return a.m_SuggestPriority.CompareTo(b.m_SuggestPriority);
        }

        /// <summary>
        /// Only one button, the one with the lowest priority value, is marked. Earlier marks are
        /// cleared only by ClearButton.
        /// </summary>
        public void UpdateSuggest()
        {
            if (G.g_stageTask.IsSuggest() == false)
            {
                return;
            }

            // 候補がなければ、終了
            if (m_SuggestButtons.Count <= 0)
            {
                return;
            }

            // ソートしてから一番上に
            m_SuggestButtons.Sort(SortSuggestPriority);
            m_SuggestButtons[0].SetSuggest();
        }
    }

    /// <summary>
    /// Chooses a target automatically from the id lists that TargetSelectController returns.
    /// </summary>
    public class TargetSelector
    {
        public TargetSelector()
        {

        }

        /// <summary>
        /// Uses the same caution_region index, LocalNpcID - 100, as GetPartsStatusSprite. Lesser
        /// units are never tear targets.
        /// </summary>
        private bool IsTearTarget(UnitModel model)
        {
            if (model.Param.NpcType == eNPCTYPE.LESSER)
            {
                return false;
            }

            int pos = model.LocalNpcID - 100;
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[pos] == (byte)eRegionPatern.AUTO_COLLAPSE && model.IsTear())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike GetPartsStatusSprite, it does not check region_break_faint_pattern. A slot
        /// holding 0 never matches.
        /// </summary>
        private bool IsFaintRegion(UnitModel model)
        {
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id1 != 0 &&
                model.LocalNpcID == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id1)
            {
                return true;
            }

            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id2 != 0 &&
                model.LocalNpcID == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id2)
            {
                return true;
            }

            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id3 != 0 &&
                model.LocalNpcID == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A boss id that is missing from m_units or dead is skipped. One id can land in both the
        /// tear and faint lists. For example, with bossList {104, 101, 103}: if 103 is torn the
        /// result is 103; if none is torn and 104 is faint the result is 104; otherwise 101.
        /// zakoList is sorted in place and not filtered, and 0 is returned when both lists give
        /// nothing.
        /// </summary>
        public byte Select(List<byte> bossList, List<byte> zakoList)
        {
            // 崩壊
            List<byte> tearlist = new List<byte>();

            // 気絶
            List<byte> faintlist = new List<byte>();

            // 候補
            List<byte> candidatelist = new List<byte>();

            foreach (var npcid in bossList)
            {
                // モデルがなければ
                if (G.g_stageTask.m_units.ContainsKey(npcid) == false)
                {
                    continue;
                }

                // もうすでに死んでいる
                if (G.g_stageTask.m_units[npcid].IsDead() == true)
                {
                    continue;
                }

                if (IsTearTarget(G.g_stageTask.m_units[npcid]) == true)
                {
                    tearlist.Add(npcid);
                }

                if (IsFaintRegion(G.g_stageTask.m_units[npcid]) == true)
                {
                    faintlist.Add(npcid);
                }

                candidatelist.Add(npcid);
            }

            if (tearlist.Count > 0)
            {
                // The byte operands are promoted to int, so a - b sorts in ascending order without
                // overflow.
                tearlist.Sort(delegate (byte a, byte b) { return (a - b); });
                return tearlist[0];
            }

            if (faintlist.Count > 0)
            {
                faintlist.Sort(delegate (byte a, byte b) { return (a - b); });
                return faintlist[0];
            }

            if (candidatelist.Count > 0)
            {
                candidatelist.Sort(delegate (byte a, byte b) { return (a - b); });
                return candidatelist[0];
            }

            if (zakoList.Count > 0)
            {
                zakoList.Sort(delegate (byte a, byte b) { return (a - b); });
                return zakoList[0];
            }

            return 0;
        }
    }

}
