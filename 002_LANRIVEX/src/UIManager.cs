/*
 * Keeps a registry from ushort ids to the game objects it instantiated, together with the path or
 * name each came from, plus a list of fill-amount animations. Panels go under the object named
 * UI_ROOT_NAME; groups go under any transform, or under another registered object looked up by id.
 * Every creation passes through register, which hands out the next free non-zero id, so callers
 * keep that id for the getters, the setters and remove. UIManager is not a MonoBehaviour, so its
 * owner must call LateUpdate each frame for a timed setFillAmount to progress.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIのパネル管理
/// Panels are prefabs from Resources put under "UI Root(2D)"; groups are prefabs (or empty
/// objects) put under a given parent. Each gets an id from 1 up; 0 means it could not be made.
/// The manager destroys what it made on remove and cleanUp.
/// </summary>
public class UIManager
{
    /// <summary>パネルを置くUIルート</summary>
    public const string UI_ROOT_NAME = "UI Root(2D)";

    private class UIObject
    {
        public string path;
        public GameObject gameObject;
    }

    /// <summary>
    /// One running fill animation; elapsed accumulates frame time in LateUpdate, and duration is
    /// always above 0 because setFillAmount sets the value at once otherwise.
    /// </summary>
    private class FillAmountTween
    {
        public UISprite sprite;
        public float from;
        public float to;
        public float duration;
        public float elapsed;
    }

    private Dictionary<ushort, UIObject> m_objects = new Dictionary<ushort, UIObject>();
    private List<FillAmountTween> m_fillAmountTweens = new List<FillAmountTween>();
    /// <summary>
    /// The last id handed out. cleanUp does not reset it, so ids keep counting up across cleanups.
    /// </summary>
    private ushort m_lastId;

    /// <summary>
    /// パネルを追加する
    /// </summary>
    /// <param name="path">Resources のパス</param>
    /// <returns>ID (失敗時 0)</returns>
    public ushort addPanel(string path)
    {
        // GameObject.Find searches only active objects by name, and it does so on every call, so
        // this returns 0 while the UI root is missing or inactive.
        GameObject root = GameObject.Find(UI_ROOT_NAME);
        if (root == null)
        {
            TriLogger.LogError("UIManager.addPanel : " + UI_ROOT_NAME + " not found");
            return 0;
        }
        return add(path, root.transform);
    }

    /// <summary>
    /// パスで追加済みのパネルを探す (なければ 0)
    /// </summary>
    public ushort getPanel(string path)
    {
        // Linear search in dictionary order. If the same path was added more than once, which of
        // its ids comes back is not defined.
        foreach (KeyValuePair<ushort, UIObject> pair in m_objects)
        {
            if (pair.Value.path == path)
            {
                return pair.Key;
            }
        }
        return 0;
    }

    /// <summary>
    /// グループを親の下 (childPath の子) に追加する
    /// </summary>
    public ushort addGroup(string path, Transform parent, string childPath = "")
    {
        if (parent == null)
        {
            TriLogger.LogError("UIManager.addGroup : no parent for " + path);
            return 0;
        }
        // childPath is a slash-separated path for Transform.Find, relative to parent; an empty
        // string means the parent itself.
        Transform target = string.IsNullOrEmpty(childPath) ? parent : parent.Find(childPath);
        if (target == null)
        {
            TriLogger.LogError("UIManager.addGroup : " + childPath + " not found for " + path);
            return 0;
        }
        return add(path, target);
    }

    /// <summary>
    /// グループをこのマネージャーの他のパネル・グループの下に追加する
    /// </summary>
    public ushort addGroup(string path, ushort parentId, string childPath = "")
    {
        return addGroup(path, getTransform(parentId), childPath);
    }

    /// <summary>
    /// 空のグループを作る
    /// </summary>
    public ushort addEmptyGroup(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParentAndReset(parent);
        go.layer = parent.gameObject.layer;
        return register(name, go);
    }

    private ushort add(string path, Transform parent)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            TriLogger.LogError("UIManager : prefab not found " + path);
            return 0;
        }
        // Renaming to the prefab's name lets the new object be found by exactly that name.
        GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
        go.name = prefab.name;
        return register(path, go);
    }

    private ushort register(string path, GameObject go)
    {
        // Pre-increments and skips both 0 and any id still in use, so after the ushort wraps from
        // 65535 to 0 it moves on and steps over live ids. For example, with m_lastId at 65535 and
        // id 1 still registered, the next id is 2.
        do
        {
            m_lastId++;
        }
        while (m_lastId == 0 || m_objects.ContainsKey(m_lastId));

        UIObject uiObject = new UIObject();
        uiObject.path = path;
        uiObject.gameObject = go;
        m_objects.Add(m_lastId, uiObject);
        return m_lastId;
    }

    public GameObject getGameObject(ushort id)
    {
        UIObject uiObject;
        // Unknown ids give null, including 0 from a failed add and ids already removed; the other
        // getters, setActive, setWorldPosition and SetScale then quietly do nothing.
        if (!m_objects.TryGetValue(id, out uiObject))
        {
            return null;
        }
        return uiObject.gameObject;
    }

    public Transform getTransform(ushort id)
    {
        GameObject go = getGameObject(id);
        return go == null ? null : go.transform;
    }

    /// <summary>パネル・グループ内の子 (パス指定) を返す</summary>
    public Transform getTransform(ushort id, string childPath)
    {
        Transform transform = getTransform(id);
        return transform == null ? null : transform.Find(childPath);
    }

    public void setActive(ushort id, bool isActive)
    {
        GameObject go = getGameObject(id);
        if (go != null)
        {
            go.SetActive(isActive);
        }
    }

    /// <summary>パネル・グループ内の子 (パス指定) の UILabel に文字列を設定する</summary>
    public void setLabel(ushort id, string childPath, string text)
    {
        Transform transform = getTransform(id, childPath);
        UILabel label = transform == null ? null : transform.GetComponent<UILabel>();
        if (label == null)
        {
            TriLogger.LogError("UIManager.setLabel : no label at " + childPath);
            return;
        }
        label.text = text;
    }

    /// <summary>
    /// スプライトの fillAmount を変える。duration 秒かけて変える場合は LateUpdate で進む
    /// </summary>
    public void setFillAmount(UISprite sprite, float fillAmount, float duration = 0.0f)
    {
        // Any running tween on the same sprite is dropped first, so the latest call wins.
        m_fillAmountTweens.RemoveAll(t => t.sprite == sprite);
        if (duration <= 0.0f)
        {
            sprite.fillAmount = fillAmount;
            return;
        }

        FillAmountTween tween = new FillAmountTween();
        tween.sprite = sprite;
        // from is read when the call is made. For example, fill 0.2 to 0.8 over 0.5 s gives a rate
        // of 0.5 and a fill of 0.5 after 0.25 s of LateUpdate frames.
        tween.from = sprite.fillAmount;
        tween.to = fillAmount;
        tween.duration = duration;
        m_fillAmountTweens.Add(tween);
    }

    public void setWorldPosition(ushort id, Vector3 position)
    {
        Transform transform = getTransform(id);
        if (transform != null)
        {
            transform.position = position;
        }
    }

    public void SetScale(ushort id, float scale)
    {
        Transform transform = getTransform(id);
        if (transform != null)
        {
            transform.localScale = Vector3.one * scale;
        }
    }

    /// <summary>パネル内のトゥイーンを全て再生する</summary>
    public void _TestGuiPlay(ushort id)
    {
        GameObject go = getGameObject(id);
        if (go == null)
        {
            return;
        }
        // The true argument includes tweeners on inactive children. Each tweener is rewound before
        // it plays, so it starts from its start value.
        foreach (UITweener tweener in go.GetComponentsInChildren<UITweener>(true))
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    /// <summary>パネル内の指定グループのトゥイーンを再生する</summary>
    public void _TestTweenGroupChildlenPlay(ushort id, int tweenGroup)
    {
        GameObject go = getGameObject(id);
        if (go == null)
        {
            return;
        }
        foreach (UITweener tweener in go.GetComponentsInChildren<UITweener>(true))
        {
            if (tweener.tweenGroup == tweenGroup)
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
    }

    /// <summary>パネル・グループを破棄する</summary>
    public void remove(ushort id)
    {
        UIObject uiObject;
        if (!m_objects.TryGetValue(id, out uiObject))
        {
            return;
        }
        // The entry is removed before the object is destroyed, so the id counts as free even if
        // the object was already destroyed elsewhere. Object.Destroy takes effect at the end of
        // the frame, not at once.
        m_objects.Remove(id);
        if (uiObject.gameObject != null)
        {
            Object.Destroy(uiObject.gameObject);
        }
    }

    /// <summary>全てのパネル・グループを破棄する</summary>
    public void cleanUp()
    {
        foreach (UIObject uiObject in m_objects.Values)
        {
            if (uiObject.gameObject != null)
            {
                Object.Destroy(uiObject.gameObject);
            }
        }
        m_objects.Clear();
        m_fillAmountTweens.Clear();
    }

    /// <summary>
    /// fillAmount の変化を進める
    /// </summary>
    public void LateUpdate()
    {
        // Iterates a copy because finished and orphaned tweens are removed from the list inside
        // the loop.
        foreach (FillAmountTween tween in m_fillAmountTweens.ToArray())
        {
            // Unity's overloaded equality makes a destroyed sprite compare equal to null, so its
            // tween is dropped instead of throwing.
            if (tween.sprite == null)
            {
                m_fillAmountTweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float rate = Mathf.Clamp01(tween.elapsed / tween.duration);
            tween.sprite.fillAmount = Mathf.Lerp(tween.from, tween.to, rate);
            if (rate >= 1.0f)
            {
                m_fillAmountTweens.Remove(tween);
            }
        }
    }
}
