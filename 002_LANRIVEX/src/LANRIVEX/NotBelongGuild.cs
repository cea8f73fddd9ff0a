/*
 * Keeps the lists that a user without a guild works with (recommended guilds, guilds that invited
 * them and guilds they applied to) and fills them through NotBelongGuildApi. Each update stores
 * the server list in its property before calling the caller's callback. Joining, either by an
 * application that returns a guild or by accepting an invitation, writes the new guild ID into
 * G.UserInfo and empties all three lists. UpdateGuildId instead looks up the user's current guild
 * by their own friend code and records its ID when the server reports one.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using System;
using UniLinq;

namespace LANRIVEX {
	namespace Model {
		
		public class NotBelongGuild {

			private NotBelongGuildApi Api;

			//----------------------------------------
			// おすすめギルド情報
			//----------------------------------------
			public List<GuildSummary> RecommendGuilds { get; private set; }
			
			//----------------------------------------
			// 招待されているギルド情報
			//----------------------------------------
			public List<GuildSummary> InvitedGuilds { get; private set; }
			
			//----------------------------------------
			// 自分が申請しているギルド情報
			//----------------------------------------
			public List<GuildSummary> RequestedGuilds { get; private set; }

			public NotBelongGuild()
			{
				// The lists start empty, so IsRequestedGuild, IsInvitedGuild and IsAlertIcon work
				// before any fetch.
				RecommendGuilds = new List<GuildSummary> ();
				InvitedGuilds = new List<GuildSummary>();
				RequestedGuilds = new List<GuildSummary>();
				Api = new NotBelongGuildApi ();
			}

			//----------------------------------------
			// データ削除
			//----------------------------------------

			private void CleanUp()
			{
				// Fresh empty lists replace the old ones; Api is kept.
				RecommendGuilds = new List<GuildSummary> ();
				InvitedGuilds = new List<GuildSummary>();
				RequestedGuilds = new List<GuildSummary>();
			}

			public void CurrentAllUpdate(Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Runs the three fetches one after another, each started from the previous success
				// callback, and calls OnComplete only after the last one has stored its list.
				UpdateRecommendGuilds ((List<GuildSummary> guild) => {
					UpdateCurrentInvitedGuilds ((List<GuildSummary> invited) => {
						UpdateCurrentRequestedGuilds ((List<GuildSummary> requested) => {
							if(OnComplete != null)
							{
								OnComplete();
							}
						}, screenID);
						
					}, screenID);
				}, screenID);
			}

			public void UpdateGuildId(System.Action<AffiliationGuild> onComplete)
			{
				// The request carries only the user's own friend code, and the response entry for
				// that code is picked out below.
				var request = new GuildSearchByFriendCodesRequest();
				request.FriendCodes = new List<string> ();
				request.FriendCodes.Add (G.UserInfo.FriendCode);
				var api = new ApiGuildSearchByFriendCodes(request);
				api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.GUILD_SEARCH_BY_FRIEND_CODES, apiBase => {
					var theApi = (ApiGuildSearchByFriendCodes)apiBase;
					// FirstOrDefault yields null when the response has no entry for the user's
					// code.
					var guild = theApi.ApiResponse.Value.AffiliationGuilds.FirstOrDefault(t => {
						return t.FriendCode == G.UserInfo.FriendCode;
					});
					if(guild != null) {
						// GuildID is overwritten only when the entry reports an ID, so with no ID
						// it stays as it was, yet onComplete still receives the entry.
						if(guild.IdNullable != null) {
							G.UserInfo.GuildID = guild.Id;
						}
					}
					if(onComplete != null) {
						onComplete(guild);	
					}
				}, (apiBase, errorConfig) => {});
				WebRequestManager.WebRequest (api);
			}

			public bool IsRequestedGuild(int guildID)
			{
				// Answers from the last fetched application list; an empty or not-yet-fetched list
				// gives false.
				return RequestedGuilds.Any (guild => guild.Id == guildID);
			}

			public bool IsInvitedGuild(int guildID)
			{
				return InvitedGuilds.Any (guild => guild.Id == guildID);
			}

			public bool IsAlertIcon()
			{
				// Any pending invitation raises the alert.
				return InvitedGuilds.Count > 0; 
			}

			//----------------------------------------
			// おすすめギルド情報取得タスク開始
			//----------------------------------------
			public void UpdateRecommendGuilds(Action<List<GuildSummary>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestRecommendGuild ((List<GuildSummary> guildSummaries) => {
					RecommendGuilds = guildSummaries;
					// Also copied into G.GuildModel.SearchGuilds, so
					// GuildModel.IsSearchGuildMaster can answer for the recommended guilds.
					G.GuildModel.SearchGuilds = guildSummaries;

					if(OnComplete != null)
					{
						OnComplete(guildSummaries);
					}
				}, 
				screenID);
			}

			//----------------------------------------
			// 自分が招待されているギルド一覧取得タスク開始
			//----------------------------------------
			public void UpdateCurrentInvitedGuilds(Action<List<GuildSummary>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestGuildMembershipInvitationList ((List<GuildSummary> guildSummaries) => {
					InvitedGuilds = guildSummaries;

					if(OnComplete != null)
					{
						OnComplete(guildSummaries);
					}
				}, screenID);
			}

			//----------------------------------------
			// 自分が申請しているギルド一覧取得タスク開始
			//----------------------------------------
			public void UpdateCurrentRequestedGuilds(Action<List<GuildSummary>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestGuildMembershipRequestList ((List<GuildSummary> guildSummaries) => {
					RequestedGuilds = guildSummaries;

					if(OnComplete != null)
					{
						OnComplete(guildSummaries);
					}
				}, screenID);
			}

			//----------------------------------------
			// ギルド参加申請
			//----------------------------------------
			public void RequestJoin(int guildID, Action OnComplete, Action<int> OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestJoin (guildID, 
				                 (Guild guild) => {

					// A non-null guild means the user is now in it, so its ID is recorded and the
					// lists are cleared; a null result leaves the state unchanged, and OnComplete
					// is called in both cases.
					if(guild != null) {
						G.UserInfo.GuildID = guild.Id;
						CleanUp ();
					}

					if(OnComplete != null)
					{
						OnComplete ();
					}
				}, OnError, screenID);
			}

			//----------------------------------------
			// ギルド参加申請キャンセル
			//----------------------------------------
			public void RequestCancel(int guildID, Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestCancel (guildID, () => {
					if(OnComplete != null)
					{
						OnComplete ();
					}
				}, screenID);
			}

			//----------------------------------------
			// ギルド招待拒否
			//----------------------------------------
			public void InvitedReject(int guildID, Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestInvitedReject (guildID, () => {
					// The invitation list is reloaded before OnComplete runs, so InvitedGuilds
					// reflects the server's list after the rejection.
					UpdateCurrentInvitedGuilds((List<GuildSummary> guilds) => {
						if(OnComplete != null)
						{
							OnComplete ();
						}
						},
					                           screenID);}, screenID);
			}

			//----------------------------------------
			// ギルド招待承認
			//----------------------------------------
			public void InvitedAccept(int guildID, Action OnComplete, Action<int> OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestInvitedAccept (guildID, (Guild guild) => {
					// Records the joined guild's ID and clears the lists before OnComplete, so the
					// callback sees the user as a member.
					G.UserInfo.GuildID = guild.Id;
					CleanUp ();

					if(OnComplete != null)
					{
						OnComplete ();
					}
				}, 
				                          (int errorcode) => {
					// The error code from NotBelongGuildApi is forwarded unchanged.
					if(OnError != null)
					{
						OnError(errorcode);
					}
				}, 
				screenID);
			}
		}

	}
}
