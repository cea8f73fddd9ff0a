/*
 * Shows a chat face icon made of hair and face sprites whose names are built from ids. UpdateIcon
 * runs the object-list setup before writing both sprites, and a flag keeps that setup to a single
 * run.
 */
using UnityEngine;

public class FaceIconComponent : GameObjectListComponentBase
{
    UISprite hairSprite;
    UISprite faceSprite;
    bool IsObjectSetupEnd = false;

    public static GameObject GetPrefab()
    {
        GameObject obj = Resources.Load("UI/Chat/Component/pre_Grp_FaceIcon") as GameObject;

        return obj;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void SetupByGameObjectList(Art_GameObjectList objList)
    {
        if (IsObjectSetupEnd)
        {
            return;
        }
        // Set before the base setup runs, so any later call returns at once.
        IsObjectSetupEnd = true;

        base.SetupByGameObjectList(objList);
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        string name = obj.name;
        switch (name)
        {
            case "icon0":
                hairSprite = obj.obj.GetComponent<UISprite>(); break;
            case "icon1":
                faceSprite = obj.obj.GetComponent<UISprite>(); break;
        }
    }

    public static string GetHairSpriteName(uint hairCode)
    {
        byte[] b = NyIDParser.PcNpcBytesFromID(hairCode);
        // The id must yield at least three bytes. They are formatted as "pc_" followed by a
        // two-digit part and two three-digit parts, so bytes 1, 23 and 4 give "pc_01_023_004".
        return "pc_" + b[0].ToString("D2") + "_" + b[1].ToString("D3") + "_" + b[2].ToString("D3");
    }

    public static string GetFaceSpriteName(uint faceCode)
    {
        byte[] b = NyIDParser.PcNpcBytesFromID(faceCode);
        return "pc_" + b[0].ToString("D2") + "_" + b[1].ToString("D3") + "_" + b[2].ToString("D3");
    }

    public void UpdateIcon(uint hairCode, uint faceCode)
    {
        // Runs first, so hairSprite and faceSprite are set before they are used.
        this.SetupGameObjectList();

        hairSprite.spriteName = GetHairSpriteName(hairCode);
        faceSprite.spriteName = GetFaceSpriteName(faceCode);
    }

}
