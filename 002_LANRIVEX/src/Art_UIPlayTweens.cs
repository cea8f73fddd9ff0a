/*
 * Starts UITweener animations, particle systems and Animation clips on a target object, optionally
 * including its children, and reports completion through a callback. PlayAction works out the
 * longest duration among what it started and stores it in a PlayTweenInfo. Update then counts
 * elapsed time and fires the callback once that time has passed. If AttachTweenObserver was called
 * first, every cached Once-style tween must also have raised onFinished before the callback fires.
 * Stop reuses PlayAction with the stop flags set for the duration of the call, then drops the
 * pending completion and the callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 播放UITWEENER类的动态组件
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Art/UI Play Tweens")]
public class Art_UIPlayTweens : MonoBehaviour
{
    /// <summary>
    /// One pending completion: elapsed seconds, the longest duration found by PlayAction, and the
    /// callback to run when the wait ends.
    /// </summary>
    private class PlayTweenInfo
    {
        public int m_TweenTargetID;
        public float m_Time;
        public float m_FinishTime;
        public Action m_Callback;
    }

    /// <summary>
    /// 播放动画用的
    /// </summary>
    class TweenPlayControl
    {
        UITweener tw { get; set; }

        public Action<string> PutDebugLog;

        /// <summary>
        /// TotalTime is fixed here, for example duration 0.5 plus delay 0.2 gives 0.7, so later
        /// edits to the tween's timing are not reflected. The onFinished subscription is what
        /// clears IsPlaying when the tween ends.
        /// </summary>
        public TweenPlayControl(UITweener target)
        {
            this.tw = target;

            //将总的时间计算准备好
            TotalTime = tw.duration + tw.delay;

            //订阅TWEEN的回调方法
            EventDelegate.Add(tw.onFinished, OnPlayFinish);
        }

        public bool IsPlaying { get; private set; }

        public float TotalTime { get; private set; }

        /// <summary>
        /// 播放单个动画了
        /// </summary>
        /// <param name="twPlayReverse"></param>
        public void Play(bool twPlayReverse)
        {
            // Only Once-style tweens are marked as playing, so loop and ping-pong tweens never
            // hold back IsObservedTweenFinished.
            if (tw.style == UITweener.Style.Once)
            {
                this.IsPlaying = true;
            }

            tw.enabled = true;
            // After the reset, tweenFactor is set to the end that the chosen direction starts
            // from, so a reverse play runs from the end back to the start.
            tw.ResetToBeginning();

            //tweenFactor 0=Forward  1=Reverse 
            if (twPlayReverse == true)
            {
                tw.tweenFactor = 1f;
                tw.PlayReverse();
            }
            else
            {
                tw.tweenFactor = 0f;
                tw.PlayForward();
            }

            if (PutDebugLog != null)
            {
                PutDebugLog(" in " + tw.name + " to play");
            }
        }

        public void Stop()
        {
            IsPlaying = false;
            tw.enabled = false;
            tw.ResetToBeginning();

            if (PutDebugLog != null)
            {
                PutDebugLog(" in " + tw.name + " to stop");
            }
        }

        private void OnPlayFinish()
        {
            IsPlaying = false;
            if (PutDebugLog != null)
            {
                PutDebugLog(" in " + tw.name + " to finished");
            }
        }
    }

    #region 监视子物体的 需要播放的动画组件

    /// <summary>
    /// True once AttachTweenObserver has built the cached list; this switches PlayAction and
    /// IsObservedTweenFinished over to the cached controllers.
    /// </summary>
    private bool IsTweenWatching
    {
        get
        {
            return m_TweenChildren != null;
        }
    }

    /// <summary>
    /// 向子物体添加监视器
    /// </summary>
    public void AttachTweenObserver()
    {
        // Builds the cache only once, filtering by the twTargetID current at that moment; later
        // changes to the group or the hierarchy are not picked up. GetComponentsInChildren also
        // returns tweens on targetObject itself.
        if (m_TweenChildren == null)
        {
            m_TweenChildren = new List<TweenPlayControl>();
            UITweener[] tweens = targetObject.GetComponentsInChildren<UITweener>();
            foreach (UITweener tw in tweens)
            {
                if (IsActiveGroup(tw.tweenGroup) == true)
                {
                    TweenPlayControl twControl = new TweenPlayControl(tw);
                    m_TweenChildren.Add(twControl);
                }
            }

            {
                // The target's own tween is wrapped without the group filter that the children
                // pass through.
                UITweener tw = targetObject.GetComponent<UITweener>();
                if (tw != null)
                {
                    m_TweenMine = new TweenPlayControl(tw);
                }
            }
        }
    }
    #endregion

    #region TW控制 播放传递状态

    /// <summary>
    /// Update runs in edit mode too, because of ExecuteInEditMode. With a finish time of 0.7, the
    /// callback runs on the first frame where the summed deltaTime exceeds 0.7 and the observed
    /// tweens are done. It then clears m_PlayInfo, so the callback fires once.
    /// </summary>
    void Update()
    {
        if (m_PlayInfo == null)
        {
            return;
        }

        m_PlayInfo.m_Time += Time.deltaTime;
        if ((m_PlayInfo.m_Time > m_PlayInfo.m_FinishTime) &&
            (IsObservedTweenFinished()))
        {
            if (m_PlayInfo.m_Callback != null)
            {
                m_PlayInfo.m_Callback();
            }

            m_PlayInfo = null;
        }
    }

    /// <summary>
    /// 如果设置了观察，且动画还在播放将返回FALSE
    /// </summary>
    /// <returns></returns>
    bool IsObservedTweenFinished()
    {
        // Without observers, completion rests on the timer alone.
        if (IsTweenWatching == false)
        {
            return true;
        }

        if (m_TweenMine != null && m_TweenMine.IsPlaying == true)
        {
            return false;
        }

        // Exists returns false on an empty list, so having no cached children counts as finished.
        return !m_TweenChildren.Exists((TweenPlayControl tw) =>
        {
            return tw.IsPlaying == true;
        });
    }
    #endregion

    //是否包含子物体的UITWEEN移动动画
    public bool includeChildrens = true;

    //UITWEENER动画播放的目标ID号
    //UITWEENER中的tweenGroup指定
    //99指无限制的播放
    public int twTargetID = 99;
    /// <summary>
    /// Plays from the end toward the start when set.
    /// </summary>
    public bool twPlayReverse = false;
    /// <summary>
    /// When set, PlayTween disables and resets tweens instead of playing them; Stop sets it only
    /// for the duration of its call.
    /// </summary>
    public bool twStop = false;

    //播放一个PTC的启动测试
    public bool ptcPlay = false;

    /// <summary>
    /// When set, matching particle systems are stopped instead of played.
    /// </summary>
    public bool ptcStop = false;

    //需要播放的PTC需要以这个开头组团播放
    public string ptcStartString = string.Empty;

    //播放角色动画用的
    public bool animationPlay = false;
    /// <summary>
    /// Clip name passed to GetClip, Play and CrossFade.
    /// </summary>
    public string animationString = string.Empty;

    public bool crossFade = false;

    /// <summary>
    /// Fade length in seconds passed to CrossFade.
    /// </summary>
    public float crossFadeTime = 1.0f;

    public string groupTag;

    public GameObject targetObject;

    public string comment;

    //动画完成的回调方法
    public Action OnAnimationComplete;
    public float finishTime;

    /// <summary>
    /// Null means no completion is awaited, and Update returns at once.
    /// </summary>
    PlayTweenInfo m_PlayInfo = null;
    TweenPlayControl m_TweenMine = null;

    /// <summary>
    /// 监视子物体的实例控制
    /// </summary>
    List<TweenPlayControl> m_TweenChildren = null;

    static Predicate<TweenPlayControl> bad = null;

    //只播放特定TWID的动画
    bool IsActiveGroup(int tweenGroup)
    {
        // With twTargetID 2 only tweens in group 2 match; 99 matches every group.
        return (twTargetID == 99) || (twTargetID == tweenGroup);
    }

    /// <summary>
    /// Durations are compared against m_FinishTime, so it ends up holding the longest one. Particle
    /// systems never add to it.
    /// </summary>
    void PlayAction(Action onComplete)
    {
        PlayTweenInfo playInfo = new PlayTweenInfo();
        playInfo.m_Callback = onComplete;
        playInfo.m_TweenTargetID = twTargetID;
        playInfo.m_FinishTime = 0.0f;
        playInfo.m_Time = 0.0f;

        // With no targetObject nothing is started, and the callback is never scheduled.
        if (targetObject != null)
        {
            if (includeChildrens == true)
            {
                if (IsTweenWatching == false)
                {
                    UITweener[] tweens = targetObject.GetComponentsInChildren<UITweener>();
                    foreach (UITweener tw in tweens)
                    {
                        if (IsActiveGroup(tw.tweenGroup))
                        {
                            // For tweens of 0.5 plus 0.2 and 1.0 plus 0, the finish time becomes
                            // 1.0.
                            float playTime = tw.duration + tw.delay;
                            if (playTime > playInfo.m_FinishTime)
                            {
                                playInfo.m_FinishTime = playTime;
                            }

                            PlayTween(tw);
                        }
                    }
                }
                else
                {
                    // No group check here, because the cache was already filtered when it was
                    // built.
                    foreach (TweenPlayControl tw in m_TweenChildren)
                    {
                        float playTime = tw.TotalTime;
                        if (playTime > playInfo.m_FinishTime)
                        {
                            playInfo.m_FinishTime = playTime;
                        }

                        PlayTween(tw);
                    }
                }

                //PTC
                if (ptcPlay == true)
                {
                    ParticleSystem[] ptcs = targetObject.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem ptc in ptcs)
                    {
                        if (ptc.name.StartsWith(ptcStartString) == true)
                        {
                            if (ptcStop == true)
                            {
                                ptc.Stop();
                            }
                            else
                            {
                                ptc.Play();
                            }
                        }
                    }
                }

                //ANIMATIONS
                if (animationPlay == true)
                {
                    Animation[] animations = targetObject.GetComponentsInChildren<Animation>();
                    foreach (Animation animation in animations)
                    {
                        // Objects without the named clip are skipped, and the longest clip found
                        // extends the finish time.
                        AnimationClip clip = animation.GetClip(animationString);
                        if (clip == null)
                        {
                            continue;
                        }

                        if (crossFade == true)
                        {
                            animation.CrossFade(animationString, crossFadeTime);
                        }
                        else
                        {
                            animation.Play(animationString);
                        }

                        if (clip.length > playInfo.m_FinishTime)
                        {
                            playInfo.m_FinishTime = clip.length;
                        }
                    }
                }
            }
            else
            {
                // Only the target's own components are used in this branch.
                if (m_TweenMine == null)
                {
                    UITweener tw = targetObject.GetComponent<UITweener>();
                    if ((tw != null) && (IsActiveGroup(tw.tweenGroup) == true))
                    {
                        playInfo.m_FinishTime = tw.duration + tw.delay;
                        PlayTween(tw);
                    }
                }
                else
                {
                    playInfo.m_FinishTime = m_TweenMine.TotalTime;
                    PlayTween(m_TweenMine);
                }

                //PARTICLE
                if (ptcPlay == true)
                {
                    ParticleSystem ptc = targetObject.GetComponent<ParticleSystem>();
                    if ((ptc != null) && (
                        ptc.name.StartsWith(ptcStartString) == true))
                    {
                        if (ptcStop == true)
                        {
                            ptc.Stop();
                        }
                        else
                        {
                            ptc.Play();
                        }
                    }
                }

                //ANIMATION
                if ((animationPlay == true) && (targetObject.GetComponent<Animation>() != null))
                {
                    Animation animation = targetObject.GetComponent<Animation>();
                    // This branch has no clip check before playing, unlike the children branch.
                    if (crossFade == true)
                    {
                        animation.CrossFade(animationString, crossFadeTime);
                    }
                    else
                    {
                        animation.Play(animationString);
                    }

                    AnimationClip clip = animation.GetClip(animationString);
                    if ((clip != null) && (clip.length > playInfo.m_FinishTime))
                    {
                        playInfo.m_FinishTime = clip.length;
                    }
                }
            }

            // The info is stored only if something with a positive length was started, so
            // zero-length or unmatched runs never invoke the callback. Storing it replaces any
            // earlier pending completion, and that earlier callback is dropped.
            if (playInfo.m_FinishTime > 0.0f)
            {
                m_PlayInfo = playInfo;
            }
        }
    }

    /// <summary>
    /// 播放动画用的
    /// </summary>
    void PlayTween(UITweener tw)
    {
        // Does the same work as TweenPlayControl.Play and Stop, but does not track IsPlaying.
        if (twStop == true)
        {
            tw.enabled = false;
            tw.ResetToBeginning();
        }
        else
        {
            tw.enabled = true;
            tw.ResetToBeginning();

            //tweenFactor 0=Forward  1=Reverse 
            if (twPlayReverse == true)
            {
                tw.tweenFactor = 1f;
                tw.PlayReverse();
            }
            else
            {
                tw.tweenFactor = 0f;
                tw.PlayForward();
            }
        }
    }

    void PlayTween(TweenPlayControl tw)
    {
        if (twStop == true)
        {
            tw.Stop();
        }
        else
        {
            tw.Play(twPlayReverse);
        }
    }

    /// <summary>
    /// ContextMenu lets the play be triggered from the component's inspector menu.
    /// </summary>
    [ContextMenu("Execute:Play")]
    public virtual void Do_Open()
    {
        Play();
    }

    /// <summary>
    /// The callback is captured when Play is called, so assigning OnAnimationComplete afterwards
    /// does not affect this run.
    /// </summary>
    public void Play()
    {
        PlayAction(OnAnimationComplete);
    }

    /// <summary>
    /// PlayAction here stops matching tweens and particles, and then the pending completion is
    /// cleared. Both flags end as false whatever they held before the call.
    /// </summary>
    public void Stop()
    {
        twStop = true;
        ptcStop = true;

        PlayAction(null);

        m_PlayInfo = null;

        twStop = false;
        ptcStop = false;

        // A later Play has no callback unless one is assigned again.
        OnAnimationComplete = null;
    }
}
