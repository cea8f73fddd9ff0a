/*
 * Holds the client-side state of the guild the current user belongs to and wraps the GuildApi
 * calls that read or change it. Each update method sends a request and, in its success callback,
 * replaces the matching property (Guild, MemberFriendCodes, InvitedUsers or RequestedUsers) before
 * calling the caller's callback, so the new data is in place when that callback runs. The query
 * methods answer from these cached lists plus the global G.UserInfo, so they reflect only the last
 * completed fetch. Leaving the guild, or being marked as no longer a member, zeroes
 * G.UserInfo.GuildID and swaps every list for a fresh empty one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniLinq;
using LANRIVEX.Api;

namespace LANRIVEX
{
	namespace Model
	{
		public class GuildModel
		{
			/// <summary>
			/// Created once in the constructor and kept through CleanUp, so all requests go through
			/// the same instance.
			/// </summary>
			public GuildApi Api;
			/// <summary>
			/// Optional callback that NotGuildMember runs after the state is cleared; it is null
			/// until SetResetFunction is called.
			/// </summary>
			private Action ResetFunction;

			//----------------------------------------
			// ギルド情報
			//----------------------------------------
			public Guild Guild{ get; private set;}

			//----------------------------------------
			// 招待したユーザーリスト
			//----------------------------------------
			public List<Friend> InvitedUsers{ get; private set;}

			//----------------------------------------
			// 申し込んでいるユーザーリスト
			//----------------------------------------
			public List<Friend> RequestedUsers{ get; private set;}

			//----------------------------------------
			// マスター権限有無
			//----------------------------------------
			public bool IsGuildMaster{
				get{
					// Compares the cached guild's owner code with the user's own code; a null
					// Guild, which UpdateCurrentGuild stores when the server returns none, counts
					// as not master.
					if(this.Guild == null)
					{
						return false;
					}
					return this.Guild.OwnerFriendCode == G.UserInfo.FriendCode;
				}
			}

			//----------------------------------------
			// サーチしたギルドリスト
			//----------------------------------------
			public List<LANRIVEX.Api.GuildSummary> SearchGuilds{ get; set;}

			//----------------------------------------
			// メンバーフレ番
			//----------------------------------------
			public List<MemberSimpleInformation> MemberFriendCodes{ get; private set;}

			//----------------------------------------
			// コンストラクタ
			//----------------------------------------
			public GuildModel()
			{
				// Every list starts empty rather than null, so the Any, Count and Sort calls below
				// work before the first fetch.
				Guild = new Guild ();
				InvitedUsers = new List<Friend> ();
				RequestedUsers = new List<Friend> ();
				Api = new GuildApi ();
				SearchGuilds = new List<GuildSummary> ();
				MemberFriendCodes = new List<MemberSimpleInformation>();
				ResetFunction = null;
			}

			//----------------------------------------
			// ギルドメンバーか？
			//----------------------------------------
			public bool IsMember(int guildID)
			{
				// Decided from G.UserInfo alone, not from the cached Guild, so it gives an answer
				// even before UpdateCurrentGuild has run; a user with no guild is not a member of
				// any ID.
				if(G.UserInfo.IsGuild == false)
				{
					return false;
				}

				return G.UserInfo.GuildID == guildID;
			}

			//----------------------------------------
			// ギルドマスターか？
			//----------------------------------------
			public bool IsMaster(string friendCode)
			{
				// Tests any friend code against the owner of the cached guild, so the answer
				// follows the last UpdateCurrentGuild result.
				return Guild.OwnerFriendCode == friendCode;
			}

			public bool IsMyGuildMember(string friendCode)
			{
				// True only when the user is in a guild and the code appears in MemberFriendCodes,
				// which UpdateCurrentGuild or UpdateCurrentMemberNum fills; before either has run
				// the list is empty and the answer is false.
				if(G.UserInfo.IsGuild == false)
				{
					return false;
				}

				return MemberFriendCodes.Any (member => member.FriendCode == friendCode);
			}

			//----------------------------------------
			// 検索結果リストで自分がマスターか？
			//----------------------------------------
			public bool IsSearchGuildMaster(int guildID, string friendCode)
			{
				// Looks the guild up in the last search or recommendation list, and an ID not in
				// it gives false. Example: if SearchGuilds holds IDs 3 and 7, guildID 5 returns
				// false, while guildID 7 compares guild 7's owner code with friendCode.
				if (SearchGuilds.Any (guild => guild.Id == guildID) == false) 
				{
					return false;
				}

				// Find returns the first entry with that ID, and the Any check above guarantees
				// such an entry exists.
				return SearchGuilds.Find (guild => guild.Id == guildID).OwnerFriendCode == friendCode;
			}

			public void SetResetFunction(Action function)
			{
				ResetFunction = function;
			}

			//----------------------------------------
			// メンバーフレ番
			//----------------------------------------
			private int InviteFeedSort(MemberSimpleInformation a, MemberSimpleInformation b)
			{
				// The reversed comparison (b against a) puts the newest login first: if a logged
				// in at 10 and b at 20, the result is positive and b is placed before a.
				return b.LatestLoggedInAt.CompareTo (a.LatestLoggedInAt);
			}
			
			/// <summary>
			/// Returns up to getnum member friend codes, most recently logged in first; a user
			/// without a guild, or a getnum of zero or less, gets an empty list.
			/// </summary>
			public List<string> GetInviteFeedMembers(int getnum)
			{
				if (G.UserInfo.IsGuild == false) 
				{
					return new List<string> ();
				}

				List<string> friends = new List<string> ();

				// members is the same list object as MemberFriendCodes, so the Sort below reorders
				// the cached list itself and that order stays for later readers.
				var members = MemberFriendCodes;
				members.Sort (InviteFeedSort);

				int count = 0;

				foreach (var member in members) 
				{
					// Example: with five members and getnum 3, the three latest logins are added
					// and the loop stops at the fourth.
					if(count >= getnum)
					{
						break;
					}
					friends.Add(member.FriendCode);
					count++;
				}

				return friends;
			}

			//----------------------------------------
			// お掃除
			//----------------------------------------
			private void CleanUp()
			{
				// New empty instances replace the old ones, so a caller still holding an earlier
				// list keeps its old contents; Api and ResetFunction are left as they were.
				Guild = new Guild ();
				InvitedUsers = new List<Friend> ();
				RequestedUsers = new List<Friend> ();
				SearchGuilds = new List<GuildSummary> ();
				MemberFriendCodes = new List<MemberSimpleInformation>();
			}

			public void UpdateCurrentAllForQuest(Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Chains three requests, each started from the previous one's success callback, so
				// they run strictly in order and OnComplete fires only after all three have stored
				// their results. This variant refreshes members through the member-code list
				// rather than the full guild record.
				UpdateCurrentMemberNum ((List<MemberSimpleInformation> codes) => {
					UpdateCurrentInvitedUsers ((List<Friend> invited) => {
						UpdateCurrentRequestedUsers ((List<Friend> requested) => {
							if(OnComplete != null)
							{
								OnComplete();
							}
						}, screenID);
							
					}, screenID);
				}, screenID);
			}

			public void UpdateCurrentAll(Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Same chain as UpdateCurrentAllForQuest, but it starts with the full guild
				// record, which also rebuilds MemberFriendCodes from that guild's members.
				UpdateCurrentGuild ((Guild guild) => {
					UpdateCurrentInvitedUsers ((List<Friend> invited) => {
						UpdateCurrentRequestedUsers ((List<Friend> requested) => {
							if(OnComplete != null)
							{
								OnComplete();
							}
						}, screenID);
						
					}, screenID);
				}, screenID);
			}

			public bool IsAlertIcon()
			{
				// The alert shows only for the master, and only while at least one join request is
				// waiting; both facts come from the cached data.
				return IsGuildMaster && RequestedUsers.Count > 0; 
			}

			//----------------------------------------
			// ギルド情報取得タスク開始
			//----------------------------------------
			public void UpdateCurrentGuild(Action<Guild> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Always asks for the user's own guild via G.UserInfo.GuildID; GetOtherGuild
				// fetches any other guild without touching this cache.
				Api.RequestGuildShow (G.UserInfo.GuildID, (Guild guild) => {
					Guild = guild;

					// メンバーフレンドコードの取得
					MemberFriendCodes = new List<MemberSimpleInformation>();
					// This if guards the whole foreach below, since the statement has no braces of
					// its own.
					if (Guild != null)
					foreach (Friend friends in Guild.Members) {
						// Only the code and the last login time are copied: IsMyGuildMember reads
						// the code and InviteFeedSort reads the login time.
						MemberSimpleInformation friend = new MemberSimpleInformation ();
						friend.FriendCode = friends.FriendCode;
						friend.LatestLoggedInAt = friends.LatestLoggedInAt;
						MemberFriendCodes.Add (friend);
					}

					if (OnComplete != null) {
						// The callback receives the raw response, which may be null.
						OnComplete (guild);
					}
				}, screenID);
			}

			//----------------------------------------
			// 自分が招待し、かつ承認を待っているユーザー一覧取得タスク開始
			//----------------------------------------
			public void UpdateCurrentInvitedUsers(Action<List<Friend>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestGuildInvitedUsers ((List<Friend> users)=> {
					// Replaces the whole list with the server result before the callback runs.
					InvitedUsers = users;

					if (OnComplete != null) {
						OnComplete (users);
					}
				}, screenID);
			}

			//----------------------------------------
			// 自分が申し込んでいる、かつマスターの承認を待っている一覧取得タスク開始
			//----------------------------------------
			public void UpdateCurrentRequestedUsers(Action<List<Friend>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestGuildRequestedUsers ((List<Friend> users)=> {
					RequestedUsers = users;

					if (OnComplete != null) {
						OnComplete (users);
					}
				}, screenID);
			}

			//----------------------------------------
			// メンバーフレンドコード一覧取得
			//----------------------------------------
			public void UpdateCurrentMemberNum(Action<List<MemberSimpleInformation>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestGuildMemberFriendCodes ((List<MemberSimpleInformation> codes) => {
					// Replaces the member list directly without touching the cached Guild, so
					// Guild.Members and this list can differ until the next UpdateCurrentGuild.
					MemberFriendCodes = codes;
					if(OnComplete != null)
					{
						OnComplete(codes);
					}
				},
				                                   screenID
				                                   );
			}

			//----------------------------------------
			// 他のギルド情報取得
			//----------------------------------------
			public void GetOtherGuild(int guildID, Action<Guild> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Writes to no property, so viewing another guild leaves the cached own-guild
				// state as it was.
				Api.RequestGuildShow (guildID, (Guild guild) => {
					if (OnComplete != null) {
						OnComplete (guild);
					}
				}, screenID);
			}

			//----------------------------------------
			// ギルド作成
			//----------------------------------------
			public void CreateGuild(string guildName, Action<Guild> OnComplete, Action<int> OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// The created guild is handed to OnComplete only; neither Guild nor
				// G.UserInfo.GuildID is changed here.
				Api.RequestCreateGuild (guildName, (Guild guild) => {
					if (OnComplete != null) {
						OnComplete (guild);
					}
				}, 
				OnError,
				screenID);
			}

			//----------------------------------------
			// ギルド検索
			//----------------------------------------
			public void SearchGuild(string guildName, int recruitment, int initiation, Action<List<GuildSummary>> OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestSearchGuild (guildName, recruitment, initiation,
				                        (List<GuildSummary> guildSummaries) => {
					if (OnComplete != null) {
						// Stored so that IsSearchGuildMaster can answer from these results; the
						// assignment sits inside the callback check, so it happens only when
						// OnComplete is given.
						SearchGuilds = guildSummaries;
						OnComplete (guildSummaries);
					}
				},
				                        screenID);
			}

			//----------------------------------------
			// マスター　申請拒否
			//----------------------------------------
			public void RequestReject(string friendCode, Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// On success only the callback is forwarded; RequestedUsers keeps the rejected
				// user until UpdateCurrentRequestedUsers runs again.
				Api.RequestReject (friendCode, () => {
					if (OnComplete != null) {
						OnComplete ();
					}
				},
				                   screenID);
			}

			//----------------------------------------
			// マスター　申請許可
			//----------------------------------------
			public void RequestAccept(string friendCode, Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Like RequestReject, this leaves RequestedUsers and the member list unchanged
				// until the next refresh.
				Api.RequestAccept (friendCode, () => {
					if (OnComplete != null) {
						OnComplete ();
					}
				},
				                   screenID);
			}

			//----------------------------------------
			// ギルド脱退
			//----------------------------------------
			public void LeaveGuild(Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				Api.RequestLeaveGuild (() => {
					// The ID is zeroed and the lists cleared before the chat task is told to
					// disconnect guild chat and before OnComplete runs, so everything the callback
					// reads already shows no guild. ResetFunction is not called here, unlike in
					// NotGuildMember.
					G.UserInfo.GuildID = 0;
					CleanUp();
					G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_GuildChatDisconnect, null);

					if (OnComplete != null) {
						OnComplete ();
					}
				},
				                       screenID);
			}

			//----------------------------------------
			// ギルドメンバー退会
			//----------------------------------------
			public void PurgeGuildMember(string friendCode, Action OnComplete, Action OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Success and failure are only forwarded; the cached member list is not changed
				// here.
				Api.RequestPurgeGuildMembership (friendCode, () => {
					if (OnComplete != null) {
						OnComplete ();
					}
				},
				() => {
					if (OnError != null) {
						OnError ();
					}
				},
				screenID);
			}

			//----------------------------------------
			// ギルドマスター権限委譲
			//----------------------------------------
			public void ChangeGuildOwner(string friendCode, Action OnComplete, Action OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// After a handover, IsGuildMaster keeps its old answer until the cached Guild is
				// fetched again, since only UpdateCurrentGuild replaces it.
				Api.RequestChangeGuildOwner (friendCode, () => {
					if (OnComplete != null) {
						OnComplete ();
					}
				}, () => {
					if (OnError != null) {
						OnError ();
					}
				}, screenID);
			}

			//----------------------------------------
			// ギルドステータス更新
			//----------------------------------------
			public void UpdateGuildStatus(string guildName, int recruitment, int initiation, string information, string introduction, Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// The cached Guild is not updated with the new name or settings here.
				Api.RequestGuildStatus (guildName, recruitment, initiation, information, introduction,
				                        () => {
					if (OnComplete != null) {
						OnComplete ();
					}
				},
				                        screenID);
			}

			//----------------------------------------
			// ユーザー招待
			//----------------------------------------
			public void InviteUser(string friendCode, Action OnComplete, Action<int> OnError, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// InvitedUsers is reloaded on both success and failure before the caller's
				// callback runs. On failure, the captured error code is passed on only after that
				// reload finishes.
				Api.RequestInviteUser (friendCode, () => {
					UpdateCurrentInvitedUsers((List<Friend> friends) => {
						if(OnComplete != null)
						{
							OnComplete();
						}
						},
					                          screenID);
				},
				                       (int errorcode)=> {
					UpdateCurrentInvitedUsers((List<Friend> friends) => {
						if(OnError != null)
						{
							OnError(errorcode);
						}
						},
					                          screenID); 
				},
				                       screenID);
			}

			//----------------------------------------
			// ユーザー招待キャンセル
			//----------------------------------------
			public void InviteCancel(string friendCode, Action OnComplete, LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenID)
			{
				// Reloads InvitedUsers after the cancel, so the callback sees the server's current
				// invitation list.
				Api.RequestInviteCancel (friendCode, () => {
					UpdateCurrentInvitedUsers((List<Friend> friends) => {
						if(OnComplete != null)
						{
							OnComplete();
						}
						},
					                          screenID);
				},
				                         screenID); 
			}

			//----------------------------------------
			// ギルド加盟していない扱いにする
			//----------------------------------------
			public void NotGuildMember()
			{
				// Zeroes the ID and clears every cached list, then runs the optional ResetFunction
				// last so that it sees the emptied state.
				G.UserInfo.GuildID = 0;
				CleanUp();

				if(ResetFunction != null)
				{
					ResetFunction();
				}
			}

		}
	}
}
