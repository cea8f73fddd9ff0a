/*
 * Plays the stage clear or stage failed step of the battle result sequence. Open shows the stage
 * name and picks the clear or failed node from the stage result, adding the first-clear node on a
 * first win. It then plays the open tween. When the tween completes, Progress allows taps and sets
 * IsDone after two seconds or after the first tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;

/// <summary>
/// リザルト画面：ステージクリア(または失敗)の演出Component. It waits two seconds, or a tap.
/// </summary>
public class BattleResultStageClearComponent : BattleResultProgressComponent
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private const float waitTime = 2.0f;
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private UILabel stageNameLabel;
    private GameObject clearNode;
    private GameObject failedNode;
    private GameObject firstClearNode;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                stageNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "node0":
                clearNode = obj.obj;
                break;
            case "node1":
                failedNode = obj.obj;
                break;
            case "node2":
                firstClearNode = obj.obj;
                break;
            case "tween0":
                // Dictionary.Add throws on a repeated tween name.
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public override void Open(UIBattleResultData resultData)
    {
        // Only WIN counts as a clear; any other result shows the failed node.
        bool isWin = resultData.StageResult == eSTAGERESULT.WIN;
        stageNameLabel.text = resultData.PlayStage.name;
        clearNode.SetActive(isWin);
        failedNode.SetActive(!isWin);
        // Example: a win with m_firstClear true shows both clear and first-clear nodes. A loss
        // with m_firstClear true shows only the failed node.
        firstClearNode.SetActive(isWin && resultData.Result.m_firstClear);
        // Progress, and so tap skipping, begins only after the open tween completes.
        anim[eANIMATION.OPEN].Play(() => StartCoroutine(Progress()));
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get { return anim[eANIMATION.CLOSE]; }
    }

    private IEnumerator Progress()
    {
        OnTapValid();
        float time = waitTime;
        // The countdown runs from 2.0 seconds down by each frame's deltaTime, and a tap ends it on
        // the next frame.
        while (0.0f < time && !IsSkip)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        IsDone = true;
    }
}
