using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// 訓練ステージの延長時間: the extra seconds a phase of a tier gets in one stage, from the rows of
/// trainingtime (keyed by a line id).
/// </summary>
public class TrainingTime
{
	class Row
	{
		public byte tier_id;
		public eTIPSPHASE phase;
		public float time;
	}

	List<Row> rows = new List<Row>();

	public TrainingTime( ushort stageId )
	{
		ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

		paramHolder.LoadFromCSV( "trainingtime" );

		Dictionary<string, int> headerColumns = paramHolder.headerColumns;
		foreach( var lineData in paramHolder.lineDict )
		{
			string[] codes = lineData.Value.Split( ',' );
			if( ushort.Parse( codes[ headerColumns[ "stage_id" ] ] ) != stageId )
				continue;

			Row row = new Row();
			row.tier_id	= byte.Parse( codes[ headerColumns[ "tier_id" ] ] );
			row.phase	= (eTIPSPHASE)byte.Parse( codes[ headerColumns[ "phase" ] ] );
			row.time	= float.Parse( codes[ headerColumns[ "time" ] ], System.Globalization.CultureInfo.InvariantCulture );
			rows.Add( row );
		}
	}

	/// <summary>
	/// 0 when the tier and phase get no extra time.
	/// </summary>
	public float GetTime( byte tierId, eTIPSPHASE phase )
	{
		Row row = rows.Find( data => data.tier_id == tierId && data.phase == phase );
		return row != null ? row.time : 0f;
	}

	public override string ToString()
	{
		List<string> texts = rows.ConvertAll( row => row.tier_id + ":" + row.phase + "=" + row.time );
		return string.Join( ",", texts );
	}
}
