/*
 * Loads the skill level-up probability table and groups its rows into lists keyed by the base item
 * rarity in the first column. Each row becomes one object whose constructor reads the rest of the
 * current row, so each object must be built before the loader moves to the next line.
 */
namespace LANRIVEX.Tables
{
	using System.Collections.Generic;
	public class SkillLevelUpProbability
	{
		// アイテムのレア度
		public int PremiseBaseItemRarity;

		// 素材アイテムのレア度
		public int PremiseMaterialItemRarity;

		// スキルのレベル
		public int PremiseBaseItemSkillLevel;

		// 成功するかどうかの重み
		public int SkillLevelUpWeight;

		/// <summary>
		/// Reads from the loader's current row; byte columns are widened into int fields, and only
		/// the weight is read as an int.
		/// </summary>
		public SkillLevelUpProbability( TableCSVLoader loader )
		{
			this.PremiseBaseItemRarity = loader.ToByte( string.Empty );
			this.PremiseMaterialItemRarity = loader.ToByte( "Material_rarity" );
			this.PremiseBaseItemSkillLevel = loader.ToByte( "Skill_level" );
			this.SkillLevelUpWeight = loader.ToInt( "Weight" );
		}

		public static Dictionary<byte, List<SkillLevelUpProbability>> LoadFromCsv()
		{
			TableCSVLoader loader = new TableCSVLoader();
			string path = "Data/Tables/skilllvup_probability";
			loader.LoadTable( path );

			char[] splitter = { ',' };
			Dictionary<byte, List<SkillLevelUpProbability>> tbl	= new Dictionary<byte,List<SkillLevelUpProbability> >( loader.Count );

			while ( !loader.IsDone() ) 
			{
				// The first column is read here as the key and again in the constructor as
				// PremiseBaseItemRarity, so each list holds only entries whose rarity equals its
				// key. Rows keep their file order within each list.
				byte baseItemIndex = loader.ToByte( string.Empty );
				List<SkillLevelUpProbability> list;

				if ( !tbl.TryGetValue( baseItemIndex, out list ) ) 
				{
					tbl.Add( baseItemIndex, new List<SkillLevelUpProbability>() );
					tbl.TryGetValue( baseItemIndex, out list );
				}

				list.Add( new SkillLevelUpProbability( loader ) );
				loader.MoveNextLine();
			}

			return tbl;
		}

	}
}
