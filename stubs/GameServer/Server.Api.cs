// Stand-in for the game's servers: the endpoints, each computing its reply from the request and the state.
using System;
using System.Collections.Generic;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        void Register()
        {
            // The title: destination, login, constants, time, the account transfer.
            RegisterTitle();
            Add("constant/list", ConstantList);
            Add("unix_time", request => new UnixTimeResponse { Value = new UnixTimeResponseData { UnixTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() } });
            Add("user/register_device", RegisterDevice);

            // The profile and the characters.
            Add("user/name", UserName);
            Add("user/comment", UserComment);
            Add("character/change_leader", ChangeLeader);
            Add("character/update_face", UpdateFace);
            Add("character/update_voice", UpdateVoice);

            // The chat channels.
            Add("chat/channel", LobbyChannel);
            Add("chat/join_channel", JoinChatChannel);
            Add("chat/guild_channel", GuildChatChannel);

            RegisterInventory();
            RegisterItems();
            RegisterLists();
            RegisterLobby();
            RegisterCharacter();
            RegisterTutorial();
            RegisterGacha();
            RegisterStore();
            RegisterBattle();
            RegisterSocial();
            RegisterGuild();
            RegisterMissions();
            RegisterArena();
        }

        /// <summary>destination/info and login (Server.Title.cs).</summary>
        partial void RegisterTitle();

        /// <summary>The read-back endpoints (Server.Lists.cs).</summary>
        partial void RegisterLists();

        ApiResponseBase ConstantList(ApiRequest request)
        {
            ConstantListResponseData data = new ConstantListResponseData { Integers = new List<ConstantInteger>(), Strings = new List<ConstantString>() };
            foreach (KeyValuePair<string, int> constant in State.Integers)
                data.Integers.Add(new ConstantInteger { Key = constant.Key, Value = constant.Value });
            foreach (KeyValuePair<string, string> constant in State.Strings)
                data.Strings.Add(new ConstantString { Key = constant.Key, Value = constant.Value });
            return new ConstantListResponse { Value = data };
        }

        /// <summary>The account transfer: the account of this server's player, whose device this is.</summary>
        ApiResponseBase RegisterDevice(ApiRequest request)
        {
            UserRegisterDeviceRequest body = request.Read<UserRegisterDeviceRequest>();
            Player player = State.Player;
            if (player == null || body == null || string.IsNullOrEmpty(body.LinkAuthToken))
                return Error(State.ErrorCode("link_account_not_found"));
            return new UserRegisterDeviceResponse { Value = new UserRegisterDeviceResponseData { LoginCode = player.LoginCode, Password = player.Password, ConfirmationCode = player.ConfirmationCode } };
        }

        /// <summary>The name comes in the body and as post data.</summary>
        ApiResponseBase UserName(ApiRequest request)
        {
            UserNameRequest body = request.Read<UserNameRequest>();
            string name = body != null && body.Name != null ? body.Name : (string)request.Query["name"];
            if (string.IsNullOrWhiteSpace(name))
                return Error(State.ErrorCode("invalid_parameters"));
            State.Player.Name = name;
            return new UserNameResponse { Value = new UserNameResponseData() };
        }

        ApiResponseBase UserComment(ApiRequest request)
        {
            UserCommentRequest body = request.Read<UserCommentRequest>();
            string comment = body != null && body.Comment != null ? body.Comment : (string)request.Query["comment"];
            if (comment == null)
                return Error(State.ErrorCode("invalid_parameters"));
            State.Player.Comment = comment;
            return new UserCommentResponse { Value = new UserCommentResponseData() };
        }

        CharacterState Character(int jobCode)
        {
            CharacterState character;
            State.Player.Characters.TryGetValue(jobCode, out character);
            return character;
        }

        ApiResponseBase ChangeLeader(ApiRequest request)
        {
            CharacterChangeLeaderRequest body = request.Read<CharacterChangeLeaderRequest>();
            if (body == null || Character(body.JobCode) == null)
                return Error(State.ErrorCode("invalid_parameters"));
            State.Player.LeaderJob = body.JobCode;
            return new CharacterChangeLeaderResponse { Value = new CharacterChangeLeaderResponseData() };
        }

        ApiResponseBase UpdateFace(ApiRequest request)
        {
            CharacterUpdateFaceRequest body = request.Read<CharacterUpdateFaceRequest>();
            CharacterState character = body != null && body.CharacterFace != null ? Character(body.CharacterFace.JobCode) : null;
            if (character == null)
                return Error(State.ErrorCode("invalid_parameters"));
            character.HairCode = body.CharacterFace.HairCode;
            character.FaceCode = body.CharacterFace.FaceCode;
            return new CharacterUpdateFaceResponse { Value = new CharacterUpdateFaceResponseData() };
        }

        ApiResponseBase UpdateVoice(ApiRequest request)
        {
            CharacterUpdateVoiceRequest body = request.Read<CharacterUpdateVoiceRequest>();
            CharacterState character = body != null ? Character(body.JobCode) : null;
            if (character == null)
                return Error(State.ErrorCode("invalid_parameters"));
            character.VoiceCode = body.VoiceCode;
            return new CharacterUpdateVoiceResponse { Value = new CharacterUpdateVoiceResponseData() };
        }
    }
}
