/*
 * Runs the in-battle status screen: player and enemy status entries, PvP figures, and a boss gauge
 * group with HP, barrier, fatigue and buff icons. Initialize loads the panel, attaches a
 * BattleStatusComponent, fills the player entries and builds the boss gauge; most other methods
 * forward straight to that component. Open and Close play the screen's tweens with IsPlayTween as
 * a lock. TweenEnd finishes each tween by setting IsOpen and the buttons, and in non-arena boss
 * battles it swaps the on-field enemy HP bars for the boss gauge. Giving up goes through a
 * confirmation dialog tracked by IsShowGiveup so that ForceClose can dismiss it.
 */
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// バトル中ステータス画面コントローラー
    /// </summary>
    public class BattleStatusController
    {
        /// <summary>
        /// PrefabID
        /// </summary>
        private ushort m_PnlBattleStatus = 0;

        /// <summary>
        /// ステータス用コンポーネントの保持
        /// </summary>
        private BattleStatusComponent battleStatusComponent;

        /// <summary>
        /// GameObject
        /// </summary>
        private Art_GameObjectList m_BossGaugeObjectList = null;

        /// <summary>
        /// ボスゲージUIWidget
        /// </summary>
        private UIWidget m_BossGaugeWidget = null;

        /// <summary>
        /// バフ状態保持
        /// </summary>
        private List<StatusIcon> m_Buffs;

        /// <summary>
        /// Tween再生中フラグ
        /// </summary>
        private bool IsPlayTween;

        /// <summary>
        /// ギブアップ確認表示中フラグ
        /// </summary>
        private bool IsShowGiveup;

        /// <summary>
        /// 初期化を行います
        /// </summary>
        /// <returns></returns>
        public bool Initialize(Dictionary<eLANETYPE, PlayerController> players)
        {
            // ステータスプレハブのプッシュ
            m_PnlBattleStatus = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_BattleStatus");
            // addPanel returns 0 when the prefab cannot be loaded.
            if (m_PnlBattleStatus == 0)
            {
                TriLogger.Log("pre_Pnl_BattleStatus prefab none");
                return false;
            }

            battleStatusComponent = G.g_stageTask.m_uiManager.getGameObject(m_PnlBattleStatus).AddComponent<BattleStatusComponent>();
            if (battleStatusComponent == null)
            {
                return false;
            }

            // プレイヤーのステータスを代入する
            foreach (var player in players.Values)
            {
                // Each player's entry is keyed by its UI lane and then filled from its character
                // model.
                battleStatusComponent.AddPlayerStatus(player.userinfo.uilane, player);
                battleStatusComponent.UpdateStatus(player.userinfo.uilane, player.character);
            }

            // The boss gauge group is added under the component's BossGaugeNode.
            ushort bossgaugepanel = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_bossGauge", battleStatusComponent.BossGaugeNode.transform, string.Empty);
            m_BossGaugeObjectList = G.g_stageTask.m_uiManager.getTransform(bossgaugepanel).GetComponent<Art_GameObjectList>();

            if(m_BossGaugeObjectList != null)
            {
                // Sets the starting state: HP fill full, node1 empty, the barrier group list0
                // hidden with its icon1 fill at 0, and the fatigue fill at 0.
                m_BossGaugeObjectList.FindByName("node0").GetComponent<UISprite>().fillAmount = 1;
                m_BossGaugeObjectList.FindByName("node1").GetComponent<UISprite>().fillAmount = 0;
                // 破棄と同時に非アクティブにしておく
                m_BossGaugeObjectList.FindByName("list0").SetActive(false);
                m_BossGaugeObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon1").GetComponent<UISprite>().fillAmount = 0;

                m_BossGaugeObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>().fillAmount = 0;

                // バフ情報を保持する
                m_Buffs = new List<StatusIcon>();
                // Collects buff slots from icon1 to icon8 and skips any that are missing. Each
                // slot keeps its icon and child count sprite, both hidden until UpdateBossBuffs
                // shows them.
                for (int i = 1; i <= 8; i++)
                {
                    if (m_BossGaugeObjectList.FindByName("icon" + i) == null)
                    {
                        continue;
                    }
                    StatusIcon eachstatusicon = new StatusIcon();
                    eachstatusicon.m_icon = m_BossGaugeObjectList.FindByName("icon" + i).GetComponent<UISprite>();
                    eachstatusicon.m_turn = m_BossGaugeObjectList.FindByName("icon" + i).FindChild("count").GetComponent<UISprite>();

                    eachstatusicon.m_icon.gameObject.SetActive(false);
                    eachstatusicon.m_turn.gameObject.SetActive(false);

                    m_Buffs.Add(eachstatusicon);
                }

                m_BossGaugeWidget = G.g_stageTask.m_uiManager.getTransform(bossgaugepanel).GetComponent<UIWidget>();
                // The gauge starts fully transparent. TweenEnd makes it visible only while the
                // screen is open in a non-arena boss battle.
                m_BossGaugeWidget.alpha = 0;

            }


            // アリーナかRAIDボスではない場合はギブアップボタンも無効にしておく
            if (G.g_stageTask.IsArena)
            {
                // Give-up is hidden in arenas and in ZAKO_RAID stages that are not the boss; only
                // the other stages get the ShowGiveUp handler.
                battleStatusComponent.SetActiveGiveup(false);
            }
            else if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.ZAKO_RAID && !G.g_stageTask.IsBoss)
            {
                battleStatusComponent.SetActiveGiveup(false);
            }
            else
            {
                // 閉じるボタンのコールバック
                battleStatusComponent.PushGiveup = ShowGiveUp;
            }

            // The back button closes the screen through Close, which ignores presses during a
            // tween.
            battleStatusComponent.PushBack = Close;

            IsPlayTween = false;
            // The screen starts closed and unlocked.
            IsOpen = false;

            return true;
        }

        public void CleanUp()
        {
            G.g_stageTask.m_uiManager.remove(m_PnlBattleStatus);
        }

        /// <summary>
        /// ボタンの入力有無を変更する
        /// </summary>
        /// <param name="flag"></param>
        private void SetButtonEnable(bool flag)
        {
            // Both buttons follow flag, then give-up is forced off again under the same arena and
            // ZAKO_RAID rule as Initialize, so enabling never brings it back where it is barred.
            battleStatusComponent.SetActiveGiveup(flag);
            battleStatusComponent.SetActiveBack(flag);

            // アリーナかRAIDボスではない場合はギブアップボタンも無効にしておく
            if (G.g_stageTask.IsArena)
            {
                battleStatusComponent.SetActiveGiveup(false);
            }
            else if (G.g_stageTask.m_stage.stage_type == eSTAGETYPE.ZAKO_RAID && !G.g_stageTask.IsBoss)
            {
                battleStatusComponent.SetActiveGiveup(false);
            }
        }

        /// <summary>
        /// バトル中ステータスの開閉状態を取得する
        /// </summary>
        /// <returns></returns>
        public bool IsOpen
        {
            get;
            private set;
        }

        /// <summary>
        /// Tween完了時のコールバック
        /// </summary>
        /// <param name="flag"></param>
        private void TweenEnd(bool flag)
        {
            if (flag)
            {
                // ボス戦の場合はHPを可視化する
                if(!G.g_stageTask.IsArena && G.g_stageTask.IsBoss)
                {
                    // In non-arena boss battles, once the open tween is done the boss gauge
                    // becomes visible and tween8 plays.
                    m_BossGaugeWidget.alpha = 1;
                    m_BossGaugeObjectList.FindByName("tween8").GetComponent<Art_UIPlayTweens>().Play();
                }


                // 入力を有効にしておく
                SetButtonEnable(true);
                // 開くアニメーション完了コールバック
                IsOpen = true;
            }
            else
            {
                // ボス戦の場合はHPを不可視化
                if (!G.g_stageTask.IsArena && G.g_stageTask.IsBoss)
                {
                    // On close, tween9 plays, the on-field enemy HP bars come back and the gauge
                    // becomes transparent again, undoing what Open and the open branch did.
                    m_BossGaugeObjectList.FindByName("tween9").GetComponent<Art_UIPlayTweens>().Play();

                    //　では画面上のHPバーも復活
                    G.g_stageTask.m_enemies.SetActiveHp(true);
                    
                    // ボスゲージの透過を戻す
                    m_BossGaugeWidget.alpha = 0;
                }

                // 閉じるアニメーション完了コールバック
                IsOpen = false;
            }
            // The lock is released last, so Open and Close are accepted again only after this
            // state is set.
            IsPlayTween = false;
        }

        /// <summary>
        /// バトル中ステータス画面を開く
        /// </summary>
        public void Open()
        {
            // Tween中なら早期リターン
            if (IsPlayTween)
            {
                // Calls made during either tween are dropped, not queued.
                return;
            }
            // The lock is taken before the tween starts, and only TweenEnd releases it.
            IsPlayTween = true;

            // ボス戦の場合はHPを不可視化
            if (!G.g_stageTask.IsArena && G.g_stageTask.IsBoss)
            {
                //　バトル中ステータスにボスHPを表示しているので画面上のHPバーを不可視化
                G.g_stageTask.m_enemies.SetActiveHp(false);
            }

            // The buttons are enabled only in TweenEnd(true), after this tween ends.
            battleStatusComponent.PlayTween(BattleStatusComponent.eAnimationType.OPEN, ()=> 
            {
                TweenEnd(true);
            });
        }

        /// <summary>
        /// バトル中ステータス画面を閉じる
        /// </summary>
        public void Close()
        {
            if (IsPlayTween)
            {
                return;
            }
            // The cancel sound plays only when the close is accepted.
            G.audioManager.PlaySE((UInt16)eSEID.CANCEL, eSOUNDPRIORITY.SYSTEM_SE);
            IsPlayTween = true;
            // Buttons are disabled before the close tween so that no back or give-up press lands
            // mid-tween.
            SetButtonEnable(false);

            battleStatusComponent.PlayTween(BattleStatusComponent.eAnimationType.CLOSE, ()=>
            {
                TweenEnd(false);
            });
        }

        /// <summary>
        /// バトル中ステータスが開いている場合は閉じます
        /// </summary>
        public void ForceClose()
        {
            if (IsShowGiveup)
            {
                // An open give-up dialog is dismissed first.
                CommonUITask.CloseModalDialog();
            }

            if (IsOpen)
            {
                // Close still returns early while a tween runs. During the open tween IsOpen is
                // still false, so nothing closes then.
                Close();
            }
        }

        /// <summary>
        /// ステータスの更新を行う
        /// </summary>
        /// <param name="uilane"></param>
        /// <param name="character"></param>
        public void UpdateStatus(eUILANE uilane,PlayerModel character)
        {
            battleStatusComponent.UpdateStatus(uilane, character);
        }

        /// <summary>
        /// プレイヤーのPvE情報を更新する
        /// </summary>
        /// <param name="player"></param>
        public void UpdatePlayerStatus(PlayerController player)
        {
            // Forwards a single player; UpdateBattleStatus below passes a whole list to the
            // component's list overload.
            battleStatusComponent.UpdateBattleStatus(player);
        }

        /// <summary>
        /// バトル中ステータスの更新を適時行います
        /// </summary>
        public void UpdateBattleStatus(List<PlayerController> players)
        {
            battleStatusComponent.UpdateBattleStatus(players);
        }

        /// <summary>
        /// ボスゲージのHPを更新する
        /// </summary>
        /// <param name="LeftHpRatio"></param>
        public void UpdateBossHp(float LeftHpRatio)
        {
            // This method and the other boss gauge updaters do nothing if the gauge group was not
            // found in Initialize.
            if(m_BossGaugeObjectList == null)
            {
                return;
            }

            //HPゲージの更新
            m_BossGaugeObjectList.FindByName("node0").GetComponent<UISprite>().fillAmount = LeftHpRatio;
        }

        /// <summary>
        /// ボスゲージのバリアを更新する
        /// </summary>
        /// <param name="LeftHpBarrierRatio"></param>
        public void UpdateBossBarrier(float LeftHpBarrierRatio)
        {
            if (m_BossGaugeObjectList == null)
            {
                return;
            }

            // A ratio of 0 or less hides the barrier group list0. Any positive ratio shows it and
            // sets icon0's fill; for example, 0.4 fills 40 percent.
            if (LeftHpBarrierRatio <= 0)
            {
                m_BossGaugeObjectList.FindByName("list0").SetActive(false);
            }
            else
            {
                m_BossGaugeObjectList.FindByName("list0").SetActive(true);
                m_BossGaugeObjectList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon0").GetComponent<UISprite>().fillAmount = LeftHpBarrierRatio;
            }
        }

        /// <summary>
        /// ボスの疲労度ゲージを更新する
        /// </summary>
        /// <param name="LeftTiredRatio"></param>
        public void UpdateBossTired(float LeftTiredRatio)
        {
            if (m_BossGaugeObjectList == null)
            {
                return;
            }

            m_BossGaugeObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>().fillAmount = LeftTiredRatio;
            // The label shows the ratio times 100 followed by a percent sign, so 0.5 shows 50%.
            m_BossGaugeObjectList.FindByName("text1").GetComponent<UILabel>().text = (LeftTiredRatio*100).ToString()+"%";
        }

        /// <summary>
        /// ボスの名前を更新する
        /// </summary>
        public void UpdateBossName(string name)
        {
            if (m_BossGaugeObjectList == null)
            {
                return;
            }

            m_BossGaugeObjectList.FindByName("text0").GetComponent<UILabel>().text = name;
        }

        /// <summary>
        /// ボスの状態を更新する
        /// </summary>
        /// <param name="monster"></param>
        public void UpdateBossBuffs(UnitModel monster)
        {
            if (m_BossGaugeObjectList == null)
            {
                return;
            }

            // バフのアイコンをすべて非表示にする。
            foreach (var each in m_Buffs)
            {
                // Every slot is hidden first so that icons from the previous update do not remain.
                each.m_icon.gameObject.SetActive(false);
                each.m_turn.gameObject.SetActive(false);
            }

            int count = 0;
            // バフを表示していく
            foreach (var each in monster.Param.Buffs)
            {
                // Buffs fill the slots from the first one, debuffs continue after them, and any
                // beyond the slot count are dropped. When more than four icons end up shown,
                // tween6 plays; otherwise tween7 plays.
                if (count >= m_Buffs.Count)
                {
                    break;
                }
                m_Buffs[count].m_icon.gameObject.SetActive(true);
                // The sprite name is the effect type padded to three digits, then 0 if cancelable
                // or 1 if not. For example, a cancelable effect type 7 gives ico_status_007_0, and
                // the count sprite appends the turn number directly.
                byte effectType = (byte)each.m_effecttype;

                // バフ種別に応じて切り替える
                m_Buffs[count].m_icon.spriteName = "ico_status_" + effectType.ToString("D3") + "_" + ((each.m_cancelable) ? 0 : 1).ToString("D1");

                // ターン数の表示も行う。
                m_Buffs[count].m_turn.gameObject.SetActive(true);
                m_Buffs[count].m_turn.spriteName = "ico_status_nums_" + each.m_turn;

                ++count;
            }

            // デバフを表示していく
            foreach (var each in monster.Param.Debuffs)
            {
                if (count >= m_Buffs.Count)
                {
                    break;
                }
                m_Buffs[count].m_icon.gameObject.SetActive(true);
                // Debuffs use the same sprite naming as buffs.
                byte effectType = (byte)each.m_effecttype;

                // バフ種別に応じて切り替える
                m_Buffs[count].m_icon.spriteName = "ico_status_" + effectType.ToString("D3") + "_" + ((each.m_cancelable) ? 0 : 1).ToString("D1");

                // ターン数の表示も行う。
                m_Buffs[count].m_turn.gameObject.SetActive(true);
                m_Buffs[count].m_turn.spriteName = "ico_status_nums_" + each.m_turn;

                ++count;
            }

            // 結果
            if (count > 4)
            {
                // 結果に応じて画面を動かす
                m_BossGaugeObjectList.FindByName("tween6").GetComponent<Art_UIPlayTweens>().Play();
            }
            else
            {
                // 動かす必要がなければ戻す
                m_BossGaugeObjectList.FindByName("tween7").GetComponent<Art_UIPlayTweens>().Play();
            }
        }

        /// <summary>
        /// ボスが怒りモードならtrue
        /// </summary>
        /// <param name="flag"></param>
        public void SetAngryIcon(bool flag)
        {
            if (flag)
            {
                // true shows the shield sprite on icon0; false shows the base sprite.
                m_BossGaugeObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_shield";
            }
            else
            {
                m_BossGaugeObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_base";
            }
        }

        /// <summary>
        /// ギブアップ状態を表示します
        /// </summary>
        public void ShowGiveUp()
        {
            // Plays the system sound, then shows a two-callback dialog with the give-up
            // confirmation message from the string table.
            G.audioManager.PlaySE((UInt16)eSEID.SYSTEM, eSOUNDPRIORITY.SYSTEM_SE);
            CommonUITask.ShowBackOkDialog(LANRIVEX.Tables.String.ConvertString((UInt32)StringCommon.eID.BATTLE_STAGE_CONFIRM_GIVEUP),()=>
            {
                // The first callback only clears IsShowGiveup.
                IsShowGiveup = false;
            },() =>
            {
                // ギブアップ処理
                G.g_stageTask.OnPushGiveup();
                // The second callback runs the stage's give-up and then clears the flag.
                IsShowGiveup = false;
            });
            // Set after the dialog is requested, so that ForceClose knows to dismiss it.
            IsShowGiveup = true;
        }

        /// <summary>
        /// PvPの情報を無効にする
        /// </summary>
        public void DisablePvP()
        {
            battleStatusComponent.DisablePvP();
        }

        /// <summary>
        /// 敵のステータスを追加する
        /// </summary>
        /// <param name="enemies"></param>
        public void AddEnemyStatus(Dictionary<eLANETYPE,PlayerController> enemies)
        {
            foreach (var player in enemies.Values)
            {
                // Each enemy entry is keyed by its UI lane. Its values are filled later through
                // UpdateEnemyStatus.
                battleStatusComponent.AddEnemyStatus(player.userinfo.uilane, player);
            }
        }

        /// <summary>
        /// 敵のステータスを更新する(名前、レベル)
        /// </summary>
        /// <param name="uilane"></param>
        /// <param name="character"></param>
        public void UpdateEnemyStatus(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.UpdateEnemyStatus(uilane, character);
        }

        /// <summary>
        /// 敵のPvE情報を更新する
        /// </summary>
        /// <param name="player"></param>
        public void UpdateEnemyBattleStatus(PlayerController player)
        {
            battleStatusComponent.UpdateEnemyBattleStatus(player);
        }

        /// <summary>
        /// バトル中ステータスの更新を適時行います
        /// </summary>
        public void UpdateEnemiesBattleStatus(List<PlayerController> players)
        {
            // Forwards the list to the component's enemy list overload.
            battleStatusComponent.UpdateEnemyBattleStatus(players);
        }

        /// <summary>
        /// PvPの撃破数を更新する
        /// </summary>
        /// <param name="killcount"></param>
        public void UpdateKillCount(UInt16 killcount)
        {
            battleStatusComponent.UpdateKillCount(killcount);
        }

        /// <summary>
        /// PvPのオベリスクの疲労度を更新する
        /// </summary>
        /// <param name="ratio"></param>
        public void UpdateObeliskTired(float ratio)
        {
            battleStatusComponent.UpdateObeliskTired(ratio);
        }

        public void UpdateObeliskHp(float hp)
        {
            battleStatusComponent.UpdateObeliskHp(hp);
        }

        /// <summary>
        /// ユーザーのPvP情報を更新する
        /// </summary>
        /// <param name="killcount"></param>
        /// <param name="faint"></param>
        /// <param name="hp"></param>
        public void UpdatePvPInfo(UInt16 killcount, float faint, float hp)
        {
            // Sets the player side's kill count, faint value and HP in one call.
            battleStatusComponent.UpdatePvPInfo(killcount,faint,hp);
        }

        /// <summary>
        /// 敵のPvP情報を更新する
        /// </summary>
        /// <param name="killcount"></param>
        public void UpdateEnemyKillCount(UInt16 killcount)
        {
            battleStatusComponent.UpdateEnemyKillCount(killcount);
        }

        /// <summary>
        /// 敵PvPのオベリスクの疲労度を更新する
        /// </summary>
        /// <param name="ratio"></param>
        public void UpdateEnemyObeliskTired(float ratio)
        {
            battleStatusComponent.UpdateEnemyObeliskTired(ratio);
        }

        public void UpdateEnemyObeliskHp(float hp)
        {
            battleStatusComponent.UpdateEnemyObeliskHp(hp);
        }

        /// <summary>
        /// 敵のPvP情報を更新する
        /// </summary>
        /// <param name="killcount"></param>
        /// <param name="faint"></param>
        /// <param name="hp"></param>
        public void UpdateEnemyPvPInfo(UInt16 killcount, float faint, float hp)
        {
            // Sets the enemy side's kill count, faint value and HP in one call.
            battleStatusComponent.UpdateEnemyPvPInfo(killcount, faint, hp);
        }

        public void SetLargeIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetLargeIcon(uilane, character);
        }

        public void SetEnemyLargeIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetEnemyLargeIcon(uilane, character);
        }

        public void SetSmallIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetSmallIcon(uilane, character);
        }

        public void SetEnemySmallIcon(eUILANE uilane, PlayerModel character)
        {
            battleStatusComponent.SetEnemySmallIcon(uilane, character);
        }

        public void ChangeCharacterNode(eUILANE uilane,eCLASS body, eCLASS node)
        {
            // Forwards the lane and both class values to the component unchanged.
            battleStatusComponent.ChangeCharacterNode(uilane, body, node);
        }

        public void ChangeEnemyCharacterNode(eUILANE uilane, eCLASS body, eCLASS node)
        {
            battleStatusComponent.ChangeEnemyCharacterNode(uilane, body, node);
        }
    }
}
