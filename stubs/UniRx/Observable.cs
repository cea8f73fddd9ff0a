// Stand-in for UniRx: the observables the game builds (timers on the frame loop, events, operators) on
// System.IObservable<T>, Subscribe with actions, Unit, Pair and AddTo.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default
        {
            get { return new Unit(); }
        }

        public bool Equals(Unit other)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Unit;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return "()";
        }
    }

    public struct Pair<T>
    {
        readonly T m_previous;
        readonly T m_current;

        public Pair(T previous, T current)
        {
            m_previous = previous;
            m_current = current;
        }

        public T Previous
        {
            get { return m_previous; }
        }

        public T Current
        {
            get { return m_current; }
        }
    }

    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame,
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = new AnonymousDisposable(null);

        public static IDisposable Create(Action dispose)
        {
            return new AnonymousDisposable(dispose);
        }

        class AnonymousDisposable : IDisposable
        {
            Action m_dispose;

            public AnonymousDisposable(Action dispose)
            {
                m_dispose = dispose;
            }

            public void Dispose()
            {
                Action d = m_dispose;
                m_dispose = null;
                if (d != null)
                    d();
            }
        }
    }

    /// <summary>An observer made of actions; it stops after the first error or completion.</summary>
    class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> m_onNext;
        readonly Action<Exception> m_onError;
        readonly Action m_onCompleted;
        bool m_stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            m_onNext = onNext;
            m_onError = onError;
            m_onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (!m_stopped)
                m_onNext(value);
        }

        public void OnError(Exception error)
        {
            if (m_stopped)
                return;
            m_stopped = true;
            m_onError(error);
        }

        public void OnCompleted()
        {
            if (m_stopped)
                return;
            m_stopped = true;
            m_onCompleted();
        }
    }

    /// <summary>An observable whose subscription runs a function; disposing it silences the observer.</summary>
    class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> m_subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            m_subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            bool disposed = false;
            IDisposable inner = null;
            AnonymousObserver<T> guard = new AnonymousObserver<T>(
                v => { if (!disposed) observer.OnNext(v); },
                e => { if (!disposed) { disposed = true; observer.OnError(e); } },
                () => { if (!disposed) { disposed = true; observer.OnCompleted(); } });
            inner = m_subscribe(guard);
            return Disposable.Create(() =>
            {
                disposed = true;
                if (inner != null)
                    inner.Dispose();
            });
        }
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> m_observers = new List<IObserver<T>>();
        bool m_stopped;

        public bool HasObservers
        {
            get { return m_observers.Count > 0; }
        }

        public void OnNext(T value)
        {
            if (m_stopped)
                return;
            foreach (IObserver<T> o in m_observers.ToArray())
                o.OnNext(value);
        }

        public void OnError(Exception error)
        {
            if (m_stopped)
                return;
            m_stopped = true;
            foreach (IObserver<T> o in m_observers.ToArray())
                o.OnError(error);
            m_observers.Clear();
        }

        public void OnCompleted()
        {
            if (m_stopped)
                return;
            m_stopped = true;
            foreach (IObserver<T> o in m_observers.ToArray())
                o.OnCompleted();
            m_observers.Clear();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // A late subscriber always gets OnCompleted here, even when the subject stopped with
            // OnError. UniRx's Subject keeps the error and hands it to the late subscriber through
            // OnError.
            if (m_stopped)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            m_observers.Add(observer);
            return Disposable.Create(() => m_observers.Remove(observer));
        }
    }

    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new AnonymousObservable<T>(subscribe);
        }

        /// <summary>0 after dueTime of (scaled) game time, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Create<long>(observer =>
            {
                float at = Time.time + (float)dueTime.TotalSeconds;
                return MainThreadDispatcher.OnUpdate(() =>
                {
                    if (Time.time < at)
                        return true;
                    observer.OnNext(0L);
                    observer.OnCompleted();
                    return false;
                });
            });
        }

        /// <summary>0, 1, 2, ... one each period of (scaled) game time.</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return Create<long>(observer =>
            {
                float step = (float)period.TotalSeconds;
                float at = Time.time + step;
                long count = 0;
                return MainThreadDispatcher.OnUpdate(() =>
                {
                    while (Time.time >= at)
                    {
                        observer.OnNext(count++);
                        at += step;
                        if (step <= 0f)
                            break;
                    }
                    return true;
                });
            });
        }

        /// <summary>0 after the given number of frames, then completes.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Create<long>(observer =>
            {
                // This stub ignores frameCountType and always counts Update frames by
                // Time.frameCount. In UniRx, FixedUpdate counts fixed steps and EndOfFrame waits
                // for the end of each frame.
                int at = Time.frameCount + dueTimeFrameCount;
                return MainThreadDispatcher.OnUpdate(() =>
                {
                    if (Time.frameCount < at)
                        return true;
                    observer.OnNext(0L);
                    observer.OnCompleted();
                    return false;
                });
            });
        }

        public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler)
        {
            return Create<Unit>(observer =>
            {
                Action handler = () => observer.OnNext(Unit.Default);
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });
        }

        public static IObservable<Unit> FromEvent<TDelegate>(Func<Action, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
        {
            return Create<Unit>(observer =>
            {
                TDelegate handler = conversion(() => observer.OnNext(Unit.Default));
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Create<T>(observer => source.Subscribe(new AnonymousObserver<T>(
                v => { if (predicate(v)) observer.OnNext(v); }, observer.OnError, observer.OnCompleted)));
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return Create<TR>(observer => source.Subscribe(new AnonymousObserver<T>(
                v => observer.OnNext(selector(v)), observer.OnError, observer.OnCompleted)));
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Create<T>(observer =>
            {
                if (count <= 0)
                {
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
                int left = count;
                return source.Subscribe(new AnonymousObserver<T>(v =>
                {
                    if (left <= 0)
                        return;
                    left--;
                    observer.OnNext(v);
                    if (left == 0)
                        observer.OnCompleted();
                }, observer.OnError, observer.OnCompleted));
            });
        }

        /// <summary>The first value (or default when none comes before completion), then completes.</summary>
        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source)
        {
            return Create<T>(observer =>
            {
                bool done = false;
                return source.Subscribe(new AnonymousObserver<T>(v =>
                {
                    if (done)
                        return;
                    done = true;
                    observer.OnNext(v);
                    observer.OnCompleted();
                }, observer.OnError, () =>
                {
                    if (done)
                        return;
                    done = true;
                    observer.OnNext(default(T));
                    observer.OnCompleted();
                }));
            });
        }

        /// <summary>From the second value on, each value with the one before it.</summary>
        public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source)
        {
            return Create<Pair<T>>(observer =>
            {
                bool hasPrevious = false;
                T previous = default(T);
                return source.Subscribe(new AnonymousObserver<T>(v =>
                {
                    if (hasPrevious)
                        observer.OnNext(new Pair<T>(previous, v));
                    hasPrevious = true;
                    previous = v;
                }, observer.OnError, observer.OnCompleted));
            });
        }

        /// <summary>A value, then none for dueTime of (scaled) game time.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Create<T>(observer =>
            {
                bool open = true;
                float openAt = 0f;
                return source.Subscribe(new AnonymousObserver<T>(v =>
                {
                    if (!open && Time.time < openAt)
                        return;
                    open = false;
                    openAt = Time.time + (float)dueTime.TotalSeconds;
                    observer.OnNext(v);
                }, observer.OnError, observer.OnCompleted));
            });
        }

        /// <summary>A value, then none for the given number of frames.</summary>
        public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Create<T>(observer =>
            {
                bool open = true;
                int openAt = 0;
                return source.Subscribe(new AnonymousObserver<T>(v =>
                {
                    // frameCountType is ignored here as well: the gate reopens by Time.frameCount
                    // on Update. In UniRx, FixedUpdate counts fixed steps instead.
                    if (!open && Time.frameCount < openAt)
                        return;
                    open = false;
                    openAt = Time.frameCount + frameCount;
                    observer.OnNext(v);
                }, observer.OnError, observer.OnCompleted));
            });
        }
    }

    public static class ObservableExtensions
    {
        static readonly Action<Exception> s_throw = e => { throw e; };
        static readonly Action s_nop = () => { };

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new AnonymousObserver<T>(v => { }, s_throw, s_nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, s_throw, s_nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, s_nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, s_throw, onCompleted));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes <paramref name="disposable"/> when the component's GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return AddTo(disposable, gameObjectComponent.gameObject);
        }

        /// <summary>Disposes <paramref name="disposable"/> when <paramref name="gameObject"/> is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }
    }

    /// <summary>Disposes what was added to it when its GameObject is destroyed.</summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly List<IDisposable> m_disposables = new List<IDisposable>();
        bool m_destroyed;

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (m_destroyed)
                disposable.Dispose();
            else
                m_disposables.Add(disposable);
        }

        void OnDestroy()
        {
            if (m_destroyed)
                return;
            m_destroyed = true;
            foreach (IDisposable d in m_disposables.ToArray())
                d.Dispose();
            m_disposables.Clear();
        }
    }
}
