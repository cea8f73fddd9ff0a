/*
 * Reads a CSV table from Resources and returns its lines, without the header, as strings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources からの読込
/// </summary>
public static class ResourcesUtil
{
    /// <summary>CSVテーブルのフォルダ</summary>
    public const string TABLE_PATH = "Data/Tables/";

    /// <summary>
    /// CSVテーブルをデータ行の配列で返す (1行目の列名は除く)。ファイルがなければ空
    /// </summary>
    public static string[] LoadCSVLines(string tableName)
    {
        TextAsset textAsset = Resources.Load(TABLE_PATH + tableName) as TextAsset;
        if (textAsset == null)
        {
            TriLogger.LogError("ResourcesUtil.LoadCSVLines : not found " + TABLE_PATH + tableName);
            return new string[0];
        }

        // Turning CRLF into LF keeps the lines free of `\r`. A trailing newline leaves an empty
        // last entry.
        List<string> lines = new List<string>(textAsset.text.Replace("\r\n", "\n").Split('\n'));
        if (lines.Count > 0)
        {
            // Drops the header row. An empty file splits into one empty string, so the result is
            // an empty array.
            lines.RemoveAt(0);
        }
        return lines.ToArray();
    }
}
