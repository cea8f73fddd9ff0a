/*
 * Checks the player-rename call against the in-process server: a request whose hash header does
 * not match is refused and changes nothing, and the matching hash lets the new name through.
 */
using GameServer;
using LANRIVEX.Api;
using Xunit;

/// <summary>The server stand-in, started in this process on a free port, through the game's own client code.</summary>
[Collection("Engine")]
public class ServerTests
{
    [Fact]
    public void UserName_IsKeptForTheLoggedInPlayerAndRefusedWithoutItsHash()
    {
        GameFixture.WithServer(server =>
        {
            Player player = server.State.Register();
            // Headers stay set on WebRequestManager for later calls, so the second request reuses
            // this login code and only the hash is replaced.
            WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", player.LoginCode);
            WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", WebRequestManager.SHA256(player.Password + "stale"));
            ApiBase refused = GameFixture.Call(new ApiUserName(new UserNameRequest { Name = "Mallory" }));
            Assert.Equal(server.State.ErrorCode("authenticate_failed"), refused.m_errorCode);
            Assert.Equal(string.Empty, player.Name);

            // The accepted hash is SHA-256 of the password followed by the player's Hashkey.
            WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", WebRequestManager.SHA256(player.Password + player.Hashkey));
            ApiBase renamed = GameFixture.Call(new ApiUserName(new UserNameRequest { Name = "Aria" }));
            Assert.Equal(0, renamed.m_errorCode);
            Assert.Equal("Aria", player.Name);
        });
    }
}
