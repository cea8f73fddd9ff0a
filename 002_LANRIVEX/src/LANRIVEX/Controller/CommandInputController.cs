/*
 * Drives the command input panel. The panel has six skill buttons (two per class, in the order
 * knight, healer, hunter), the decide button, the input-time gauge, and displays for teammates'
 * skills in the left and right lanes. Initialize builds the buttons and must succeed before other
 * calls. UpdateButton places the dealt skills, and UpdateButtonState decides which buttons can be
 * pressed from the flags and the reserved cost. Presses are forwarded to the callback given to
 * Initialize. ReserveButton reserves one side per character, and DecidedButton marks reserved
 * buttons as decided and disables every button. The class also handles bets, front-line exchange
 * marks and panel tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// コマンド入力画面コントローラー。
    /// 自分のパーティの3キャラ×左右のスキルボタン (キャラはナイト・ヒーラー・ハンターの順に list0～list2、
    /// その中の button0 が左・button1 が右)、決定ボタン (button0)、入力時間のゲージ (spr0)、
    /// 左右のレーンの仲間のスキル (list3 が左・list4 が右) を扱う
    /// </summary>
    public class CommandInputController
    {
        /// <summary>
        /// スキルコマンドのTween
        /// </summary>
        public enum eSKILLCOMMAND_TWEEN : byte
        {
            UP,
            DOWN,
        }

        /// <summary>
        /// 配る演出の1枚あたりの時間
        /// </summary>
        private const float DEAL_TIME = 0.1f;

        /// <summary>
        /// スキルボタン1つ
        /// </summary>
        public class CommandButton
        {
            /// <summary>
            /// This is 0 when the party has no character of the button's class.
            /// </summary>
            public byte LocalNpcID;
            public Damage.eSKILL_POSITION Position;
            public PlayerSkill Skill;
            public GameObject Root;
            public UIButton Button;
            public UICommandButtonPressComponent Press;
            public Art_GameObjectList List;
            /// <summary>
            /// These two flags are set only through SetMark. A decided button stays reserved,
            /// because DecidedButton calls SetMark(true, true).
            /// </summary>
            public bool IsReserved;
            public bool IsDecided;

            /// <summary>
            /// ボタンを押したのと同じ (オートの選択で使う)
            /// </summary>
            public void OnPushButton()
            {
                // Does nothing while the button is disabled or no stage task exists, so auto
                // selection goes through the same enabled check as a touch.
                if (Button.isEnabled && G.g_stageTask != null)
                {
                    G.g_stageTask.OnPushCommand(LocalNpcID, Position);
                }
            }

            public void SetSkill(PlayerSkill skill)
            {
                Skill = skill;
                Press.SetSkill(LocalNpcID, Position, skill);
                // Skill id 0 marks an empty slot; its name and cost labels are left blank.
                List.FindByName("text0").GetComponent<UILabel>().text = skill.m_skillid == 0 ? string.Empty : skill.GetSkillNameAndLvString();
                List.FindByName("text1").GetComponent<UILabel>().text = skill.m_skillid == 0 ? string.Empty : skill.skillParam.skill_cost.ToString();
            }

            public void SetMark(bool reserved, bool decided)
            {
                IsReserved = reserved;
                IsDecided = decided;
                // spr0 is the reserved mark and spr1 the decided mark. The reserved mark hides
                // once the skill is decided, so at most one of the two shows.
                List.FindByName("spr0").SetActive(reserved && !decided);
                List.FindByName("spr1").SetActive(decided);
            }

            public void SetEnable(bool flag)
            {
                Button.isEnabled = flag;
                // The BoxCollider is switched together with the button.
                Root.GetComponent<BoxCollider>().enabled = flag;
            }
        }

        /// <summary>
        /// オートで選ぶ候補 (押せるボタンとそのスキル)
        /// </summary>
        public class CommandButtonInfo
        {
            public CommandButton skillButtonComponent;
            public PlayerSkill SetSkill;
        }

        /// <summary>
        /// 左右のレーンの仲間のスキル表示
        /// </summary>
        private class LaneSkill
        {
            public Art_GameObjectList List;
            public PlayerSkill Skill;
            public bool IsDecided;
        }

        /// <summary>
        /// Panel id from addPanel, where 0 means no panel. CleanUp uses it to decide whether there
        /// is a panel to remove.
        /// </summary>
        private ushort m_PnlCommandInput = 0;
        private Art_GameObjectList m_GameObjectList = null;
        private PlayerController m_player = null;
        /// <summary>
        /// Callbacks from Initialize. OnPressCommand and OnPushDecided skip the call when the
        /// callback is null.
        /// </summary>
        private Action<byte, Damage.eSKILL_POSITION> m_onPushCommand;
        private Action m_onPushDecided;

        private List<CommandButton> m_buttons = new List<CommandButton>();
        private Dictionary<eUILANE, LaneSkill> m_laneSkills = new Dictionary<eUILANE, LaneSkill>();
        /// <summary>
        /// Per-class dead and abnormal flags. A class that was never set counts as false (see
        /// IsFlag).
        /// </summary>
        private Dictionary<eCLASS, bool> m_dead = new Dictionary<eCLASS, bool>();
        private Dictionary<eCLASS, bool> m_abnormal = new Dictionary<eCLASS, bool>();
        /// <summary>
        /// Classes whose button row is hidden. Entries are only added here, through SetHide.
        /// </summary>
        private List<eCLASS> m_hide = new List<eCLASS>();
        /// <summary>
        /// Master switch for all buttons. It is part of every enable check in UpdateButtonState and
        /// is checked again in OnPressCommand.
        /// </summary>
        private bool m_allEnable = true;
        /// <summary>
        /// Full length of the input window; UpdateGauge divides by it, and SetCommandInputTime
        /// keeps it above 0.
        /// </summary>
        private float m_inputTime = 1.0f;
        /// <summary>
        /// The class now at the front and the class marked to come forward next in the arena. NONE
        /// leaves no class marked.
        /// </summary>
        private eCLASS m_exchangeFront = eCLASS.NONE;
        private eCLASS m_exchangeNext = eCLASS.NONE;

        public eSKILLCOMMAND_TWEEN NowTweenState { get; private set; }

        /// <summary>
        /// パーティの並び (ボタンの列)
        /// </summary>
        static readonly eCLASS[] ClassOrder = { eCLASS.KNIGHT, eCLASS.HEALER, eCLASS.HUNTER };

        public bool Initialize(PlayerController player, Action<byte, Damage.eSKILL_POSITION> onPushCommand, Action onPushDecided)
        {
            m_player = player;
            m_onPushCommand = onPushCommand;
            m_onPushDecided = onPushDecided;
            NowTweenState = eSKILLCOMMAND_TWEEN.UP;

            m_PnlCommandInput = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_CommandInput");
            if (m_PnlCommandInput == 0)
            {
                TriLogger.Log("Pre_Pnl_CommandInput prefab none");
                return false;
            }
            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_PnlCommandInput).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.Log("Pre_Pnl_CommandInput GameObjectList none");
                return false;
            }

            // Button i*2 is the left skill and i*2+1 the right skill of ClassOrder[i]; for
            // example, index 3 is the healer's right button. ClassOf relies on this layout.
            for (int i = 0; i < ClassOrder.Length; i++)
            {
                PlayerModel model = player.GetCharacterForClass(ClassOrder[i]);
                Art_GameObjectList character = m_GameObjectList.FindByName("list" + i).GetComponent<Art_GameObjectList>();
                for (int j = 0; j < 2; j++)
                {
                    CommandButton button = new CommandButton();
                    button.Root = character.FindByName("button" + j);
                    button.Button = button.Root.GetComponent<UIButton>();
                    button.List = button.Root.GetComponent<Art_GameObjectList>();
                    button.Press = button.Root.GetComponent<UICommandButtonPressComponent>();
                    if (button.Press == null)
                    {
                        button.Press = button.Root.AddComponent<UICommandButtonPressComponent>();
                    }
                    button.LocalNpcID = model == null ? (byte)0 : model.LocalNpcID;
                    button.Position = j == 0 ? Damage.eSKILL_POSITION.LEFT : Damage.eSKILL_POSITION.RIGHT;
                    // Presses go to OnPressCommand, which checks the panel state before calling
                    // the task's callback.
                    button.Press.SetAction(OnPressCommand, null);
                    button.SetMark(false, false);
                    m_buttons.Add(button);
                }
            }

            foreach (eUILANE uilane in new eUILANE[] { eUILANE.LEFT, eUILANE.RIGHT })
            {
                LaneSkill lane = new LaneSkill();
                lane.List = m_GameObjectList.FindByName(uilane == eUILANE.LEFT ? "list3" : "list4").GetComponent<Art_GameObjectList>();
                m_laneSkills.Add(uilane, lane);
                CloseSkill(uilane);
                SetBetButtonActive(uilane, false);
                // A local copy gives each click handler its own lane value.
                eUILANE target = uilane;
                EventDelegate.Add(lane.List.FindByName("button0").GetComponent<UIButton>().onClick, () => OnPushBet(target));
            }

            EventDelegate.Add(m_GameObjectList.FindByName("button0").GetComponent<UIButton>().onClick, OnPushDecided);

            // Skills are placed immediately, so the buttons have content even before the first
            // deal.
            UpdateButton(player);
            return true;
        }

        private void OnPressCommand(byte localNpcID, Damage.eSKILL_POSITION position, PlayerSkill skill)
        {
            // Presses are ignored while all buttons are switched off or no callback was given.
            if (!m_allEnable || m_onPushCommand == null)
            {
                return;
            }
            // 押せなくしたボタン (コストが足りない、確定済み) は押されない
            CommandButton button = m_buttons.Find(b => b.LocalNpcID == localNpcID && b.Position == position);
            // The button is looked up again by character and side, since those are what the press
            // reports. A missing or disabled button is ignored.
            if (button == null || !button.Button.isEnabled)
            {
                return;
            }
            m_onPushCommand(localNpcID, position);
        }

        private void OnPushDecided()
        {
            if (m_onPushDecided != null)
            {
                m_onPushDecided();
            }
        }

        /// <summary>
        /// 仲間のレーンにベットする (送るのはタスク)
        /// </summary>
        private void OnPushBet(eUILANE uilane)
        {
            G.g_stageTask.OnPushBet(uilane);
        }

        private eCLASS ClassOf(CommandButton button)
        {
            // There are two buttons per class, so index / 2 gives the ClassOrder slot; for
            // example, index 5 gives 2, which is HUNTER.
            return ClassOrder[m_buttons.IndexOf(button) / 2];
        }

        #region ボタン

        /// <summary>
        /// 配られたスキルをボタンに置き直す
        /// </summary>
        public void UpdateButton(PlayerController player)
        {
            m_player = player;
            foreach (CommandButton button in m_buttons)
            {
                // The character id is refreshed on each call, so a changed party is picked up
                // here. A side with no dealt skill keeps a new PlayerSkill.
                PlayerModel model = player.GetCharacterForClass(ClassOf(button));
                button.LocalNpcID = model == null ? (byte)0 : model.LocalNpcID;
                PlayerSkill skill = new PlayerSkill();
                if (player.skills.ContainsKey(button.LocalNpcID) && player.skills[button.LocalNpcID].ContainsKey(button.Position))
                {
                    skill = player.skills[button.LocalNpcID][button.Position];
                }
                button.SetSkill(skill);
                // Re-dealing clears every reserved and decided mark.
                button.SetMark(false, false);
            }
            UpdateButtonState(player);
        }

        /// <summary>
        /// 押せるボタンを決める: スキルがあり、キャラが倒れておらず行動でき、
        /// 予約済みのものを含めたコストが今のコストに収まるもの
        /// </summary>
        public void UpdateButtonState(PlayerController player)
        {
            m_player = player;
            // Total cost reserved across all characters.
            int reservedCost = ReservedCost(null);
            foreach (CommandButton button in m_buttons)
            {
                eCLASS classCode = ClassOf(button);
                bool hidden = m_hide.Contains(classCode);
                button.Root.SetActive(!hidden);
                // Each character holds at most one reservation, so its own reserved cost is
                // replaced by this button's cost. For example, 5 reserved in total with 2 on this
                // character, a 3-cost skill and NowCost 6 give 5 - 2 + 3 = 6, so the button is
                // enabled.
                int cost = ReservedCost(button.LocalNpcID);
                bool enable = m_allEnable && !hidden && button.Skill.m_skillid != 0
                    && !IsFlag(m_dead, classCode) && !IsFlag(m_abnormal, classCode)
                    && !button.IsDecided
                    && reservedCost - cost + button.Skill.skillParam.skill_cost <= player.NowCost;
                button.SetEnable(enable);
                // spr2 marks a character that is dead or abnormal, whatever the cost.
                button.List.FindByName("spr2").SetActive(IsFlag(m_dead, classCode) || IsFlag(m_abnormal, classCode));
            }
        }

        private static bool IsFlag(Dictionary<eCLASS, bool> flags, eCLASS classCode)
        {
            bool flag;
            // A missing key reads as false.
            return flags.TryGetValue(classCode, out flag) && flag;
        }

        /// <summary>
        /// 予約中のスキルのコストの合計 (localNpcIDを指定するとそのキャラの分だけ)
        /// </summary>
        private int ReservedCost(byte? localNpcID)
        {
            int cost = 0;
            foreach (CommandButton button in m_buttons)
            {
                // Empty slots add nothing; a null id sums over every character.
                if (button.IsReserved && button.Skill.m_skillid != 0 && (localNpcID == null || button.LocalNpcID == localNpcID))
                {
                    cost += button.Skill.skillParam.skill_cost;
                }
            }
            return cost;
        }

        public void SetCommandButtonAllEnable(bool flag)
        {
            // The switch takes effect through UpdateButtonState, which needs m_player; Initialize
            // sets it.
            m_allEnable = flag;
            UpdateButtonState(m_player);
            m_GameObjectList.FindByName("button0").GetComponent<UIButton>().isEnabled = flag;
        }

        /// <summary>
        /// スキル詳細を見られる印を出すかどうか
        /// </summary>
        public void SetSkillDetailAllEnable(bool flag)
        {
            foreach (CommandButton button in m_buttons)
            {
                // Empty slots never show the detail mark.
                button.List.FindByName("spr3").SetActive(flag && button.Skill.m_skillid != 0);
            }
        }

        /// <summary>
        /// キャラのスキルを予約する (同じキャラのもう一方は外す)。予約中のコストの合計を返す
        /// </summary>
        public byte ReserveButton(byte localNpcID, Damage.eSKILL_POSITION position)
        {
            foreach (CommandButton button in m_buttons)
            {
                if (button.LocalNpcID == localNpcID)
                {
                    // Only the chosen side of this character stays reserved and the other side is
                    // cleared; any decided mark on them is dropped.
                    button.SetMark(button.Position == position, false);
                }
            }
            UpdateButtonState(m_player);
            // The returned total covers every character, not only the one just reserved.
            return (byte)ReservedCost(null);
        }

        /// <summary>
        /// 予約したスキルを決定する。決定したコストの合計を返す
        /// </summary>
        public byte DecidedButton()
        {
            // The cost is read before marking; afterwards every button is disabled, not only the
            // reserved ones.
            byte cost = (byte)ReservedCost(null);
            foreach (CommandButton button in m_buttons)
            {
                if (button.IsReserved)
                {
                    button.SetMark(true, true);
                }
                button.SetEnable(false);
            }
            return cost;
        }

        /// <summary>
        /// 仲間が選んだスキル
        /// </summary>
        public void ReserveButton(eUILANE uilane, PlayerSkill skill)
        {
            LaneSkill lane;
            if (!m_laneSkills.TryGetValue(uilane, out lane))
            {
                return;
            }
            lane.Skill = skill;
            lane.IsDecided = false;
            // Shows the teammate's skill name with the reserved mark spr0 on and the decided mark
            // spr1 off.
            lane.List.FindByName("text0").GetComponent<UILabel>().text = skill.GetSkillNameAndLvString();
            lane.List.FindByName("spr0").SetActive(true);
            lane.List.FindByName("spr1").SetActive(false);
        }

        /// <summary>
        /// 仲間がスキルを決定した
        /// </summary>
        public void DecidedButton(eUILANE uilane)
        {
            LaneSkill lane;
            if (!m_laneSkills.TryGetValue(uilane, out lane))
            {
                return;
            }
            lane.IsDecided = true;
            // Replaces the reserved mark with the decided mark.
            lane.List.FindByName("spr0").SetActive(false);
            lane.List.FindByName("spr1").SetActive(true);
        }

        /// <summary>
        /// 自分の通常攻撃が決まった (オート・時間切れ)
        /// </summary>
        public void DecidedNormalAttackSkill(PlayerSkill skill)
        {
            // The normal attack's name goes to the panel's own text0 label, and every button is
            // unmarked and disabled.
            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = skill.GetSkillNameAndLvString();
            foreach (CommandButton button in m_buttons)
            {
                button.SetMark(false, false);
                button.SetEnable(false);
            }
        }

        /// <summary>
        /// 仲間のスキル表示を閉じる (シャッフル・ターンの始め)
        /// </summary>
        public void CloseSkill(eUILANE uilane)
        {
            LaneSkill lane;
            if (!m_laneSkills.TryGetValue(uilane, out lane))
            {
                return;
            }
            // Resets the lane to a new PlayerSkill with a blank label and both marks off.
            lane.Skill = new PlayerSkill();
            lane.IsDecided = false;
            lane.List.FindByName("text0").GetComponent<UILabel>().text = string.Empty;
            lane.List.FindByName("spr0").SetActive(false);
            lane.List.FindByName("spr1").SetActive(false);
        }

        /// <summary>
        /// キャラの列を出さない (トレーニングで使えないクラス)
        /// </summary>
        public void SetHide(byte localNpcID, eCLASS classCode)
        {
            // A class is stored only once, even if SetHide is called again.
            if (!m_hide.Contains(classCode))
            {
                m_hide.Add(classCode);
            }
            foreach (CommandButton button in m_buttons)
            {
                // The row is hidden right away by character id; later calls to UpdateButtonState
                // keep it hidden through m_hide.
                if (button.LocalNpcID == localNpcID)
                {
                    button.Root.SetActive(false);
                }
            }
        }

        public void SetDead(eCLASS classCode, bool flag)
        {
            // The flag takes effect at the next UpdateButtonState call.
            m_dead[classCode] = flag;
        }

        public void SetAbnormal(eCLASS classCode, bool flag)
        {
            // Same as SetDead: the flag is applied at the next UpdateButtonState.
            m_abnormal[classCode] = flag;
        }

        /// <summary>
        /// オートで選べるボタン
        /// </summary>
        public List<CommandButtonInfo> GetActiveCommandButton()
        {
            List<CommandButtonInfo> list = new List<CommandButtonInfo>();
            foreach (CommandButton button in m_buttons)
            {
                // Reads the enabled state left by the last UpdateButtonState or SetEnable call, so
                // cost and flags come from that moment.
                if (button.Button.isEnabled && button.Skill.m_skillid != 0)
                {
                    CommandButtonInfo info = new CommandButtonInfo();
                    info.skillButtonComponent = button;
                    info.SetSkill = button.Skill;
                    list.Add(info);
                }
            }
            return list;
        }

        /// <summary>
        /// 自分のキャラがスキルを撃った: 決定済みの印を消す
        /// </summary>
        public void LaunchCommand()
        {
            foreach (CommandButton button in m_buttons)
            {
                // Only decided buttons are cleared; buttons that are reserved but not decided keep
                // their mark.
                if (button.IsDecided)
                {
                    button.SetMark(false, false);
                }
            }
        }

        #endregion

        #region ベット

        public void SetBetButtonActive(eUILANE uilane, bool flag)
        {
            LaneSkill lane;
            if (m_laneSkills.TryGetValue(uilane, out lane))
            {
                // Each lane's bet button is button0 inside that lane's list; lanes other than left
                // and right are ignored.
                lane.List.FindByName("button0").SetActive(flag);
            }
        }

        /// <summary>
        /// ベットしたスキルの表示を隠す・出す
        /// </summary>
        public void SetBetSkillHide(eUILANE uilane, bool flag)
        {
            LaneSkill lane;
            if (m_laneSkills.TryGetValue(uilane, out lane))
            {
                // spr2 shows only when the display is not being hidden and the player has bet on
                // this lane.
                lane.List.FindByName("spr2").SetActive(!flag && m_player.IsBet(uilane));
            }
        }

        /// <summary>
        /// fromのプレイヤーがtoのレーンにベットした
        /// </summary>
        public void ToBet(eUILANE from, eUILANE to)
        {
            LaneSkill lane;
            if (m_laneSkills.TryGetValue(to, out lane))
            {
                // Writes the betting player's lane name into text1, the same label that UpdateBet
                // fills with counts.
                lane.List.FindByName("text1").GetComponent<UILabel>().text = from.ToString();
            }
        }

        /// <summary>
        /// ベットの数をレーン毎に出す
        /// </summary>
        public void UpdateBet(Dictionary<eLANETYPE, List<eLANETYPE>> bets)
        {
            foreach (PlayerController player in G.g_stageTask.m_players.Values)
            {
                LaneSkill lane;
                // Only the left and right lanes have displays, so players in any other screen lane
                // are skipped.
                if (!m_laneSkills.TryGetValue(player.userinfo.uilane, out lane))
                {
                    continue;
                }
                List<eLANETYPE> from;
                // Counts the lanes betting on this player's lane; for example, two entries show
                // "2" and none shows a blank label.
                int count = bets.TryGetValue(player.userinfo.lane, out from) ? from.Count : 0;
                lane.List.FindByName("text1").GetComponent<UILabel>().text = count > 0 ? count.ToString() : string.Empty;
            }
        }

        #endregion

        #region アリーナの前衛交代

        public void SetExchangeFront(eCLASS classCode)
        {
            m_exchangeFront = classCode;
            UpdateExchange();
        }

        public void SetExchangeNext(eCLASS classCode)
        {
            m_exchangeNext = classCode;
            UpdateExchange();
        }

        public void ResetExchange()
        {
            // Dropping the pending choice sets next equal to front, which hides the next mark.
            m_exchangeNext = m_exchangeFront;
            UpdateExchange();
        }

        /// <summary>
        /// 前衛のキャラと次に前に出るキャラに印を付ける
        /// </summary>
        private void UpdateExchange()
        {
            for (int i = 0; i < ClassOrder.Length; i++)
            {
                Art_GameObjectList character = m_GameObjectList.FindByName("list" + i).GetComponent<Art_GameObjectList>();
                character.FindByName("spr0").SetActive(ClassOrder[i] == m_exchangeFront);
                // spr0 marks the front class; spr1 marks the next class only when it differs from
                // the front.
                character.FindByName("spr1").SetActive(ClassOrder[i] == m_exchangeNext && m_exchangeNext != m_exchangeFront);
            }
        }

        #endregion

        #region 入力時間

        /// <summary>
        /// 入力の始まり: ボタンを押せるようにして、入力時間のゲージを満たす (オートならゲージは出さない)
        /// </summary>
        public void SetCommandInputTime(bool isAuto, float inputTime)
        {
            // A time of zero or less becomes 1, so UpdateGauge never divides by zero or a
            // negative.
            m_inputTime = inputTime <= 0.0f ? 1.0f : inputTime;
            GameObject gauge = m_GameObjectList.FindByName("spr0");
            gauge.SetActive(!isAuto);
            gauge.GetComponent<UISprite>().fillAmount = 1.0f;
            SetCommandButtonAllEnable(true);
        }

        public void UpdateGauge(float leftTime)
        {
            // Fill is remaining time over full time, clamped to 0..1; for example, 3 of 10 seconds
            // left gives 0.3.
            m_GameObjectList.FindByName("spr0").GetComponent<UISprite>().fillAmount = Mathf.Clamp01(leftTime / m_inputTime);
        }

        /// <summary>
        /// 入力の終わり: ボタンを押せなくして、ゲージを空にする
        /// </summary>
        public void EndCommandInput(Action action = null)
        {
            SetCommandButtonAllEnable(false);
            UpdateGauge(0.0f);
            if (action != null)
            {
                // The callback runs straight after the buttons are disabled and the gauge is
                // emptied.
                action();
            }
        }

        #endregion

        #region 演出

        public void PlaySkillCommandsTween(eSKILLCOMMAND_TWEEN type, Action action = null)
        {
            NowTweenState = type;
            // tween0 is the up tween and tween1 the down tween. NowTweenState is set first, so the
            // deal coroutines can skip a repeated UP.
            m_GameObjectList.FindByName(type == eSKILLCOMMAND_TWEEN.UP ? "tween0" : "tween1").GetComponent<Art_UIPlayTweens>().Play();
            if (action != null)
            {
                // The callback runs at once and does not wait for the tween.
                action();
            }
        }

        public void PlayCutinOpen()
        {
            m_GameObjectList.FindByName("tween2").GetComponent<Art_UIPlayTweens>().Play();
        }

        public void PlayCutinClose()
        {
            m_GameObjectList.FindByName("tween3").GetComponent<Art_UIPlayTweens>().Play();
        }

        /// <summary>
        /// 最初のターン: コマンドを出してスキルを1枚ずつ配る
        /// </summary>
        public IEnumerator FirstTurnDealRendition()
        {
            PlaySkillCommandsTween(eSKILLCOMMAND_TWEEN.UP);
            UpdateButton(m_player);
            // Deal runs on the data-load manager's coroutine host, and this coroutine waits until
            // it ends.
            yield return G.dataloadManager.StartCoroutine(Deal());
        }

        /// <summary>
        /// 2ターン目から: 配り直したスキルをボタンに置く
        /// </summary>
        public IEnumerator AfterSecondTurnDealRendition()
        {
            // UP is played only when the panel is not already up.
            if (NowTweenState != eSKILLCOMMAND_TWEEN.UP)
            {
                PlaySkillCommandsTween(eSKILLCOMMAND_TWEEN.UP);
            }
            UpdateButton(m_player);
            yield return G.dataloadManager.StartCoroutine(Deal());
        }

        /// <summary>
        /// オートの時は配る演出を待たない
        /// </summary>
        public IEnumerator AfterSecondTurnDealRenditionForAuto()
        {
            if (NowTweenState != eSKILLCOMMAND_TWEEN.UP)
            {
                PlaySkillCommandsTween(eSKILLCOMMAND_TWEEN.UP);
            }
            UpdateButton(m_player);
            // Places the skills without running Deal, so there is no wait.
            yield break;
        }

        private IEnumerator Deal()
        {
            foreach (CommandButton button in m_buttons)
            {
                // Hidden rows are skipped without a wait, so each shown button adds DEAL_TIME; six
                // shown buttons take about 0.6 seconds.
                if (!button.Root.activeSelf)
                {
                    continue;
                }
                Art_UIPlayTweens tween = button.Root.GetComponent<Art_UIPlayTweens>();
                if (tween != null)
                {
                    tween.Play();
                }
                yield return new WaitForSeconds(DEAL_TIME);
            }
        }

        #endregion

        public void CleanUp()
        {
            if (m_PnlCommandInput != 0)
            {
                // The panel is removed once and its id zeroed, so a second CleanUp leaves the UI
                // alone. The button and lane lists are emptied in either case.
                G.g_stageTask.m_uiManager.remove(m_PnlCommandInput);
                m_PnlCommandInput = 0;
            }
            m_buttons.Clear();
            m_laneSkills.Clear();
        }
    }
}
