// Stand-in for the game's servers: the quests (the stage list, starting a stage, stamina, the rooms of the
// multiplayer boss fights, roulette matching, the result of a fight) over HTTP. The fight itself is on the battle
// socket (Server.BattleSocket.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>stagedata.stage_type of the stages whose fight is the boss fight alone, and of the training stages</summary>
        const int STAGE_TYPE_RAID_ONLY = 6;
        const int STAGE_TYPE_ZAKO_RAID = 7;
        const int STAGE_TYPE_TRAINING = 12;

        /// <summary>From this long after roulette matching starts, it takes any room (the third stage of matching): the player is in.</summary>
        const int ROULETTE_LOCK_IN_SECONDS = 45;

        /// <summary>configdata row of the stones one stamina refill costs</summary>
        const int STAMINA_HEAL_STONES_PARAM_ID = 4098;

        void RegisterBattle()
        {
            Add("stage/list", StageList);
            Add("stamina/heal", StaminaHeal);
            Add("stamina/current", request => new StaminaCurrentResponse { Value = new StaminaCurrentResponseData { Stamina = StaminaNow() } });
            Add("battle/start", BattleStart);
            Add("battle/start_training", BattleStartTraining);
            Add("battle/info", BattleInfo);
            Add("battle/finish_zako", FinishZako);
            Add("battle/give_up_zako", request => LeaveRoom(new BattleGiveUpZakoResponse { Value = new BattleGiveUpZakoResponseData() }));
            Add("battle/force_retire", request => LeaveRoom(new ForceRetireResponse { Value = new ForceRetireResponseData() }));
            Add("battle/dismiss", Dismiss);
            Add("battle/open_portal", OpenPortal);
            Add("battle/room_list", RoomList);
            Add("battle/join_room", JoinRoom);
            Add("battle/ready", Ready);
            Add("battle/matching_state", MatchingState);
            Add("battle/start_roulette", StartRoulette);
            Add("battle/match", Match);
            Add("battle/read_stage_result", request => { State.Player.UnreadStageResult = null; State.Player.UnreadArenaResult = null; return new BattleReadStageResultResponse { Value = new BattleReadStageResultResponseData() }; });
            Add("battle_result/unread_list", request => new BattleResultUnreadListResponse { Value = new BattleResultUnreadListResponseData { ResponseCacheNullable = UnreadResults() } });
        }

        Dictionary<string, string> StageRow(int masterStageId)
        {
            return State.Rows("stagedata").Find(r => PlayerState.Number(r, "id") == masterStageId);
        }

        /// <summary>
        /// A stage is open when the stages before it in its area and difficulty (higher sort_order) are cleared, and,
        /// above the first difficulty, every stage of the difficulty below in the area is cleared.
        /// </summary>
        bool IsStageOpen(Dictionary<string, string> stage)
        {
            int area = PlayerState.Number(stage, "area_id");
            int difficulty = PlayerState.Number(stage, "stage_difficulty");
            foreach (Dictionary<string, string> other in State.Rows("stagedata"))
            {
                if (PlayerState.Number(other, "area_id") != area || other == stage)
                    continue;
                int otherDifficulty = PlayerState.Number(other, "stage_difficulty");
                bool before = otherDifficulty == difficulty - 1
                    || (otherDifficulty == difficulty && PlayerState.Number(other, "sort_order") > PlayerState.Number(stage, "sort_order"));
                if (before && Clears(PlayerState.Number(other, "id")) == 0)
                    return false;
            }
            return true;
        }

        int Clears(int masterStageId)
        {
            int clears;
            State.Player.StageClears.TryGetValue(masterStageId, out clears);
            return clears;
        }

        PlayLimit Unlimited()
        {
            return new PlayLimit { LimitType = State.Int("schedule.limit_type.unlimited") };
        }

        /// <summary>Every area with its open stages, each with the player's progress on it.</summary>
        ApiResponseBase StageList(ApiRequest request)
        {
            List<ActiveMasterArea> areas = new List<ActiveMasterArea>();
            foreach (Dictionary<string, string> area in State.Rows("areadata"))
            {
                int areaId = PlayerState.Number(area, "id");
                List<ActiveMasterStage> stages = new List<ActiveMasterStage>();
                foreach (Dictionary<string, string> stage in State.Rows("stagedata"))
                {
                    if (PlayerState.Number(stage, "area_id") != areaId || !IsStageOpen(stage))
                        continue;
                    int id = PlayerState.Number(stage, "id");
                    eSTAGE_USERSTATUS status = !State.Player.StageClears.ContainsKey(id) ? eSTAGE_USERSTATUS.NEW : Clears(id) > 0 ? eSTAGE_USERSTATUS.CLEARED : eSTAGE_USERSTATUS.NOT_CLEARD;
                    stages.Add(new ActiveMasterStage { Id = id, UserStatus = (int)status, IsActive = true, PlayLimit = Unlimited() });
                }
                if (stages.Count > 0)
                    areas.Add(new ActiveMasterArea { Id = areaId, IsActive = true, PlayLimit = Unlimited(), ActiveMasterStages = stages });
            }
            return new StageListResponse { Value = new StageListResponseData { ActiveMasterAreas = areas } };
        }

        /// <summary>The stamina now, and when its next point comes (the time the game's header counts down to).</summary>
        Stamina StaminaNow()
        {
            int interval = State.Int("stamina.interval");
            int next = State.Player.StaminaUpdatedAt + ((PlayerState.Now() - State.Player.StaminaUpdatedAt) / interval + 1) * interval;
            return new Stamina { Value = State.Stamina(), UpdatedAt = next };
        }

        /// <summary>Stones (configdata 4098) for a full stamina more; refused at full stamina or with too few stones.</summary>
        ApiResponseBase StaminaHeal(ApiRequest request)
        {
            int stamina = State.Stamina();
            int maximum = State.MaxStamina;
            if (stamina >= maximum)
                return Error(State.ErrorCode("stamina_max"));
            if (!State.SpendStones(State.Column("configdata", STAMINA_HEAL_STONES_PARAM_ID, "value")))
                return Error(State.ErrorCode("lack_of_stone"));
            State.SetStamina(stamina + maximum);
            return new StaminaHealResponse { Value = new StaminaHealResponseData { Stones = StonesOf(State.Player), Stamina = StaminaNow() } };
        }

        /// <summary>
        /// The checks of a stage the player starts or opens: it exists, it is open, the stamina is there (and is
        /// spent). Null when it may start, else the error.
        /// </summary>
        ApiResponseBase StartStage(int masterStageId, out Dictionary<string, string> stage)
        {
            stage = StageRow(masterStageId);
            if (stage == null)
                return Error(State.ErrorCode("stage_not_found"));
            if (!IsStageOpen(stage))
                return Error(State.ErrorCode("stage_not_active"));
            int stamina = State.Stamina();
            int cost = PlayerState.Number(stage, "stamina");
            if (stamina < cost)
                return Error(State.ErrorCode("lack_of_stamina"));
            State.SetStamina(stamina - cost);
            EndRoom(State.PlayerRoom);
            if (!State.Player.StageClears.ContainsKey(masterStageId))
                State.Player.StageClears[masterStageId] = 0;
            return null;
        }

        BattleStartInfo StartInfoOf(RoomState room)
        {
            return new BattleStartInfo
            {
                RoomId = room.Id,
                RoomCodeNullable = room.StartedBy == State.Int("battle_in_progress.started_by.free") ? null : room.Code,
                RoomExpiresAt = room.ExpiresAt,
                MasterStageId = room.MasterStageId,
                Boss = room.Boss,
                UserBattleInfo = new UserBattleInfo { Stamina = State.Stamina() },
            };
        }

        /// <summary>Free play: a room of the player alone; the lesser fights come first (battle/finish_zako ends them).</summary>
        ApiResponseBase BattleStart(ApiRequest request)
        {
            BattleStartRequest body = request.Read<BattleStartRequest>();
            Dictionary<string, string> stage;
            ApiResponseBase refused = StartStage(body != null ? body.MasterStageId : 0, out stage);
            if (refused != null)
                return refused;
            RoomState room = State.NewRoom(body.MasterStageId, State.Player.FriendCode, State.Int("battle_in_progress.started_by.free"), false);
            State.Player.RoomId = room.Id;
            return new BattleStartResponse { Value = new BattleStartResponseData { BattleStartInfo = StartInfoOf(room) } };
        }

        /// <summary>A training stage: no lesser fights, the boss fight at once.</summary>
        ApiResponseBase BattleStartTraining(ApiRequest request)
        {
            BattleStartTrainingRequest body = request.Read<BattleStartTrainingRequest>();
            Dictionary<string, string> stage = StageRow(body != null ? body.MasterStageId : 0);
            if (stage == null || PlayerState.Number(stage, "stage_type") != STAGE_TYPE_TRAINING)
                return Error(State.ErrorCode("stage_not_found"));
            ApiResponseBase refused = StartStage(body.MasterStageId, out stage);
            if (refused != null)
                return refused;
            RoomState room = State.NewRoom(body.MasterStageId, State.Player.FriendCode, State.Int("battle_in_progress.started_by.free"), false);
            State.Player.RoomId = room.Id;
            StartBoss(room);
            return new BattleStartTrainingResponse { Value = new BattleStartTrainingResponseData { BattleStartBoss = StartBossOf(room) } };
        }

        /// <summary>
        /// The boss fight of the room begins: the drops of the boss's parts are drawn (drop_max tries of drop_ratio
        /// percent each).
        /// </summary>
        void StartBoss(RoomState room)
        {
            if (room.Boss)
                return;
            room.Boss = true;
            Dictionary<string, string> stage = StageRow(room.MasterStageId);
            room.DropNum1 = Draws(PlayerState.Number(stage, "drop_max1"), PlayerState.Number(stage, "drop_ratio1"));
            room.DropNum2 = Draws(PlayerState.Number(stage, "drop_max2"), PlayerState.Number(stage, "drop_ratio2"));
        }

        int Draws(int tries, int percent)
        {
            int count = 0;
            for (int i = 0; i < tries; i++)
            {
                if (State.Random.Next(100) < percent)
                    count++;
            }
            return count;
        }

        /// <summary>The lane of a member: the members in order are centre, left and right.</summary>
        static LANRIVEX.Units.eLANETYPE LaneOf(RoomState room, string friendCode)
        {
            return (LANRIVEX.Units.eLANETYPE)(room.Members.FindIndex(m => m.FriendCode == friendCode) + 1);
        }

        BattleStartBoss StartBossOf(RoomState room)
        {
            return new BattleStartBoss
            {
                RoomId = room.Id,
                MasterStageId = room.MasterStageId,
                DropNum1 = room.DropNum1,
                DropNum2 = room.DropNum2,
                IpAddress = "127.0.0.1",
                Port = BattlePort,
                Lane = (int)LaneOf(room, State.Player.FriendCode),
                UserBattleInfo = new UserBattleInfo { Stamina = State.Stamina() },
            };
        }

        /// <summary>Where the boss fight of the player's room is: this server's battle socket.</summary>
        ApiResponseBase BattleInfo(ApiRequest request)
        {
            RoomState room = State.PlayerRoom;
            if (room == null || !room.Boss)
                return Error(State.ErrorCode("battle_info_not_found"));
            return new BattleInfoResponse { Value = new BattleInfoResponseData { BattleStartBoss = StartBossOf(room) } };
        }

        /// <summary>The results the lobby has not read (login and battle_result/unread_list give them), or null.</summary>
        ResponseCache UnreadResults()
        {
            Player player = State.Player;
            return player.UnreadStageResult == null && player.UnreadArenaResult == null ? null
                : new ResponseCache { UnreadStageResult = player.UnreadStageResult, UnreadArenaResult = player.UnreadArenaResult };
        }

        /// <summary>The boss fight of the player's room, begun and not over (login and area/info offer it again), or null.</summary>
        BattleStartBoss BattleInProgress()
        {
            RoomState room = State.PlayerRoom;
            return room != null && room.Boss ? StartBossOf(room) : null;
        }

        /// <summary>
        /// The lesser fights are over. The owner of the room starts the boss fight; a member may go on once the
        /// owner has started it.
        /// </summary>
        ApiResponseBase FinishZako(ApiRequest request)
        {
            RoomState room = State.PlayerRoom;
            if (room == null)
                return Error(State.ErrorCode("room_not_found"));
            if (room.OwnerFriendCode == State.Player.FriendCode)
                StartBoss(room);
            else if (!room.Boss)
                return Error(State.ErrorCode("room_not_finished"));
            return new BattleFinishZakoResponse { Value = new BattleFinishZakoResponseData { RoomId = room.Id, MasterStageId = room.MasterStageId, Boss = room.Boss } };
        }

        /// <summary>The room is over: the player is no longer in it.</summary>
        internal void FinishRoom(RoomState room)
        {
            room.Finished = true;
            if (State.Player.RoomId == room.Id)
                State.Player.RoomId = State.Int("room.invalid_id");
        }

        /// <summary>The room is over before its fight has ended: the fight on the socket stops and lets its clients go.</summary>
        void EndRoom(RoomState room)
        {
            if (room == null)
                return;
            FinishRoom(room);
            if (room.Battle != null)
                room.Battle.Close();
        }

        /// <summary>The player leaves the room (giving up, retiring): the owner's room ends, a member only goes.</summary>
        ApiResponseBase LeaveRoom(ApiResponseBase response)
        {
            RoomState room = State.PlayerRoom;
            if (room == null)
                return response;
            if (room.OwnerFriendCode == State.Player.FriendCode || room.Boss)
                EndRoom(room);
            else
                room.Members.RemoveAll(m => m.FriendCode == State.Player.FriendCode);
            State.Player.RoomId = State.Int("room.invalid_id");
            return response;
        }

        ApiResponseBase Dismiss(ApiRequest request)
        {
            RoomState room = State.PlayerRoom;
            if (room == null || room.OwnerFriendCode != State.Player.FriendCode)
                return Error(State.ErrorCode("room_not_found"));
            EndRoom(room);
            return new BattleDismissResponse { Value = new BattleDismissResponseData() };
        }

        /// <summary>The player opens a room of a boss stage (public, or found by its code alone).</summary>
        ApiResponseBase OpenPortal(ApiRequest request)
        {
            BattleOpenPortalRequest body = request.Read<BattleOpenPortalRequest>();
            Dictionary<string, string> stage;
            ApiResponseBase refused = StartStage(body != null ? body.MasterStageId : 0, out stage);
            if (refused != null)
                return refused;
            RoomState room = State.NewRoom(body.MasterStageId, State.Player.FriendCode, State.Int("battle_in_progress.started_by.portal"), body.Published);
            State.Player.RoomId = room.Id;
            return new BattleOpenPortalResponse { Value = new BattleOpenPortalResponseData { BattleStartInfo = StartInfoOf(room) } };
        }

        /// <summary>
        /// The others the player meets keep a room open each on the boss stages, in turn; the last of them lets only
        /// those who know its code in, on a stage open to the player (the game finds the room's stage in its list): the
        /// console tells its code, as its owner would tell it to the player.
        /// </summary>
        void OpenOthersRooms()
        {
            List<Dictionary<string, string>> bossStages = State.Rows("stagedata").FindAll(s =>
                PlayerState.Number(s, "stage_type") == STAGE_TYPE_RAID_ONLY || PlayerState.Number(s, "stage_type") == STAGE_TYPE_ZAKO_RAID);
            List<UserState> others = State.Users.Values.Where(u => u != State.Player).ToList();
            if (bossStages.Count == 0)
                return;
            for (int i = 0; i < others.Count; i++)
            {
                UserState other = others[i];
                if (State.Rooms.Values.Any(r => !r.Finished && r.OwnerFriendCode == other.FriendCode && (r.Boss || r.ExpiresAt > PlayerState.Now())))
                    continue;
                List<Dictionary<string, string>> stages = i < others.Count - 1 ? bossStages : bossStages.FindAll(IsStageOpen);
                int stageId = PlayerState.Number(stages[(i + State.Rooms.Count) % stages.Count], "id");
                RoomState room = State.NewRoom(stageId, other.FriendCode, State.Int("battle_in_progress.started_by.portal"), i < others.Count - 1);
                room.Members[0].Ready = true;
                if (!room.Published)
                    Console.WriteLine("GameServer: " + other.Name + " holds the room " + room.Code);
            }
        }

        Room RoomOf(RoomState room)
        {
            return new Room { Id = room.Id, Code = room.Code, MasterStageId = room.MasterStageId, OwnerFriendCode = room.OwnerFriendCode, ExpiresAt = room.ExpiresAt, Members = MembersOf(room) };
        }

        List<RoomMember> MembersOf(RoomState room)
        {
            List<RoomMember> members = new List<RoomMember>();
            foreach (RoomMemberState member in room.Members)
            {
                UserState user = State.Users[member.FriendCode];
                Avatar avatar = AvatarOf(user);
                members.Add(new RoomMember
                {
                    FriendCode = user.FriendCode,
                    Name = user.Name,
                    Level = user.Level,
                    TotalPower = user.TotalPower,
                    Ready = member.Ready,
                    Leader = new CharacterFace { JobCode = avatar.ClassCode, HairCode = avatar.HairCode, FaceCode = avatar.FaceCode },
                });
            }
            return members;
        }

        /// <summary>The public open rooms (of a stage, when one is named), or the open room with the code asked for.</summary>
        ApiResponseBase RoomList(ApiRequest request)
        {
            BattleRoomListRequest body = request.Read<BattleRoomListRequest>() ?? new BattleRoomListRequest();
            OpenOthersRooms();
            int now = PlayerState.Now();
            IEnumerable<RoomState> rooms = State.Rooms.Values.Where(r => !r.Finished && !r.Boss && r.ExpiresAt > now && r.OwnerFriendCode != State.Player.FriendCode);
            if (!string.IsNullOrEmpty(body.RoomCode))
                rooms = rooms.Where(r => r.Code == body.RoomCode);
            else
                rooms = rooms.Where(r => r.Published && (body.MasterStageId == 0 || r.MasterStageId == body.MasterStageId));
            return new BattleRoomListResponse { Value = new BattleRoomListResponseData { Rooms = rooms.Select(RoomOf).ToList() } };
        }

        /// <summary>
        /// The player joins a room by its id (and its code, for a room not listed): refused when gone, full or started.
        /// A member spends no stamina: the game checks a member's none and hides the stage's stamina from a member.
        /// </summary>
        ApiResponseBase JoinRoom(ApiRequest request)
        {
            BattleJoinRoomRequest body = request.Read<BattleJoinRoomRequest>();
            RoomState room;
            if (body == null || !State.Rooms.TryGetValue(body.RoomId, out room) || room.Finished || room.ExpiresAt <= PlayerState.Now()
                || ((!room.Published || body.RoomCode.Length > 0) && body.RoomCode != room.Code))
                return Error(State.ErrorCode("room_not_found"));
            if (room.Boss)
                return Error(State.ErrorCode("room_already_finished"));
            if (room.Member(State.Player.FriendCode) == null)
            {
                if (room.Members.Count >= 3)
                    return Error(State.ErrorCode("room_is_full"));
                LeaveRoom(null);
                room.Members.Add(new RoomMemberState { FriendCode = State.Player.FriendCode, StartedBy = State.Int("battle_in_progress.started_by.portal") });
            }
            State.Player.RoomId = room.Id;
            return new BattleJoinRoomResponse { Value = new BattleJoinRoomResponseData() };
        }

        ApiResponseBase Ready(ApiRequest request)
        {
            BattleReadyRequest body = request.Read<BattleReadyRequest>();
            RoomState room = State.PlayerRoom;
            if (body == null || room == null)
                return Error(State.ErrorCode("room_not_found"));
            room.Member(State.Player.FriendCode).Ready = body.Ready;
            return new BattleReadyResponse { Value = new BattleReadyResponseData() };
        }

        /// <summary>
        /// The room as it is now. Others come into the player's public room, one a call, ready at once; in another's
        /// room the owner starts the boss fight once every member is ready.
        /// </summary>
        ApiResponseBase MatchingState(ApiRequest request)
        {
            RoomState room = State.PlayerRoom;
            if (room == null)
                return Error(State.ErrorCode("room_not_found"));
            if (!room.Boss && room.OwnerFriendCode == State.Player.FriendCode)
            {
                if (room.Published && room.Members.Count < 3)
                    ComeIn(room);
            }
            else if (!room.Boss && room.Members.TrueForAll(m => m.Ready))
            {
                StartBoss(room);
            }
            return new BattleMatchingStateResponse
            {
                Value = new BattleMatchingStateResponseData { RoomId = room.Id, RoomCodeNullable = room.Code, MasterStageId = room.MasterStageId, Boss = room.Boss, RoomMembers = MembersOf(room) }
            };
        }

        /// <summary>One of the others (not blocked, not in another's room) comes into this one, ready.</summary>
        void ComeIn(RoomState room)
        {
            UserState other = State.Users.Values.FirstOrDefault(u => u != State.Player && !State.Player.Blocks.Contains(u.FriendCode)
                && !State.Rooms.Values.Any(r => !r.Finished && r.Member(u.FriendCode) != null && r.OwnerFriendCode != u.FriendCode));
            if (other != null)
                room.Members.Add(new RoomMemberState { FriendCode = other.FriendCode, Ready = true, StartedBy = room.StartedBy });
        }

        /// <summary>
        /// Roulette matching: the player's boss fight in progress, if there is one; else a place in an open room of
        /// another on a stage open to the player (the game reads its status there), ready.
        /// </summary>
        ApiResponseBase StartRoulette(ApiRequest request)
        {
            RoomState room = State.PlayerRoom;
            if (room == null || !room.Boss)
            {
                LeaveRoom(null);
                OpenOthersRooms();
                List<RoomState> open = State.OpenRooms().Where(r => r.OwnerFriendCode != State.Player.FriendCode && IsStageOpen(StageRow(r.MasterStageId))).ToList();
                if (open.Count == 0)
                    return Error(State.ErrorCode("room_not_found"));
                room = open[State.Random.Next(open.Count)];
                room.Members.Add(new RoomMemberState { FriendCode = State.Player.FriendCode, Ready = true, StartedBy = State.Int("battle_in_progress.started_by.roulette") });
                State.Player.RoomId = room.Id;
            }
            BattleStartInfo info = StartInfoOf(room);
            info.AutoLockInAt = PlayerState.Now() + ROULETTE_LOCK_IN_SECONDS;
            return new BattleStartRouletteResponse { Value = new BattleStartRouletteResponseData { BattleStartInfo = info } };
        }

        /// <summary>
        /// A round of roulette matching: a room gone is swapped for another open one; the owner starts once the room
        /// is full, or, from the second stage of matching on, with whoever is there.
        /// </summary>
        ApiResponseBase Match(ApiRequest request)
        {
            BattleMatchRequest body = request.Read<BattleMatchRequest>();
            RoomState room = State.PlayerRoom;
            bool changed = false;
            if (room == null || (!room.Boss && room.ExpiresAt <= PlayerState.Now()))
            {
                LeaveRoom(null);
                OpenOthersRooms();
                room = State.OpenRooms().FirstOrDefault(r => r.OwnerFriendCode != State.Player.FriendCode && IsStageOpen(StageRow(r.MasterStageId)));
                if (room == null)
                    return Error(State.ErrorCode("room_not_found"));
                room.Members.Add(new RoomMemberState { FriendCode = State.Player.FriendCode, Ready = true, StartedBy = State.Int("battle_in_progress.started_by.roulette") });
                State.Player.RoomId = room.Id;
                changed = true;
            }
            if (!room.Boss)
            {
                if (room.Members.Count < 3)
                    ComeIn(room);
                if (room.Members.Count >= 3 || (body != null && body.MatchStage != null && body.MatchStage.Type != MatchStage.MatchStageType.Stage1))
                    StartBoss(room);
            }
            return new BattleMatchResponse { Value = new BattleMatchResponseData { RoomId = room.Id, RoomChanged = changed } };
        }
    
        /// <summary>
        /// The boss fight of the room has ended. A win clears the stage and gives its rewards: the boss's gold and
        /// experience (and the lesser fights'), one item of each stage clear drop, the first clear bonus the first
        /// time, and the drops of the parts broken (drawn at the start of the fight; stagedata boss_id1 and boss_id2 are
        /// the parts). The result stays unread until the lobby reads it. Lost: a character of the player's has been down.
        /// </summary>
        internal BattleResultResponse FinishBattle(RoomState room, bool win, int lesserCount, ICollection<int> broken, bool lost)
        {
            Player player = State.Player;
            Dictionary<string, string> stage = StageRow(room.MasterStageId);
            Reward reward = new Reward { Items = new List<Item>(), StackedItems = new List<StackedItem>(), Jewels = new List<Jewel>(), BreakingReward = new BreakingReward { Items = new List<Item>(), StackedItems = new List<StackedItem>() } };
            if (win && room.Member(player.FriendCode) != null)
            {
                bool firstClear = Clears(room.MasterStageId) == 0;
                player.StageClears[room.MasterStageId] = Clears(room.MasterStageId) + 1;
                Give(reward.Items, reward.StackedItems, State.Int("stacked_item.master_id.gold"), PlayerState.Number(stage, "gold_boss") + PlayerState.Number(stage, "gold_lesser") * lesserCount);
                player.Exp += PlayerState.Number(stage, "experiencepoint_boss") + PlayerState.Number(stage, "experiencepoint_lesser") * lesserCount;
                LevelUp(player);
                for (int i = 1; i <= 3; i++)
                {
                    Give(reward.Items, reward.StackedItems, Drop("drop_stageclear", PlayerState.Number(stage, "drop_stageclear" + i)), 1);
                    if (firstClear)
                        Give(reward.Items, reward.StackedItems, PlayerState.Number(stage, "first_clear_bonus" + i), 1);
                }
                for (int i = 0; broken.Contains(PlayerState.Number(stage, "boss_id1")) && i < room.DropNum1; i++)
                    Give(reward.BreakingReward.Items, reward.BreakingReward.StackedItems, Drop("drop_region", PlayerState.Number(stage, "drop_id1")), 1);
                for (int i = 0; broken.Contains(PlayerState.Number(stage, "boss_id2")) && i < room.DropNum2; i++)
                    Give(reward.BreakingReward.Items, reward.BreakingReward.StackedItems, Drop("drop_region", PlayerState.Number(stage, "drop_id2")), 1);
            }
            reward.LevelAndExp = new LevelAndExp { Level = player.Level, Exp = player.Exp };
            reward.Stamina = StaminaNow();

            BattleResultResponseData data = new BattleResultResponseData { Reward = reward, MissionRewards = new List<MissionReward>(), MissionProgresses = new List<ActiveMasterMission>() };
            Notifications notifications = new Notifications { ClearedMasterMissionIds = new List<int>() };
            if (win && room.Member(player.FriendCode) != null)
                ClearStageMissions(room.MasterStageId, lost, data, notifications);
            player.UnreadStageResult = new UnreadStageResult { MasterStageId = room.MasterStageId, Win = win, Reward = reward, MissionRewards = data.MissionRewards, MissionProgresses = data.MissionProgresses };
            FinishRoom(room);
            return new BattleResultResponse { Value = data, Notifications = notifications };
        }

        /// <summary>The player rises a level while the experience reaches the level's user_next_level_exp (userbasedata).</summary>
        void LevelUp(Player player)
        {
            int next;
            while ((next = State.Column("userbasedata", player.Level, "user_next_level_exp")) > 0 && player.Exp >= next && State.Column("userbasedata", player.Level + 1, "user_next_level_exp") > 0)
                player.Level++;
        }

        /// <summary>missiondata.clear_type of the missions a clear of their stage achieves, of those a clear without losing does, and of those an arena's win does</summary>
        const int MISSION_CLEAR_TYPE_STAGE = 1;
        const int MISSION_CLEAR_TYPE_WITHOUT_LOSING = 4;
        const int MISSION_CLEAR_TYPE_ARENA = 5;

        /// <summary>
        /// The missions the clear of the stage achieves (without losing: if none of the player's characters was down),
        /// or the win at the arena of this id (clear_arena_stage_id), are cleared; the stage's and the arena's norms
        /// (their progress is the result's) give their reward at once.
        /// </summary>
        void ClearStageMissions(int masterStageId, bool lost, BattleResultResponseData data, Notifications notifications)
        {
            Player player = State.Player;
            foreach (Dictionary<string, string> mission in State.Rows("missiondata"))
            {
                int clearType = PlayerState.Number(mission, "clear_type");
                bool arena = clearType == MISSION_CLEAR_TYPE_ARENA && PlayerState.Number(mission, "clear_arena_stage_id") == masterStageId;
                bool stage = (clearType == MISSION_CLEAR_TYPE_STAGE || clearType == MISSION_CLEAR_TYPE_WITHOUT_LOSING && !lost) && PlayerState.Number(mission, "clear_stage_id") == masterStageId;
                if (!arena && !stage)
                    continue;
                int id = PlayerState.Number(mission, "id");
                int progress;
                player.MissionProgress.TryGetValue(id, out progress);
                if (progress < MISSION_TARGET)
                {
                    player.MissionProgress[id] = MISSION_TARGET;
                    notifications.ClearedMasterMissionIds.Add(id);
                }
                if (PlayerState.Number(mission, "mission_type") != (int)(arena ? LANRIVEX.Tables.Mission.eTYPE.ARENA_NORM : LANRIVEX.Tables.Mission.eTYPE.NORM))
                    continue;
                if (player.MissionsReceived.Add(id))
                {
                    AbstractItem item = new AbstractItem { Items = new List<Item>(), Jewels = new List<Jewel>() };
                    int rewardType = PlayerState.Number(mission, "reward_type");
                    List<StackedItem> stacked = new List<StackedItem>();
                    Give(item.Items, stacked, PlayerState.Number(mission, "reward_item_id"), PlayerState.Number(mission, "reward_amount"));
                    item.Type = rewardType == State.Int("master_mission.reward_type.item") ? State.Strings["abstract_item.type.item"] : State.Strings["abstract_item.type.stacked_item"];
                    item.StackedItem = stacked.Count > 0 ? stacked[0] : null;
                    data.MissionRewards.Add(new MissionReward { MissionId = id, AbstractItem = item });
                }
                data.MissionProgresses.Add(new ActiveMasterMission
                {
                    Id = id,
                    Status = ActiveMasterMission.eSTATUS.RECEIVED,
                    Progress = new MissionProgress { CurrentNullable = MISSION_TARGET, TargetNullable = MISSION_TARGET },
                    Viewed = player.MissionsViewed.Contains(id),
                });
            }
        }

        /// <summary>One item of the drop table's rows with this drop id, drawn at random (0: none).</summary>
        int Drop(string table, int dropId)
        {
            List<Dictionary<string, string>> rows = State.Rows(table).FindAll(r => dropId != 0 && PlayerState.Number(r, "drop_id") == dropId);
            return rows.Count > 0 ? PlayerState.Number(rows[State.Random.Next(rows.Count)], "item_id") : 0;
        }

        /// <summary>What itemdata holds (equipment, materials) comes as new items, anything else (etcitemdata) as stacked items.</summary>
        void Give(List<Item> items, List<StackedItem> stackedItems, int masterId, int count)
        {
            if (masterId == 0 || count <= 0)
                return;
            if (State.Column("itemdata", masterId, "item_type") != 0)
            {
                for (int i = 0; i < count; i++)
                    items.Add(ItemOf(State.NewItem(masterId)));
                return;
            }
            State.Add(masterId, count);
            stackedItems.Add(new StackedItem { MasterStackedItemId = masterId, Count = count });
        }
    }
}
