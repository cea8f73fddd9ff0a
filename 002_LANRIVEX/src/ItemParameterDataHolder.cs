/*
 * Loads parameter growth rows from the "parameterupdata" CSV resource, skips blank and malformed
 * lines, and stores the rows in lists keyed by parameter-up id. Lookups pick a list by id and then
 * a row by level. LoadData must run first, or every lookup reports a missing id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemParameterDataHolder
{
	private Dictionary<byte, List<ItemParameterData>> itemParameterData = new Dictionary<byte, List<ItemParameterData>>();
	
	public ItemParameterDataHolder()
	{
	}

	public void LoadData()
	{
		var dataList = new List<ItemParameterData>();
		var data = ResourcesUtil.LoadCSVLines("parameterupdata");
		
		foreach (var data1 in data) {
			var line = data1;
			
			if (string.IsNullOrEmpty(line)) {
				continue;
			}
			
			var item = ItemParameterData.Parse(line);
			
			if (item != null) {
				dataList.Add(item);
			}
		}
		
		// Ids repeat once per row, so each group is rebuilt and stored again once for every row it
		// has; rows inside a group keep file order.
		var idList = dataList.Select(item => item.ParameterUpId);
		
		foreach (var id in idList) {
			var dataListById = dataList.Where(item => item.ParameterUpId == id).ToList();
			
			if (dataListById != null && dataListById.Count() > 0) {
				itemParameterData [id] = dataListById;
			}
		}
	}
	
	public List<ItemParameterData> GetItemParameterDataListByParameterUpId(byte id)
	{
		if (!itemParameterData.ContainsKey(id)) {
			TriLogger.LogError("this parameterUpId is missing!! : " + id);
			// A missing id is logged and gives an empty list, so the level lookup below returns
			// null instead of throwing.
			return new List<ItemParameterData>();
		}
		
		return itemParameterData [id];
	}

	public ItemParameterData GetItemParameterData(byte itemLevel, byte parameterUpId)
	{
		var dataList = GetItemParameterDataListByParameterUpId(parameterUpId);
		
		// The first row with a matching level wins if the file lists that level twice.
		return dataList.FirstOrDefault(item => item.Level == itemLevel);
	}
	
	public ItemParameterData GetItemParameterData(ItemInfo info)
	{
		var item = new LANRIVEX.Tables.Item(info.MasterItemId);
		return GetItemParameterData(info.Level, item.parameter_up_id);
	}
}
