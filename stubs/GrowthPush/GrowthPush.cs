// Stand-in for the GrowthPush SDK: records what the game tells it; there is no push service behind it.
using System.Collections.Generic;

public class GrowthPush
{
    public enum Environment
    {
        Unknown = 0,
        Development = 1,
        Production = 2,
    }

    static readonly GrowthPush s_instance = new GrowthPush();

    /// <summary>The calls made, in order, as "name(arguments)".</summary>
    public readonly List<string> Calls = new List<string>();

    public string ApplicationId { get; private set; }
    public Environment CurrentEnvironment { get; private set; }

    public static GrowthPush GetInstance()
    {
        return s_instance;
    }

    void Record(string call)
    {
        lock (Calls)
            Calls.Add(call);
    }

    /// <summary>
    /// The credentialId is ignored and nothing is registered; the real SDK uses it, with the
    /// application id, to register the device with GrowthPush.
    /// </summary>
    public void Initialize(string applicationId, string credentialId, Environment environment)
    {
        ApplicationId = applicationId;
        CurrentEnvironment = environment;
        Record("Initialize(" + applicationId + ", " + environment + ")");
    }

    public void RequestDeviceToken(string senderId)
    {
        Record("RequestDeviceToken(" + senderId + ")");
    }

    public void ClearBadge()
    {
        Record("ClearBadge()");
    }

    public void TrackEvent(string name)
    {
        Record("TrackEvent(" + name + ")");
    }

    public void SetDeviceTags()
    {
        Record("SetDeviceTags()");
    }
}
