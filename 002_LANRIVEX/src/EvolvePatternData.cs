using System.Collections.Generic;

/// <summary>
/// 進化パターン: the materials one evolution needs, read from G.evolvePatternDataParamHolder
/// (evolvepatterndata) as item id and count pairs, one pair per material slot.
/// </summary>
public class EvolvePatternData
{
	public const int EVOLVE_ITEM_MAX = 5;

	public uint PatternId { get; private set; }

	/// <summary>
	/// One entry per slot, empty slots included.
	/// </summary>
	public List<EvolveItemData> RequiredItems { get; private set; }

	public EvolvePatternData( uint patternId )
	{
		PatternId = patternId;
		RequiredItems = new List<EvolveItemData>();

		int column = 1;
		for( int i = 0; i < EVOLVE_ITEM_MAX; i++ )
		{
			uint itemId = G.evolvePatternDataParamHolder.Param<uint>( patternId, column++ );
			uint count = G.evolvePatternDataParamHolder.Param<uint>( patternId, column++ );
			RequiredItems.Add( new EvolveItemData( itemId, count ) );
		}
	}
}
