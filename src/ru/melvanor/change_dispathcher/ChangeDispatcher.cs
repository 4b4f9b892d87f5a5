using System;
using System.Collections.Generic;
using ru.melvanor.utils;

namespace ru.melvanor.change_dispathcher {
    public class ChangeType : StringEnum {
        public ChangeType(String val) : base(val) { }
    }

    /// <summary>
    /// A pooled change: clear() empties it before it goes back to the pool.
    /// </summary>
    public abstract class ChangeObject : IClearable {
        public ChangeType type;

        public void clear() {
            type = null;
            executeClear();
        }

        protected virtual void executeClear() { }
    }

    /// <summary>
    /// Calls the listeners of a change's type, then returns the change to the pool of T.
    /// </summary>
    public class ChangeDispatcher<T> where T : ChangeObject, new() {
        private static readonly Stack<T> pool = new Stack<T>();
        private readonly Dictionary<ChangeType, List<Action<T>>> listeners = new Dictionary<ChangeType, List<Action<T>>>();

        public static T GetChange() {
            lock (pool) {
                return pool.Count > 0 ? pool.Pop() : new T();
            }
        }

        public void addChangeListener(ChangeType type, Action<T> listener) {
            if (!listeners.ContainsKey(type)) {
                listeners[type] = new List<Action<T>>();
            }
            listeners[type].Add(listener);
        }

        public void dispatchChange(T change, ChangeType type) {
            change.type = type;
            if (listeners.TryGetValue(type, out var list)) {
                foreach (var listener in list.ToArray()) {
                    listener(change);
                }
            }
            change.clear();
            lock (pool) {
                pool.Push(change);
            }
        }
    }
}
