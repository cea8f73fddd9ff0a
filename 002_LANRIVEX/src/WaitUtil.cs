/*
 * Turns callback-style work into a coroutine that yields a frame at a time until body's done
 * action runs; calling that action immediately ends it without waiting.
 */
using System;
using System.Collections;

/// <summary>
/// コールバック待ち
/// </summary>
public static class WaitUtil
{
    /// <summary>
    /// body に完了通知を渡して呼び、通知されるまでフレームごとに待つ
    /// </summary>
    public static IEnumerator WaitFor(Action<Action> body)
    {
        bool isDone = false;
        body(() => isDone = true);
        while (!isDone)
        {
            yield return null;
        }
    }
}
