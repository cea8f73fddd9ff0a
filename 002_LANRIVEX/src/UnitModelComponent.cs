/*
 * Keeps a unit's weapon models, grouped by model ID, and shows, hides or destroys them as the
 * equipment changes. Each WeaponModel holds up to two GameObjects (left and right). Equip
 * activates the group whose ID matches and hides all others. RemoveReleaseWeaponModel destroys
 * groups whose ID is absent from a new ID list, and GetNonPossessionWeaponList reports requested
 * IDs that have no group yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitModelComponent : MonoBehaviour
{
    [Serializable]
    public class WeaponModel
    {
        public uint ModelId;
        public List<GameObject> Weapons = new List<GameObject>();

        /// <summary>
        /// Null weapons are not stored, so the list holds zero, one or two objects.
        /// </summary>
        public WeaponModel(uint modelId, GameObject lweapon, GameObject rweapon)
        {
            ModelId = modelId;
            if (lweapon != null)
            {
                Weapons.Add(lweapon);
            }
            if (rweapon != null)
            {
                Weapons.Add(rweapon);
            }
        }

        public void Show(bool isShow)
        {
            foreach (var weapon in Weapons)
            {
                if (weapon != null)
                {
                    weapon.SetActive(isShow);
                }
            }
        }

        /// <summary>
        /// The list is cleared after the objects are destroyed, so the group keeps its ModelId but
        /// no objects.
        /// </summary>
        public void DestroyModels()
        {
            foreach (var weapon in Weapons)
            {
                if (weapon != null)
                {
                    UnityEngine.Object.Destroy(weapon);
                }
            }
            Weapons.Clear();
        }
    }
    [SerializeField]
    public List<WeaponModel> weaponModels = new List<WeaponModel>();

    /// <summary>
    /// No duplicate check is made here; a second group with the same ID is simply appended.
    /// </summary>
    public void Add(uint modelId, GameObject lweapon, GameObject rweapon)
    {
        weaponModels.Add(new WeaponModel(modelId, lweapon, rweapon));
    }

    private bool Exist(uint modelId)
    {
        return weaponModels.Exists((item) => { return item.ModelId == modelId; });
    }
    public bool HasWeaponModel(uint weaponId)
    {
        return Exist(weaponId);
    }

    /// <summary>
    /// すべての武器モデルを非表示
    /// </summary>
    public void HideWeapon()
    {
        weaponModels.ForEach((item) => item.Show(false));
    }

    /// <summary>
    /// 武装
    /// </summary>
    /// <param name="weaponId">武器id</param>
	public void Equip(uint weaponId)
    {
        // An ID that matches no group hides every model, the same result as HideWeapon.
        foreach (var weaponModel in weaponModels)
        {
            weaponModel.Show(weaponModel.ModelId == weaponId);
        }
    }

    /// <summary>
    /// Example: groups 10, 20 and 30 with new IDs [20, 40] destroy and remove 10 and 30 and keep
    /// 20. ID 40 is ignored here.
    /// </summary>
    public void RemoveReleaseWeaponModel(uint[] newWeaponMasterIds)
    {
        List<uint> removeModelIDs = GetRemoveModelList(newWeaponMasterIds);
        foreach (uint removeModelId in removeModelIDs)
        {
            WeaponModel rmWeapon = weaponModels.Find((item) => item.ModelId == removeModelId);
            rmWeapon.DestroyModels();
            weaponModels.Remove(rmWeapon);
        }
    }

    private List<uint> GetRemoveModelList(uint[] newWeaponMasterIds)
    {
        List<uint> currentModelIds = new List<uint>();
        weaponModels.ForEach(item => { currentModelIds.Add(item.ModelId); });
        // Duplicate IDs in the input are dropped before they are subtracted from the current IDs.
        List<uint> filteringNewWeaponMasterIds = new List<uint>(newWeaponMasterIds.Length);
        for(int i = 0; i < newWeaponMasterIds.Length; i++)
        {
            uint weaponId = newWeaponMasterIds[i];
            if (!filteringNewWeaponMasterIds.Exists(id => id == weaponId))
                filteringNewWeaponMasterIds.Add(weaponId);
        }
        foreach (uint id in filteringNewWeaponMasterIds)
        {
            currentModelIds.Remove(id);
        }
        return currentModelIds;
    }

    /// <summary>
    /// 所持していない武器のIDリストを返す
    /// </summary>
    /// <param name="newWeaponMasterIds">武器id</param>
    public uint[] GetNonPossessionWeaponList(uint[] newWeaponMasterIds)
    {
        // The result is as long as the input, and unused entries stay 0. Example: input [0, 5, 5,
        // 7] with 7 already present gives [5, 0, 0, 0].
        uint[] tmp = new uint[newWeaponMasterIds.Length];
        int index = 0;
        foreach (uint id in newWeaponMasterIds)
        {
            // Because 0 is skipped, a zero in the result only marks an unused entry.
            if (id == 0)
                continue;

            if (!HasWeaponModel(id))
            {
                bool isRegister = false;
                // Scans the whole result array so that a repeated ID is stored only once.
                for (int j = 0; j < tmp.Length; j++)
                {
                    if (tmp[j] == id)
                    {
                        isRegister = true;
                        break;
                    }
                }
                if (!isRegister)
                {
                    tmp[index] = id;
                    index++;
                }
            }
        }
        return tmp;
    }
}
