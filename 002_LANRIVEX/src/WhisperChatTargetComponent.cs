/*
 * Shows one player row in the whisper target list: name, a face icon built from a prefab, and
 * friend and guild markers. SetupByGameObjectData collects these parts, and Setup fills them from
 * a WhisperPlayerData or hides the row when given null. Pressing the row's button raises
 * OnPushSelect with the stored friend code and name. Setup uses the parts collected at setup, so
 * it must be called afterwards.
 */
using UnityEngine;
using LANRIVEX.Task;

public class WhisperChatTargetComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Wraps the hair and face sprites inside the instantiated face icon prefab. Its own object
    /// list names them icon0 and icon1, separately from this row's icon0 and icon1.
    /// </summary>
    private class UIFaceIcon
    {
        private UISprite hairSprite;
        private UISprite faceSprite;

        public UIFaceIcon(Art_GameObjectList objList)
        {
            hairSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            faceSprite = objList.FindByName("icon1").GetComponent<UISprite>();
        }

        public void UpdateIcon(uint hairCode, uint faceCode)
        {
            var hairBytes = NyIDParser.PcNpcBytesFromID(hairCode);
            var faceBytes = NyIDParser.PcNpcBytesFromID(faceCode);

            // Each sprite name joins the three parsed parts at fixed widths; for example, parts 1,
            // 5 and 20 give pc_01_005_020.
            hairSprite.spriteName = "pc_" + hairBytes[0].ToString("D2")
                                    + "_" + hairBytes[1].ToString("D3")
                                    + "_" + hairBytes[2].ToString("D3");

            faceSprite.spriteName = "pc_" + faceBytes[0].ToString("D2")
                                    + "_" + faceBytes[1].ToString("D3")
                                    + "_" + faceBytes[2].ToString("D3");
        }
    }

    private UILabel nameLabel;
    private UIFaceIcon faceIcon;

    private GameObject friendIcon;
    private GameObject guildIcon;

    public System.Action<string, string> OnPushSelect;

    private void PushSelect()
    {
        if (OnPushSelect != null) { OnPushSelect(FriendCode, PlayerName); }
    }

    private string FriendCode
    {
        get;
        set;
    }
    private string PlayerName
    {
        get;
        set;
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "text0":
                nameLabel = obj.obj.GetComponent<UILabel>();
                break;

            case "button0":
                var button = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(button.onClick, PushSelect);
                // Lets a drag that starts on the button scroll the enclosing list.
                obj.obj.AddComponent<UIDragScrollView>();
                break;

            case "pos0":
                AttachFaceIcon(obj.obj);
                break;
            case "icon0":
                friendIcon = obj.obj;
                break;
            case "icon1":
                guildIcon = obj.obj;
                break;
        }
    }

    private void AttachFaceIcon(GameObject faceIconRoot)
    {
        // Old children are removed first, so repeated setup leaves a single face icon.
        faceIconRoot.DestroyAllChildren();

        var irc = Resources.Load("UI/Chat/Component/pre_Grp_FaceIcon") as GameObject;
        var icon = GameObject.Instantiate(irc) as GameObject;
        icon.transform.SetParentAndReset(faceIconRoot.transform);

        faceIcon = new UIFaceIcon(icon.GetComponent<Art_GameObjectList>());
    }

    public void Setup(WhisperPlayerData data)
    {
        // A null entry hides the row and clears the stored code and name.
        gameObject.SetActive(data != null);
        if (data != null)
        {
            FriendCode = data.FriendCode;
            PlayerName = data.Name;
            nameLabel.text = data.Name;

            faceIcon.UpdateIcon(data.HairCode, data.FaceCode);

            friendIcon.SetActive(data.IsFirend);
            guildIcon.SetActive(data.IsSameGuild);
        }
        else
        {
            FriendCode = string.Empty;
            PlayerName = string.Empty;
        }
    }
}
