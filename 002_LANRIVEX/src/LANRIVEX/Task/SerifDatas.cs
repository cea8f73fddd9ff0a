/*
 * Defines preset chat lines: PresetChatData parses one CSV row into a list of icon pairs and a
 * message text, and SerifData pairs that data with its GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Task
{
    public class SerifData
    {
        public GameObject m_Object;
        public PresetChatData m_Data;

        public SerifData(GameObject obj, PresetChatData data)
        {
            m_Object = obj;
            m_Data = data;
        }
    }

    public class SerifIcon
    {
        public byte m_IconType;
        public byte m_IconID;

        public SerifIcon(byte type, byte id)
        {
            m_IconType = type;
            m_IconID = id;
        }
    }

    public class PresetChatData
    {
        #region プロパティ
        public ePRESETTYPE m_ChatType { get; private set; }
        public List<SerifIcon> m_Icons { get; private set; }
        public string m_Message { get; private set; }
        #endregion

        #region コンストラクタ
        public PresetChatData(ePRESETTYPE type, List<SerifIcon> icons, string message)
        {
            this.m_ChatType = type;
            this.m_Icons = icons;
            this.m_Message = message;
        }
        #endregion

        public static PresetChatData ConvertCSV(ePRESETTYPE type, string data)
        {
            // A row needs at least seven fields: six icon fields followed by the message in field
            // 6. Any later fields are ignored.
            string[] elements = data.Split(',');
            int elementMax = elements.Length;

            if (elementMax < 7)
            {
                //不正データ
                return null;
            }

            if(elements[0] == "//")
            {
                //コメント行
                return null;
            }

            if (elements[0] == "+") // 初期化キーワード
            {
                //未使用行
                return null;
            }

            List<SerifIcon> iconlist = new List<SerifIcon>();

            // A field that is not "0" starts a type/id pair and the loop skips past both fields.
            // For example, "1,5,0,0,2,3,Hi" yields icons (1,5) and (2,3) with message "Hi"; each
            // "0" field advances by one.
            for (int i = 0; i < 6; ++i)
            {
                if (elements[i] != "0")
                {
                    // Byte.Parse throws on text that is not a number from 0 to 255, so a bad icon
                    // field fails the whole row instead of returning null.
                    int typeid = (int)Byte.Parse(elements[i++]);
                    int dataid = (int)Byte.Parse(elements[i]);
                    iconlist.Add(new SerifIcon((byte)typeid, (byte)dataid));
                }
            }

            return new PresetChatData(type, iconlist, elements[6]);
        }
    }
}
