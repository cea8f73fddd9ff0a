/*
 * Keeps one player-character model per class in a hidden cache under a root placed 1000 units
 * below the origin. It builds or updates those models from the global equipment info, hands them
 * out activated, and takes them back deactivated. Start must run before any other call, since it
 * creates the list and the root. Callers take models through MyCharacters and return them with
 * RecoveryMyCharacterModel instead of destroying them.
 */
using UnityEngine;
using System.Collections.Generic;

using LANRIVEX.Units;
using LANRIVEX.Tables;

public class CachedObjectManager : MonoBehaviour {
    static CharacterInfoForEquipment.eEQUIPMENT[] weaponPartIds =
        new CharacterInfoForEquipment.eEQUIPMENT[] {
        CharacterInfoForEquipment.eEQUIPMENT.WEAPON1
        , CharacterInfoForEquipment.eEQUIPMENT.WEAPON2
        , CharacterInfoForEquipment.eEQUIPMENT.WEAPON3
    };

    GameObject cachedObjectRoot;

    void Start() {
        myCharacters = new List<PlayerModel>();

        cachedObjectRoot = new GameObject("CachedObjectRoot");
        cachedObjectRoot.transform.SetParentAndReset(transform);
        // Placing the root far below the scene keeps cached models out of view.
        cachedObjectRoot.transform.position = new Vector3(0, -1000, 0);
    }

    void Update() {
    
    }

    /// <summary>
    /// 管理してるオブジェクトを全削除する
    /// </summary>
    public void DestroyAllObject() {
        // The list is cleared too, so later refreshes rebuild every model; the root itself
        // remains.
        myCharacters.Clear();
        GameObjectExtensions.DestroyAllChildren(cachedObjectRoot.gameObject);
    }

    List<PlayerModel> myCharacters { get; set; }

    public List<PlayerModel> MyCharacters {
        get {
            // 取り出す側で使えるように、表示状態にしておく
            myCharacters.ForEach(item => {
                if (item.UnitObject != null) {
                    item.UnitObject.SetActive(true);
                }
            });

            return myCharacters;
        }
    }

    /// <summary>
    /// Models are matched to equipment entries by class code. A missing class gets a new model,
    /// parented under the cache root through the creation callback. An existing model only gets its
    /// parts swapped when they differ.
    /// </summary>
    public void RefreshMyCharacterModels() {
        foreach (CharacterInfoForEquipment info in G.charactersEquipmentInfo) {
            PlayerModel model = myCharacters.Find(item => {
                return item.Param.ClassCode == (eCLASS)info.ClassCode;
            });
            // 生成されていなければ新たに生成して配列に登録
            if (model == null) {
                PlayerModel pc = new PlayerModel(OnMyChararcteBaseModelCreated, info, G.ItemInventory.Inventory);
                myCharacters.Add(pc);
            } else {
                // パーツ情報に差異があれば取り替える
                if (IsPlayerPartsChanged(model, info, G.ItemInventory.Inventory)) {
                    model.RequestReplaceParts(info, G.ItemInventory.Inventory);
                }
            }
        }
    }

    /// <summary>
    /// Compares hair, face, visible head and body items, and only the first weapon slot; a change
    /// in the other weapon slots alone returns false.
    /// </summary>
    static bool IsPlayerPartsChanged(PlayerModel model, CharacterInfoForEquipment data, List<ItemInfo> items) {
        if (model.HairId != data.HairCode) {
            return true;
        }
        if (model.FaceId != data.FaceCode) {
            return true;
        }
        if (model.HeadId != data.GetVisibleHeadItemMasterId(items)) {
            return true;
        }
        if (model.BodyId != data.GetVisibleBodyItemMasterId(items)) {
            return true;
        }
        if (model.EquipWeaponId[0] != data.GetVisibleItemMasterId(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1, items)) {
            return true;
        }
        return false;
    }

    void OnMyChararcteBaseModelCreated(GameObject modelBaseObject) {
        modelBaseObject.transform.SetParentAndReset(cachedObjectRoot.transform);
    }

    /// <summary>
    /// Builds models only for classes with no cached model, parented under modelRoot; classes
    /// already cached are skipped, and the new models are not added to the cache.
    /// </summary>
    public List<PlayerModel> CloneMyCharacterModels(GameObject modelRoot) {
        List<PlayerModel> models = new List<PlayerModel>();

        foreach (CharacterInfoForEquipment info in G.charactersEquipmentInfo) {
            PlayerModel model = myCharacters.Find(item => {
                return item.Param.ClassCode == (eCLASS)info.ClassCode;
            });
            // 生成されていなければ新たに生成して配列に登録
            if (model == null) {
                PlayerModel pc = new PlayerModel(
                      modelBaseObject => {
                          modelBaseObject.transform.SetParentAndReset(modelRoot.transform);
                      }
                    , info
                    , G.ItemInventory.Inventory);
                models.Add(pc);
            }
        }
        return models;
    }

    /// <summary>
    /// 管理側で取り出して使っていたキャラをキャッシュに戻す
    /// Destroyとかしてはならない
    /// </summary>
    public void RecoveryMyCharacterModel() {

        foreach (PlayerModel model in myCharacters) {
            if (model.UnitObject == null) {
                continue;
            }
            // Only reparents and deactivates; objects are not destroyed, so they can be handed out
            // again.
            model.UnitObject.transform.SetParentAndReset(cachedObjectRoot.transform);
            model.UnitObject.SetActive(false);
        }
    }
}
