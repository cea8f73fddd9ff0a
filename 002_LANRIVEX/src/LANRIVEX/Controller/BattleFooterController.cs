/*
 * Drives the battle footer panel: a row of up to ten cost slots with a remaining-cost label, an
 * auto button, and a shuffle button with a reload gauge. Initialize must run first, because it
 * loads the panel, caches the cost list and wires both buttons to the stage task. Every other
 * method finds its children through those cached lists. The cost methods share one layout: slots
 * start at spr1 and count upward, and the slots to be spent are always taken from the top end.
 * Shuffle state goes through PlayShuffleTween, which remembers the last tween so a repeated close
 * is skipped, and through SetShuffleButtonEnable, which also requires the shuffle feature to be
 * unlocked.
 */
using System;
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// プランニング入力画面コントローラー
    /// </summary>
    public class BattleFooterController
    {
        /// <summary>
        /// シャッフルTween
        /// </summary>
        public enum eSHUFFLE_TWEEN : byte
        {
            OPEN,
            CLOSE,
        }


        /// <summary>
        /// 始めのコストの種類 (値がコスト)
        /// </summary>
        public enum eCOSTTYPE : byte
        {
            /// <summary>
            /// Each value is also the starting cost, so Initialize(eCOSTTYPE) casts it to byte and
            /// ARENA starts with 3 lit slots.
            /// </summary>
            ARENA = 3,
        }

        /// <summary>
        /// PrefabID
        /// </summary>
        private ushort m_PnlBattleFooter = 0;

        /// <summary>
        /// GameObject
        /// </summary>
        private Art_GameObjectList m_GameObjectList = null;

        /// <summary>
        /// コスト部分GameObjectList
        /// </summary>
        private Art_GameObjectList m_CostGameObjectList = null;

        ///<summary>
        /// 友達オベリスクノード
        /// </summary>
        public UnityEngine.GameObject FriendObeliskNode { get; private set; }

        // 最後に再生したTween
        private eSHUFFLE_TWEEN LastTween = eSHUFFLE_TWEEN.OPEN;

        /// <summary>
        /// プランニング入力画面の初期化を行います
        /// </summary>
        /// <returns></returns>
        public bool Initialize(byte cost)
        {
            // addPanel returns 0 when the prefab cannot be loaded, and that is treated as failure.
            // The ID is kept so the panel's transform can be looked up.
            m_PnlBattleFooter = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_BattleFooter");
            if (m_PnlBattleFooter == 0)
            {
                TriLogger.Log("Pre_Pnl_BattleFooter prefab none");
                return false;
            }
            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_PnlBattleFooter).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.Log("Pre_Pnl_BattleFooter GameObjectList none");
                return false;
            }
            else
            {
                // list0 holds the cost slots spr1 to spr10 and the remaining-cost label text2. All
                // the cost methods work through this list.
                m_CostGameObjectList = m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>();
                if (m_CostGameObjectList == null)
                {
                    TriLogger.Log("Pre_Pnl_BattleFooter list0 none");
                    return false;
                }
                // 受け渡して来たコストに応じて配置と初期化を行う
                for (byte i = 1; i <= 10; i++)
                {
                    // First, every one of the ten slots is stopped and hidden so that no blink or
                    // lit slot is left over. The next loop then lights spr1 through spr{cost}; for
                    // example, a cost of 3 leaves spr1 to spr3 visible.
                    m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().enabled = false;
                    m_CostGameObjectList.FindByName("spr" + i).SetActive(false);
                }
                for (byte i = 1; i <= cost; i++)
                {
                    m_CostGameObjectList.FindByName("spr" + i).SetActive(true);
                }
                m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = cost.ToString();

                // ボタンコールバックの登録
                EventDelegate.Add(m_GameObjectList.FindByName("button0").GetComponent<UIButton>().onClick, G.g_stageTask.OnPushAuto);
                EventDelegate.Add(m_GameObjectList.FindByName("button1").GetComponent<UIButton>().onClick, G.g_stageTask.OnPushShuffle);

                // Turn 0 shows a full gauge while the feature is unlocked, and the CLOSE tween
                // disables the shuffle button. This CLOSE is not skipped, because LastTween starts
                // as OPEN.
                SetShuffleReloadTurn(0);
                PlayShuffleTween(eSHUFFLE_TWEEN.CLOSE);

                // 友達オベリスクノードの取得
                FriendObeliskNode = m_GameObjectList.FindByName("pos0");

                return true;
            }
        }

        public bool Initialize(eCOSTTYPE cost)
        {
            // The enum value is the cost itself, so ARENA initializes with 3 slots.
            return Initialize((byte)cost);
        }

        /// <summary>
        /// シャッフルボタン有効フラグの更新を行います
        /// </summary>
        /// <param name="flag">シャッフル有効フラグ</param>
        private void SetShuffleButtonEnable(bool flag)
        {
            // The button is usable only when the caller asks for it and the shuffle feature is
            // unlocked. Otherwise its input, collider and look are all switched to disabled.
            if (flag && G.RestrictionFeature.IsUnlockShuffleFeature)
            {
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().enabled = true;
                m_GameObjectList.FindByName("button1").GetComponent<BoxCollider>().enabled = true;
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().enabled = false;
                m_GameObjectList.FindByName("button1").GetComponent<BoxCollider>().enabled = false;
                m_GameObjectList.FindByName("button1").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            }
        }

        /// <summary>
        /// あと何さんで敵のスキルを打ち消せるかの表示を行います
        /// </summary>
        /// <param name="turn">あと何さんで敵のスキルを打ち消せるか</param>
        public void SetShuffleReloadTurn(byte turn)
        {
            if (G.RestrictionFeature.IsUnlockShuffleFeature)
            {
                m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = turn.ToString();
                // turn is promoted to int, so the gauge fills in thirds as the wait shrinks: turn
                // 0 gives 0.999, turn 1 gives 0.666 and turn 3 gives 0.
                var fillAmmount = 0.333f * (3 - turn);
                m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().fillAmount = fillAmmount;
            }
            else
            {
                //解除イベントシナリオ再生前まで
                m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = "-";
                // While the feature is locked, the gauge shows full with a dash instead of a
                // count.
                var fillAmmount = 1f;
                m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().fillAmount = fillAmmount;
            }
        }

        /// <summary>
        /// シャッフル関連GameObjectのTweenの再生を試みます
        /// </summary>
        /// <param name="tween">再生したいTween種別</param>
        public void PlayShuffleTween(eSHUFFLE_TWEEN tween, Action action = null)
        {
            switch (tween)
            {
                case eSHUFFLE_TWEEN.OPEN:
                    // OPEN plays tween2. Only when it finishes does it enable the shuffle button,
                    // and only if the current turn's ShuffleReloadTurn is 0 or less; after that it
                    // runs the caller's action.
                    m_GameObjectList.FindByName("tween2").GetComponent<Art_UIPlayTweens>().Play(() =>
                    {
                        // シャッフル待機ターンが０なら
                        if (G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn <= 0)
                        {
                            SetShuffleButtonEnable(true);
                        }
                        else
                        {
                            SetShuffleButtonEnable(false);
                        }

                        // 引数で指定があればコールバック実行
                        if (action != null)
                        {
                            action();
                        }
                    });
                    break;
                case eSHUFFLE_TWEEN.CLOSE:

                    // すでに閉じたときは入ってくるな
                    if (LastTween == tween)
                    {
                        // A repeated CLOSE returns here without replaying tween3, without updating
                        // LastTween and without calling action.
                        return;
                    }

                    // The button is disabled at once, before tween3 starts, so it cannot be
                    // pressed while the panel closes.
                    SetShuffleButtonEnable(false);

                    m_GameObjectList.FindByName("tween3").GetComponent<Art_UIPlayTweens>().Play(action);
                    break;
            }

            // LastTween records the request as soon as the tween starts, not when it ends.
            LastTween = tween;
        }

        /// <summary>
        /// 必要なコスト分を選択中にします
        /// </summary>
        /// <param name="cost">総コスト</param>
        /// <param name="selectcost">選択中のコスト</param>
        public void SelectCost(byte cost, byte selectcost)
        {
            // All lit slots first have their blink reset and stopped, which clears any earlier
            // selection.
            for (byte i = 1; i <= cost; i++)
            {
                m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().enabled = false;
            }
            // 使用予定コストの終端
            byte endcost = (byte)(cost - selectcost);
            // The selected slots are the top selectcost ones, spr{endcost+1} to spr{cost}. With
            // cost 5 and selectcost 2, endcost is 3, spr4 and spr5 blink and the label reads 3.
            // Hidden slots are skipped, and the byte subtraction wraps if selectcost exceeds cost.
            for (byte i = 1; i <= selectcost; i++)
            {
                // 非アクティブのなら分岐
                if (!m_CostGameObjectList.FindByName("spr" + (endcost + i)).activeSelf)
                {
                    continue;
                }
                m_CostGameObjectList.FindByName("spr" + (endcost + i)).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + (endcost + i)).GetComponent<TweenAlpha>().enabled = true;
            }

            m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = endcost.ToString();
        }

        /// <summary>
        /// 選択中のコストを使用済みにします
        /// </summary>
        /// <param name="cost">総コスト</param>
        /// <param name="selectcost">選択中のコスト</param>
        public void UseCost(byte cost, byte selectcost)
        {
            // This uses the same top-end range as SelectCost, so the same arguments hide exactly
            // the slots that were blinking and set the label to the remaining cost.
            byte endcost = (byte)(cost - selectcost);
            for (byte i = 1; i <= selectcost; i++)
            {
                if (!m_CostGameObjectList.FindByName("spr" + (endcost + i)).activeSelf)
                {
                    continue;
                }
                m_CostGameObjectList.FindByName("spr" + (endcost + i)).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + (endcost + i)).GetComponent<TweenAlpha>().enabled = false;

                m_CostGameObjectList.FindByName("spr" + (endcost + i)).SetActive(false);
            }
            m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = endcost.ToString();
        }

        /// <summary>
        /// コストの更新を行います
        /// </summary>
        /// <param name="cost">総コスト</param>
        public void UpdateCost(byte cost)
        {
            // Relights spr1 through spr{cost} with their blink reset. Slots above cost are left as
            // they are.
            for (byte i = 1; i <= cost; i++)
            {
                m_CostGameObjectList.FindByName("spr" + i).GetComponent<TweenAlpha>().ResetToBeginning();
                m_CostGameObjectList.FindByName("spr" + i).SetActive(true);
            }
            m_CostGameObjectList.FindByName("text2").GetComponent<UILabel>().text = (cost).ToString();
        }

        /// <summary>
        /// オートを無効にします
        /// </summary>
        public void AutoOff()
        {
            // Auto input is blocked, but the button stays visible with its disabled look;
            // AutoDisable hides the button instead.
            m_GameObjectList.FindByName("button0").GetComponent<UIButton>().enabled = false;
            m_GameObjectList.FindByName("button0").GetComponent<BoxCollider>().enabled = false;
            m_GameObjectList.FindByName("button0").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
        }

        /// <summary>
        /// シャッフルを無効にします
        /// </summary>
        public void ShuffleOff()
        {
            // The OPEN completion first sets the button from the reload turn, and this action then
            // runs after it and disables the button, so the button always ends disabled.
            PlayShuffleTween(eSHUFFLE_TWEEN.OPEN, () =>
            {
                SetShuffleButtonEnable(false);
            });
        }

        public void AutoDisable()
        {
            m_GameObjectList.FindByName("button0").SetActive(false);
        }

        /// <summary>
        /// オートをオンにします
        /// </summary>
        public void AutoOn()
        {
            // Sets the toggle on and shows the pressed look. The button's enabled state is not
            // changed.
            m_GameObjectList.FindByName("button0").GetComponent<UIToggle>().value = true;
            m_GameObjectList.FindByName("button0").GetComponent<UIButton>().SetState(UIButtonColor.State.Pressed, true);
        }
    }
}
