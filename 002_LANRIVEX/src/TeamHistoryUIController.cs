using UnityEngine;
using LANRIVEX.Task;

/// <summary>
/// The team history tab of the fellows screen: the players the user last fought beside.
/// </summary>
public class TeamHistoryUIController : ICompanyUIController
{
    private GameObject nodeObject;
    private TeamHistoryListComponent historyList;
    private TeamHistoryApi api = new TeamHistoryApi();

    public void Initialize(GameObject node)
    {
        this.nodeObject = node;
        this.historyList = this.nodeObject.AddComponent<TeamHistoryListComponent>();
    }

    /// <summary>
    /// The list is fetched again on every open; the loading overlay stays until it arrives.
    /// </summary>
    public void Open()
    {
        byte loadid = LoadingUITask.Show();
        this.nodeObject.SetActive(true);
        this.api.ApiTeamHistoryList(users =>
        {
            this.historyList.UpdateList(users);
            LoadingUITask.Hide(loadid);
        });
    }

    public void Close()
    {
        this.nodeObject.SetActive(false);
    }

    public void OnClean()
    {
    }
}
