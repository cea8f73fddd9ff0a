// Stand-in for the NGUI-to-UniRx bridges the game calls in namespace UniRx (no part of NGUI or UniRx
// themselves): button clicks and toggle changes as observables, and a grid reposition one frame later.
using System;
using UnityEngine;

namespace UniRx
{
    public static class NGUIObservableExtensions
    {
        /// <summary>A Unit for each click of the button (each run of its onClick).</summary>
        public static IObservable<Unit> ClickAsObservable(this UIButton button)
        {
            return Observable.Create<Unit>(observer =>
            {
                EventDelegate.Callback call = () => observer.OnNext(Unit.Default);
                EventDelegate.Add(button.onClick, call);
                return Disposable.Create(() => EventDelegate.Remove(button.onClick, call));
            });
        }

        /// <summary>The toggle's new value at each of its changes.</summary>
        public static IObservable<bool> ChangeAsObservable(this UIToggle toggle)
        {
            return Observable.Create<bool>(observer =>
            {
                EventDelegate.Callback call = () => observer.OnNext(toggle.value);
                EventDelegate.Add(toggle.onChange, call);
                return Disposable.Create(() => EventDelegate.Remove(toggle.onChange, call));
            });
        }

        /// <summary>A Unit each time the toggle turns on.</summary>
        public static IObservable<Unit> ActiveAsObservable(this UIToggle toggle)
        {
            return toggle.ChangeAsObservable().Where(on => on).Select(_ => Unit.Default);
        }

        /// <summary>Repositions the grid in the next frame, once the children destroyed or added in this one
        /// are gone or in place.</summary>
        public static void DelayReposition(this UIGrid grid)
        {
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                if (grid != null)
                    grid.Reposition();
            });
        }
    }
}
