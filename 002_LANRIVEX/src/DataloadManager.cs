using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;
using Assets.Scripts.Managers.AssetBundleFeature;
using BundleName = Assets.Scripts.Managers.AssetBundleFeature.AssetBundlePathManager.GetBundleName;

/// <summary>
/// データローダー
/// Loads game data by its data path (for example "Data/Tables/itemdata" or "Towns/001/to_001"):
/// from the asset bundle that AssetBundlePathManager names for the path while that bundle is
/// loaded and holds the asset, otherwise from Resources at the data path (the data shipped with
/// the application).
/// </summary>
public class DataloadManager : MonoBehaviour
{
    const string ITEM_ICON_FOLDER = "ItemIcons/";
    const string TRAINING_BOSS_IMAGE_PATH = "BossIcons/bo_training";
    const string AREA_IMAGE_SPRITE_NAME = "img1";

    /// <summary>
    /// 起動時にダウンロードするアセットバンドル名
    /// </summary>
    public string[] StartupBundleNames { get; private set; }

    ScenarioDataLoader talkSceneDataLoader;

    /// <summary>
    /// 会話シーン用のローダー
    /// </summary>
    public ScenarioDataLoader TalkSceneDataLoader
    {
        get
        {
            if (talkSceneDataLoader == null)
            {
                talkSceneDataLoader = new ScenarioDataLoader();
            }
            return talkSceneDataLoader;
        }
    }

    /// <summary>
    /// G.dataloadManager creates this object on first use; this call makes that happen at start-up,
    /// with no startup bundles until LoadStartupBundleList has read them.
    /// </summary>
    public void Instanceate()
    {
        if (StartupBundleNames == null)
        {
            StartupBundleNames = new string[0];
        }
    }

    /// <summary>
    /// 起動バンドルリストの取得
    /// The startup bundles are the bundles the manifest on the asset-bundle server lists; onError
    /// is called when the manifest cannot be had.
    /// </summary>
    public IEnumerator LoadStartupBundleList(Action onError)
    {
        AssetBundleManager manager = G.GetAssetBundleManager();
        if (manager.Manifest == null)
        {
            yield return StartCoroutine(manager.LoadManifest());
        }

        if (manager.Manifest == null)
        {
            onError();
            yield break;
        }

        StartupBundleNames = manager.Manifest.GetAllAssetBundles();
    }

    public static TextAsset LoadAsTextAsset(string dataPath)
    {
        return LoadAsTextAsset(dataPath, true);
    }

    /// <summary>
    /// isErrorLog false loads quietly: a missing text gives null without an error in the log.
    /// </summary>
    public static TextAsset LoadAsTextAsset(string dataPath, bool isErrorLog)
    {
        TextAsset textAsset = Load<TextAsset>(BundleName.TextType.All(dataPath), DataPathManager.TextAssetPath(dataPath), dataPath);
        if (textAsset == null && isErrorLog)
        {
            TriLogger.LogError("DataloadManager : text not found : " + dataPath);
        }
        return textAsset;
    }

    public GameObject LoadAsGameObject(string dataPath)
    {
        return Load<GameObject>(BundleName.GameObjectType.All(dataPath), DataPathManager.PrefabAssetPath(dataPath), dataPath);
    }

    /// <summary>
    /// Loads the bundle when needed and hands the prefab (or null) to onComplete.
    /// </summary>
    public IEnumerator LoadAsGameObjectAsync(string dataPath, Action<GameObject> onComplete)
    {
        yield return StartCoroutine(LoadAsync<GameObject>(BundleName.GameObjectType.All(dataPath), DataPathManager.PrefabAssetPath(dataPath), dataPath, onComplete));
    }

    public Texture LoadAsTexture(string dataPath)
    {
        return Load<Texture>(BundleName.TextureType.All(dataPath), DataPathManager.TextureAssetPath(dataPath), dataPath);
    }

    /// <summary>
    /// 装備アイテムのアイコン
    /// </summary>
    public Texture LoadAsItemIcon(uint itemId)
    {
        return LoadAsTexture(ItemExtensions.GetItemTexturePath(itemId));
    }

    /// <summary>
    /// An icon by its name "ic_TT_MMM_CCC", which lies in the folder of its type TT.
    /// </summary>
    public Texture LoadAsItemIcon(string iconName)
    {
        return LoadAsTexture(ITEM_ICON_FOLDER + iconName.Substring(3, 2) + "/" + iconName);
    }

    /// <summary>
    /// ボスの画像: the image of the model's colour, or of its default colour when there is none.
    /// </summary>
    public Texture LoadAsBossImage(uint modelNpcId)
    {
        byte[] elements = NyIDParser.PcNpcBytesFromID(modelNpcId);
        Texture texture = LoadAsTexture(DataPathManager.BossImagePrefabPath(elements));
        if (texture == null)
        {
            texture = LoadAsTexture(DataPathManager.DefaultBossImagePrefabPath(elements));
        }
        return texture;
    }

    public Texture LoadAsTrainingBossImage()
    {
        return LoadAsTexture(TRAINING_BOSS_IMAGE_PATH);
    }

