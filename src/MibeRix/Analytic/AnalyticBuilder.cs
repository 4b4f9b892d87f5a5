/*
 * Builds and sends one named analytics event from key/value pairs whose values are stored as
 * functions and evaluated only at send time. Static values registered through the SetStatic
 * methods are shared by every builder and added to every event it sends. Instance values are set
 * through chained Set calls and persist on the builder until overwritten. Send merges static
 * values and then instance values into a reused dictionary, so an instance key overrides a static
 * key of the same name, and passes it to Sender with the event name.
 */
using Minonia.Analytic;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace MibeRix.Analytic
{
    public class AnalyticBuilder
    {
        private readonly string name;

        /// <summary>
        /// Shared by all instances; registering the same key again replaces the earlier function.
        /// </summary>
        private readonly static Dictionary<string, Func<object>> staticValues = new Dictionary<string, Func<object>>();
        private readonly Dictionary<string, Func<object>> values;
        /// <summary>
        /// The same dictionary object is cleared and refilled by UpdateDict on every Send and
        /// passed on each time.
        /// </summary>
        private readonly Dictionary<string, object> sendValues;

        public AnalyticBuilder(string name)
        {
            this.name = name;
            values = new Dictionary<string, Func<object>>();
            sendValues = new Dictionary<string, object>();
        }

        #region Static

        private static void SetStaticValue(string key, Func<object> value)
        {
            staticValues[key] = value;
        }

        public static void SetStaticInt(string name, Func<int> value)
        {
            SetStaticValue(name, () => value());
        }
        public static void SetStaticFloat(string name, Func<float> value)
        {
            SetStaticValue(name, () => value());
        }
        public static void SetStaticString(string name, Func<string> value)
        {
            SetStaticValue(name, () => value());
        }
        public static void SetStaticBool(string name, Func<bool> value)
        {
            SetStaticValue(name, () => value());
        }

        #endregion

        private void SetValue(string key, Func<object> value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Plain-value overloads capture the value now; Func overloads call the function at each
        /// Send, so SetInt("t", () =&gt; Time.frameCount) reports the frame in which the event is
        /// sent.
        /// </summary>
        public AnalyticBuilder SetInt(string name, int value)
        {
            SetValue(name, () => value);
            return (this);
        }

        public AnalyticBuilder SetInt(string name, Func<int> value)
        {
            SetValue(name, () => value());
            return (this);
        }
        public AnalyticBuilder SetFloat(string name, float value)
        {
            SetValue(name, () => value);
            return (this);
        }

        public AnalyticBuilder SetFloat(string name, Func<float> value)
        {
            SetValue(name, () => value());
            return (this);
        }
        public AnalyticBuilder SetString(string name, string value)
        {
            SetValue(name, () => value);
            return (this);
        }

        public AnalyticBuilder SetString(string name, Func<string> value)
        {
            SetValue(name, () => value());
            return (this);
        }
        public AnalyticBuilder SetBool(string name, bool value)
        {
            SetValue(name, () => value);
            return (this);
        }

        public AnalyticBuilder SetBool(string name, Func<bool> value)
        {
            SetValue(name, () => value());
            return (this);
        }

        /// <summary>
        /// Logs static and instance values without sending; a key present in both appears twice
        /// here, while Send keeps only the instance value.
        /// </summary>
        public void Test()
        {
            var builder = new StringBuilder();
            builder.AppendLine("Event: " + this.name);

            foreach (var v in staticValues)
                builder.AppendLine($"Key:[{v.Key}] Value:[{v.Value()}]");

            foreach (var v in values)
                builder.AppendLine($"Key:[{v.Key}] Value:[{v.Value()}]");

            Debug.Log(builder.ToString());
        }

        /// <summary>
        /// Instance values are written after static ones, so on a key clash the instance value
        /// wins.
        /// </summary>
        private void UpdateDict()
        {
            sendValues.Clear();

            foreach (var v in staticValues)
            {
                sendValues[v.Key] = v.Value();
            }
            foreach (var v in values)
            {
                sendValues[v.Key] = v.Value();
            }
        }

        public void Send()
        {
            UpdateDict();
            // Sender is resolved in the Minonia.Analytic namespace.
            Sender.SendMessage(this.name, sendValues);
        }
    }
}
