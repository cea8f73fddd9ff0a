/*
 * Plays a three-scene enhancement movie and then hands over to a result dialog. Awake creates the
 * movie under AnimationRoot, hides it and collects the icon renderers. Callers run Ready, which
 * loops scene 01, then Play, which runs scene 02 with the material icons. Through the finish
 * trigger, the end of scene 02 starts Result (scene 03), and the end of scene 03 shows the result
 * item. Each scene end calls its OnFinish callback if one is set, and Stop closes the dialog and
 * hides the movie.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemEnhanceAnimationController : MonoBehaviour
{
    AnimationFinishEventTrigger trigger;

    // Animation Root and Animation
    public GameObject AnimationRoot;
    Animation enhanceAnimation;

    public System.Action OnFinishReady;
    public System.Action OnFinishStart;
    public System.Action OnFinishResult;

    UICompositionResultController compositionResultController;
    ItemInfo resultItemInfo;
    List<Renderer> iconTextures = new List<Renderer>();

    public Object AnimationPrefab
    {
        get {
            // The prefab is loaded again on every read; Awake reads it once to create the movie.
            return G.dataloadManager.LoadAsGameObject("UiMovie/UiMovie_Mix/UiMovie_Mix");
        }
    }

    protected void Awake()
    {
        // A root is created when none was assigned. Either way, OnDestroy destroys it.
        if (AnimationRoot == null)
        {
            AnimationRoot = new GameObject("AnimationRoot");
        }

        var enhanceRootObj = Instantiate(AnimationPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        G.dataloadManager.RepairMaterialOfInstantiatedObject(enhanceRootObj);
        this.trigger = enhanceRootObj.AddComponent<AnimationFinishEventTrigger>();
        enhanceRootObj.transform.parent = AnimationRoot.transform;

        enhanceAnimation = enhanceRootObj.GetComponent<Animation>();

        // The movie stays hidden until Ready activates the root.
        AnimationRoot.SetActive(false);

        // Art_GameObjectListからIconのテクスチャの設定を行う
        Art_GameObjectList artObj = enhanceRootObj.GetComponent<Art_GameObjectList>();
        artObj.GameObjectList.ForEach(obj =>
        {
            // Only children whose names contain "icon" and that have a Renderer are kept, in list
            // order. Play maps the materials onto them in that same order.
            if (obj.name.Contains("icon"))
            {
                if (obj.obj.GetComponent<Renderer>() != null)
                {
                    iconTextures.Add(obj.obj.GetComponent<Renderer>());
                }
            }
        });

        trigger.OnFinishAnimation += OnFinishAnimation;
    }

    void OnDestroy()
    {
        Destroy(AnimationRoot);
        AnimationRoot = null;

        // Unhooks the finish handler so the trigger no longer calls into this component after it
        // is destroyed.
        this.trigger.OnFinishAnimation -= this.OnFinishAnimation;
    }

    public void Initialize(UICompositionResultController compositionResult)
    {
        compositionResultController = compositionResult;
    }

    public void Ready()
    {
        // Scene 01 loops, and every material icon stays hidden until Play fills them.
        AnimationRoot.SetActive(true);
        enhanceAnimation.enabled = true;
        enhanceAnimation.wrapMode = WrapMode.Loop;
        enhanceAnimation.Play("UiMovie_Mix_Scene01");

        iconTextures.ForEach(icon =>
        {
            icon.gameObject.transform.parent.gameObject.SetActive(false);
        });
    }

    public void Play(ItemInfo resultItem, List<ItemInfo> materials)
    {
        resultItemInfo = resultItem;

        enhanceAnimation.wrapMode = WrapMode.Once;
        enhanceAnimation.Play("UiMovie_Mix_Scene02");

        Renderer[] icons = iconTextures.ToArray();
        ItemInfo[] materialItemInfos = materials.ToArray();
        // Icons are filled in order from the materials list. With 5 icons and 3 materials, icons
        // 0–2 get textures and icons 3–4 are hidden; materials beyond the icon count are not
        // shown.
        for (int i = 0; i < iconTextures.Count; i++)
        {
            if (i < materialItemInfos.Length)
            {
                icons[i].gameObject.transform.parent.gameObject.SetActive(true);
                icons[i].material.mainTexture = materialItemInfos[i].Master.GetItemTexture();
            }
            else
            {
                icons[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    public void Result()
    {
        enhanceAnimation.wrapMode = WrapMode.Once;
        enhanceAnimation.Play("UiMovie_Mix_Scene03");
    }

    public void Stop()
    {
        // The result dialog is closed only if Initialize supplied one.
        if (compositionResultController != null)
        {
            compositionResultController.Close();
        }

        enhanceAnimation.Stop();
        AnimationRoot.SetActive(false);
    }

    void OnFinishAnimation(string name)
    {
        switch (name)
        {
            case "UiMovie_Mix_Scene01":
                if (OnFinishReady != null)
                {
                    OnFinishReady();
                }
                break;

            case "UiMovie_Mix_Scene02":
                {
                    // The end of scene 02 chains straight into scene 03 before the caller is
                    // notified.
                    Result();

                    if (OnFinishStart != null)
                    {
                        OnFinishStart();
                    }
                }
                break;

            case "UiMovie_Mix_Scene03":
                if (compositionResultController != null)
                {
                    // resultItemInfo is the item passed to the most recent Play.
                    compositionResultController.Show(resultItemInfo);
                }

                if (OnFinishResult != null)
                {
                    OnFinishResult();
                }
                break;
        }
    }
}
