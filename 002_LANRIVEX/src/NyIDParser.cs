/*
 * Converts between packed numeric ids and their parts, or the zero-padded strings used to build
 * asset paths and names. Each family shifts and masks its fields, and the string-to-id methods
 * apply the same masks, so a part too large for its field loses its high bits instead of spilling
 * into a neighbor. The parse methods use ushort.Parse and throw on malformed text;
 * ToIdForScenarioCharacter returns 0 instead.
 */
using System;

/// <summary>
/// 各種IDと文字列・要素の変換
/// A PC/NPC/item id holds four bytes, the first in the highest byte: type, model, color and
/// variant ("{0:D2}_{1:D3}_{2:D3}_{3:D2}"). Other ids pack their parts into bit fields as noted
/// at each method.
/// </summary>
public static class NyIDParser
{
    /// <summary>
    /// uint に詰めた要素のビット幅 (名前は各要素の最大値、上位から)
    /// </summary>
    public enum Type
    {
        _32767_31_15,
    }

    // -------------------------------------------
    //  PC / NPC / アイテム
    // -------------------------------------------

    public static byte[] PcNpcBytesFromID(uint id)
    {
        // Highest byte first: 0x01020304 gives {1, 2, 3, 4}.
        return new byte[] { (byte)(id >> 24), (byte)(id >> 16), (byte)(id >> 8), (byte)id };
    }

    public static uint PcNpcIdFromData(int type, int model, int color)
    {
        // The variant byte is left 0, so type 1, model 2 and color 3 give 0x01020300; each part
        // keeps only its low 8 bits.
        return ((uint)(type & 0xff) << 24) | ((uint)(model & 0xff) << 16) | ((uint)(color & 0xff) << 8);
    }

    /// <summary>"TT_MMM_CCC" (アイコン名など)</summary>
    public static string PcNpcStringFromID(uint id)
    {
        byte[] b = PcNpcBytesFromID(id);
        // The variant byte is ignored, so 0x01020300 and 0x01020305 both give "01_002_003".
        return string.Format("{0:D2}_{1:D3}_{2:D3}", b[0], b[1], b[2]);
    }

    /// <summary>"TT_MMM_CCC_VV"; the bundle name drops the trailing "_CCC_VV"</summary>
    public static string NpcStringFromID(uint id)
    {
        byte[] b = PcNpcBytesFromID(id);
        // Example: 0x01020305 gives "01_002_003_05".
        return string.Format("{0:D2}_{1:D3}_{2:D3}_{3:D2}", b[0], b[1], b[2], b[3]);
    }

    // -------------------------------------------
    //  ステージ (エリア 8bit, 難易度 2bit, 番号 6bit)
    // -------------------------------------------

    /// <summary>"AAA_D_NN"</summary>
    public static string StageStringFromID(ushort id)
    {
        // Example: 325 (0x0145) gives area 1, difficulty 1 and number 5, so the result is
        // "001_1_05".
        return string.Format("{0:D3}_{1}_{2:D2}", id >> 8, (id >> 6) & 0x03, id & 0x3f);
    }

    /// <summary>"AAA_D_NN" からステージIDを作る</summary>
    public static ushort StageIDFromMultiID(string multiId)
    {
        string[] parts = multiId.Split('_');
        // Inverse of StageStringFromID: "001_1_05" gives (1 << 8) | (1 << 6) | 5 = 325. Difficulty
        // and number are masked; the area keeps only what fits in 16 bits after the shift.
        return (ushort)((ushort.Parse(parts[0]) << 8) | ((ushort.Parse(parts[1]) & 0x03) << 6) | (ushort.Parse(parts[2]) & 0x3f));
    }

    // -------------------------------------------
    //  マップ (レベル 8bit, 番号 8bit)
    // -------------------------------------------

    public static ushort[] MapElementsFromID(ushort id)
    {
        // Example: 0x0203 gives {2, 3}.
        return new ushort[] { (ushort)(id >> 8), (ushort)(id & 0xff) };
    }

    /// <summary>バンドル "level_N" の N</summary>
    public static string LevelStringFromMapID(ushort id)
    {
        // The same level part as MapElementsFromID, unpadded, so 0x0203 gives "2".
        return (id >> 8).ToString();
    }

    /// <summary>"Levels/N/lv_NNN_MMM"</summary>
    public static string MapPathFromID(ushort id)
    {
        ushort[] e = MapElementsFromID(id);
        // Only the two parts after lv_ are padded, so 0x0203 gives "Levels/2/lv_002_003".
        return string.Format("Levels/{0}/lv_{0:D3}_{1:D3}", e[0], e[1]);
    }

    // -------------------------------------------
    //  スキル (カテゴリ 4bit, 番号 12bit)
    // -------------------------------------------

