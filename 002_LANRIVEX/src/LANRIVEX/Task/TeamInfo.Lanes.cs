/*
 * Builds a team from the room-join response and lays its characters out on the arena. The
 * constructor registers every character in the stage's unit table and, for the local team, also
 * its players and lane, then records each lane's front character, the kill total and the obelisk.
 * SetPosition and its wrappers read FrontNpcIDs to stand each lane's front character on the lane
 * point and queue the rest behind it, mirroring the opposing team through the arena centre.
 * SetArenaPosition reparents the units and makes name plates before running that placement.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
    public partial class TeamInfo
    {
        /// <summary>
        /// 入室の応答のチームから作り、キャラクタをステージに置く (自分のチームのプレイヤーはステージのプレイヤーになる)
        /// </summary>
        public TeamInfo(ProtocolTeam team)
        {
            StageTaskBase stage = G.g_stageTask;
            foreach (KeyValuePair<eLANETYPE, ProtocolUser> user in team.users)
            {
                PlayerController player = JoinRoomInfo.CreatePlayer(user.Key, user.Value);
                Members.Add(user.Key, player);
                foreach (PlayerModel character in player.characters.Values)
                {
                    // Indexer assignment, so a LocalNpcID already present in m_units is replaced
                    // instead of throwing.
                    stage.m_units[character.LocalNpcID] = character;
                }
            }
            // IsMyTeam scans Members for the isMine flag, so it can only answer after the loop
            // above has filled Members; when it is true, Mine is non-null, which the lane lookup
            // below relies on.
            if (IsMyTeam())
            {
                foreach (KeyValuePair<eLANETYPE, PlayerController> member in Members)
                {
                    stage.m_players[member.Key] = member.Value;
                }
                stage.m_myLane = Mine.userinfo.lane;
            }
            SetFront(team.front);
            // Total kills over the three lanes, e.g. 2 + 1 + 0 gives a KillCount of 3.
            KillCount = (ushort)(team.killInfo.center + team.killInfo.left + team.killInfo.right);
            Obelisk.UpdateObeliskInfo(team.obelisk);
        }

        /// <summary>
        /// Writes all three lanes on every call, replacing any earlier front ids.
        /// </summary>
        private void SetFront(ProtocolLaneValue front)
        {
            FrontNpcIDs[eLANETYPE.CENTER] = front.center;
            FrontNpcIDs[eLANETYPE.LEFT] = front.left;
            FrontNpcIDs[eLANETYPE.RIGHT] = front.right;
        }

        /// <summary>
        /// ターンの始め: NPCに代わったレーンと、キャラクタのHP・バフ
        /// </summary>
        public void UpdateTurnStart(ProtocolTeamTurnStart turnStart)
        {
            // SetNpc skips lanes with no member, so the flag is stored only for lanes filled at
            // construction.
            SetNpc(eLANETYPE.CENTER, turnStart.centerNpc);
            SetNpc(eLANETYPE.LEFT, turnStart.leftNpc);
            SetNpc(eLANETYPE.RIGHT, turnStart.rightNpc);
            // HP updates reach only lanes present in Members; entries for other lanes are dropped.
            foreach (KeyValuePair<eLANETYPE, List<ProtoCharacterForTurnEnd>> party in turnStart.characterInfo.characters)
            {
                PlayerController player;
                if (Members.TryGetValue(party.Key, out player))
                {
                    player.UpdatePartyHp(party.Value);
                }
            }
        }

        private void SetNpc(eLANETYPE lane, bool isNpc)
        {
            PlayerController player;
            if (Members.TryGetValue(lane, out player))
            {
                player.userinfo.isNpc = isNpc;
            }
        }

        #region 立ち位置

        /// <summary>
        /// レーンの位置 (xyzが位置、wがy軸の向き)
        /// </summary>
        private static Vector4 LanePosition(Art_CharacterArenaIntervalInfoStages.ArenaInterval interval, eLANETYPE lane)
        {
            // Any lane other than LEFT or RIGHT, CENTER included, uses the center point.
            switch (lane)
            {
                case eLANETYPE.LEFT: return interval.left_backL;
                case eLANETYPE.RIGHT: return interval.right_backL;
                default: return interval.center_backL;
            }
        }

        /// <summary>
        /// 相手チームは場の中心について向かい合わせに置く
        /// </summary>
        private static Vector4 Side(Vector4 position, bool isMine)
        {
            // Turns the point 180 degrees about the vertical axis through the origin: x and z flip
            // and the facing turns half way, e.g. (2, 0, 5, w 90) becomes (-2, 0, -5, w 270).
            return isMine ? position : new Vector4(-position.x, position.y, -position.z, position.w + 180.0f);
        }

        /// <summary>
        /// キャラクタをindex番目の立ち位置に置く。同じレーンの前衛以外は後ろに並べる
        /// </summary>
        public void SetPosition(Art_CharacterArenaIntervalInfoStages stages, int index, bool isMine = true)
        {
            Art_CharacterArenaIntervalInfoStages.ArenaInterval interval = stages.intervals[index];
            foreach (KeyValuePair<eLANETYPE, PlayerController> member in Members)
            {
                Vector4 lanePosition = Side(LanePosition(interval, member.Key), isMine);
                // Counts the non-front characters of this lane, so each one stands a step further
                // back.
                int back = 0;
                foreach (PlayerModel character in member.Value.characters.Values)
                {
                    // A skipped character without an object takes no back slot, because back is
                    // only incremented for placed non-front characters.
                    if (character.UnitObject == null)
                    {
                        continue;
                    }
                    byte front;
                    // If the lane has no front entry, nothing matches and every character of the
                    // lane is queued behind the point.
                    bool isFront = FrontNpcIDs.TryGetValue(member.Key, out front) && front == character.LocalNpcID;
                    // Non-front characters step 1.5 units along the lane's backward axis, rotated
                    // by its facing: with w 0 the first two sit at z -1.5 and -3.0 from the point,
                    // and with w 180 the same offsets point the other way.
                    Vector3 offset = isFront ? Vector3.zero : Quaternion.Euler(0.0f, lanePosition.w, 0.0f) * new Vector3(0.0f, 0.0f, -1.5f * ++back);
                    character.UnitObject.transform.position = (Vector3)lanePosition + offset;
                    character.UnitObject.transform.eulerAngles = new Vector3(0.0f, lanePosition.w, 0.0f);
                }
            }
            UnitModel obelisk;
            // The obelisk is found by its NpcID in the stage units and moved only if that unit and
            // its object exist.
            if (G.g_stageTask.m_units.TryGetValue(Obelisk.NpcID, out obelisk) && obelisk.UnitObject != null)
            {
                Vector4 position = Side(interval.obelisk, isMine);
                obelisk.UnitObject.transform.position = position;
                obelisk.UnitObject.transform.eulerAngles = new Vector3(0.0f, position.w, 0.0f);
            }
        }

        /// <summary>
        /// バトルの立ち位置 (0番目)
        /// </summary>
        public void UpdateArenaPosition(Art_CharacterArenaIntervalInfoStages stages, bool isMine = true)
        {
            SetPosition(stages, 0, isMine);
        }

        /// <summary>
        /// 入場: 前衛がバトルの立ち位置まで歩く
        /// </summary>
        public void PlayPathArenaEntryPosition(Art_CharacterArenaIntervalInfoStages stages)
        {
            foreach (KeyValuePair<eLANETYPE, PlayerController> member in Members)
            {
                byte front;
                PlayerModel character;
                // Lanes without a front id, whose front id is not among the player's characters,
                // or whose character has no object are skipped.
                if (!FrontNpcIDs.TryGetValue(member.Key, out front) || !member.Value.characters.TryGetValue(front, out character) || character.UnitObject == null)
                {
                    continue;
                }
                // The destination is interval 0's lane point as stored, without Side, and the
                // conversion to Vector3 drops w.
                Vector3 position = LanePosition(stages.intervals[0], member.Key);
                character.m_motion.Play(eUNITMOTION.WALK, 0.25f);
                character.m_motion.PlayPath(position, eUNITMOTION.WALK, false);
            }
        }

        /// <summary>
        /// キャラクタをレーンのルートの下に置き、レーン毎の名前の札を作る
        /// </summary>
        public Dictionary<eLANETYPE, UserNamePlate> SetArenaPosition(Dictionary<eLANETYPE, GameObject> roots, Dictionary<eLANETYPE, GameObject> userNameRoots, Art_CharacterArenaIntervalInfoStages stages, bool isMine)
        {
            Dictionary<eLANETYPE, UserNamePlate> plates = new Dictionary<eLANETYPE, UserNamePlate>();
            foreach (KeyValuePair<eLANETYPE, PlayerController> member in Members)
            {
                foreach (PlayerModel character in member.Value.characters.Values)
                {
                    // Characters are reparented only on lanes that have a root; others keep their
                    // current parent.
                    if (character.UnitObject != null && roots.ContainsKey(member.Key))
                    {
                        character.UnitObject.transform.parent = roots[member.Key].transform;
                    }
                }
                if (userNameRoots.ContainsKey(member.Key))
                {
                    // Plates are made only for lanes that have a name root; the returned map is
                    // the only reference kept to them here.
                    UserNamePlate plate = new UserNamePlate(userNameRoots[member.Key].transform);
                    plate.SetUserName(member.Value.userinfo.username);
                    plates.Add(member.Key, plate);
                }
            }
            // Runs after reparenting, so the world positions it sets are the final ones.
            UpdateArenaPosition(stages, isMine);
            return plates;
        }

        #endregion
    }
}
