/*
 * Fills every child ItemStatusParamViewComponent with a character's total status and status
 * difference. Data set before Start is stored and applied again once the views have been found.
 */
using LANRIVEX.Tables;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

public class CharacterTotalStatusAndJewelEffectComponent : MonoBehaviour
{
    private CharacterInfoForEquipment currentCharacter;

    private List<ItemStatusParamViewComponent> paramViews = new List<ItemStatusParamViewComponent>();

    // Use this for initialization
    void Start()
    {
        paramViews = GetComponentsInChildren<ItemStatusParamViewComponent>().ToList();

        // If SetData ran before Start, paramViews was still empty and nothing was shown, so the
        // stored character is applied here.
        if (currentCharacter != null)
        {
            SetData(currentCharacter);
        }
    }

    public void SetData(CharacterInfoForEquipment info)
    {
        currentCharacter = info;
        var baseStatus = info.GetTotalStatus();
        var diffStatus = info.GetDiffStatus();

        paramViews.ForEach(item => item.SetData(baseStatus, diffStatus));
    }
}
