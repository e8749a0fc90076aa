/*
 * Keeps at most MaxSize key/value pairs in least-recently-added order, using a dictionary for
 * lookup and a linked list whose front is the newest entry. Every public change locks the list,
 * and removeAction is called under that lock for each value that is evicted, removed or cleared.
 * Keys and Values enumerate the list without taking the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvaFen.Models.Common
{
    public class LRUCache<TKey, TValue>
    {
        Dictionary<TKey, KeyValuePair<TKey, TValue>> _dictionary = new Dictionary<TKey, KeyValuePair<TKey, TValue>>();
        LinkedList<KeyValuePair<TKey, TValue>> _list = new LinkedList<KeyValuePair<TKey, TValue>>();
        Action<TValue> _removeAction;

        public int MaxSize { get; private set; }
        /// <summary>
        /// Yields keys newest first.
        /// </summary>
        public IEnumerable<TKey> Keys => _list.Select(pair => pair.Key);
        public IEnumerable<TValue> Values => _list.Select(pair => pair.Value);
        public int Count => _list.Count;

        public LRUCache(int maxSize, Action<TValue> removeAction = null)
        {
            MaxSize = maxSize;
            _removeAction = removeAction;
        }

        public void Add(TKey key, TValue value)
        {
            lock (_list)
            {
                AddCache(key, value);
            }
        }

        public void Remove(TKey key)
        {
            lock (_list)
            {
                RemoveCache(key);
            }
        }

        public void RemoveLast()
        {
            lock (_list)
            {
                // Evicts exactly the oldest entry. On an empty cache this passes −1, so nothing
                // happens.
                FlushCache(_list.Count - 1);
            }
        }

        public void Clear(bool noCallback = false)
        {
            lock (_list)
            {
                ClearCache(noCallback);
            }
        }

        void AddCache(TKey key, TValue value)
        {
            KeyValuePair<TKey, TValue> pair;
            // An existing key is only moved to the front. The stored value is kept, the passed
            // value is dropped, and removeAction is not called.
            if (_dictionary.TryGetValue(key, out pair))
            {
                _list.Remove(pair);
                _list.AddFirst(pair);
            }
            else
            {
                pair = new KeyValuePair<TKey, TValue>(key, value);
                _dictionary.Add(key, pair);
                _list.AddFirst(pair);
            }
            // Example: with MaxSize 2, adding A, B and C leaves C, B and evicts A through
            // removeAction. With MaxSize 0, each added value is evicted at once.
            FlushCache(MaxSize);
        }

        void RemoveCache(TKey key)
        {
            KeyValuePair<TKey, TValue> pair;
            if (_dictionary.TryGetValue(key, out pair))
            {
                _removeAction?.Invoke(pair.Value);
                _dictionary.Remove(key);
                _list.Remove(pair);
            }
        }

        void FlushCache(int maxSize)
        {
            // A negative limit disables eviction, so a negative MaxSize makes the cache unbounded.
            if (maxSize < 0)
            {
                return;
            }
            while (_list.Count > maxSize)
            {
                var last = _list.Last;
                if (last != null)
                {
                    _removeAction?.Invoke(last.Value.Value);
                    _dictionary.Remove(last.Value.Key);
                    _list.Remove(last.Value);
                }
            }
        }

        void ClearCache(bool noCallback)
        {
            // Passing noCallback as true empties the cache without calling removeAction.
            if (!noCallback)
            {
                foreach (var pair in _dictionary)
                {
                    _removeAction?.Invoke(pair.Value.Value);
                }
            }
            _dictionary.Clear();
            _list.Clear();
        }
    }
}
