/*
 * Shows one line of dialogue: the speaker's name with its background, and the text, typed out one
 * character at a time when a speaker is given. SetMessage resets the request flags and starts
 * ShowingMessage. That coroutine pops the window if the speaker changed, shows the text, reveals
 * the next icon, and waits for RequestNextMessage or, in auto mode, a two-second countdown before
 * setting IsDone. OnTapScreen finishes the typing while text is still appearing and requests the
 * next line afterwards, and the skip button sets all three flags at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using System.Text;
public class ScenarioMessageComponent : GameObjectListComponentBase
{
    private enum eANIMATION : byte
    {
          REMOVE_MESSAGE = 0
        , POP_MESSAGE = 1
    }

    /// <summary>
    /// Seconds between characters while typing.
    /// </summary>
    private const float CharacterPopSpeed = 0.05f;
    /// <summary>
    /// Seconds auto mode waits after the text is fully shown.
    /// </summary>
    private const float Auto_MessageEndWaitTime = 2;

    public bool RequestMessageSkip
    {
        private get;
        set;
    }

    public bool RequestNextMessage
    {
        private get;
        set;
    }

    /// <summary>
    /// False while text is still being typed. OnTapScreen uses it to choose between finishing the
    /// typing and advancing.
    /// </summary>
    private bool IsMessageDone
    {
        get;
        set;
    }

    /// <summary>
    /// Polled by ScenarioComponent, and true once the line is shown and the reader has advanced or
    /// the auto time ran out.
    /// </summary>
    public bool IsDone
    {
        get;
        private set;
    }

    public bool IsAutoMessage
    {
        get;
        set;
    }

    private UILabel talkName;
    private UISprite nameBG;
    private UILabel message;
    private UnityEngine.GameObject nextIcon;
    private UIButton skipButton;

    private Dictionary<eANIMATION, Art_UIPlayTweens> messageAction = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "text0":
            {
                talkName = obj.obj.GetComponent<UILabel>();
                talkName.text = string.Empty;
            }
            break;

            case "text1":
            {
                message = obj.obj.GetComponent<UILabel>();
                message.text = string.Empty;
            }
            break;

            case "icon0":
            {
                nextIcon = obj.obj;
                // Hidden until the whole message is on screen.
                nextIcon.SetActive(false);
            }
            break;

            case "button0":
            {
                skipButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(skipButton.onClick, new EventDelegate.Callback(OnSkip));
            }
            break;

            case "icon1":   nameBG = obj.obj.GetComponent<UISprite>(); nameBG.enabled = false;   break;
            case "tween0":   messageAction.Add(eANIMATION.POP_MESSAGE, obj.obj.GetComponent<Art_UIPlayTweens>());   break;
            case "tween1":   messageAction.Add(eANIMATION.REMOVE_MESSAGE, obj.obj.GetComponent<Art_UIPlayTweens>());   break;
        }
    }

    public void SetBattleScenarioMode(bool isActive)
    {
        // Battle mode hides the skip button.
        skipButton.gameObject.SetActive(!isActive);
    }

    public void SetMessage(string talkName, string message)
    {
        // The flags are reset before each line, so a tap left over from the previous line neither
        // skips nor advances this one.
        RequestMessageSkip = false;
        RequestNextMessage = false;
        IsMessageDone = false;
        nextIcon.SetActive(false);
        IsDone = false;

        this.message.text = string.Empty;
        StartCoroutine(ShowingMessage(talkName, message));
    }

    public IEnumerator ClearMessage()
    {
        // When both labels are already empty there is nothing to remove, so no animation runs or
        // waits.
        if (string.IsNullOrEmpty(message.text) && string.IsNullOrEmpty(talkName.text))
        {
            yield break;
        }

        bool isAnimationEnd = false;
        messageAction[eANIMATION.REMOVE_MESSAGE].OnAnimationComplete = () =>
            {
                isAnimationEnd = true;
            };
        messageAction[eANIMATION.REMOVE_MESSAGE].Play();
        while(isAnimationEnd == false)
        {
            yield return null;
        }

        message.text = string.Empty;
        // Clearing the name through SetName also hides its background.
        SetName(string.Empty);
    }

    private IEnumerator ShowingMessage(string talkName, string message)
    {
        bool isNameChange = SetName(talkName);
        // The pop animation plays only when SetName reports a change, and an empty name always
        // counts as a change.
        if(isNameChange)
        {
            yield return StartCoroutine(PlayMessagePopAnimation());
        }

        // With no speaker the text appears all at once and counts as finished immediately.
        if(string.IsNullOrEmpty(talkName))
        {
            this.message.text = message;
            IsMessageDone = true;
        }
        else
        {
            // 全角で1文字ずつ描く
            yield return StartCoroutine(ShowingMessageInOrder(message));
        }

        nextIcon.SetActive(true);
        float waitTime = Auto_MessageEndWaitTime;

        while (RequestNextMessage == false)
        {
            if(IsAutoMessage)
            {
                // Auto mode counts frame deltas down from two seconds, for example about 120
                // frames at 60 fps, then finishes without a tap. Turning auto off mid-wait keeps
                // the remaining time.
                if(waitTime < 0)
                {
                    break;
                }
                else
                {
                    waitTime -= Time.deltaTime;
                    yield return null;
                }
            }
            else
            {
                yield return null;
            }
        }

        IsDone = true;
    }

    private bool SetName(string talkName)
    {
        bool isChanged = false;

        if(string.IsNullOrEmpty(talkName))
        {
            this.talkName.text = string.Empty;
            nameBG.enabled = false;
            isChanged = true;
        }
        else
        {
            // A change is reported when the text differs or the name background was hidden, so the
            // same speaker returning after narration still pops the window.
            isChanged = (this.talkName.text.CompareTo(talkName) != 0) || (nameBG.enabled == false);

            this.talkName.text = talkName;
            nameBG.enabled = true;
        }

        return isChanged;
    }

    private IEnumerator PlayMessagePopAnimation()
    {
        bool animationEnd = false;
        messageAction[eANIMATION.POP_MESSAGE].OnAnimationComplete = () =>
            {
                animationEnd = true;
            };
        messageAction[eANIMATION.POP_MESSAGE].Play();
        while(animationEnd == false)
        {
            yield return null;
        }
    }

    private IEnumerator ShowingMessageInOrder(string baseMessage)
    {
        IsMessageDone = false;

        var sb = new StringBuilder(baseMessage.Length);
        // The skip request is checked after each wait. Once it is set, the loop stops and the full
        // text is written in one step.
        for(int i = 0; i < baseMessage.Length; i++)
        {
            sb.Append(baseMessage.Substring(i, 1));

            message.text = sb.ToString();
            // A 40-character message takes about 2 seconds at 0.05 s per character.
            yield return new WaitForSeconds(CharacterPopSpeed);

            if(RequestMessageSkip)
            {
                break;
            }
        }

        IsMessageDone = true;

        message.text = baseMessage;
    }

    public void OnTapScreen()
    {
        // A tap during typing only finishes the text, and a second tap advances.
        if (IsMessageDone == false)
        {
            RequestMessageSkip = true;
        }
        else
        {
            RequestNextMessage = true;
        }
    }

    private void OnSkip()
    {
        // Notifies the task scheduler with a GAME_SKIP message. Setting all three flags then ends
        // any typing and lets the current line complete on its next check.
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.GAME_SKIP, 10001, null);
        RequestNextMessage = true;
        RequestMessageSkip = true;
        IsMessageDone = true;
    }

    public void CleanupForBattle()
    {
        // Clears both labels immediately, without the remove animation.
        SetName(string.Empty);
        message.text = string.Empty;
    }
}
