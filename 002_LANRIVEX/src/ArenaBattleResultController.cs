using System.Collections;
using UniLinq;
using LANRIVEX.Controller;
using LANRIVEX.Task;

/// <summary>
/// Drives the arena result screen as one coroutine on the tap-to-skip panel, one step at a time:
/// the win or loss, the rate (not for a result missed, which knows no rate), the rewards, then the
/// friend request to the solo players. IsDone turns true when the last step has closed.
/// </summary>
public class ArenaBattleResultController
{
    private UIArenaBattleResultData m_result;
    private UIManager m_uiManager;
    private BattleResultTapToSkipComponent tapToSkipComponent;
    private IArenaResultProgressComponent activeComponent;

    public bool IsDone { get; private set; }

    public ArenaBattleResultController(UIArenaBattleResultData resultData)
    {
        m_result = resultData;
        m_uiManager = new UIManager();

        ushort tapToSkipId = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Result_Skip");
        tapToSkipComponent = m_uiManager.getGameObject(tapToSkipId).AddComponent<BattleResultTapToSkipComponent>();
        tapToSkipComponent.OnTap = OnTapToSkip;
        tapToSkipComponent.StartCoroutine(Progress());
    }

    public void OnLateUpdate()
    {
    }

    public void Cleanup()
    {
        tapToSkipComponent.StopAllCoroutines();
        m_uiManager.cleanUp();
    }

    IEnumerator Progress()
    {
        IsDone = false;
        tapToSkipComponent.Open();

        yield return tapToSkipComponent.StartCoroutine(UpdateProgress(MakeStep<ArenaBattleResultWinLoseComponent>("UI/Battle/Component/Pre_Pnl_arenaResult_WinLose")));
        if (m_result.ResultData.Result != null)
        {
            yield return tapToSkipComponent.StartCoroutine(UpdateProgress(MakeStep<ArenaBattleResultRateComponent>("UI/Battle/Component/Pre_Pnl_arenaResult_Rate")));
        }

        ArenaResultData result = m_result.ResultData;
        if (result.Entry != null || result.Win != null || result.DamageMVP != null || result.KillMVP != null || result.RecoveryMVP != null || result.GuardMVP != null)
        {
            yield return tapToSkipComponent.StartCoroutine(UpdateProgress(MakeStep<ArenaBattleResultRewardComponent>("UI/Battle/Component/pre_Pnl_arenaResult_Reward")));
        }

        // Friend requests go to the solo lanes' players who are not NPCs.
        PlayerController[] soloPlayers = G.g_stageTask == null ? new PlayerController[0] : G.g_stageTask.m_players.Values
            .Where(player => (player.userinfo.uilane == eUILANE.FRIEND_SOLO || player.userinfo.uilane == eUILANE.ENEMY_SOLO) && !player.userinfo.isNpc)
            .ToArray();
        if (soloPlayers.Length > 0)
        {
            ArenaBattleResultFriendRequestComponent friendRequest = MakeStep<ArenaBattleResultFriendRequestComponent>("UI/Battle/Component/Pre_Pnl_Result_FriendRequest");
            foreach (PlayerController player in soloPlayers)
            {
                friendRequest.SetPlayer(player);
            }
            friendRequest.UpdateGuildInfo();
            yield return tapToSkipComponent.StartCoroutine(UpdateProgress(friendRequest));
        }

        tapToSkipComponent.Close();
        IsDone = true;
    }

    T MakeStep<T>(string panelPath) where T : ArenaBattleResultProgressComponent
    {
        ushort uiid = m_uiManager.addPanel(panelPath);
        T component = m_uiManager.getGameObject(uiid).AddComponent<T>();
        component.SetCloser(uiid, m_uiManager);
        return component;
    }

    /// <summary>
    /// Taps reach the step until it is done; then it closes.
    /// </summary>
    IEnumerator UpdateProgress(IArenaResultProgressComponent component)
    {
        activeComponent = component;
        activeComponent.Open(m_result);
        while (!activeComponent.IsDone)
        {
            yield return null;
        }
        activeComponent.Close();
        activeComponent = null;
    }

    private void OnTapToSkip()
    {
        if (activeComponent != null)
        {
            G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
            activeComponent.OnTap();
        }
    }
}
