using LANRIVEX.Utils;

namespace LANRIVEX
{
    /// <summary>
    /// 共通定数とユーザー認証情報 (ログインコード・パスワード) の保存
    /// The login code and password that the server hands out at registration are kept on the
    /// device (the confirmation code in Registry); the password hash is made from the password at
    /// each login.
    /// </summary>
    public static class C
    {
        /// <summary>カメラグループ内のメインカメラのパス</summary>
        public const string CAMERAGROUP_MAINCAMERA_PATH = "MainCameraPosition/MainCamera";

        public const string LOGIN_CODE_KEY = "login_code";
        public const string PASSWORD_KEY = "password";

        /// <summary>ログインコード</summary>
        public static string loginCode = string.Empty;

        /// <summary>パスワード</summary>
        public static string password = string.Empty;

        /// <summary>パスワードとサーバーのハッシュキーから作ったハッシュ</summary>
        public static string passwordHash = string.Empty;

        /// <summary>
        /// 保存されたユーザー情報を読み込む。登録済みでなければ false
        /// </summary>
        public static bool LoadUserInformation()
        {
            loginCode = TerminalStorageParamator.Load(LOGIN_CODE_KEY, string.Empty);
            password = TerminalStorageParamator.Load(PASSWORD_KEY, string.Empty);
            return !string.IsNullOrEmpty(loginCode) && !string.IsNullOrEmpty(password);
        }

        /// <summary>
        /// 新規登録されたユーザー情報を保存する
        /// </summary>
        public static void RegisterNewUserInformation(string newLoginCode, string newPassword, string confirmationCode)
        {
            loginCode = newLoginCode;
            password = newPassword;
            TerminalStorageParamator.Save(LOGIN_CODE_KEY, newLoginCode);
            TerminalStorageParamator.Save(PASSWORD_KEY, newPassword);
            Registry.SetConfirmationCode_(confirmationCode);
        }

        /// <summary>
        /// ユーザー情報を消す (次のログインは新規登録になる)
        /// </summary>
        public static void ClearUserInformation()
        {
            loginCode = string.Empty;
            password = string.Empty;
            passwordHash = string.Empty;
            TerminalStorageParamator.DeleteKey(LOGIN_CODE_KEY);
            TerminalStorageParamator.DeleteKey(PASSWORD_KEY);
            Registry.SetConfirmationCode_(string.Empty);
            // チュートリアルの進み (SROptions.ResetTutorialFlags と同じキー) も消す：次の新規登録はチュートリアルから
            TerminalStorageParamator.DeleteKey("tutorial");
            // 読み込み時に付けたログインコードのヘッダーも消す
            WebRequestManager.ClearHeaders();
        }
    }
}
