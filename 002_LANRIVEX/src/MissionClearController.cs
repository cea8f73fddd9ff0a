/*
 * Shows a popup for missions cleared during battle, one mission at a time. OnInitialize builds the
 * hidden panel and starts loading the navigator sprite in the background. StartMissionDisplays
 * keeps only normal and event missions, sorts them and waits for that sprite before opening. Taps
 * then step through the list, and the close and mission-list buttons end it. IsOpen and
 * IsJumpMissionList report the outcome to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;

public class MissionClearController
{
    private const string clearPrefabName = "UI/Battle/Component/pre_Pnl_Mission_Clear";

    /// <summary>
    /// Pairs the id with its table row, because the table row alone is not used for ordering and
    /// the sort needs the id.
    /// </summary>
    private class DisplayMission
    {
        public DisplayMission(ushort id, LANRIVEX.Tables.Mission data)
        {
            this.id = id;
            this.data = data;
        }

        public ushort id;
        public LANRIVEX.Tables.Mission data;
    }

    private UIManager uiManager;
    private ushort pnlMissionClearId;
    private MissionClearComponent clearComponent;

    private ScenarioCharacter character;

    /// <summary>
    /// Two fixed scenario-character ids. Mission.IsCassNavigation picks between them both at load
    /// time and at open time, so the same sprite is shown that was loaded.
    /// </summary>
    private static readonly uint NavigatorIdAsCass = NyIDParser.ToIdForScenarioCharacter("001_00_01");
    private static readonly uint NavigatorIdAsMochi = NyIDParser.ToIdForScenarioCharacter("010_00_00");

    public bool IsOpen { get; private set; }
    // ミッションリストに行くのかを判定する
    public bool IsJumpMissionList { get; private set; }

    /// <summary>
    /// Set false at the start of LoadNavigator and true once the sprite coroutine finishes.
    /// OpenProgress polls it so the popup never opens before the navigator sprite exists.
    /// </summary>
    bool IsLoadNavigatorDone { get; set; }

    /// <summary>
    /// Must run before StartMissionDisplays, because that method needs clearComponent and the
    /// navigator load started here. The panel starts inactive until Open.
    /// </summary>
    public void OnInitialize()
    {
        uiManager = new UIManager();
        pnlMissionClearId = uiManager.addPanel(clearPrefabName);

        clearComponent = uiManager.getTransform(pnlMissionClearId).gameObject.AddComponent<MissionClearComponent>();
        clearComponent.OnClickClose = onClickClose;
        clearComponent.OnClickGotoMissionList = onClickGotoMissionList;
        uiManager.setActive(pnlMissionClearId, false);

        character = new ScenarioCharacter(G.dataloadManager.TalkSceneDataLoader);
        G.dataloadManager.StartCoroutine(LoadNavigator());
    }



    /// <summary>
    /// Runs the sprite load as a nested coroutine, so IsLoadNavigatorDone only turns true after the
    /// load itself has completed.
    /// </summary>
    IEnumerator LoadNavigator()
    {
        IsLoadNavigatorDone = false;
        if (LANRIVEX.Tables.Mission.IsCassNavigation())
        {
            yield return G.dataloadManager.StartCoroutine(character.LoadCharacterSprite(NavigatorIdAsCass));
        }
        else
        {
            yield return G.dataloadManager.StartCoroutine(character.LoadCharacterSprite(NavigatorIdAsMochi));
        }

        IsLoadNavigatorDone = true;
    }

    public void OnRelease()
    {
        uiManager.cleanUp();
    }


    List<DisplayMission> cleardMissions = new List<DisplayMission>();


    /// <summary>
    /// An empty list, or one where every id is missing from missionDataHolder or is neither NORMAL
    /// nor EVENT, returns early with IsOpen left unchanged. IsOpen is set before the coroutine, so
    /// callers see the popup as open while it waits for the sprite.
    /// </summary>
    public void StartMissionDisplays(List<ushort> ids)
    {
        if (ids.Count == 0)
        {
            return;
        }

        cleardMissions.Clear();
        foreach (var id in ids)
        {
            // セレーネへのミッションは表示しない
            if(!G.missionDataHolder.ContainsKey(id))
            {
                continue;
            }
            var data = G.missionDataHolder[id];
            if (data.mission_type != LANRIVEX.Tables.Mission.eTYPE.NORMAL && data.mission_type != LANRIVEX.Tables.Mission.eTYPE.EVENT)
            {
                continue;
            }
            cleardMissions.Add(new DisplayMission(id, data));
        }
        if(cleardMissions.Count == 0)
        {
            return;
        }

        IsOpen = true;
        nowDisplayIndex = 0;
        // 表示順は小さい順
        cleardMissions.Sort((x, y) => x.id.CompareTo(y.id));

        G.dataloadManager.StartCoroutine(OpenProgress());
    }

    /// <summary>
    /// Yielding null resumes on the next frame, so this waits frame by frame until the navigator
    /// has loaded.
    /// </summary>
    IEnumerator OpenProgress()
    {
        while (!IsLoadNavigatorDone)
        {
            yield return null;
        }

        var navigator = LANRIVEX.Tables.Mission.IsCassNavigation() ? NavigatorIdAsCass : NavigatorIdAsMochi;
        clearComponent.UpdateNavigator(navigator,character);
        Open();
    }

    /// <summary>
    /// Index of the next mission to show. SetCurrentData reads the mission at this index and then
    /// advances it.
    /// </summary>
    int nowDisplayIndex = 0;

    /// <summary>
    /// True once every mission has been shown. Example with 3 missions: after the third
    /// SetCurrentData the index is 3, and 3 &lt;= 3 is true.
    /// </summary>
    bool IsLastId()
    {
        return cleardMissions.Count <= nowDisplayIndex;
    }


    /// <summary>
    /// The flag is computed after the increment. With 2 missions, the first call shows entry 0 and
    /// passes false (2 &lt;= 1). The second call shows entry 1 and passes true.
    /// </summary>
    void SetCurrentData()
    {
        var data = cleardMissions[nowDisplayIndex].data;
        nowDisplayIndex+=1;
        clearComponent.Setup(data, IsLastId());
    }



    void Open()
    {
        G.audioManager.PlaySE(3003, eSOUNDPRIORITY.SYSTEM_SE);
        IsOpen = true;
        IsJumpMissionList = false;
        clearComponent.OnTapToNext = onTapToNext;
        SetCurrentData();
        clearComponent.FirstOpen();
    }


    /// <summary>
    /// The handler is cleared on every tap, so repeated taps during the close and open animations
    /// do nothing. On the last mission the tap only clears it, leaving the close buttons to end the
    /// popup.
    /// </summary>
    private void onTapToNext()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        if (!IsLastId())
        {
            clearComponent.NextClose(onClosedForNextId);
        }
        clearComponent.OnTapToNext = null;
    }

    /// <summary>
    /// The tap handler is only restored after NextOpen's animation completes, and only while
    /// missions remain.
    /// </summary>
    private void onClosedForNextId()
    {
        SetCurrentData();
        clearComponent.NextOpen(() =>
        {
            // アニメーション終了時にIDを見て
            // もう一度タップで閉じられるようにする
            if (!IsLastId())
            {
                clearComponent.OnTapToNext = onTapToNext;
            }
        });
    }


    /// <summary>
    /// Ends the sequence without jumping. IsJumpMissionList stays false.
    /// </summary>
    private void onClickClose()
    {
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
        clearComponent.EndClose();
        IsOpen = false;
        IsJumpMissionList = false;
    }



    /// <summary>
    /// Asks QuestTask to open the mission list and sets IsJumpMissionList so the caller can tell
    /// this exit from a plain close.
    /// </summary>
    private void onClickGotoMissionList()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        clearComponent.EndClose();
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_OpenMissionList, null);
        IsOpen = false;
        IsJumpMissionList = true;
    }

}
