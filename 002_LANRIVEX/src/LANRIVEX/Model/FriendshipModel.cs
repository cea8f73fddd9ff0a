/*
 * Keeps three friend lists as UniRx reactive properties: current friends, incoming requests
 * awaiting approval, and outgoing requests still pending. It updates them after FriendshipApi
 * calls succeed. Refresh methods replace a whole list with the server's copy. Cancel, reject,
 * purge, send and accept edit the held list in place and then call SetValueAndForceNotify. A plain
 * Value assignment of the same list reference would not publish, so without the forced notify
 * subscribers would miss these changes. The last time the request list was checked is kept in
 * terminal storage, and new incoming requests are counted against it.
 */
namespace LANRIVEX.Model
{
	using System;
	using System.Collections.Generic;
	using UniLinq;
	using LANRIVEX.Api;
	using LANRIVEX.Controller;

	public class FriendshipModel
	{
		/// <summary>
		/// All three lists start empty rather than null, so the queries below are safe before any
		/// refresh. isDummy swaps in DummyFriendshipApi, which the property type requires to be a
		/// FriendshipApi.
		/// </summary>
		public FriendshipModel(bool isDummy = false)
		{
			this.CurrentFriends = new UniRx.ReactiveProperty<List<Friend>>();
			this.ApprovalFriends = new UniRx.ReactiveProperty<List<Friend>>();
			this.ApplyingFriends = new UniRx.ReactiveProperty<List<Friend>>();

			this.CurrentFriends.Value = new List<Friend>();
			this.ApprovalFriends.Value = new List<Friend>();
			this.ApplyingFriends.Value = new List<Friend>();

			this.FriendshipApi = !isDummy ? new FriendshipApi() : new DummyFriendshipApi();
		}
		public UniRx.ReactiveProperty<List<Friend>> CurrentFriends {
			get; private set;
		}

		public UniRx.ReactiveProperty<List<Friend>> ApprovalFriends {
			get; private set;
		}

		public UniRx.ReactiveProperty<List<Friend>> ApplyingFriends {
			get; private set;
		}

		public FriendshipApi FriendshipApi {
			get; private set;
		}
		public const string LastCheckTimeInFriendRequestKey = "LastCheckTimeInFriendRequest";

		/// <summary>
		/// Stores the current game time as whole Unix seconds, cast to int, under
		/// LastCheckTimeInFriendRequestKey.
		/// </summary>
		public void UpdateLastCheckTimeInFriendRequest()
		{
			Utils.TerminalStorageParamator.Save (LastCheckTimeInFriendRequestKey,
				(int)DateTimeExtensions.GetUnixTimeTotalSeconds(G.gameDateTime.Now));
		}

		/// <summary>
		/// Counts approval entries received strictly after the stored check time. If no time has
		/// been saved, the default of 0 makes every entry with ReceivedAt above 0 count as new.
		/// </summary>
		public int NewApprovalRequestCount()
		{
			var lastCheckTime = Utils.TerminalStorageParamator.Load(LastCheckTimeInFriendRequestKey, 0);
			return this.ApprovalFriends.Value.Where(approval => approval.ReceivedAt > lastCheckTime).Count();
		}

		public bool IsApplying(Friend friend)
		{
			return this.ApplyingFriends.Value.Any(appying => appying.FriendCode == friend.FriendCode);
		}

		public bool IsApplying(string friendCode)
		{
			return this.ApplyingFriends.Value.Any(appying => appying.FriendCode == friendCode);
		}

		public bool IsFriend(Friend friend)
		{
			return this.CurrentFriends.Value.Any(appying => appying.FriendCode == friend.FriendCode);
		}

		public bool IsFriend(string friendCode)
		{
			return this.CurrentFriends.Value.Any(appying => appying.FriendCode == friendCode);
		}

		public bool HasFreeSpaceFriendList()
		{
			return CurrentFriends.Value.Count < Constants.FRIENDSHIP_MAXIMUM;
		}

		/// <summary>
		/// Compares b to a, so the sort runs in descending order and the most recently logged-in
		/// friends come first.
		/// </summary>
		private int InviteFeedSort(Friend a, Friend b)
		{
			return b.LatestLoggedInAt.CompareTo(a.LatestLoggedInAt);
		}

