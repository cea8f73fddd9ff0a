/*
 * Chains two named tween groups from an Art_GameObjectList, with an optional delay before them and
 * a fixed wait between them, and then fires a callback. Each step waits on the tween's own finish
 * callback rather than on a timer.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// UIのトゥイーンを順に再生するコンポーネント
/// </summary>
public class UICoroutine : MonoBehaviour
{
    /// <summary>
    /// delay 秒後に openTween を再生し、終わってから waitTime 秒待って closeTween を再生し、
    /// 終わったら onEnd を呼ぶ
    /// </summary>
    public void PlayTween(Art_GameObjectList list, string openTween, string closeTween, float waitTime, Action onEnd, float delay)
    {
        StartCoroutine(PlayTweenProcess(list, openTween, closeTween, waitTime, onEnd, delay));
    }

    private IEnumerator PlayTweenProcess(Art_GameObjectList list, string openTween, string closeTween, float waitTime, Action onEnd, float delay)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }
        yield return StartCoroutine(Play(list, openTween));
        yield return new WaitForSeconds(waitTime);
        yield return StartCoroutine(Play(list, closeTween));
        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// Polls once per frame until the Art_UIPlayTweens finish callback clears isPlaying; if that
    /// callback never fires, neither the close tween nor onEnd ever runs.
    /// </summary>
    private IEnumerator Play(Art_GameObjectList list, string tweenName)
    {
        bool isPlaying = true;
        list.FindByName(tweenName).GetComponent<Art_UIPlayTweens>().Play(() => isPlaying = false);
        while (isPlaying)
        {
            yield return null;
        }
    }
}
