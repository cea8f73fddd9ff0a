using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

/// <summary>
/// The footprints of a stage group: a mark for each stage, showing the stages passed, the current
/// one and those ahead, and the current stage's name.
/// </summary>
public class StageProgressComponent : GameObjectListComponentBase
{
    const string PrefabPath = "UI/Common/Component/pre_Grp_stageProgress";

    /// <summary>
    /// The marks ("icon0", "icon1", ...) and the name label ("text0") of an object list.
    /// </summary>
    public class UIProgressItems
    {
        List<UISprite> marks = new List<UISprite>();
        UILabel stageNameLabel;

        public UIProgressItems(Art_GameObjectList objList)
        {
            for (int i = 0; objList.FindByName("icon" + i) != null; i++)
            {
                marks.Add(objList.FindByName("icon" + i).GetComponent<UISprite>());
            }
            stageNameLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        /// <summary>
        /// Marks beyond the group's stages are hidden; a boss stage has its own marks.
        /// </summary>
        public void Setup(List<StageData> stages, StageData currentStage)
        {
            int currentIndex = stages.IndexOf(currentStage);
            for (int i = 0; i < marks.Count; i++)
            {
                marks[i].gameObject.SetActive(i < stages.Count);
                if (i >= stages.Count)
                {
                    continue;
                }
                string state = i < currentIndex ? "clear" : (i == currentIndex ? "now" : "none");
                string kind = stages[i].IsBossStage ? "boss" : "stage";
                marks[i].spriteName = string.Format("ico_stageProgress_{0}_{1}", kind, state);
            }
            stageNameLabel.text = currentStage == null ? string.Empty : currentStage.name;
        }
    }

    UIProgressItems progressItems;

    /// <summary>
    /// Makes the footprints under parent.
    /// </summary>
    public static StageProgressComponent MakeProgressComponent(Transform parent)
    {
        GameObject instance = NGUITools.AddChild(parent.gameObject, Resources.Load(PrefabPath) as GameObject);
        return instance.AddComponent<StageProgressComponent>();
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        progressItems = new UIProgressItems(CurrentGameObjectList);
    }

    public void ShowAndSetup(List<StageData> stages, StageData currentStage)
    {
        gameObject.SetActive(true);
        progressItems.Setup(stages, currentStage);
    }
}
