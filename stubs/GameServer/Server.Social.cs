// Stand-in for the game's servers: the friend lists and the friend search, the team history and the
// profiles of other users.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        void RegisterSocial()
        {
            Add("friendship/list", request => new FriendshipListResponse { Value = new FriendshipListResponseData { Friends = FriendsOf(State.Player.Friends) } });
            Add("friendship/received_list", request => new FriendshipReceivedListResponse { Value = new FriendshipReceivedListResponseData { Users = FriendsOf(State.Player.RequestsReceived) } });
            Add("friendship/requested_list", request => new FriendshipRequestedListResponse { Value = new FriendshipRequestedListResponseData { Users = FriendsOf(State.Player.RequestsSent) } });
            Add("friendship/search", SearchFriends);
            Add("team_history/list", request => new TeamHistoryListResponse { Value = new TeamHistoryListResponseData { Users = FriendsOf(State.Player.TeamHistory).Where(user => !State.Player.Blocks.Contains(user.FriendCode)).ToList() } });
            Add("user/profile", UserProfile);
        }

        /// <summary>The users of a friend code -> time list, the newest first; received_at is that time.</summary>
        List<Friend> FriendsOf(Dictionary<string, int> users)
        {
            return users.OrderByDescending(user => user.Value).Where(user => State.Users.ContainsKey(user.Key))
                .Select(user => FriendOf(State.Users[user.Key], user.Value)).ToList();
        }

        /// <summary>By friend code (exact) or by a part of the name; blocked users are not found.</summary>
        ApiResponseBase SearchFriends(ApiRequest request)
        {
            SearchRequest body = request.Read<SearchRequest>();
            if (body == null || (body.Name.Length == 0 && body.FriendCode.Length == 0))
                return Error(State.ErrorCode("invalid_parameters"));
            IEnumerable<UserState> found = State.Users.Values.Where(user => !State.Player.Blocks.Contains(user.FriendCode));
            if (body.FriendCode.Length > 0)
                found = found.Where(user => user.FriendCode == body.FriendCode);
            else
                found = found.Where(user => user.Name.IndexOf(body.Name, StringComparison.OrdinalIgnoreCase) >= 0);
            return new SearchResponse { Value = new SearchResponseData { Friends = found.Select(user => FriendOf(user, 0)).ToList() } };
        }

        /// <summary>The player's own profile shows its characters; another user's, the leader they show others.</summary>
        ApiResponseBase UserProfile(ApiRequest request)
        {
            UserProfileRequest body = request.Read<UserProfileRequest>();
            UserState user;
            if (body == null || !State.Users.TryGetValue(body.FriendCode ?? string.Empty, out user))
                return Error(State.ErrorCode("user_not_found"));
            List<Character> characters;
            if (user == State.Player)
            {
                characters = State.Player.Characters.Values.Select(CharacterOf).ToList();
            }
            else
            {
                characters = new List<Character> { new Character { Id = user.LeaderJob, ClassCode = user.LeaderJob, Equipment = new List<Equipment>(), CostumeEquipment = new List<CostumeEquipment>(), Avatar = AvatarOf(user) } };
            }
            return new UserProfileResponse
            {
                Value = new UserProfileResponseData
                {
                    FriendCode = user.FriendCode,
                    Name = user.Name,
                    Comment = user.Comment,
                    Level = user.Level,
                    TotalPower = user.TotalPower,
                    LeaderClassCode = user.LeaderJob,
                    CharacterAttributeInfos = characters.Select(character => new CharacterAttributeInfo { Character = character, AttributeInfo = new global::Damage.AttributeInfo() }).ToList(),
                },
            };
        }
    }
}
