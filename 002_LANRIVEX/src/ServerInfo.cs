/*
 * Holds the address, port and lane of one battle server and how many milliseconds to wait when
 * connecting. The second constructor takes these values from the boss battle start in a
 * battle/info response.
 */
using LANRIVEX.Api;

/// <summary>
/// 接続するバトルサーバー
/// </summary>
public class ServerInfo
{
    /// <summary>
    /// 接続を待つ上限 (ミリ秒)
    /// </summary>
    public const int CONNECT_TIMEOUT = 10000;

    public string m_ipaddress;
    public int m_port;
    public int m_lane;
    /// <summary>
    /// Starts at CONNECT_TIMEOUT; neither constructor changes it.
    /// </summary>
    public int m_timeout = CONNECT_TIMEOUT;

    public ServerInfo(string ipaddress, int port, int lane)
    {
        m_ipaddress = ipaddress;
        m_port = port;
        m_lane = lane;
    }

    /// <summary>
    /// battle/info の応答から
    /// </summary>
    public ServerInfo(ApiBattleInfo api)
        : this(api.ApiResponse.Value.BattleStartBoss.IpAddress, api.ApiResponse.Value.BattleStartBoss.Port, api.ApiResponse.Value.BattleStartBoss.Lane)
    {
    }
}
