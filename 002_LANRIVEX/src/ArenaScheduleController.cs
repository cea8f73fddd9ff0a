using System;
using System.Collections.Generic;
using UniLinq;
using LANRIVEX.Api;
using LANRIVEX.Tables;

/// <summary>
/// Keeps the arena schedule (arena/list): the arena running now, the next one, and how many plays
/// are left today. It checks the clock each frame and reports when the active arena or its doors
/// change.
/// </summary>
public class ArenaScheduleController
{
    List<ArenaInfo> arenas = new List<ArenaInfo>();
    int playCount;
    int playLimit;

    public ArenaMenuInfo ActiveArenaInfo { get; private set; }
    public ArenaMenuInfo NearestArenaInfo { get; private set; }

    public Action OnChangeArenaSchedule;

    public ArenaScheduleController()
    {
        ActiveArenaInfo = new ArenaMenuInfo();
        NearestArenaInfo = new ArenaMenuInfo();
    }

    public int RemainderPlayCount
    {
        get { return Math.Max(0, playLimit - playCount); }
    }

    /// <summary>
    /// An entry needs a running arena with its doors open and a play left.
    /// </summary>
    public bool CanArenaEntry
    {
        get { return ActiveArenaInfo.Exists && ActiveArenaInfo.IsOpenDoor && RemainderPlayCount > 0; }
    }

    /// <summary>
    /// A mock battle needs only a running arena.
    /// </summary>
    public bool IsOpenMockBattle
    {
        get { return ActiveArenaInfo.Exists; }
    }

    public void UpdateArenaList()
    {
        UpdateArenaList(null);
    }

    public void UpdateArenaList(Action onComplete)
    {
        var api = new ApiArenaList();
        api.Initialize(ApiErrorConfig.eSCREENID.ARENA,
            data =>
            {
                ArenaListResponseData value = ((ApiArenaList)data).ApiResponse.Value;
                arenas = value.Arenas;
                playCount = value.PlayCount;
                playLimit = value.PlayLimit;
                UpdateSchedule();
                if (onComplete != null)
                {
                    onComplete();
                }
            },
            (data, action) =>
            {
                // The schedule stays as it was.
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        WebRequestManager.WebRequest(api);
    }

    public void OnLateUpdate()
    {
        UpdateSchedule();
    }

    void UpdateSchedule()
    {
        DateTime now = G.gameDateTime.Now;

        ArenaInfo active = arenas.FirstOrDefault(item => item.StartAt.UnixTimeToDateTime() <= now && now < item.EndAt.UnixTimeToDateTime());
        ArenaInfo nearest = arenas
            .Where(item => item.StartAt.UnixTimeToDateTime() > now)
            .OrderBy(item => item.StartAt)
            .FirstOrDefault();

        ArenaMenuInfo activeInfo = active != null ? new ArenaMenuInfo(active, now) : new ArenaMenuInfo();
        ArenaMenuInfo nearestInfo = nearest != null ? new ArenaMenuInfo(nearest, now) : new ArenaMenuInfo();

        bool isChanged = !activeInfo.IsSameState(ActiveArenaInfo) || !nearestInfo.IsSameState(NearestArenaInfo);
        ActiveArenaInfo = activeInfo;
        NearestArenaInfo = nearestInfo;
        if (isChanged && OnChangeArenaSchedule != null)
        {
            OnChangeArenaSchedule();
        }
    }
}