    public static ushort[] SkillBytesFromID(ushort id)
    {
        // Example: 0x1005 gives category 1 and number 5.
        return new ushort[] { (ushort)(id >> 12), (ushort)(id & 0x0fff) };
    }

    public static ushort SkillidsFromID(ushort[] elements)
    {
        // Inverse of SkillBytesFromID: {1, 5} gives 0x1005, and a number above 0x0fff keeps only
        // its low 12 bits.
        return (ushort)(((elements[0] & 0x0f) << 12) | (elements[1] & 0x0fff));
    }

    // -------------------------------------------
    //  エフェクト (グループ 4bit, 番号 8bit, 2bit, 2bit)
    // -------------------------------------------

    /// <summary>"GG_NNN_A_B" からエフェクトIDを作る</summary>
    public static ushort EffectIDFromString(string effect)
    {
        string[] parts = effect.Split('_');
        // Example: "02_010_1_3" gives (2 << 12) | (10 << 4) | (1 << 2) | 3 = 8359.
        return (ushort)(((ushort.Parse(parts[0]) & 0x0f) << 12) | ((ushort.Parse(parts[1]) & 0xff) << 4)
            | ((ushort.Parse(parts[2]) & 0x03) << 2) | (ushort.Parse(parts[3]) & 0x03));
    }

    // -------------------------------------------
    //  カメラ
    // -------------------------------------------

    public static string CameraGroupIdString(ushort id)
    {
        // At least three digits: 7 gives "007", and 1234 stays "1234".
        return id.ToString("000");
    }

    // -------------------------------------------
    //  シナリオ
    // -------------------------------------------

    public static ushort[] ToUshortElementsForUint(uint id, Type type)
    {
        switch (type)
        {
            case Type._32767_31_15:
            default:
                // Every type value takes this split, into bits 9 to 23, 4 to 8 and 0 to 3, the 15,
                // 5 and 4 bit widths whose maximums the enum name lists.
                return new ushort[] { (ushort)((id >> 9) & 0x7fff), (ushort)((id >> 4) & 0x1f), (ushort)(id & 0x0f) };
        }
    }

    /// <summary>
    /// "CCC_BB_FF" (キャラクター・衣装・表情) からシナリオキャラクターIDを作る。読めなければ 0
    /// </summary>
    public static uint ToIdForScenarioCharacter(string image)
    {
        string[] parts = image.Split('_');
        uint character;
        uint body;
        uint face;
        // Anything but exactly three numeric parts returns 0; a well-formed "000_00_00" packs to 0
        // as well.
        if (parts.Length != 3 || !uint.TryParse(parts[0], out character) || !uint.TryParse(parts[1], out body) || !uint.TryParse(parts[2], out face))
        {
            return 0;
        }
        // Example: "012_03_04" gives (12 << 9) | (3 << 4) | 4 = 6196, and
        // ScenarioCharacterFaceIdString(6196) turns it back into "012_03_04". A body above 31 or a
        // face above 15 keeps only its low bits.
        return ((character & 0x7fff) << 9) | ((body & 0x1f) << 4) | (face & 0x0f);
    }

    public static string ScenarioCharacterIdStringForFolder(uint id)
    {
        ushort[] e = ToUshortElementsForUint(id, Type._32767_31_15);
        // Character part only, in three digits, so 6196 gives "012".
        return e[0].ToString("D3");
    }

    /// <summary>全身絵 "CCC_BB"</summary>
    public static string ScenarioCharacterBodyIdString(uint id)
    {
        ushort[] e = ToUshortElementsForUint(id, Type._32767_31_15);
        // Example: 6196 gives "012_03".
        return string.Format("{0:D3}_{1:D2}", e[0], e[1]);
    }

    /// <summary>表情差分 "CCC_BB_FF"</summary>
    public static string ScenarioCharacterFaceIdString(uint id)
    {
        ushort[] e = ToUshortElementsForUint(id, Type._32767_31_15);
        return string.Format("{0:D3}_{1:D2}_{2:D2}", e[0], e[1], e[2]);
    }

    public static string ScenarioBgIdString(ushort id)
    {
        // Example: 5 gives "bg_005".
        return "bg_" + id.ToString("D3");
    }

    public static string ScenarioVoiceIdString(ushort id)
    {
        // Example: 12 gives "sv0012".
        return "sv" + id.ToString("D4");
    }

    /// <summary>AudioManager と同じ "snNNNN"</summary>
    public static string SEIdString(ushort id)
    {
        return "sn" + id.ToString("D4");
    }

    public static string BGMIdString(ushort id)
    {
        // Same prefix and format as SEIdString, so equal ids give equal names.
        return "sn" + id.ToString("D4");
    }
}