    /// <summary>
    /// エリアの画像一式 (sprites "img1", "img2", ... of one texture)
    /// </summary>
    public Sprite[] LoadAsAreaImages(byte areaModelId)
    {
        string dataPath = DataPathManager.AreaImagePrefabPath(areaModelId);
        string bundleName = BundleName.TextureType.All(dataPath);
        AssetBundleManager manager = G.GetAssetBundleManager();
        if (manager.ExistAssetBundle(bundleName))
        {
            return manager.GetAllSprites(bundleName, DataPathManager.TextureAssetPath(dataPath));
        }
        return Resources.LoadAll<Sprite>(dataPath);
    }

    /// <summary>
    /// エリアの背景画像 (the sprite "img1" of the area's images)
    /// </summary>
    public Sprite LoadAsAreaImage(byte areaModelId)
    {
        return Array.Find(LoadAsAreaImages(areaModelId), (Sprite sprite) => { return sprite.name.Equals(AREA_IMAGE_SPRITE_NAME); });
    }

    /// <summary>
    /// Sounds are mp3, or wav where there is no mp3.
    /// </summary>
    public AudioClip LoadAsAudioClip(string dataPath)
    {
        string bundleName = BundleName.AudioClip.All(dataPath);
        AudioClip clip = Load<AudioClip>(bundleName, DataPathManager.AudioClipAssetPath(dataPath), dataPath);
        if (clip == null)
        {
            clip = Load<AudioClip>(bundleName, DataPathManager.AudioClipWavAssetPath(dataPath), dataPath);
        }
        return clip;
    }

    /// <summary>
    /// アセットバンドルから生成したオブジェクトのマテリアルを修復する
    /// Points every material of the object's renderers at the shader of the same name in this
    /// player, as materials from a bundle may carry a shader this player cannot draw.
    /// </summary>
    public void RepairMaterialOfInstantiatedObject(GameObject gameObject)
    {
        if (gameObject == null)
            return;

        foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.sharedMaterials)
            {
                if (material == null || material.shader == null)
                    continue;

                Shader shader = Shader.Find(material.shader.name);
                if (shader != null)
                {
                    material.shader = shader;
                }
            }
        }
    }

    /// <summary>
    /// From the bundle when it is loaded and holds the asset (no reference is taken), else from
    /// Resources.
    /// </summary>
    static T Load<T>(string bundleName, string assetPath, string dataPath) where T : UnityEngine.Object
    {
        if (!string.IsNullOrEmpty(bundleName))
        {
            AssetBundleManager manager = G.GetAssetBundleManager();
            if (manager.ExistAssetBundle(bundleName))
            {
                T asset = manager.GetAsset<T>(bundleName, assetPath);
                if (asset != null)
                {
                    return asset;
                }
            }
        }
        return Resources.Load<T>(dataPath);
    }

    /// <summary>
    /// Loads the bundle first; an asset that no bundle holds is read from Resources, as Load does.
    /// </summary>
    static IEnumerator LoadAsync<T>(string bundleName, string assetPath, string dataPath, Action<T> onComplete) where T : UnityEngine.Object
    {
        T asset = null;
        if (!string.IsNullOrEmpty(bundleName))
        {
            AssetBundleManager manager = G.GetAssetBundleManager();
            yield return manager.StartCoroutine(manager.GetAssetAsync<T>(bundleName, assetPath, (T loaded) => { asset = loaded; }));
        }
        onComplete(asset != null ? asset : Resources.Load<T>(dataPath));
    }

    /// <summary>
    /// 会話シーンのデータローダー
    /// Loads talk-scene data asynchronously, each asset from the bundle of its path.
    /// </summary>
    public class ScenarioDataLoader
    {
        public IEnumerator LoadScenarioData(Action<Dictionary<ushort, List<Scenario>>> onComplete)
        {
            if (G.scenarioDataHolder == null)
            {
                G.scenarioDataHolder = Scenario.LoadFromCsv();
            }
            onComplete(G.scenarioDataHolder);
            yield break;
        }

        public IEnumerator LoadAsSpriteAsset(string dataPath, Action<Sprite> onComplete)
        {
            return LoadAsync<Sprite>(BundleName.ObjectType.All(dataPath), DataPathManager.TextureAssetPath(dataPath), dataPath, onComplete);
        }

        public IEnumerator LoadAsTextAsset(string dataPath, Action<TextAsset> onComplete)
        {
            return LoadAsync<TextAsset>(BundleName.ObjectType.All(dataPath), DataPathManager.TextAssetPath(dataPath), dataPath, onComplete);
        }

        public IEnumerator LoadAsGameObjectAsset(string dataPath, Action<GameObject> onComplete)
        {
            return LoadAsync<GameObject>(BundleName.ObjectType.All(dataPath), DataPathManager.PrefabAssetPath(dataPath), dataPath, onComplete);
        }

        /// <summary>
        /// Scenario voices lie in the talk-scene bundle, SE and BGM in the sound bundles.
        /// </summary>
        public IEnumerator LoadAsAudioClipAsset(string dataPath, Action<AudioClip> onComplete)
        {
            string bundleName = BundleName.ObjectType.All(dataPath);
            if (string.IsNullOrEmpty(bundleName))
            {
                bundleName = BundleName.AudioClip.All(dataPath);
            }
            return LoadAsync<AudioClip>(bundleName, DataPathManager.AudioClipAssetPath(dataPath), dataPath, onComplete);
        }
    }
}
