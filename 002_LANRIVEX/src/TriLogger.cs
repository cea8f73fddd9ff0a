/*
 * Routes log messages by level, either to Unity's console or, when IsUnityLogger is false, to
 * standard error with a "Warning: " or "Error: " prefix. The short names LogD, LogDebug, LogW and
 * LogE only forward to Log, LogWarning and LogError.
 */
using UnityEngine;

/// <summary>
/// ログ出力
/// With IsUnityLogger (the default) messages go to UnityEngine.Debug; otherwise to the standard
/// error stream of the process.
/// </summary>
public static class TriLogger
{
    /// <summary>Unity のログに出すか</summary>
    public static bool IsUnityLogger = true;

    public static void Log(object message)
    {
        if (IsUnityLogger)
        {
            Debug.Log(message);
        }
        else
        {
            // Plain messages get no prefix, so on standard error they are told apart from warnings
            // and errors only by that missing prefix.
            System.Console.Error.WriteLine(message);
        }
    }

    public static void LogD(object message)
    {
        Log(message);
    }

    public static void LogDebug(object message)
    {
        Log(message);
    }

    public static void LogWarning(object message)
    {
        if (IsUnityLogger)
        {
            Debug.LogWarning(message);
        }
        else
        {
            System.Console.Error.WriteLine("Warning: " + message);
        }
    }

    public static void LogW(object message)
    {
        LogWarning(message);
    }

    public static void LogError(object message)
    {
        if (IsUnityLogger)
        {
            Debug.LogError(message);
        }
        else
        {
            System.Console.Error.WriteLine("Error: " + message);
        }
    }

    public static void LogE(object message)
    {
        LogError(message);
    }
}
