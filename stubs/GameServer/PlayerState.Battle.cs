// Stand-in for the game's servers: the quests' state (rooms, the battle in progress, the stages played and
// cleared, the unread result).
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public class RoomMemberState
    {
        public string FriendCode;
        public bool Ready;
        /// <summary>How the member came to the room (battle_in_progress.started_by.*).</summary>
        public int StartedBy;
    }

    /// <summary>
    /// A room of a quest: the player's own (free play, an opened portal) or another user's. The first member is the
    /// owner; the lanes of the boss fight are the members in order (centre, left, right).
    /// </summary>
    public class RoomState
    {
        public int Id;
        public string Code;
        public int MasterStageId;
        public int ExpiresAt;
        public bool Published;
        /// <summary>battle_in_progress.started_by.*</summary>
        public int StartedBy;
        /// <summary>The lesser fights are over: the boss fight has begun.</summary>
        public bool Boss;
        public bool Finished;
        public int DropNum1;
        public int DropNum2;
        public readonly List<RoomMemberState> Members = new List<RoomMemberState>();
        /// <summary>The fight on the battle socket (made when the first member joins it).</summary>
        public BattleRoom Battle;

        public string OwnerFriendCode
        {
            get { return Members.Count > 0 ? Members[0].FriendCode : string.Empty; }
        }

        public RoomMemberState Member(string friendCode)
        {
            return Members.Find(m => m.FriendCode == friendCode);
        }
    }

    public partial class Player
    {
        /// <summary>The room of the player's quest in progress (room.invalid_id: none).</summary>
        public int RoomId;
        /// <summary>stage id -> times cleared; a stage played and never cleared is 0</summary>
        public readonly Dictionary<int, int> StageClears = new Dictionary<int, int>();
        /// <summary>The result of the last fight until the lobby has read it.</summary>
        public UnreadStageResult UnreadStageResult;
    }

    public partial class PlayerState
    {
        public readonly Dictionary<int, RoomState> Rooms = new Dictionary<int, RoomState>();
        int m_lastRoomId;

        /// <summary>A room of the stage with its owner; a 5-digit code that no open room has.</summary>
        public RoomState NewRoom(int masterStageId, string ownerFriendCode, int startedBy, bool published)
        {
            RoomState room = new RoomState { Id = ++m_lastRoomId, MasterStageId = masterStageId, StartedBy = startedBy, Published = published };
            do
            {
                room.Code = Random.Next(0, 100000).ToString("D5");
            } while (Rooms.Values.Any(r => !r.Finished && r.Code == room.Code));
            room.ExpiresAt = Now() + Int("room.valid_period");
            room.Members.Add(new RoomMemberState { FriendCode = ownerFriendCode, StartedBy = startedBy });
            Rooms[room.Id] = room;
            return room;
        }

        /// <summary>The room of the player's quest in progress, or null.</summary>
        public RoomState PlayerRoom
        {
            get
            {
                RoomState room;
                return Player != null && Rooms.TryGetValue(Player.RoomId, out room) && !room.Finished ? room : null;
            }
        }

        /// <summary>Rooms others have open, not full, not started, not expired.</summary>
        public IEnumerable<RoomState> OpenRooms()
        {
            int now = Now();
            foreach (RoomState room in Rooms.Values)
            {
                if (!room.Finished && !room.Boss && room.Published && room.ExpiresAt > now && room.Members.Count < 3)
                    yield return room;
            }
        }

        /// <summary>Sets the stamina, keeping the time already run towards the next point.</summary>
        public void SetStamina(int value)
        {
            int now = Now();
            int interval = Int("stamina.interval");
            int since = Player.Stamina >= MaxStamina ? 0 : (now - Player.StaminaUpdatedAt) % interval;
            Player.Stamina = Math.Max(0, value);
            Player.StaminaUpdatedAt = now - since;
        }

        public int Stones
        {
            get { return Count(Int("stacked_item.master_id.free_stone")) + Player.ChargedStones; }
        }

        /// <summary>Takes stones, the free ones first; false (and nothing taken) when there are too few.</summary>
        public bool SpendStones(int amount)
        {
            if (Stones < amount)
                return false;
            int free = Math.Min(amount, Count(Int("stacked_item.master_id.free_stone")));
            Add(Int("stacked_item.master_id.free_stone"), -free);
            Player.ChargedStones -= amount - free;
            return true;
        }
    }
}
