/*
 * Fetches the player's equipment sets. Before the caller gets the list, it rebuilds the global
 * list of item ids used across all sets. Both callbacks are optional.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Api;

public class RequestEquipmentSet
{
    public static void Request(ApiErrorConfig.eSCREENID screenId, Action<List<LANRIVEX.Api.EquipmentSet>> onComplete, Action<ApiBase, ApiErrorConfig.eACTION> onError)
    {
        var api = new ApiEquipmentSetList();
        // The request is tied to the EQUIP_TOP screen id for error handling.
        api.Initialize(ApiErrorConfig.eSCREENID.EQUIP_TOP
                     , data => { ApiEquipmentSetListComplete(data, onComplete); }
                     , (data, reaction) => { if (onError != null) onError(data, reaction); }
                     );
        WebRequestManager.WebRequest(api);
    }

    static void ApiEquipmentSetListComplete(ApiBase data, Action<List<LANRIVEX.Api.EquipmentSet>> onComplete)
    {
        var api = data as ApiEquipmentSetList;
        // The global item id list is rebuilt before the caller gets the list.
        UpdateEquipmentSetIds(api.ApiResponse.Value.EquipmentSets);

        if (onComplete != null)
        {
            onComplete.Invoke(api.ApiResponse.Value.EquipmentSets);
        }
    }

    /// <summary>
    /// The global list is cleared, then refilled with each distinct item id in first-seen order.
    /// For example, sets holding items [1,2] and [2,3] give [1,2,3]. Exists makes this a linear
    /// scan for each item.
    /// </summary>
    static void UpdateEquipmentSetIds(List<LANRIVEX.Api.EquipmentSet> list)
    {
        G.charactersEquipmentSetItemIds.Clear();
        foreach (var set in list)
        {
            foreach (var equipment in set.Equipment)
            {
                if (!G.charactersEquipmentSetItemIds.Exists(id => id == equipment.ItemId))
                {
                    G.charactersEquipmentSetItemIds.Add(equipment.ItemId);
                }
            }
        }
    }
}
