using LANRIVEX.Utils;

namespace LANRIVEX.Task
{
    /// <summary>
    /// タイトル画面で一度だけ行うことのフラグ
    /// </summary>
    public enum eTITLEFLAG : byte
    {
        NONE,
        /// <summary>利用規約に同意した</summary>
        AGREEMENT,
    }

    /// <summary>
    /// Title flags are one int bitmask in local storage, bit (int)flag per flag, as the tutorial
    /// flags of G are.
    /// </summary>
    public static class TitleFlagController
    {
        private const string flagName = "title";

        public static bool IsVisited(eTITLEFLAG id)
        {
            int flag = TerminalStorageParamator.Load(flagName, 0);
            return (flag & (1 << (int)id)) != 0;
        }

        public static void SetVisited(eTITLEFLAG id)
        {
            int flag = TerminalStorageParamator.Load(flagName, 0);
            TerminalStorageParamator.Save(flagName, flag | (1 << (int)id));
        }
    }
}
