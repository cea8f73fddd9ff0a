/*
 * Holds one arena team's state: lane-keyed players, each lane's front character id, the obelisk
 * and the kill count, and answers queries over them. Mine finds the local player by scanning for
 * isMine, and IsMyTeam and GetMyFrontClassCode build on it. GetAliveNum and GetMyFrontClassCode
 * both go from FrontNpcIDs through Members to the character model.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
    /// <summary>
    /// アリーナの1チーム: レーン毎のプレイヤー、前衛のキャラクタ、オベリスク、倒した数
    /// </summary>
    public partial class TeamInfo
    {
        /// <summary>
        /// Keyed by lane, so a team holds at most one player per lane.
        /// </summary>
        public Dictionary<eLANETYPE, PlayerController> Members = new Dictionary<eLANETYPE, PlayerController>();

        /// <summary>
        /// レーン毎の前衛のキャラクタ
        /// </summary>
        public Dictionary<eLANETYPE, byte> FrontNpcIDs = new Dictionary<eLANETYPE, byte>();

        public ObeliskInfo Obelisk = new ObeliskInfo();
        public ushort KillCount;

        /// <summary>
        /// このチームの自分 (自分のチームでなければnull)
        /// </summary>
        public PlayerController Mine
        {
            get
            {
                // Recomputed by a linear scan on every access; the first player flagged isMine is
                // returned.
                foreach (PlayerController player in Members.Values)
                {
                    if (player.userinfo.isMine)
                    {
                        return player;
                    }
                }
                return null;
            }
        }

        public bool IsMyTeam()
        {
            return Mine != null;
        }

        public bool IsMyTeamMember(byte localNpcID)
        {
            // True if any lane's player owns a character with this id.
            foreach (PlayerController player in Members.Values)
            {
                if (player.characters.ContainsKey(localNpcID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 生きている前衛の数
        /// </summary>
        public int GetAliveNum()
        {
            int num = 0;
            foreach (KeyValuePair<eLANETYPE, byte> front in FrontNpcIDs)
            {
                PlayerController player;
                PlayerModel model;
                // A front counts only if its lane has a player, that player has the character, and
                // it is not dead; fronts on three lanes with one dead give 2.
                if (Members.TryGetValue(front.Key, out player) && player.characters.TryGetValue(front.Value, out model) && !model.IsDead())
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// 自分の前衛のキャラクタのクラス
        /// </summary>
        public eCLASS GetMyFrontClassCode()
        {
            PlayerController mine = Mine;
            byte npcId;
            PlayerModel model;
            // Returns NONE when this is not the local team, the local lane has no front entry, or
            // the front id is not among the local player's characters.
            if (mine == null || !FrontNpcIDs.TryGetValue(mine.userinfo.lane, out npcId) || !mine.characters.TryGetValue(npcId, out model))
            {
                return eCLASS.NONE;
            }
            return model.Param.ClassCode;
        }

        /// <summary>
        /// 全員のキャラクタのモデルの準備ができた
        /// </summary>
        public bool IsStandbyArenaCharacters()
        {
            foreach (PlayerController player in Members.Values)
            {
                // Stops at the first player that is not ready, so later players' initModel is not
                // called on that pass; an empty team counts as ready.
                if (!player.initModel())
                {
                    return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            string text = "[Team obelisk:" + Obelisk.NpcID + " kill:" + KillCount;
            foreach (KeyValuePair<eLANETYPE, PlayerController> member in Members)
            {
                byte front;
                // A lane missing from FrontNpcIDs leaves front at 0 in the text.
                FrontNpcIDs.TryGetValue(member.Key, out front);
                text += " " + member.Key + ":" + member.Value.userinfo.username + "(front " + front + ")";
            }
            return text + "]";
        }
    }
}
