using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// When a talk scene plays: at the start of a stage, or after winning or losing it. A row marked
/// first_only plays only on the first start, first win or first play.
/// </summary>
public class ScenarioTiming
{
	public enum eCATEGORY : byte
	{
		STAGE_START = 0,
		STAGE_WIN,
		STAGE_LOSE,
	}

	public eCATEGORY category { get; private set; }
	public ushort stage_id { get; private set; }
	public bool first_only { get; private set; }
	public ushort scenario_id { get; private set; }

	public ScenarioTiming( Dictionary<string, int> headerColumns, string[] codes )
	{
		category	= (eCATEGORY)byte.Parse( codes[ headerColumns[ "category" ] ] );
		stage_id	= ushort.Parse( codes[ headerColumns[ "stage_id" ] ] );
		first_only	= codes[ headerColumns[ "first_only" ] ] != "0";
		scenario_id	= ushort.Parse( codes[ headerColumns[ "scenario_id" ] ] );
	}

	/// <summary>
	/// scenariotiming (keyed by a line id) grouped by category.
	/// </summary>
	public static Dictionary<eCATEGORY, List<ScenarioTiming>> LoadFromCsv()
	{
		ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

		paramHolder.LoadFromCSV( "scenariotiming" );

		Dictionary<eCATEGORY, List<ScenarioTiming>> dataDict = new Dictionary<eCATEGORY, List<ScenarioTiming>>();

		foreach( var lineData in paramHolder.lineDict )
		{
			ScenarioTiming data = new ScenarioTiming( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
			List<ScenarioTiming> list;
			if( !dataDict.TryGetValue( data.category, out list ) )
			{
				list = new List<ScenarioTiming>();
				dataDict.Add( data.category, list );
			}
			list.Add( data );
		}

		return dataDict;
	}

	public static ushort GetScenarioIdForStageStart( ushort stageId, bool isFirst )
	{
		return GetScenarioId( eCATEGORY.STAGE_START, stageId, isFirst );
	}

	public static ushort GetScenarioIdForStageWin( ushort stageId, bool isFirst )
	{
		return GetScenarioId( eCATEGORY.STAGE_WIN, stageId, isFirst );
	}

	public static ushort GetScenarioIdForStageLose( ushort stageId, bool isFirst )
	{
		return GetScenarioId( eCATEGORY.STAGE_LOSE, stageId, isFirst );
	}

	/// <summary>
	/// 0 when no scene plays.
	/// </summary>
	static ushort GetScenarioId( eCATEGORY category, ushort stageId, bool isFirst )
	{
		List<ScenarioTiming> list;
		if( G.scenarioTimingDataHolder == null || !G.scenarioTimingDataHolder.TryGetValue( category, out list ) )
		{
			return 0;
		}

		ScenarioTiming timing = list.Find( data => data.stage_id == stageId && ( isFirst || !data.first_only ) );
		return timing != null ? timing.scenario_id : (ushort)0;
	}
}
