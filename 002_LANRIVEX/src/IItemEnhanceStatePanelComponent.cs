using System.Collections.Generic;

/// <summary>
/// A panel of the item enhance screen, one per state: opened with the base item and the chosen materials.
/// </summary>
public interface IItemEnhanceStatePanelComponent
{
    void Open(ulong baseItemId, List<ulong> materialIds);

    void Close();

    void OnRelease();
}
