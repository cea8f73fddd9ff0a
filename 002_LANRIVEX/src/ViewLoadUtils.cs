using System;
using System.Collections;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.View;

/// <summary>
/// Loads and builds the 3D models of units: the class's prime body, the body, head, hair and face
/// parts and weapons of a player character, and monsters. Each load is a coroutine for the data
/// loader; its callback gets the built object.
/// </summary>
public static class ViewLoadUtils
{
    const string RightWeaponNode = "weapon_R";
    const string LeftWeaponNode = "weapon_L";

    /// <summary>
    /// The class's base model, for battle or for the lobby.
    /// </summary>
    public static IEnumerator LoadPrimeBody(eCLASS classCode, bool isBattle, Action<GameObject> onLoaded)
    {
        yield return Instantiate(DataPathManager.PlayerModelAssetName(classCode, isBattle), onLoaded);
    }

    /// <summary>
    /// A body part model; the caller takes its mesh and destroys it.
    /// </summary>
    public static IEnumerator LoadBodyPart(uint bodyId, Action<GameObject> onLoaded)
    {
        yield return Instantiate(DataPathManager.PlayerModelAssetName(bodyId), onLoaded);
    }

    /// <summary>
    /// Puts a head, hair or face part on the unit's node of the same name, replacing what was
    /// there. The hair type is handed back as it stays.
    /// </summary>
    public static IEnumerator AttachBodyParts(GameObject unit, uint partId, string nodeName, eHAIRTYPE hairType, Action<eHAIRTYPE> onHairType)
    {
        GameObject part = null;
        yield return Instantiate(DataPathManager.PlayerModelAssetName(partId), loaded => part = loaded);
        if (part == null || unit == null)
        {
            if (part != null)
            {
                UnityEngine.Object.Destroy(part);
            }
            yield break;
        }

        Transform node = unit.FindChildTransformByName(nodeName);
        if (node == null)
        {
            node = unit.transform;
        }
        node.gameObject.DestroyAllChildren();
        part.transform.SetParentAndReset(node);

        if (onHairType != null)
        {
            onHairType(hairType);
        }
    }

    /// <summary>
    /// Puts each weapon in the unit's right hand (the left-hand node, where there is one, gets its
    /// own copy) and hands the models to add.
    /// </summary>
    public static IEnumerator EquipMultipleWeapon(GameObject unit, uint[] weaponIds, Action<uint, GameObject, GameObject> add)
    {
        foreach (uint weaponId in weaponIds)
        {
            GameObject right = null;
            yield return Instantiate(DataPathManager.PlayerModelAssetName(weaponId), loaded => right = loaded);
            if (unit == null)
            {
                if (right != null)
                {
                    UnityEngine.Object.Destroy(right);
                }
                yield break;
            }
            if (right == null)
            {
                continue;
            }

            GameObject left = null;
            Transform leftNode = unit.FindChildTransformByName(LeftWeaponNode);
            if (leftNode != null)
            {
                left = UnityEngine.Object.Instantiate(right) as GameObject;
                left.transform.SetParentAndReset(leftNode);
            }
            Transform rightNode = unit.FindChildTransformByName(RightWeaponNode);
            right.transform.SetParentAndReset(rightNode != null ? rightNode : unit.transform);

            add(weaponId, left, right);
        }
    }

    /// <summary>
    /// A monster model by type, model and colour, scaled.
    /// </summary>
    public static IEnumerator LoadMonster(byte type, byte model, byte color, float scale, Action<GameObject> onLoaded)
    {
        yield return Instantiate(DataPathManager.NpcModelAssetName(type, model, color), loaded =>
        {
            if (loaded != null)
            {
                loaded.transform.localScale = loaded.transform.localScale * scale;
            }
            onLoaded(loaded);
        });
    }

    /// <summary>
    /// Tints every renderer of the unit with the mask's colour.
    /// </summary>
    public static void ChangeMask(GameObject unit, CharacterMaskEffect mask)
    {
        if (unit == null || mask == null)
        {
            return;
        }
        foreach (Renderer renderer in unit.GetComponentsInChildren<Renderer>(true))
        {
            renderer.material.color = mask.color;
        }
    }

    /// <summary>
    /// Loads the prefab and hands a copy of it, or null when it is missing.
    /// </summary>
    static IEnumerator Instantiate(string path, Action<GameObject> onLoaded)
    {
        GameObject prefab = null;
        yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(path, loaded => prefab = loaded));
        onLoaded(prefab == null ? null : UnityEngine.Object.Instantiate(prefab) as GameObject);
    }
}
