using UnityEngine;

/// <summary>
/// The controller of one tab of the fellows screen (friends, guild, team history, block list).
/// </summary>
public interface ICompanyUIController
{
    /// <summary>
    /// Sets the controller up on the tab's node of the top panel.
    /// </summary>
    void Initialize(GameObject node);

    void Open();

    void Close();

    /// <summary>
    /// Called when the screen is released.
    /// </summary>
    void OnClean();
}
