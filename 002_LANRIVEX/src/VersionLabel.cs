using UnityEngine;

/// <summary>
/// The app version: the first line of Resources/System/BundleVersion.
/// </summary>
public static class VersionLabel
{
    static string m_version;

    public static string version
    {
        get
        {
            if (m_version == null)
            {
                TextAsset asset = Resources.Load("System/BundleVersion") as TextAsset;
                m_version = asset == null ? string.Empty : asset.text.Split('\n')[0].Trim();
            }
            return m_version;
        }
    }
}
