/// <summary>
/// Commands the item enhance screen sends to ItemEnhanceTask; each is one of the task's message ids.
/// </summary>
public static class CommandCode
{
    public const ushort ItemEnhance_AutoSelection = ItemEnhanceTask.MessageID_SelectAutoMaterial;
    public const ushort ItemEnhance_ClearSelection = ItemEnhanceTask.MessageID_ClearMaterials;
    public const ushort ItemEnhance_SelectionDone = ItemEnhanceTask.MessageID_DecisionMaterials;
    public const ushort ItemEnhance_MaterialSelect = ItemEnhanceTask.MessageID_SetMaterial;
    public const ushort ItemEnhance_MaterialUnSelect = ItemEnhanceTask.MessageID_RemoveMaterial;
}
