// Stand-in for the game's servers: destination/info and login, the start of every session.
using System;
using System.IO;
using LANRIVEX.Api;

namespace GameServer
{
    public partial class Server
    {
        partial void RegisterTitle()
        {
            Add("destination/info", DestinationInfo);
            Add("login", Login);
        }

        /// <summary>
        /// The client's version must be the one this server serves (line 1 of the client's
        /// Resources/System/BundleVersion; any, while there is no such file), else the client must be updated
        /// (destination_not_found, 187). The answer names this server as the API host and the asset-bundle host.
        /// </summary>
        ApiResponseBase DestinationInfo(ApiRequest request)
        {
            DestinationInfoRequest body = request.Read<DestinationInfoRequest>();
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "System");
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "BundleVersion.*") : new string[0];
            string version = files.Length > 0 ? File.ReadAllLines(files[0])[0].TrimEnd('\r') : null;
            if (body == null || (version != null && (body.Version ?? string.Empty).TrimEnd('\r') != version))
                return Error(State.ErrorCode("destination_not_found"));
            string web = WebHost + "/";
            return new DestinationInfoResponse
            {
                Value = new DestinationInfoResponseData
                {
                    ApiUrl = "127.0.0.1:" + Port,
                    AssetBundleUrl = AssetBundleHost,
                    AgreementUrl = web + "agreement",
                    NewsUrl = web + "news",
                    HelpUrl = web + "help",
                    ContactformUrl = web + "contact",
                    LegalissueUrl = web + "legal",
                    EventUrl = web + "event",
                    AssetBundleDownloadTimeout = 300,
                }
            };
        }

        /// <summary>
        /// Without a login code: a new player is registered, and its code and password are handed out. With the
        /// player's code: a new hash key for this session. With another code: user_not_found (139). A battle the
        /// player has left (a boss fight, an arena battle) is offered again, a result the player has missed is given.
        /// </summary>
        ApiResponseBase Login(ApiRequest request)
        {
            string code = request.Headers["X-OSG-LOGIN-CODE"];
            Player player = State.Player;
            LoginResponseData data = new LoginResponseData();
            if (string.IsNullOrEmpty(code))
            {
                player = State.Register();
                data.LoginCode = player.LoginCode;
                data.Password = player.Password;
            }
            else if (player == null || code != player.LoginCode)
            {
                return Error(State.ErrorCode("user_not_found"));
            }
            player.Hashkey = State.Hex(8);
            player.LastLoginAt = PlayerState.Now();
            data.Hashkey = player.Hashkey;
            data.ConfirmationCode = player.ConfirmationCode;
            data.FriendCode = player.FriendCode;
            // The battles going on (offered again) and the results the lobby has not read.
            data.BattleInProgress = BattleInProgress();
            data.ArenaInProgress = ArenaInProgress();
            data.ResponseCache = UnreadResults();
            return new LoginResponse { Value = data };
        }
    }
}
