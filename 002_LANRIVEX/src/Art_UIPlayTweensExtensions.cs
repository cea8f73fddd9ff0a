using System;

public static class Art_UIPlayTweensExtensions
{
    /// <summary>
    /// Plays the tweens and calls onComplete once when they have finished.
    /// </summary>
    public static void Play(this Art_UIPlayTweens tweens, Action onComplete)
    {
        tweens.OnAnimationComplete = () =>
        {
            tweens.OnAnimationComplete = null;
            if (onComplete != null)
            {
                onComplete();
            }
        };
        tweens.Play();
    }
}
