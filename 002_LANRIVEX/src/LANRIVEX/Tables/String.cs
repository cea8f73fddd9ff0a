namespace LANRIVEX.Tables
{
	/// <summary>
	/// 文字列テーブル(strings_jp)
	/// Every text the game shows is a row of G.stringsParamHolder: id, then the text in column 1.
	/// </summary>
	public static class String
	{
		/// <summary>
		/// 名前の付いた文字列ID
		/// </summary>
		public enum eID : uint
		{
			COMMON_ERROR = 2031617,
			CHARACTER_EQUIP_DIALOG = 2031618,
		}

		/// <summary>
		/// 属性名の先頭ID: the name of element e is the row ELEMENT_NAME_ID + e.
		/// </summary>
		const uint ELEMENT_NAME_ID = 2031872;

		/// <summary>
		/// 種族名の先頭ID: the name of species s is the row SPECIES_NAME_ID + s.
		/// </summary>
		const uint SPECIES_NAME_ID = 2031888;

		/// <summary>
		/// Also callable on the id, as id.ConvertString().
		/// </summary>
		public static string ConvertString( this uint id )
		{
			return G.stringsParamHolder.Param<string>( id, 1 );
		}

		/// <summary>
		/// The text of id used as a composite format, {0} taking the first argument.
		/// </summary>
		public static string Format( uint id, params object[] args )
		{
			return string.Format( ConvertString( id ), args );
		}

		/// <summary>
		/// The name of the element that element is weak to (see Skill.GetWeakElement).
		/// </summary>
		public static string GetWeakElementString( eSUBATTRIBUTE element )
		{
			return ConvertString( ELEMENT_NAME_ID + (uint)Skill.GetWeakElement( element ) );
		}

		public static string GetSpeciesString( eSPECIES species )
		{
			return ConvertString( SPECIES_NAME_ID + (uint)species );
		}
	}
}
