// Stand-in for UniRx: MainThreadDispatcher, the object whose Update drives UniRx's timers on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher s_instance;

        readonly List<Func<bool>> m_ticks = new List<Func<bool>>();

        static MainThreadDispatcher Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<MainThreadDispatcher>();
                }
                return s_instance;
            }
        }

        /// <summary>Runs <paramref name="tick"/> in every Update from the next one on, until it answers false
        /// or the returned subscription is disposed.</summary>
        public static IDisposable OnUpdate(Func<bool> tick)
        {
            MainThreadDispatcher d = Instance;
            d.m_ticks.Add(tick);
            return Disposable.Create(() => d.m_ticks.Remove(tick));
        }

        void Update()
        {
            foreach (Func<bool> tick in m_ticks.ToArray())
            {
                if (!m_ticks.Contains(tick))
                    continue;
                bool again;
                try
                {
                    again = tick();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    again = false;
                }
                if (!again)
                    m_ticks.Remove(tick);
            }
        }
    }
}
