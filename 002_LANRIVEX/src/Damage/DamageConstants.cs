namespace Damage
{
	/// <summary>
	/// ガードリスナー
	/// </summary>
	interface IGuardListener
	{
		/// <summary>
		/// Both arguments are byte-sized unit identifiers, so each is limited to 0 to 255.
		/// </summary>
		void guardianDecided(byte guardian, byte guarded);
	}

	/// <summary>
	/// ダメージ比率
	/// </summary>
	public enum eDAMAGESCALE : byte
	{
		NORMAL = 0,   //標準
		RESIST,       //耐性
		INVALID,      //無効
		HALF_AGAIN,   //1.5倍
		TWICE,        //2倍
	}

	/// <summary>
	/// 装備のリージョン
	/// </summary>
	public enum eEQUIPMENT_REGION : byte
	{
		WEAPON = 0,   //武器
		HEAD,         //頭防具
		BODY,         //体防具
		ACCESSORY,    //アクセサリ
		ASSIST,       //サブウェポン
	}

	/// <summary>
	/// スキル位置
	/// </summary>
	public enum eSKILL_POSITION : byte
	{
		INVALID = 0,//無し
		LEFT,       //左
		RIGHT,      //右
		NORMAL,     //通常攻撃
	}
}
