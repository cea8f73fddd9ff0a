// Stand-in for the UniClipboard plugin: a clipboard of the process (there is no device clipboard).
public static class UniClipboard
{
    static string s_text = "";

    public static void SetText(string str)
    {
        s_text = str ?? "";
    }

    public static string GetText()
    {
        return s_text;
    }
}
