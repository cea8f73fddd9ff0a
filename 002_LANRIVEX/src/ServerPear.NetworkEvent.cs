/*
 * Sends ServerPear's connect and disconnect event ids to the stage task as messages.
 */
using LANRIVEX.Task;

public partial class ServerPear
{
    partial void OnNetworkEvent(ushort id)
    {
        G.taskScheduler.SendMessage(TaskType.StageTask, id, null);
    }
}
