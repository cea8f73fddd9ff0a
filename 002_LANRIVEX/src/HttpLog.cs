/*
 * Forwards log lines to TriLogger.LogD. SaveResponse ignores its arguments.
 */
using UnityEngine;

public static class HttpLog
{
    public static void Log(string line)
    {
        TriLogger.LogD(line);
    }

    public static void SaveResponse( string url, string body )
    {
    }
}
