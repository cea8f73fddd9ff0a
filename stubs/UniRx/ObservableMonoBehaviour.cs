// Stand-in for UniRx: ObservableMonoBehaviour (the UniRx 4 base class), whose frame messages are observables.
using UnityEngine;

namespace UniRx
{
    public class ObservableMonoBehaviour : MonoBehaviour
    {
        Subject<Unit> m_update;

        public virtual void Awake()
        {
        }

        public virtual void Update()
        {
            if (m_update != null)
                m_update.OnNext(Unit.Default);
        }

        public virtual void OnDestroy()
        {
            if (m_update != null)
                m_update.OnCompleted();
        }

        /// <summary>A value each frame, from the Update after subscribing on.</summary>
        public System.IObservable<Unit> UpdateAsObservable()
        {
            return m_update ?? (m_update = new Subject<Unit>());
        }
    }
}
