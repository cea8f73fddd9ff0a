/// <summary>
/// ボタンや画面の終わりを知らせる
/// </summary>
public delegate void OnPushDelegate();
