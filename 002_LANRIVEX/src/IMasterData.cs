/// <summary>
/// MasterDataHolder が保持する1行分のマスターデータ
/// </summary>
public interface IMasterData
{
	/// <summary>
	/// The key the holder groups rows by; several rows may share one.
	/// </summary>
	string Key { get; }

	/// <summary>
	/// Fills this row from one line of the table; false means the line is not a row.
	/// </summary>
	bool Parse( string line );
}
