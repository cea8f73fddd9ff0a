/*
 * Drives the battle header panel by forwarding turn, reward, PvP gauge and turn-limit updates to a
 * BattleHeaderComponent attached to the loaded panel. Initialize must run before any other call,
 * because every method goes through that component. The header also owns the in-battle status
 * screen: AddBattleStatus creates it, the menu button toggles it, and a CLOSE header tween closes
 * it and runs skipCloseAction. Both the menu toggle and the close path read BattleStatus, so
 * AddBattleStatus must have been called before either of them.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// バトル画面ヘッダーのコントローラです
    /// </summary>
    public class BattleHeaderController
    {
        /// <summary>
        /// OPEN and CLOSE are declared here, but PlayTween takes
        /// BattleHeaderComponent.eAnimationType instead.
        /// </summary>
        public enum eBATTLEHEADER_TWEEN : byte
        {
            OPEN,
            CLOSE,
        }

        /// <summary>
        /// PrefabID
        /// </summary>
        private ushort m_PnlBattleHeader = 0;

        /// <summary>
        /// GameObject
        /// </summary>
        private Art_GameObjectList m_GameObjectList = null;

        /// <summary>
        /// バトル中のステータス表示
        /// </summary>
        public BattleStatusController BattleStatus;

        /// <summary>
        /// The component attached to the header panel in Initialize; every label, tween and button
        /// method forwards to it.
        /// </summary>
        private BattleHeaderComponent component;

        /// <summary>
        /// スキップボタン押下時の追加アクション
        /// </summary>
        public Action skipCloseAction;

        /// <summary>
        /// バトル画面ヘッダーの初期化を行います
        /// </summary>
        public bool Initialize(byte nowturn, byte maxturn, UInt32 gold = 0, byte dropnum = 0, byte wingnum = 0)
        {
            // ヘッダーのPrefabのプッシュ
            m_PnlBattleHeader = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_BattleHeader");
            // addPanel returns 0 on failure. In that case no component is attached and component
            // stays null.
            if (m_PnlBattleHeader == 0)
            {
                TriLogger.Log("Pre_Pnl_BattleHeader prefab none");
                return false;
            }

            // A new BattleHeaderComponent is attached to the panel's GameObject and kept for all
            // later calls.
            component = G.g_stageTask.m_uiManager.getGameObject(m_PnlBattleHeader).AddComponent<BattleHeaderComponent>();

            // Seeds every label from the arguments. UpdateNowTurn also plays the turn-change
            // tween, so that tween plays during setup too.
            UpdateNowTurn(nowturn);
            UpdateMaxTurn(maxturn);
            UpdateGold(gold);
            UpdateDropNum(dropnum);
            UpdateWingNum(wingnum);
            // The menu button toggles the status screen through OpenBattleStatus.
            component.OnPushMenu = OpenBattleStatus;

            return true;
        }

        private void OpenBattleStatus()
        {
            // Toggles based on IsOpen. While the status screen is mid-tween its Open and Close
            // return early, so extra presses do nothing until the tween ends.
            if (BattleStatus.IsOpen)
            {
                BattleStatus.Close();
            }
            else
            {
                BattleStatus.Open();
            }
        }

        /// <summary>
        /// スキップボタンの表示有無を変更する
        /// </summary>
        /// <param name="flag"></param>
        public void SetActiveSkipButton(bool flag)
        {
            component.SetActiveSkipButton(flag);
        }

        public void SetSkipAction(Action action)
        {
            // Replaces any handler previously assigned to the component's OnPushSkip.
            component.OnPushSkip = action;
        }

        /// <summary>
        /// バトル中ステータスの初期化を組み込みます
        /// </summary>
        /// <returns></returns>
        public bool AddBattleStatus(Dictionary<LANRIVEX.Units.eLANETYPE,PlayerController> players)
        {
            // バトル中のステータスを表示する
            BattleStatus = new BattleStatusController();
            // On failure this returns false, but BattleStatus still holds the new instance.
            if (!BattleStatus.Initialize(players))
            {
                return false;
            }

            // アリーナ以外ならPvP関連を無効にしておく
            if(!G.g_stageTask.IsArena)
            {
                // The PvP parts of the status screen are disabled for every stage that is not an
                // arena.
                BattleStatus.DisablePvP();
            }
            return true;
        }

        /// <summary>
        /// 現在ターン数を更新する
        /// </summary>
        /// <param name="turn"></param>
        public void UpdateNowTurn(byte turn)
        {
            component.UpdateLabel(BattleHeaderComponent.eLabel.NOWTURN, turn.ToString());
            component.PlayTween(BattleHeaderComponent.eAnimationType.TURNCHANGE);
        }

        /// <summary>
        /// 最大ターン数を更新する
        /// </summary>
        /// <param name="turn"></param>
        private void UpdateMaxTurn(byte turn)
        {
            // Private because the only caller is Initialize, so the maximum turn is set once.
            component.UpdateLabel(BattleHeaderComponent.eLabel.MAXTURN, turn.ToString());
        }

        /// <summary>
        /// 獲得G数を更新する
        /// </summary>
        /// <param name="gold"></param>
        public void UpdateGold(UInt32 gold)
        {
            component.UpdatePvELabel(BattleHeaderPvEComponent.eLabel.GOLD, gold.ToString());
        }

        /// <summary>
        /// 宝箱獲得数を更新する
        /// </summary>
        /// <param name="dropnum"></param>
        public void UpdateDropNum(byte dropnum)
        {
            component.UpdatePvELabel(BattleHeaderPvEComponent.eLabel.TREASURE, dropnum.ToString());
        }

        /// <summary>
        /// 獲得翼石数を更新する
        /// </summary>
        /// <param name="wingnum"></param>
        public void UpdateWingNum(byte wingnum)
        {
            component.UpdatePvELabel(BattleHeaderPvEComponent.eLabel.WING, wingnum.ToString());
        }

        public void PlayTween(BattleHeaderComponent.eAnimationType tween, Action action = null)
        {
            // 引数が閉じると同義のTweenなら
            if (tween == BattleHeaderComponent.eAnimationType.CLOSE)
            {
                // バトル中ステータスを閉じる
                if (BattleStatus.IsOpen)
                {
                    // A header CLOSE closes the status screen if it is open and then runs
                    // skipCloseAction, both before the header tween starts.
                    BattleStatus.Close();
                }

                if (skipCloseAction != null)
                {
                    skipCloseAction();
                }
            }

            // action is passed to the component for every tween type, not only CLOSE.
            component.PlayTween(tween, action);
        }

        public void CleanUp()
        {
            // Removes only the header panel; the status screen panel has its own CleanUp.
            G.g_stageTask.m_uiManager.remove(m_PnlBattleHeader);
        }

        public void SetMenuActive(bool flag)
        {
            component.SetMenuActive(flag);
        }

        /// <summary>
        /// ヘッダー種別を設定する
        /// </summary>
        /// <param name="type"></param>
        public void SetBattleHeader(BattleHeaderComponent.eHeaderType type)
        {
            component.SetHeaderType(type);
        }

        public void UpdateTired(BattleHeaderPvPComponent.eTeamColor team,float ratio)
        {
            component.UpdateTired(team, ratio);
        }

        /// <summary>
        /// ヘッダーゲージの更新
        /// </summary>
        /// <param name="team"></param>
        /// <param name="ratio"></param>
        public void UpdatePvPGauge(BattleHeaderPvPComponent.eTeamColor team,float ratio)
        {
            component.UpdatePvPGauge(team, ratio);
        }

        public UnityEngine.Transform GetTiredGauge(BattleHeaderPvPComponent.eTeamColor team)
        {
            return component.GetTiredGauge(team);
        }

        public void SetLimitTurn(byte turn)
        {
            component.SetLimitTurn(turn);
            //turnが1ターンなら強い点滅を、それ以降なら弱い点滅を選択する。
            if(turn == 1)
            {
                // Turn 1 gets the strong blink. Any other value, 0 included, gets the small one.
                component.SetBlink(BattleHeaderComponent.eBlink.STRONG);
            }
            else
            {
                component.SetBlink(BattleHeaderComponent.eBlink.SMALL);
            }
        }
    }
}
