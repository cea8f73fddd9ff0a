using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// 訓練ステージのTIPS: the rows of trainingtips (keyed by a line id) for one stage.
/// </summary>
public class TrainingTips
{
	List<TrainingTipsDetail> tips = new List<TrainingTipsDetail>();

	public TrainingTips( ushort stageId )
	{
		ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

		paramHolder.LoadFromCSV( "trainingtips" );

		foreach( var lineData in paramHolder.lineDict )
		{
			TrainingTipsDetail detail = new TrainingTipsDetail( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
			if( detail.stage_id == stageId )
			{
				tips.Add( detail );
			}
		}
	}

	/// <summary>
	/// The tips of the tier and phase in file order; empty when there are none.
	/// </summary>
	public List<TrainingTipsDetail> GetTips( byte tierId, eTIPSPHASE phase )
	{
		return tips.FindAll( detail => detail.tier_id == tierId && detail.phase == phase );
	}

	public override string ToString()
	{
		return string.Join( ",", tips );
	}
}
