// Stand-in for the game's servers: what the lobby reads when it opens (the missions, the campaigns, the event
// banners, ...).
using System.Collections.Generic;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A mission's progress it needs to be cleared.</summary>
        const int MISSION_TARGET = 1;
        /// <summary>Arena battles a player may fight a day.</summary>
        const int ARENA_PLAY_LIMIT = 5;
        const int DAY = 24 * 60 * 60;

        void RegisterLobby()
        {
            Add("mission/list", MissionList);
            Add("campaign/list", request => new CampaignListResponse { Value = new CampaignListResponseData { Campaigns = State.Campaigns } });
            Add("arena/list", ArenaList);
            Add("event_banner/info", EventBannerInfo);
        }

        /// <summary>The event banners of its own event_banners.csv (one, current until 2038), each opening its page on the web host.</summary>
        ApiResponseBase EventBannerInfo(ApiRequest request)
        {
            List<EventBanner> banners = new List<EventBanner>();
            foreach (Dictionary<string, string> row in State.Rows("event_banners"))
            {
                banners.Add(new EventBanner
                {
                    BannerCode = row["banner_code"],
                    StartAt = PlayerState.Number(row, "start_at"),
                    EndAt = PlayerState.Number(row, "end_at"),
                    ViewLocation = PlayerState.Number(row, "view_location"),
                    TransitionUrl = WebHost + row["transition_path"],
                });
            }
            return new EventBannerResponse { Value = new EventBannerResponseData { EventBanners = banners } };
        }

        /// <summary>
        /// The missions of the master table of the types asked for, with the player's progress. The game asks its norm
        /// list with VISITNORMAL and CLEARNORMAL (RequestNormMissionList): these bring the stages' and arenas' norms too.
        /// </summary>
        ApiResponseBase MissionList(ApiRequest request)
        {
            MissionListRequest body = request.Read<MissionListRequest>();
            List<ActiveMasterMission> missions = new List<ActiveMasterMission>();
            foreach (Dictionary<string, string> master in State.Rows("missiondata"))
            {
                int type = PlayerState.Number(master, "mission_type");
                bool norm = type == (int)LANRIVEX.Tables.Mission.eTYPE.NORM || type == (int)LANRIVEX.Tables.Mission.eTYPE.ARENA_NORM;
                if (body == null || body.MissionTypes == null || !body.MissionTypes.Contains(type) && !(norm && body.MissionTypes.Contains((int)LANRIVEX.Tables.Mission.eTYPE.CLEARNORMAL)))
                    continue;
                int id = PlayerState.Number(master, "id");
                int progress = State.MissionProgress(master);
                ActiveMasterMission.eSTATUS status = State.Player.MissionsReceived.Contains(id) ? ActiveMasterMission.eSTATUS.RECEIVED
                    : progress >= MISSION_TARGET ? ActiveMasterMission.eSTATUS.CLEARED : ActiveMasterMission.eSTATUS.IN_PROGRESS;
                missions.Add(new ActiveMasterMission
                {
                    Id = id,
                    Status = status,
                    Progress = new MissionProgress { CurrentNullable = progress, TargetNullable = MISSION_TARGET },
                    Viewed = State.Player.MissionsViewed.Contains(id),
                });
            }
            return new MissionListResponse { Value = new MissionListResponseData { ActiveMasterMissions = missions } };
        }
    
        /// <summary>Every arena of the master table, open all of this week (from today 00:00 UTC), in table order.</summary>
        ApiResponseBase ArenaList(ApiRequest request)
        {
            int today = PlayerState.Now() / DAY * DAY;
            List<ArenaInfo> arenas = new List<ArenaInfo>();
            foreach (Dictionary<string, string> master in State.Rows("arenadata"))
            {
                arenas.Add(new ArenaInfo
                {
                    MasterArenaId = PlayerState.Number(master, "id"),
                    OrderNumber = arenas.Count + 1,
                    StartAt = today,
                    EndAt = today + 7 * DAY,
                    TimeZones = new List<ArenaTimeZone> { new ArenaTimeZone { StartAt = today, EndAt = today + 7 * DAY } },
                    AppealMessage = string.Empty,
                    DetailUrl = WebHost + "/arena",
                });
            }
            int played;
            State.Player.ArenaPlays.TryGetValue(today, out played);
            return new ArenaListResponse { Value = new ArenaListResponseData { Arenas = arenas, PlayCount = played, PlayLimit = ARENA_PLAY_LIMIT } };
        }
    }
}
