/*
 * Shows the banner that announces a newly opened area or a newly opened difficulty within an area.
 * SetupByGameObjectData collects the named children. InitializeAfterSetupGameObjectList then takes
 * the two area image sprites and fills the fixed info labels. OpenArea and OpenDifficulty both
 * load the area's name and images through SetArea, switch which of the two message nodes is
 * visible and play the open tween. Close plays the close tween and passes on a callback for its
 * end, and taps on node2 go to OnTap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class QuestNewAreaOpenComponent : GameObjectListComponentBase
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private UILabel areaNameLabel;
    /// <summary>
    /// Holds two sprites, index 0 from 2d0 and index 1 from 2d1, which SetArea fills by index.
    /// </summary>
    private List<UI2DSprite> areaImageSprites = new List<UI2DSprite>();
    
    private GameObject areaMessage;
    private GameObject difficultyMessage;
    private UISprite difficultySprite;
    private UILabel newAreaOpenInfoLabel; 
    private UILabel newDifficultyOpenInfoLabel; 

    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    public Action OnTap;

    private void tap()
    {
        if(OnTap != null)
        {
            OnTap();
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "node2":
                UIButton fieldButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(fieldButton.onClick, tap);
                break;
            case "node0":
                areaMessage = obj.obj;
                break;
            case "node1":
                difficultyMessage = obj.obj;
                break;
            case "icon0":
                difficultySprite = obj.obj.GetComponent<UISprite>();
                break;
            case "loc0":
                newDifficultyOpenInfoLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "loc1":
                newAreaOpenInfoLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text0":
                areaNameLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }
    
    protected override void InitializeAfterSetupGameObjectList()
    {
        // Expects loc0 and loc1 to have been reported already, since it writes both labels.
        var Field0 = CurrentGameObjectList;

        areaImageSprites.Add(Field0.FindByName("2d0").GetComponent<UI2DSprite>());
        areaImageSprites.Add(Field0.FindByName("2d1").GetComponent<UI2DSprite>());

        newDifficultyOpenInfoLabel.text = G.stringsParamHolder.Param<string>( 3276901, 1 );
        newAreaOpenInfoLabel.text = G.stringsParamHolder.Param<string>( 3276902, 1 );
    }

    public void OpenDifficulty(eSTAGE_DIFFICULTY difficulty, byte areaid)
    {
        SetArea(areaid);
        
        // For example, a difficulty whose byte value is 1 selects the sprite
        // txt_stageDifficulty_1.
        string diffId = "txt_stageDifficulty_" + ((byte)difficulty).ToString();
        difficultySprite.spriteName = diffId;
        
        // Only one message node is visible: the difficulty message here, or the area message in
        // OpenArea.
        areaMessage.SetActive(false);
        difficultyMessage.SetActive(true);
        
        // Plays without a completion callback, unlike Close.
        anim[eANIMATION.OPEN].Play();
    }
    
    public void OpenArea(byte areaid)
    {
        SetArea(areaid);
        
        areaMessage.SetActive(true);
        difficultyMessage.SetActive(false);
        
        anim[eANIMATION.OPEN].Play();
    }

    public void Close(System.Action onTweenEnd)
    {
        anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }

    private void SetArea(byte areaid)
    {
        // Looks up the area row by id and loads its image set by area_model_id.
        var field = AreaData.Get(areaid);

        var sprites = G.dataloadManager.LoadAsAreaImages(field.area_model_id);
        // Picks images by sprite name; Array.Find returns null when no sprite is named img1 or
        // img2, which leaves that slot empty.
        areaImageSprites[0].sprite2D = Array.Find (sprites,(Sprite sprite) => { return sprite.name.Equals("img1"); });
        areaImageSprites[1].sprite2D = Array.Find (sprites,(Sprite sprite) => { return sprite.name.Equals("img2"); });
        
        areaNameLabel.text = field.name;
    }
}
