/*
 * Sends a fixed chat message when the button on the same object is clicked. It plays a sound and
 * posts Message, with the user's name, to the chat task as a send-to-current-tab request.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;

public class SendMessageButtonComponent : MonoBehaviour
{
    public string Message = string.Empty;

    void Awake()
    {
        // Message is read at click time, so it can be assigned after this component is added.
        EventDelegate.Add(GetComponent<UIButton>().onClick, OnSendMessage);
    }

    void OnSendMessage()
    {
        G.audioManager.PlaySE((ushort)1000, eSOUNDPRIORITY.SYSTEM_SE);
        var param = new ChatMessageArgument(Message, G.UserInfo.username, 0, 0, eCHAT_MESSAGE_TYPE.NONE);
        G.taskScheduler.PostMessage( TaskType.ChatTask, ChatTask.MessageID_SendMessageToCurrentTab, param );
    }
}
