/// <summary>
/// プレイヤーの基本データ (起動時のテーブル読み込みで作られる。いまは中身を読む者がない)
/// </summary>
public class PlayerBase
{
}
