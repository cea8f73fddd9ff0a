/*
 * Shows the stages newly unlocked by a battle on the result screen, as one multi-line label, with
 * an opening tween. Setup binds the two tweens, the close button and the label from named child
 * objects, and `Open` must run after that. `Open` builds the label text from the result data and
 * plays the open tween. The close tween is handed out through `CloseAnimation`. Pressing the
 * button only sets `IsDone`.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

/// <summary>
/// リザルト画面：新規コンテンツ解放演出Component
/// </summary>
public class BattleResultStageOpenComponent : BattleResultProgressComponent
{
    /// <summary>
    /// Keys for `anim`: `Open` plays `OPEN`, and `CloseAnimation` returns `CLOSE`.
    /// </summary>
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private UILabel stageNameLabel;

    /// <summary>
    /// Filled during setup and read by direct indexing, so a missing "tween0" or "tween1" child
    /// makes `Open` or `CloseAnimation` throw `KeyNotFoundException`, and a repeated name makes
    /// `Add` throw.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    //------------------------------------------------------------
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Child names not listed here are ignored.
        switch (obj.name)
        {
            case "tween0":
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "button0":
                {
                    var button = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(button.onClick, this.onClose);
                }
                break;
            case "label0":
                this.stageNameLabel = obj.obj.GetComponent<UILabel>();
                break;
        }
    }

    //------------------------------------------------------------
    public override void Open(UIBattleResultData resultData)
    {
        // `isFirst` puts a line break before every stage except the first, so stages A, B and C
        // give "A\nB\nC" with no trailing break. With no new stages the label is set to an empty
        // string.
        var isFirst = false;

        var sb = new StringBuilder();
        foreach (var stage in resultData.Result.m_newOpenData.m_newOpenStages)
        {
            if (isFirst == false)
            {
                isFirst = true;
            }
            else
            {
                sb.AppendLine();
            }

            sb.Append(this.GetStageString(stage));
        }

        this.stageNameLabel.text = sb.ToString();

        this.anim[eANIMATION.OPEN].Play();
    }

    //------------------------------------------------------------
    private string GetStageString(StageData stage)
    {
        // Looks up a format in the string table by its numeric id and fills in the stage name.
        return LANRIVEX.Tables.String.Format(328686u, stage.name);
    }

    //------------------------------------------------------------
    protected override Art_UIPlayTweens CloseAnimation
    {
        get
        {
            return this.anim[eANIMATION.CLOSE];
        }
    }

    //------------------------------------------------------------
    private void onClose()
    {
        // Only sets the flag; no tween is played here.
        this.IsDone = true;
    }
}
