/*
 * Holds debug options in one shared instance exposed through Current, with nested attributes that
 * attach range, step, sort order and display-name data to its properties and methods. The tutorial
 * methods change every tutorial flag and then raise PropertyChanged for Flags. The Flags getter
 * rebuilds its text from the current flag state each time it is read.
 */
using System;
using System.ComponentModel;

public class SROptions
{
    #region Attributes

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)
    ]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }


    /// <summary>
    /// Inside SROptions the name DisplayName resolves to this nested type rather than the
    /// System.ComponentModel one, because nested types are found before using-imported ones.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)
    ]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    #endregion

    private static readonly SROptions _current = new SROptions();
    public static SROptions Current
    {
        get { return _current; }
    }

    #region Properties

    private bool _useUnityLogger;
    [Category("My Category")]
    public bool UseUnityLogger
    {
        get { return _useUnityLogger; }
        set
        {
			// The setter pushes the value to TriLogger before storing it, so the logger switches
			// at once.
			TriLogger.IsUnityLogger = value;
            _useUnityLogger = value;
        }
    }
    #endregion

    #region 

    /// <summary>
    /// チュートリアルが途中から始められるようにする為のフラグ設定用メソッド
    /// </summary>
    [Category("チュートリアルフラグ関連")]
    [DisplayName("全てのチュートリアルを行ったことにする")]
    [SROptions.Sort(1)]
    public void EnableTutorialFlags()
    {
        // Iterates every value of the enum, so added flags are covered without changes here.
        foreach(G.eTUTORIALFLAG flag in Enum.GetValues(typeof(G.eTUTORIALFLAG)))
        {
            G.TutorialFlagControl.SetVisited(flag);
        }
        OnPropertyChanged("Flags");
    }

    /// <summary>
    /// 上記のメソッドで設定したフラグをリセットするメソッド
    /// </summary>
    [DisplayName("全てのチュートリアルフラグを初期化する")]
    [SROptions.Sort(2)]
    public void ResetTutorialFlags()
    {
        // Clears all flags at once by deleting the stored "tutorial" key instead of resetting them
        // one by one.
        LANRIVEX.Utils.TerminalStorageParamator.DeleteKey("tutorial");
        OnPropertyChanged("Flags");
    }

    /// <summary>
    /// 現在完了済みにチェックされているフラグを表示
    /// </summary>
    [DisplayName("完了済みチュートリアルフラグ一覧")]
    [SROptions.Sort(3)]
    public string Flags
    {
        get
        {
            string s = "[";

            foreach (G.eTUTORIALFLAG flag in Enum.GetValues(typeof(G.eTUTORIALFLAG)))
            {
                if (G.TutorialFlagControl.IsVisited(flag))
                {
                    // Each visited flag adds its byte value and a separator: flags 1 and 3 give
                    // "[1, 3, ]", and none gives "[]".
                    s += (byte)flag + ", ";
                }
            }

            return s + "]";
        }
    }
    #endregion

    public event SROptionsPropertyChanged PropertyChanged;

    public void OnPropertyChanged(string propertyName)
    {
        // With no subscribers, the notification is skipped.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }
}