		/// <summary>
		/// Returns up to getnum friend codes, most recently logged-in first. Current guild members
		/// are skipped and do not count toward getnum. Example: with getnum 2 and sorted friends A
		/// (guild member), B, C, D, the result is B and C. This sorts CurrentFriends.Value in place
		/// without notifying subscribers.
		/// </summary>
		public List<string> GetInviteFeedFriends(int getnum)
		{
			List<Friend> friendList = CurrentFriends.Value;
			friendList.Sort(InviteFeedSort);

			int cnt = 0;
			List<string> friendCodes = new List<string>();
			foreach( Friend friend in friendList )
			{
				if ( cnt >= getnum )
				{
					break;
				}

				if (G.GuildModel.IsMyGuildMember(friend.FriendCode))
				{
					continue;
				}

				friendCodes.Add(friend.FriendCode);

				++cnt;
			}
			return friendCodes;
		}

		/// <summary>
		/// Replaces the current list with the server result. The assignment publishes to
		/// subscribers before onComplete runs.
		/// </summary>
		public void UpdateCurrentFriends(Action<List<Friend>> onComplete)
		{
			FriendshipApi.ApiFriendshipList ((friends) => {
				CurrentFriends.Value = friends;
				if (onComplete != null)
					onComplete (CurrentFriends.Value);
			});
		}

		public void UpdateApprovalFriends(Action<List<Friend>> onComplete)
		{
			FriendshipApi.ApiFriendshipApprovalList ((friends) => {
				ApprovalFriends.Value = friends;
				if (onComplete != null)
					onComplete (ApprovalFriends.Value);
			});
		}

		public void UpdateApplyingFriends(Action<List<Friend>> onComplete)
		{
			FriendshipApi.ApiFriendshipApplyingList ((friends) => {
				ApplyingFriends.Value = friends;
				if (onComplete != null)
					onComplete (ApplyingFriends.Value);
			});
		}

		public void CancelFriendRequest(string friendcode, Action onComplete)
		{
			var friendcodes = new List<string>();
			friendcodes.Add(friendcode);
			CancelFriendRequest(friendcodes, onComplete);
		}

		/// <summary>
		/// Once the server confirms, every applying entry whose code appears in the list is
		/// removed. Codes that are not present are ignored.
		/// </summary>
		public void CancelFriendRequest(List<string> friendcode, Action onComplete)
		{
			FriendshipApi.ApiCancelFriendshipRequest(friendcode, () => {
				ApplyingFriends.Value.RemoveAll(item => friendcode.Any(code => code == item.FriendCode));
				ApplyingFriends.SetValueAndForceNotify(ApplyingFriends.Value);

				if (onComplete != null)
					onComplete ();
			});
		}

		public void RejectFriendRequest(string friendcode, Action onComplete)
		{
			var friendcodes = new List<string>();
			friendcodes.Add(friendcode);
			RejectFriendRequest(friendcodes, onComplete);
		}

		public void RejectFriendRequest(List<string> friendcode, Action onComplete)
		{
			// Like cancel, onComplete fires after ApprovalFriends has notified.
			FriendshipApi.ApiRejectFriendshipRequest(friendcode, () => {
				ApprovalFriends.Value.RemoveAll(item => friendcode.Any(code => code == item.FriendCode));
				ApprovalFriends.SetValueAndForceNotify(ApprovalFriends.Value);

				if (onComplete != null)
					onComplete ();
			});
		}

		/// <summary>
		/// Runs after the server accepts the request. If this player had already sent us a request,
		/// they move from ApprovalFriends to CurrentFriends. Otherwise they are appended to
		/// ApplyingFriends, with no check for an existing entry.
		/// </summary>
		public void SendFriendRequest(Friend friend, Action onComplete)
		{
			SendFriendRequest (friend.FriendCode, () => {
				var isApproval = ApprovalFriends.Value.Any(approval => approval.FriendCode == friend.FriendCode);
				if (isApproval)
				{
					ApprovalFriends.Value.RemoveAll(approvalFriend => approvalFriend.FriendCode == friend.FriendCode);
					ApprovalFriends.SetValueAndForceNotify(ApprovalFriends.Value);

					CurrentFriends.Value.Add(friend);
					CurrentFriends.SetValueAndForceNotify(CurrentFriends.Value);
				}
				else
				{
					ApplyingFriends.Value.Add(friend);
					ApplyingFriends.SetValueAndForceNotify(ApplyingFriends.Value);
				}

				if (onComplete != null)
					onComplete ();
			});
		}

