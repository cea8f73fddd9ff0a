using System;
using UniLinq;
using LANRIVEX.Api;
using LANRIVEX.Tables;

/// <summary>
/// One arena of the arena list as the arena menu shows it: the arena, whether its doors are open
/// now, and the time slot that is open or opens next. An info without an arena has Exists false.
/// </summary>
public class ArenaMenuInfo
{
    public ArenaMenuInfo()
    {
    }

    public ArenaMenuInfo(ArenaInfo masterInfo, DateTime now)
    {
        MasterInfo = masterInfo;
        arenaData = ArenaData.Get((ushort)masterInfo.MasterArenaId);

        // The slot open now, else the first one still to come.
        ArenaTimeZone zone = masterInfo.TimeZones
            .Where(item => item.EndAt.UnixTimeToDateTime() > now)
            .OrderBy(item => item.StartAt)
            .FirstOrDefault();
        if (zone != null)
        {
            NearestTimeZone = new DateTime[] { zone.StartAt.UnixTimeToDateTime(), zone.EndAt.UnixTimeToDateTime() };
            IsOpenDoor = NearestTimeZone[0] <= now;
        }
    }

    public bool Exists
    {
        get { return MasterInfo != null; }
    }

    public ArenaInfo MasterInfo { get; private set; }

    public ArenaData arenaData { get; private set; }

    /// <summary>
    /// Start and end of the slot open now or opening next; null when no slot is left.
    /// </summary>
    public DateTime[] NearestTimeZone { get; private set; }

    /// <summary>
    /// True while a slot is open.
    /// </summary>
    public bool IsOpenDoor { get; private set; }

    /// <summary>
    /// True while a slot is still to be played in this arena.
    /// </summary>
    public bool IsPlayable
    {
        get { return NearestTimeZone != null; }
    }

    public int ActiveOrderNumber
    {
        get { return Exists ? MasterInfo.OrderNumber : 0; }
    }

    /// <summary>
    /// Same arena and the same slot state.
    /// </summary>
    public bool IsSameState(ArenaMenuInfo other)
    {
        if (Exists != other.Exists)
        {
            return false;
        }
        if (!Exists)
        {
            return true;
        }
        return MasterInfo.MasterArenaId == other.MasterInfo.MasterArenaId
            && IsOpenDoor == other.IsOpenDoor
            && IsPlayable == other.IsPlayable;
    }
}
