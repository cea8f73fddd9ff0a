/*
 * Event-type quest area banner that adds an image banner on top of the base banner. Setup runs the
 * base setup, then shows the image banner and loads its texture only when the area's banner id is
 * not "0000" and the area is not a training area; otherwise it hides it. ImageBanner wraps the
 * "list1" object and its two textures, and gives both the same loaded texture. imageBanner is
 * created only during object setup, so Setup expects it to exist already.
 */
using UnityEngine;

public class QuestAreaEventBannerComponent : QuestAreaEventTypeBannerComponent
{
    public static string PrefabPath
    {
        get { return "UI/Common/Component/pre_Grp_eventBanner"; }
    }

    ImageBanner imageBanner;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "list1":
                {
                    Art_GameObjectList objectList = obj.obj.GetComponent<Art_GameObjectList>();
                    imageBanner = new ImageBanner(obj.obj, objectList);
                }
                break;
        }
    }


    public override void Setup(QuestListController.AreaInfo info , bool isNavigation = false)
    {
        base.Setup(info , isNavigation);

        // An id of "0000", or any training area, hides the image banner and loads no texture.
        if (info.Master.area_banner_id != "0000" && !info.IsTraining)
        {
            imageBanner.SetActive(true);

            imageBanner.Setup(info);
        }
        else
        {
            imageBanner.SetActive(false);

        }
    }

    class ImageBanner
    {
        GameObject body;

        public UITexture bgTexture1;
        public UITexture bgTexture2;

        public ImageBanner(GameObject body, Art_GameObjectList objlist)
        {
            this.body = body;

            bgTexture1 = objlist.FindByName("texture0").GetComponent<UITexture>();
            bgTexture2 = objlist.FindByName("texture1").GetComponent<UITexture>();
        }

        public void Setup(QuestListController.AreaInfo info)
        {
            // The texture is loaded once and assigned to both UITextures, so they always show the
            // same image.
            var texture = G.dataloadManager.LoadAsTexture(DataPathManager.AreaEventBannerPath(info.Master.area_banner_id));

            bgTexture1.mainTexture = texture;
            bgTexture2.mainTexture = texture;
        }

        public void SetActive(bool flag)
        {
            // Toggles the whole "list1" object, hiding both textures together.
            body.SetActive(flag);
        }
    }
}