		/// <summary>
		/// Builds a Friend from a profile. The leader face is taken from the character whose class
		/// code equals LeaderClassCode. If no character matches, Find returns null and the next
		/// line throws.
		/// </summary>
		public void SendFriendRequest(UserProfile profile, Action onComplete)
		{
			var friend = new Friend ();
			friend.Name = profile.Name;
			friend.FriendCode = profile.FriendCode;
			friend.Level = profile.Level;
			friend.TotalPower = (int)profile.TotalPower;
			var charaInfo = profile.CharacterAttributeInfos.Find (item => item.Character.ClassCode == (byte)profile.LeaderClassCode);
			friend.Leader = new CharacterFace();
			friend.Leader.JobCode = charaInfo.Character.ClassCode;
			friend.Leader.FaceCode = charaInfo.Character.Avatar.FaceCode;
			friend.Leader.HairCode = charaInfo.Character.Avatar.HairCode;
			SendFriendRequest (friend, onComplete);
		}

		/// <summary>
		/// This overload sets no Leader, so the Friend it adds has a null Leader.
		/// </summary>
		public void SendFriendRequest(LANRIVEX.Controller.UserInfo userinfo, Action onComplete)
		{
			var friend = new Friend ();
			friend.Name = userinfo.username;
			friend.FriendCode = userinfo.friendcode;
			friend.Level = userinfo.level;
			friend.TotalPower = (int)userinfo.totalPower;
			SendFriendRequest (friend, onComplete);
		}

		/// <summary>
		/// Sends nothing while IsRequestedSendRequestFriendshipApi is true. In that case onComplete
		/// is never called, so the list updates in the public overloads are skipped too.
		/// </summary>
		private void SendFriendRequest (string friendcode, Action onComplete)
		{
			if (FriendshipApi.IsRequestedSendRequestFriendshipApi == false)
			{
				FriendshipApi.ApiRequestFriendship(friendcode, () => {
					if (onComplete != null)
						onComplete ();
				});
			}
		}

		public void SearchFriendsByName(string name, Action<List<Friend>> onComplete)
		{
			SearchFriend (name, null, onComplete);
		}

		public void SearchFriendsByFriendCode(string friendcode, Action<List<Friend>> onComplete)
		{
			SearchFriend (null, friendcode, onComplete);
		}

		/// <summary>
		/// Only one search criterion is given, and the other is passed as null.
		/// </summary>
		private void SearchFriend(string name, string friendcode, Action<List<Friend>> onComplete)
		{
			FriendshipApi.ApiFriendshipSearch(name, friendcode, onComplete);
		}

		public void PurgeFriend(string friendcode, Action onComplete)
		{
			FriendshipApi.ApiPurgeFriendship(friendcode, () => {
				CurrentFriends.Value.RemoveAll(friend => friend.FriendCode == friendcode);
				CurrentFriends.SetValueAndForceNotify(CurrentFriends.Value);

				if (onComplete != null)
					onComplete ();
			});
		}

		/// <summary>
		/// An empty list is logged and returned early, so onComplete never fires. After success, if
		/// any given friend was in ApprovalFriends, the matching entries are removed and all given
		/// friends are added to CurrentFriends. Example: accepting X and Y when only X was awaiting
		/// approval removes X and adds both X and Y. If none were awaiting approval, all go to
		/// ApplyingFriends.
		/// </summary>
		public void SendFriendAccept(List<Friend> friends, Action onComplete)
		{
			var friendcodes = friends.Select(friend => friend.FriendCode).ToList();
			if (friendcodes.Count == 0)
			{
				TriLogger.LogError ("request friend count is zero");
				return;
			}
			FriendshipApi.ApiAcceptFriendship(friendcodes, () => {
				var delFriend = ApprovalFriends.Value.Any(approval => friends.Any(friend => approval.FriendCode == friend.FriendCode));
				if (delFriend)
				{
					ApprovalFriends.Value.RemoveAll(approvalFriend => friends.Any(friend => approvalFriend.FriendCode == friend.FriendCode));
					ApprovalFriends.SetValueAndForceNotify(ApprovalFriends.Value);

					CurrentFriends.Value.AddRange(friends);
					CurrentFriends.SetValueAndForceNotify(CurrentFriends.Value);
				}
				else
				{
					ApplyingFriends.Value.AddRange(friends);
					ApplyingFriends.SetValueAndForceNotify(ApplyingFriends.Value);
				}

				if (onComplete != null)
					onComplete ();
			});
		}
	}
}
