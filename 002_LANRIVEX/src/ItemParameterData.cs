/// <summary>
/// Holds one row of parameter growth data: a parameter-up id, a level, and thirteen growth ratios.
/// Parse splits a CSV line, returns null unless the field count equals the enum's MAX, and maps
/// each field to a constructor argument by its enum position. Every property has a private setter
/// that only the constructor assigns, so a built instance cannot be changed from outside. The
/// parameter-up id groups rows, and the level picks one row inside a group.
/// </summary>
public class ItemParameterData
{
	/// <summary>
	/// Column order of a data line: each member's value is the field index, and MAX (15) is the
	/// exact field count that Parse requires.
	/// </summary>
	public enum eParamKey : byte
	{
		ParameterUpId = 0,
		Level,
		HpGrowRatio,
		AtkGrowRatio,
		DefGrowRatio,
		AccuracyGrowRatio,
		EvasionGrowRatio,
		CriticalGrowRatio,
		TechniqueGrowRatio,
		TechniqueAccuracyGrowRatio,
		ElementFireGrowRatio,
		ElementWaterGrowRatio,
		ElementTreeGrowRatio,
		ElementLightGrowRatio,
		ElementDarknessGrowRatio,
		MAX,
	}

	/// <summary>
	/// Arguments follow the same column order as eParamKey, with the level after the id and the
	/// thirteen ratios after the level.
	/// </summary>
	public ItemParameterData(byte parameterUpId, byte level,
	                                       uint hpRatio, uint atkRatio, uint defRatio, uint accRatio, uint evaRatio, uint criRatio, uint techRatio, uint techAccRatio, uint elemFireRatio, uint elemWaterRatio, uint elemTreeRatio, uint elemLightRatio, uint elemDarknessRatio
	)
	{
		this.ParameterUpId = parameterUpId;
		
		this.Level = level;
		
		this.HpGrowRatio = hpRatio;
		
		this.AtkGrowRatio = atkRatio;

		this.DefGrowRatio = defRatio;

		// Filled from the AccuracyGrowRatio column.
		this.AccuraciGrowRatio = accRatio;

		this.EvasionGrowRatio = evaRatio;

		this.CriticalGrowRatio = criRatio;

		this.TechniqueGrowRatio = techRatio;

		this.TechniqueAccuracyGrowRatio = techAccRatio;

		this.ElementalFireGrowRatio = elemFireRatio;

		this.ElementalWaterGrowRatio = elemWaterRatio;

		this.ElementalTreeGrowRatio = elemTreeRatio;

		this.ElementalLightGrowRatio = elemLightRatio;

		this.ElementalDarknessGrowRatio = elemDarknessRatio;
	}
	
	public byte ParameterUpId			{ get; private set; }
	public byte Level					{ get; private set; }

	public uint HpGrowRatio				{ get; private set; }
	public uint AtkGrowRatio			{ get; private set; }
	public uint DefGrowRatio			{ get; private set; }
	public uint AccuraciGrowRatio		{ get; private set; }
	public uint EvasionGrowRatio		{ get; private set; }

	public uint CriticalGrowRatio		{ get; private set; }
	public uint TechniqueGrowRatio		{ get; private set; }

	public uint TechniqueAccuracyGrowRatio  { get; private set; }

	public uint ElementalFireGrowRatio	{ get; private set; }
	public uint ElementalWaterGrowRatio	{ get; private set; }
	public uint ElementalTreeGrowRatio	{ get; private set; }
	public uint ElementalLightGrowRatio	{ get; private set; }
	public uint ElementalDarknessGrowRatio {get; private set; }

	public static ItemParameterData Parse(string line)
	{
		var split = line.ParseCSV();
		
		// A line with too few or too many fields yields null instead of an exception, so the
		// caller can skip it.
		if (split.Length != (int)ItemParameterData.eParamKey.MAX) {
			return null;
		}
		
		// byte.Parse and uint.Parse still throw on text that is not a number or is out of range,
		// such as a level of 256 or a negative ratio; only the field count is checked without
		// throwing.
		return new ItemParameterData(byte.Parse(split[(int)eParamKey.ParameterUpId]), 
									 byte.Parse(split[(int)eParamKey.Level]), uint.Parse(split[(int)eParamKey.HpGrowRatio]),
			                         uint.Parse(split[(int)eParamKey.AtkGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.DefGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.AccuracyGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.EvasionGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.CriticalGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.TechniqueGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.TechniqueAccuracyGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.ElementFireGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.ElementWaterGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.ElementTreeGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.ElementLightGrowRatio]), 
			                         uint.Parse(split[(int)eParamKey.ElementDarknessGrowRatio]));
	}
}
