/*
 * Maps views to one action each, keying the entries by weak references so that registering does
 * not keep a view alive. AddListener and RemoveListener first call Cleaner, which drops the
 * entries of collected views, but only when a garbage collection has happened since the last
 * sweep. Notify then calls the actions of the live views that the predicate accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvaFen.Models.Common
{
    public class MessagingManager<TView, TArg> where TView : class
    {
        readonly Dictionary<WeakReference<TView>, Action<TArg>> _dictionary = new Dictionary<WeakReference<TView>, Action<TArg>>();

        /// <summary>
        /// Generation-0 collection count at the last sweep.
        /// </summary>
        int _lastCollectionCount = 0;

        public void AddListener(TView view, Action<TArg> action)
        {
            this.Cleaner();
            var old = Find(view);
            // Views are matched through Equals, so adding the same view again replaces its action
            // rather than adding a second one.
            if (old == null)
            {
                old = new WeakReference<TView>(view);
                _dictionary.Add(old, action);
            }
            else
            {
                _dictionary[old] = action;
            }
        }

        public bool RemoveListener(TView view)
        {
            this.Cleaner();
            var weakRef = Find(view);
            if (weakRef == null)
            {
                // A view that was never added, or has already been collected, also reports true.
                return true;
            }
            else
            {
                return _dictionary.Remove(weakRef);
            }
        }

        /// <summary>
        /// The predicate filters which live views receive arg. Collected views are skipped without
        /// calling the predicate. The actions are taken before any runs, so an action may add or
        /// remove listeners; those take effect from the next Notify.
        /// </summary>
        public void Notify(TArg arg, Func<TView, bool> predict)
        {
            foreach (var action in _dictionary.Select(pair =>
            {
                TView view;
                if (pair.Key.TryGetTarget(out view) && predict(view))
                {
                    return pair.Value;
                }
                return null;
            }).Where(value => value != null).ToList())
            {
                action(arg);
            }
        }

        void Cleaner()
        {
            // Any collection also counts as a generation-0 collection, so an unchanged count means
            // no targets can have been freed since the last sweep.
            var collectionCount = GC.CollectionCount(0);
            if (this._lastCollectionCount == collectionCount)
            {
                return;
            }

            var removeKeys = new List<WeakReference<TView>>();
            foreach (var weakRef in _dictionary.Keys)
            {
                TView view;
                if (!weakRef.TryGetTarget(out view))
                {
                    removeKeys.Add(weakRef);
                }
            }

            foreach (var key in removeKeys)
            {
                _dictionary.Remove(key);
            }
            this._lastCollectionCount = GC.CollectionCount(0);
        }

        WeakReference<TView> Find(TView view)
        {
            foreach (var weakRef in _dictionary.Keys)
            {
                TView actView;
                // A linear scan over every entry. Collected entries are skipped.
                if (weakRef.TryGetTarget(out actView) && actView.Equals(view))
                {
                    return weakRef;
                }
            }
            return null;
        }
    }
}
