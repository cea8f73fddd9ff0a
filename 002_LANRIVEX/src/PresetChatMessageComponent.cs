/*
 * Fills one phrase button object from a PresetChatData. It writes the phrase into the text0 label
 * and gives the button child a SendMessageButtonComponent holding the text to send. Icon rows use
 * three button and icon slots; each slot's send text is prefixed with an icon tag, and its sprite
 * is named from the same icon type and ID. Text rows use only button0, with the plain phrase.
 * Objects are found by name through the Art_GameObjectList on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;

public class PresetChatMessageComponent : MonoBehaviour
{
    /// <summary>
    /// With icon type 3 and ID 12, the tag is [3_12] and the sprite is ico_chat_3_12.
    /// </summary>
    private const string MessageIconFormat = "[{0}_{1}]";
    private const string MessageIconPreName = "ico_chat_{0}_{1}";

    private GameObject serifChildObject;

    public List<GameObject> Icons
    {
        get;
        set;
    }

    public string Message
    {
        get;
        set;
    }

    private Art_GameObjectList m_GameObjectList;

    private void Awake()
    {
        m_GameObjectList = GetComponent<Art_GameObjectList>();
    }

    public void SetMessageData(PresetChatData data)
    {
        SetMessageToSerifChild(data, serifChildObject);
    }

    private void SetMessageToSerifChild(PresetChatData data, GameObject message)
    {
        // The list is fetched again here in case SetMessageData runs before Awake has assigned it.
        if ( m_GameObjectList == null )
        {
            m_GameObjectList = GetComponent<Art_GameObjectList>();
        }

        if (data.m_Icons.Count > 0)
        {
            var messageLabel = m_GameObjectList.FindByName("text0");
            messageLabel.GetComponent<UILabel>().text = data.m_Message;

            // Expects at least three entries in m_Icons and objects named button0 to button2 and
            // icon0 to icon2. Each slot's send text is its icon tag followed by the shared phrase.
            for (int i = 0; i < 3; i++)
            {
                var messageIcon = m_GameObjectList.FindByName("button" + i);
                // Reuses the existing sender when present, so calling this again on the same object
                // only updates its message.
                var messageComponent = messageIcon.GetComponent<SendMessageButtonComponent>();
                if (messageComponent == null)
                {
                    messageComponent = messageIcon.AddComponent<SendMessageButtonComponent>();
                }
                messageComponent.Message = string.Format(MessageIconFormat,
                                                         data.m_Icons[i].m_IconType,
                                                         data.m_Icons[i].m_IconID) + data.m_Message;

                var serifIcon = m_GameObjectList.FindByName("icon" + i);
                serifIcon.GetComponent<UISprite>().spriteName = string.Format(MessageIconPreName, data.m_Icons[i].m_IconType, data.m_Icons[i].m_IconID);
            }
        }
        else
        {
            var messageLabel = m_GameObjectList.FindByName("text0");
            messageLabel.GetComponent<UILabel>().text = data.m_Message;

            // Text rows send the phrase alone through button0, reusing an existing sender as the
            // icon branch does.
            var buttonObject = m_GameObjectList.FindByName("button0");
            var buttonComponent = buttonObject.GetComponent<SendMessageButtonComponent>();
            if (buttonComponent == null)
            {
                buttonComponent = buttonObject.AddComponent<SendMessageButtonComponent>();
            }
            buttonComponent.Message = data.m_Message;
        }
    }
}
