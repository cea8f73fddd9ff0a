/*
 * Parses one comma-split row of trainingtips into typed, read-only values, looking each column up
 * by its header name so the column order in the file does not matter; TrainingTips builds one of
 * these per row and then filters them by stage, tier and phase.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// 訓練ステージで出すTIPS一枚分
/// One row of trainingtips: the stage, tier and phase it shows in, and what it shows.
/// </summary>
public class TrainingTipsDetail
{
	public ushort stage_id { get; private set; }
	public byte tier_id { get; private set; }
	public eTIPSPHASE phase { get; private set; }
	/// <summary>文字列ID</summary>
	public uint tips_id { get; private set; }
	/// <summary>TipsIcons/tips_{image_id:D3}</summary>
	public int image_id { get; private set; }
	public eTIPSPOSITION position { get; private set; }
	/// <summary>表示秒数</summary>
	public float tips_show_time { get; private set; }

	/// <summary>
	/// codes must hold every named column: a header missing from headerColumns throws
	/// KeyNotFoundException and a non-numeric cell throws FormatException, so one bad row stops the
	/// whole TrainingTips load.
	/// </summary>
	public TrainingTipsDetail( Dictionary<string, int> headerColumns, string[] codes )
	{
		stage_id		= ushort.Parse( codes[ headerColumns[ "stage_id" ] ] );
		tier_id			= byte.Parse( codes[ headerColumns[ "tier_id" ] ] );
		phase			= (eTIPSPHASE)byte.Parse( codes[ headerColumns[ "phase" ] ] );
		tips_id			= uint.Parse( codes[ headerColumns[ "tips_id" ] ] );
		image_id		= int.Parse( codes[ headerColumns[ "image_id" ] ] );
		position		= (eTIPSPOSITION)byte.Parse( codes[ headerColumns[ "position" ] ] );
		// The invariant culture keeps "1.5" parsing as 1.5 on devices whose locale uses a comma as
		// the decimal separator.
		tips_show_time	= float.Parse( codes[ headerColumns[ "tips_show_time" ] ], System.Globalization.CultureInfo.InvariantCulture );
	}

	public override string ToString()
	{
		return string.Format( "[TrainingTipsDetail: tier_id={0}, phase={1}, tips_id={2}, image_id={3}, position={4}, tips_show_time={5}]", tier_id, phase, tips_id, image_id, position, tips_show_time );
	}
}
