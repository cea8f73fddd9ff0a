// Stand-in for UniRx: ReactiveProperty<T>, a value that tells its subscribers each change (and its
// current value when they subscribe).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        [SerializeField] T m_value;

        [NonSerialized] Subject<T> m_publisher;
        [NonSerialized] bool m_disposed;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            m_value = initialValue;
        }

        public T Value
        {
            get { return m_value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_value, value))
                    return;
                m_value = value;
                Publish();
            }
        }

        /// <summary>Whether subscribers are told the current value at once (always, for a mutable property).</summary>
        public bool HasValue
        {
            get { return true; }
        }

        /// <summary>Sets the value and tells the subscribers even when it did not change.</summary>
        public void SetValueAndForceNotify(T value)
        {
            m_value = value;
            Publish();
        }

        void Publish()
        {
            if (m_disposed || m_publisher == null)
                return;
            m_publisher.OnNext(m_value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (m_disposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            if (m_publisher == null)
                m_publisher = new Subject<T>();
            IDisposable subscription = m_publisher.Subscribe(observer);
            observer.OnNext(m_value);
            return subscription;
        }

        public void Dispose()
        {
            if (m_disposed)
                return;
            m_disposed = true;
            if (m_publisher != null)
                m_publisher.OnCompleted();
            m_publisher = null;
        }

        public override string ToString()
        {
            return m_value == null ? "(null)" : m_value.ToString();
        }
    }
}
