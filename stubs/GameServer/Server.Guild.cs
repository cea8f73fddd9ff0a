// Stand-in for the game's servers: the guilds (create, show, search, settings, leave, members), the
// applications to a guild, a guild's invitations and the guild rankings.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        void RegisterGuild()
        {
            Add("guild/create", CreateGuild);
            Add("guild/show", request => new GuildShowResponse { Value = new GuildShowResponseData { GuildNullable = GuildOf(State.Guild(request.Read<GuildShowRequest>()?.GuildId ?? 0)) } });
            Add("guild/search", SearchGuild);
            Add("guild/recommend", request => new RecommendGuildResponse { Value = new RecommendGuildResponseData { GuildSummaries = State.Guilds.Values.Where(guild => guild.Id != State.Player.GuildId && guild.Members.Count < State.Int("guild.member.maximum")).Select(SummaryOf).ToList() } });
            Add("guild/search_by_friend_codes", SearchGuildByFriendCodes);
            Add("guild/update_status", UpdateGuildStatus);
            Add("guild/leave", LeaveGuild);
            Add("guild/purge_guild_membership", request => OwnGuild(request.Read<PurgeGuildMembershipRequest>()?.FriendCode, true, (guild, code) => State.Leave(guild, code), new PurgeGuildMembershipResponse { Value = new PurgeGuildMembershipResponseData() }));
            Add("guild/change_owner", request => OwnGuild(request.Read<ChangeGuildOwnerRequest>()?.FriendCode, true, (guild, code) => guild.OwnerFriendCode = code, new ChangeGuildOwnerResponse { Value = new ChangeGuildOwnerResponseData() }));
            Add("guild/invited_users", request => MyGuild(guild => new GuildInvitedUsersResponse { Value = new GuildInvitedUsersResponseData { Users = FriendsOf(guild.Invitations) } }));
            Add("guild/requested_users", request => MyGuild(guild => new GuildRequestedUsersResponse { Value = new GuildRequestedUsersResponseData { Users = FriendsOf(guild.Requests) } }));
            Add("guild/member_friend_codes", request => MyGuild(guild => new GuildMemberFriendCodesResponse { Value = new GuildMemberFriendCodesResponseData { MemberSimpleInformations = guild.Members.Select(code => new MemberSimpleInformation { FriendCode = code, LatestLoggedInAt = State.Users[code].LastLoginAt }).ToList() } }));

            Add("guild_membership_request/apply", ApplyToGuild);
            Add("guild_membership_request/cancel", request => CancelApplication(request.Read<GuildMembershipRequestCancelRequest>()?.GuildId ?? 0));
            Add("guild_membership_request/list", request => new GuildMembershipRequestListResponse { Value = new GuildMembershipRequestListResponseData { GuildSummaries = State.Guilds.Values.Where(guild => guild.Requests.ContainsKey(State.Player.FriendCode)).Select(SummaryOf).ToList() } });
            Add("guild_membership_request/accept", request => OwnGuild(request.Read<GuildMembershipRequestAcceptRequest>()?.FriendCode, false, AcceptApplication, new GuildMembershipRequestAcceptResponse { Value = new GuildMembershipRequestAcceptResponseData() }));
            Add("guild_membership_request/reject", request => OwnGuild(request.Read<GuildMembershipRequestRejectRequest>()?.FriendCode, false, (guild, code) => guild.Requests.Remove(code), new GuildMembershipRequestRejectResponse { Value = new GuildMembershipRequestRejectResponseData() }));

            Add("guild_membership_invitation/invite", InviteToGuild);
            Add("guild_membership_invitation/drop", request => MyGuild(guild => guild.Invitations.Remove(request.Read<GuildMembershipInvitationDropRequest>()?.FriendCode ?? string.Empty) ? new GuildMembershipInvitationDropResponse { Value = new GuildMembershipInvitationDropResponseData() } : Error(State.ErrorCode("user_not_found"))));
            Add("guild_membership_invitation/list", request => new GuildMembershipInvitationListResponse { Value = new GuildMembershipInvitationListResponseData { GuildSummaries = State.Guilds.Values.Where(guild => guild.Invitations.ContainsKey(State.Player.FriendCode)).Select(SummaryOf).ToList() } });
            Add("guild_membership_invitation/accept", AcceptInvitation);
            Add("guild_membership_invitation/reject", RejectInvitation);

            Add("ranking/guild_hero_point/top_rankers", request =>
            {
                GuildPointRanker own;
                GuildPointRanking current = GuildRanking(HeroPointsOf, request.Read<RankingGuildHeroPointTopRankersRequest>()?.Limit ?? 0, out own);
                return new RankingGuildHeroPointTopRankersResponse { Value = new RankingGuildHeroPointTopRankersResponseData { Current = current, Previous = PreviousGuildRanking(), Own = own } };
            });
            Add("ranking/guild_arena_point/top_rankers", request =>
            {
                GuildPointRanker own;
                GuildPointRanking current = GuildRanking(State.ArenaRate, request.Read<RankingGuildArenaPointTopRankersRequest>()?.Limit ?? 0, out own);
                return new RankingGuildArenaPointTopRankersResponse { Value = new RankingGuildArenaPointTopRankersResponseData { Current = current, Previous = PreviousGuildRanking(), Own = own } };
            });
        }

        /// <summary>A member's hero points: what the player holds of them; another user, a hundred a level.</summary>
        int HeroPointsOf(UserState user)
        {
            return user == State.Player ? State.Count(State.Int("stacked_item.master_id.store_point.hero")) : user.Level * 100;
        }

        /// <summary>
        /// This week's guilds by the points of their members, the highest first (the lower id first among
        /// equals), up to the limit; own is the player's guild (null: none).
        /// </summary>
        GuildPointRanking GuildRanking(Func<UserState, int> points, int limit, out GuildPointRanker own)
        {
            int today = PlayerState.Now() / DAY * DAY;
            List<GuildPointRanker> rankers = State.Guilds.Values.Select(guild => new GuildPointRanker { Id = guild.Id, Name = guild.Name, Point = guild.Members.Sum(code => points(State.Users[code])) })
                .OrderByDescending(ranker => ranker.Point).ThenBy(ranker => ranker.Id).ToList();
            for (int i = 0; i < rankers.Count; i++)
                rankers[i].RankingNullable = i + 1;
            own = rankers.FirstOrDefault(ranker => ranker.Id == State.Player.GuildId);
            return new GuildPointRanking { StartAtNullable = today, EndAtNullable = today + 7 * DAY, Rankers = rankers.Take(limit).ToList() };
        }

        /// <summary>The week before had no points.</summary>
        GuildPointRanking PreviousGuildRanking()
        {
            int today = PlayerState.Now() / DAY * DAY;
            return new GuildPointRanking { StartAtNullable = today - 7 * DAY, EndAtNullable = today, Rankers = new List<GuildPointRanker>() };
        }

        Guild GuildOf(GuildState guild)
        {
            if (guild == null)
                return null;
            return new Guild
            {
                Id = guild.Id,
                Name = guild.Name,
                OwnerFriendCode = guild.OwnerFriendCode,
                Recruitment = guild.Recruitment,
                Initiation = guild.Initiation,
                Information = guild.Information,
                Introduction = guild.Introduction,
                Members = guild.Members.Select(code => FriendOf(State.Users[code], 0)).ToList(),
            };
        }

        GuildSummary SummaryOf(GuildState guild)
        {
            return new GuildSummary { Id = guild.Id, Name = guild.Name, OwnerFriendCode = guild.OwnerFriendCode, MemberCount = guild.Members.Count, Recruitment = guild.Recruitment, Initiation = guild.Initiation, Introduction = guild.Introduction };
        }

        /// <summary>What the player's guild answers; an error when the player has none.</summary>
        ApiResponseBase MyGuild(Func<GuildState, ApiResponseBase> reply)
        {
            GuildState guild = State.Guild(State.Player.GuildId);
            return guild == null ? Error(State.ErrorCode("not_guild_member")) : reply(guild);
        }

        /// <summary>
        /// What the owner of the player's guild does to a user: to a member (member) or to an applicant.
        /// </summary>
        ApiResponseBase OwnGuild(string friendCode, bool member, Action<GuildState, string> act, ApiResponseBase response)
        {
            return MyGuild(guild =>
            {
                if (guild.OwnerFriendCode != State.Player.FriendCode)
                    return Error(State.ErrorCode("not_guild_owner"));
                bool found = member ? guild.Members.Contains(friendCode ?? string.Empty) && friendCode != State.Player.FriendCode : guild.Requests.ContainsKey(friendCode ?? string.Empty);
                if (!found)
                    return Error(State.ErrorCode("user_not_found"));
                act(guild, friendCode);
                return response;
            });
        }

        bool GuildNameTaken(string name, int exceptId)
        {
            return State.Guilds.Values.Any(guild => guild.Id != exceptId && guild.Name == name);
        }

        /// <summary>
        /// The player founds a guild; the others without a guild who are the player's friends or have
        /// asked to be apply to it.
        /// </summary>
        ApiResponseBase CreateGuild(ApiRequest request)
        {
            CreateGuildRequest body = request.Read<CreateGuildRequest>();
            Player player = State.Player;
            if (body == null || string.IsNullOrWhiteSpace(body.Name))
                return Error(State.ErrorCode("invalid_parameters"));
            if (player.GuildId != 0)
                return Error(State.ErrorCode("already_guild_member"));
            if (GuildNameTaken(body.Name, 0))
                return Error(State.ErrorCode("duplicate_guild_name"));
            GuildState guild = State.NewGuild(body.Name, player.FriendCode);
            guild.Members.Clear();
            State.Join(guild, player.FriendCode);
            foreach (string code in player.Friends.Keys.Concat(player.RequestsReceived.Keys))
            {
                if (State.GuildOf(code) == null)
                    guild.Requests[code] = PlayerState.Now();
            }
            return new CreateGuildResponse { Value = new CreateGuildResponseData { Guild = GuildOf(guild) } };
        }

        /// <summary>By a part of the name, or by the recruitment and initiation given.</summary>
        ApiResponseBase SearchGuild(ApiRequest request)
        {
            SearchGuildRequest body = request.Read<SearchGuildRequest>() ?? new SearchGuildRequest();
            IEnumerable<GuildState> found = State.Guilds.Values;
            if (body.Name.Length > 0)
                found = found.Where(guild => guild.Name.IndexOf(body.Name, StringComparison.OrdinalIgnoreCase) >= 0);
            if (body.RecruitmentNullable != null)
                found = found.Where(guild => guild.Recruitment == body.Recruitment);
            if (body.InitiationNullable != null)
                found = found.Where(guild => guild.Initiation == body.Initiation);
            return new SearchGuildResponse { Value = new SearchGuildResponseData { GuildSummaries = found.Select(SummaryOf).ToList() } };
        }

        ApiResponseBase SearchGuildByFriendCodes(ApiRequest request)
        {
            GuildSearchByFriendCodesRequest body = request.Read<GuildSearchByFriendCodesRequest>();
            List<AffiliationGuild> guilds = new List<AffiliationGuild>();
            foreach (string code in body != null && body.FriendCodes != null ? body.FriendCodes : new List<string>())
            {
                GuildState guild = State.GuildOf(code);
                guilds.Add(new AffiliationGuild { FriendCode = code, IdNullable = guild != null ? guild.Id : (int?)null, NameNullable = guild != null ? guild.Name : null });
            }
            return new GuildSearchByFriendCodesResponse { Value = new GuildSearchByFriendCodesResponseData { AffiliationGuilds = guilds } };
        }

        ApiResponseBase UpdateGuildStatus(ApiRequest request)
        {
            GuildStatusRequest body = request.Read<GuildStatusRequest>();
            return MyGuild(guild =>
            {
                if (guild.OwnerFriendCode != State.Player.FriendCode)
                    return Error(State.ErrorCode("not_guild_owner"));
                if (body == null || string.IsNullOrWhiteSpace(body.Name))
                    return Error(State.ErrorCode("invalid_parameters"));
                if (GuildNameTaken(body.Name, guild.Id))
                    return Error(State.ErrorCode("duplicate_guild_name"));
                guild.Name = body.Name;
                guild.Recruitment = body.Recruitment;
                guild.Initiation = body.Initiation;
                guild.Information = body.Information ?? string.Empty;
                guild.Introduction = body.Introduction ?? string.Empty;
                return new GuildStatusResponse { Value = new GuildStatusResponseData() };
            });
        }

        ApiResponseBase LeaveGuild(ApiRequest request)
        {
            return MyGuild(guild =>
            {
                State.Leave(guild, State.Player.FriendCode);
                return new LeaveGuildResponse { Value = new LeaveGuildResponseData() };
            });
        }

        /// <summary>A guild anyone may join takes the player at once (the reply names it); another waits for its owner.</summary>
        ApiResponseBase ApplyToGuild(ApiRequest request)
        {
            GuildState guild = State.Guild(request.Read<GuildMembershipRequestApplyRequest>()?.GuildId ?? 0);
            Player player = State.Player;
            if (guild == null)
                return Error(State.ErrorCode("invalid_parameters"));
            if (player.GuildId != 0)
                return Error(State.ErrorCode("already_guild_member"));
            if (guild.Members.Count >= State.Int("guild.member.maximum"))
                return Error(State.ErrorCode("guild_member_is_full"));
            if (guild.Initiation == PlayerState.INITIATION_FREE)
            {
                State.Join(guild, player.FriendCode);
                return new GuildMembershipRequestApplyResponse { Value = new GuildMembershipRequestApplyResponseData { GuildNullable = GuildOf(guild) } };
            }
            if (State.Guilds.Values.Count(other => other.Requests.ContainsKey(player.FriendCode)) >= State.Int("user.guild_membership_request.maximum"))
                return Error(State.ErrorCode("user_membership_request_is_full"));
            if (guild.Requests.Count >= State.Int("guild.membership.request.maximum"))
                return Error(State.ErrorCode("guild_membership_request_is_full"));
            guild.Requests[player.FriendCode] = PlayerState.Now();
            return new GuildMembershipRequestApplyResponse { Value = new GuildMembershipRequestApplyResponseData() };
        }

        ApiResponseBase CancelApplication(int guildId)
        {
            GuildState guild = State.Guild(guildId);
            if (guild == null || !guild.Requests.Remove(State.Player.FriendCode))
                return Error(State.ErrorCode("invalid_parameters"));
            return new GuildMembershipRequestCancelResponse { Value = new GuildMembershipRequestCancelResponseData() };
        }

        void AcceptApplication(GuildState guild, string friendCode)
        {
            guild.Requests.Remove(friendCode);
            if (State.GuildOf(friendCode) == null && guild.Members.Count < State.Int("guild.member.maximum"))
                State.Join(guild, friendCode);
        }

        ApiResponseBase InviteToGuild(ApiRequest request)
        {
            string friendCode = request.Read<GuildMembershipInvitationInviteRequest>()?.FriendCode ?? string.Empty;
            return MyGuild(guild =>
            {
                if (!State.Users.ContainsKey(friendCode) || friendCode == State.Player.FriendCode)
                    return Error(State.ErrorCode("user_not_found"));
                if (State.GuildOf(friendCode) != null)
                    return Error(State.ErrorCode("already_guild_member"));
                if (guild.Invitations.Count >= State.Int("guild.membership.invitation.maximum"))
                    return Error(State.ErrorCode("guild_membership_invitation_is_full"));
                guild.Invitations[friendCode] = PlayerState.Now();
                return new GuildMembershipInvitationInviteResponse { Value = new GuildMembershipInvitationInviteResponseData() };
            });
        }

        ApiResponseBase AcceptInvitation(ApiRequest request)
        {
            GuildState guild = State.Guild(request.Read<GuildMembershipInvitationAcceptRequest>()?.GuildId ?? 0);
            if (guild == null || !guild.Invitations.ContainsKey(State.Player.FriendCode))
                return Error(State.ErrorCode("invalid_parameters"));
            if (State.Player.GuildId != 0)
                return Error(State.ErrorCode("already_guild_member"));
            if (guild.Members.Count >= State.Int("guild.member.maximum"))
                return Error(State.ErrorCode("guild_member_is_full"));
            State.Join(guild, State.Player.FriendCode);
            return new GuildMembershipInvitationAcceptResponse { Value = new GuildMembershipInvitationAcceptResponseData { Guild = GuildOf(guild) } };
        }

        ApiResponseBase RejectInvitation(ApiRequest request)
        {
            GuildState guild = State.Guild(request.Read<GuildMembershipInvitationRejectRequest>()?.GuildId ?? 0);
            if (guild == null || !guild.Invitations.Remove(State.Player.FriendCode))
                return Error(State.ErrorCode("invalid_parameters"));
            return new GuildMembershipInvitationRejectResponse { Value = new GuildMembershipInvitationRejectResponseData() };
        }
    }
}
