/// <summary>
/// 発動中のセット効果: a series' combo effect at the tier the set jewels reach.
/// </summary>
public class JewelComboEffectInfo
{
	public JewelComboEffectData CurrentEffectData { get; private set; }
	public JewelInfo.JewelTierType Tier { get; private set; }

	public JewelComboEffectInfo( JewelComboEffectData effectData, JewelInfo.JewelTierType tier )
	{
		CurrentEffectData = effectData;
		Tier = tier;
	}

	/// <summary>
	/// 効果量(%)
	/// </summary>
	public ushort GetComboPower()
	{
		return CurrentEffectData.effectPower[ (int)Tier ];
	}
}
