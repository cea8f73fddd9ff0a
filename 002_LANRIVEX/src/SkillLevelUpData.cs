/// <summary>
/// スキルレベルアップの効果: one level of one growth parameter (skilllvup); Key is the growth
/// parameter id.
/// </summary>
public class SkillLevelUpData : IMasterData
{
	public string Key
	{
		get { return GrowparamId.ToString(); }
	}

	public ushort GrowparamId { get; private set; }
	public int Level { get; private set; }
	public string Discription { get; private set; }

	/// <summary>
	/// Line format: growparamId,level,description; lines with fewer fields are not rows.
	/// </summary>
	public bool Parse( string line )
	{
		var textList = line.Split( ',' );
		if( textList.Length < 3 )
		{
			return false;
		}

		GrowparamId = ushort.Parse( textList[ 0 ] );
		Level = int.Parse( textList[ 1 ] );
		Discription = textList[ 2 ].Replace( "\\n", "\n" );
		return true;
	}

	public override string ToString()
	{
		return string.Format( "SkillLevelUpData Key: {0}, Level: {1}, Discription: {2}", Key, Level, Discription );
	}
}
