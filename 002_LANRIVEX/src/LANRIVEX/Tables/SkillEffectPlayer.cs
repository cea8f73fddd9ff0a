/*
 * Maps an item's sub category, rarity and skill cost to three effect ids, named launch, projectile
 * and target. LoadFromCsv builds a three-level dictionary from one table, where each row supplies
 * one of the three ids for every rarity and cost. Get walks that nesting in the shared holder for
 * a given item and cost. When a lookup fails it logs the level that failed and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	public class SkillEffectPlayer
	{
		public ushort launch;
		public ushort projectile;
		public ushort target;

		public SkillEffectPlayer() {}

		/// <summary>
		/// Returns null if the table fails to load. Otherwise the result is nested by sub category,
		/// then rarity, then cost 0 to 6.
		/// </summary>
		public static Dictionary<byte, Dictionary<byte, Dictionary<byte, SkillEffectPlayer>>> LoadFromCsv()
		{
			string path = "Data/Tables/skilleffect_player";
			TableCSVLoader loader  = new TableCSVLoader();
			if( !loader.LoadTable( path ) ) { return null; }

			// Maps each rarity to the prefix of its column names. HN reuses the N columns and LL
			// the L columns, so those rarities get the same ids as N and L.
			Dictionary<byte, string> rarityColumnDict = new Dictionary<byte, string>()
			{
				{ Constants.ITEM_RARITY_N, "n" },
				{ Constants.ITEM_RARITY_HN, "n" }, // HNはN扱い
				{ Constants.ITEM_RARITY_R, "r" },
				{ Constants.ITEM_RARITY_SR, "sr" },
				{ Constants.ITEM_RARITY_L, "l" },
				{ Constants.ITEM_RARITY_LL, "l" }, // LLはL扱い
			};

			var resultDict = new Dictionary<byte, Dictionary<byte, Dictionary<byte, SkillEffectPlayer>>>();
			// The cost loop runs while cost is at most this value, giving seven columns per rarity
			// with suffixes 0 through 6; for example rarity R with cost 3 reads column r3.
			const int COST_COLUMN_NUM = 6;

			while( !loader.IsDone() )
			{
				Dictionary<byte, Dictionary<byte, SkillEffectPlayer>> rarityDict;
				Dictionary<byte, SkillEffectPlayer> costDict;
				SkillEffectPlayer player;
				byte item_subcategory = loader.ToByte( string.Empty );

				// Each row fills only the one field named by its category. Rows for the same sub
				// category with different categories update the same player objects, so a sub
				// category needs a launch, a projectile and a target row to have all three ids. A
				// category outside 0 to 2 still creates the entries but sets nothing.
				eEFFECT_TYPE category = (eEFFECT_TYPE)loader.ToByte( "category" );

				if( !resultDict.TryGetValue( item_subcategory, out rarityDict ))
				{
					resultDict.Add( item_subcategory, new Dictionary<byte, Dictionary<byte, SkillEffectPlayer>>());
					resultDict.TryGetValue( item_subcategory, out rarityDict );
				}

				foreach( var columnPair in rarityColumnDict )
				{
					if( !rarityDict.TryGetValue( columnPair.Key, out costDict ))
					{
						rarityDict.Add( columnPair.Key, new Dictionary<byte, SkillEffectPlayer>());
						rarityDict.TryGetValue( columnPair.Key, out costDict );
					}

					for( byte cost = 0; cost <= COST_COLUMN_NUM; ++cost )
					{
						ushort effectId = loader.ToUShort( columnPair.Value + cost.ToString() );

						if( !costDict.TryGetValue( cost, out player ))
						{
							costDict.Add(cost, new SkillEffectPlayer());
							costDict.TryGetValue(cost, out player);
						}

						if( category == eEFFECT_TYPE.LAUNCH )
							player.launch = effectId;
						else if( category == eEFFECT_TYPE.PROJECTILE )
							player.projectile = effectId;
						else if( category == eEFFECT_TYPE.TARGET )
							player.target = effectId;
					}
				}
				// Advances to the next row; the loop ends once the loader reports it is done.
				loader.MoveNextLine();
			}

			return resultDict;
		}

		/// <summary>
		/// Only items whose main category is 1 have entries; any other item returns null without
		/// logging. Otherwise a null result means one of the three lookups failed, and an error
		/// with the sub category, rarity and cost is logged.
		/// </summary>
		public static SkillEffectPlayer Get( Item item, byte skillCost )
		{
			if( item.GetMainCategory() != 1 )
				return null;

			Dictionary<byte, Dictionary<byte, SkillEffectPlayer>> rarityDict;
			if( G.skillEffectPlayerHolder.TryGetValue( item.subCategory, out rarityDict ))
			{
				Dictionary<byte, SkillEffectPlayer> costDict;
				if( rarityDict.TryGetValue( item.rarity, out costDict ) )
				{
					SkillEffectPlayer player;
					if( costDict.TryGetValue( skillCost, out player ) )
						return player;
					else
						TriLogger.LogError("SkillEffectPlayer : cost not found : category(" + item.subCategory + ") rarity(" + item.rarity + ") cost(" + skillCost + ")");
				}
				else
					TriLogger.LogError("SkillEffectPlayer : rarity not found : category(" + item.subCategory + ") rarity(" + item.rarity + ") cost(" + skillCost + ")");
			}
			else
				TriLogger.LogError("SkillEffectPlayer : rarity not found : category(" + item.subCategory + ") rarity(" + item.rarity + ") cost(" + skillCost + ")");

			return null;
		}

		private enum eEFFECT_TYPE
		{
			LAUNCH = 0,
			PROJECTILE = 1,
			TARGET = 2,
		}
	}
}
