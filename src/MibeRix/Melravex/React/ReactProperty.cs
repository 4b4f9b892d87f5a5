/*
 * An observable value that notifies subscribers whenever a new value passes its predicate.
 */
using System;
using UnityEngine;
namespace MibeRix.Melravex.React
{
    [Serializable]
    public class ReactProperty<T>
    {
        /// <summary>
        /// A new subscriber is called at once with the current value, which is default(T) if the
        /// value was never set; an exception thrown by that first call is caught and logged.
        /// </summary>
        public event Action<T> OnChange
        {
            add
            {
                lock (this)
                {
                    changed += value;
                    try
                    {
                        value?.Invoke(Value);
                    }
                    catch
                    {
                        Debug.Log($"Null React {value}");
                    }
                }
            }
            remove
            {
                lock (this)
                {
                    changed -= value;
                }
            }
        }

        public T Value
        {
            get => value;
            set
            {
                // Rejected values are dropped without notification; accepted ones notify even when
                // equal to the old value.
                if (predicate(value))
                {
                    this.value = value;
                    changed(value);
                }
            }
        }

        /// <summary>
        /// Starts as a no-op, so invoking it with no subscribers does not throw.
        /// </summary>
        private Action<T> changed = (a) => { };
        private Func<T, bool> predicate;
        private T value;

        public ReactProperty()
        {
            predicate = (x) => true;
        }

        /// <summary>
        /// Replaces the previous predicate rather than combining with it; after Where(x =&gt; x
        /// &gt;= 0), setting Value to -1 leaves Value unchanged.
        /// </summary>
        public ReactProperty<T> Where(Func<T, bool> predicate)
        {
            this.predicate = predicate;
            return this;
        }
    }
}
