using System;
using System.IO;
using UnityEngine;

/// <summary>
/// エラー監視
/// Once initialized, every exception and error the game logs is appended with its stack trace to
/// error_report.log in the persistent data folder.
/// </summary>
public class ErrorReporter
{
    public const string REPORT_FILE_NAME = "error_report.log";

    private static ErrorReporter instance;

    public static ErrorReporter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ErrorReporter();
            }
            return instance;
        }
    }

    private bool isInitialized;

    public void Initialize()
    {
        if (isInitialized)
        {
            return;
        }
        isInitialized = true;
        Application.logMessageReceived += OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Exception && type != LogType.Error)
        {
            return;
        }
        string path = Path.Combine(Application.persistentDataPath, REPORT_FILE_NAME);
        File.AppendAllText(path, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + type + ": " + condition + "\n" + stackTrace + "\n");
    }
}
