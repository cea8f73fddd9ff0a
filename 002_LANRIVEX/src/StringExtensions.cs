/*
 * ParseCSV splits one CSV line in a single pass with a flag that tracks whether the reader is
 * inside quotes. DeleteInvisibleCharacter keeps only characters that are neither control nor
 * format characters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public static class StringExtensions
{
    /// <summary>
    /// CSVの1行を列に分ける。ダブルクォートで囲んだ列はカンマを含められ、"" は " になる
    /// </summary>
    public static string[] ParseCSV(this string line)
    {
        List<string> fields = new List<string>();
        StringBuilder field = new StringBuilder();
        bool isQuoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (isQuoted)
            {
                // Inside quotes, commas are kept; a doubled quote adds one quote, and a single
                // quote closes the quoting.
                if (c == '"')
                {
                    if (i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        isQuoted = false;
                    }
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                // A quote opens quoting even in the middle of a field: a"b,c"d gives one field,
                // ab,cd.
                isQuoted = true;
            }
            else if (c == ',')
            {
                fields.Add(field.ToString());
                field.Length = 0;
            }
            else if (c != '\r')
            {
                field.Append(c);
            }
        }
        // The last field is always added, so an empty line gives one empty field and a trailing
        // comma gives an empty last field.
        fields.Add(field.ToString());
        return fields.ToArray();
    }

    /// <summary>
    /// 表示されない文字 (制御文字・ゼロ幅文字など) を取り除く
    /// </summary>
    public static string DeleteInvisibleCharacter(this string text)
    {
        StringBuilder visible = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            // Tabs and newlines are control characters and are removed; zero-width characters such
            // as U+200B fall under Format.
            if (!char.IsControl(c) && char.GetUnicodeCategory(c) != UnicodeCategory.Format)
            {
                visible.Append(c);
            }
        }
        return visible.ToString();
    }
}
