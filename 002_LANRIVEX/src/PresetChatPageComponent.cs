/*
 * Holds the message components of one scroll page, found by the scroll view through PageIndex.
 * Initialize attaches a PresetChatMessageComponent to each created button and fills it.
 * SetMessages refills those components in order, pairing the i-th message with the i-th component
 * and stopping at whichever list is shorter.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;

public class PresetChatPageComponent : MonoBehaviour
{
    List<PresetChatMessageComponent> serifComponents = new List<PresetChatMessageComponent>();

    public int PageIndex
    {
        get;
        set;
    }

    public void Initialize(List<SerifData> serifs)
    {
        serifComponents.Clear();
        foreach (var serif in serifs)
        {
            var messageComponent = serif.m_Object.AddComponent<PresetChatMessageComponent>();
            messageComponent.SetMessageData(serif.m_Data);
            serifComponents.Add(messageComponent);
        }
    }

    public void SetMessages(List<PresetChatData> messages)
    {
        var objs = serifComponents.ToArray();
        var msgs = messages.ToArray();
        for (int i = 0; i < msgs.Length; ++i)
        {
            if (objs.Length <= i || msgs.Length <= i) { break; }
            objs[i].SetMessageData(msgs[i]);
        }
    }
}
