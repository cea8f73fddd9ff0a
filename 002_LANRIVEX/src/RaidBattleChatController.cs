/*
 * Shows battle chat as one balloon per lane over that lane's leader. A new message destroys the
 * lane's current balloon and spawns another from the prefab for the local player or for others.
 * `LateUpdate` counts each balloon down, keeps it over the leader's head, and fades out and
 * destroys it once its time has run out. `Initialize` must run before the first message, because
 * it loads the two prefabs.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UnityEngine;

/// <summary>
/// バトル中のチャットを、送ったレーンのリーダーの頭の上に吹き出しで出す。
/// 吹き出しは3秒で閉じ、同じレーンの次の発言はすぐに置き換える
/// </summary>
public class RaidBattleChatController
{
    private const float DISP_TIME = 3.0f;

    private class Balloon
    {
        public ChatMessageComponent component;
        public PlayerModel speaker;
        public float time;
    }

    private GameObject m_MineSerifPrefab;
    private GameObject m_NormalSerifPrefab;
    /// <summary>
    /// Holds at most one balloon per lane: the one still on show.
    /// </summary>
    private Dictionary<eUILANE, Balloon> m_balloons = new Dictionary<eUILANE, Balloon>();

    public void Initialize()
    {
        m_MineSerifPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-mine") as GameObject;
        m_NormalSerifPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-other") as GameObject;
    }

    public void RecieveBattleChat(eUILANE uilane, string message)
    {
        PlayerController player = G.g_stageTask.GetPlayerFromUI(uilane);
        PlayerModel leader = player.GetCharacterForClass(player.userinfo.leader);

        Balloon old;
        if (m_balloons.TryGetValue(uilane, out old))
        {
            // The replaced balloon goes at once, without a fade; its entry is overwritten below.
            old.component.ImmediateRemove(null);
            GameObject.Destroy(old.component.gameObject);
        }

        // The timestamp is the current UTC time in Unix seconds, cast to `uint`.
        ChatMessageData data = new ChatMessageData(eCHAT_MESSAGE_TYPE.BATTLE, player.userinfo.friendcode, player.userinfo.username, leader.HairId, leader.FaceId, message, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        GameObject obj = NGUITools.AddChild(G.g_stageTask.m_trans[eTRANSID.BATTLE].gameObject, player.userinfo.isMine ? m_MineSerifPrefab : m_NormalSerifPrefab);

        Balloon balloon = new Balloon();
        balloon.component = obj.AddComponent<ChatMessageComponent>();
        balloon.component.SetMessage(data, ChatUIUtils.GetMessageColor(data));
        balloon.component.AllTweenPlay(null);
        balloon.speaker = leader;
        balloon.time = DISP_TIME;
        m_balloons[uilane] = balloon;
        // Places the balloon at once, so it never shows at the parent's origin before the first
        // `LateUpdate`.
        FollowSpeaker(balloon);
    }

    /// <summary>
    /// 吹き出しを話し手に付いていかせ、時間が過ぎたものを閉じる
    /// </summary>
    public void LateUpdate()
    {
        // Iterates over a copy of the keys, because the loop removes entries from the dictionary.
        foreach (eUILANE uilane in new List<eUILANE>(m_balloons.Keys))
        {
            Balloon balloon = m_balloons[uilane];
            // Counts down from 3 seconds; at 60 frames per second that is about 180 frames.
            balloon.time -= Time.deltaTime;
            if (balloon.time > 0.0f)
            {
                FollowSpeaker(balloon);
                continue;
            }

            // The entry is dropped before the fade. A new message on this lane then leaves the
            // fading balloon alone, and the captured object destroys itself when the reverse tween
            // ends.
            m_balloons.Remove(uilane);
            GameObject obj = balloon.component.gameObject;
            balloon.component.AllTweenReverse(() =>
            {
                GameObject.Destroy(obj);
            });
        }
    }

    private void FollowSpeaker(Balloon balloon)
    {
        balloon.component.transform.position = G.g_stageTask.GetGUIPos(balloon.speaker.GetNodeTransform(eMODELNODES.HEAD).gameObject);
    }
}
