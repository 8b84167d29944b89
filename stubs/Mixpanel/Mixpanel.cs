// Stands in for the Mixpanel SDK (namespace mixpanel): calls are kept in a list and logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace mixpanel
{
    public static class Mixpanel
    {
        public static readonly List<string> Calls = new List<string>();

        static void Keep(string call) { Calls.Add(call); Console.Error.WriteLine("[Mixpanel] " + call); }

        public static void Register(string key, Value value) { Keep("Register " + key + " = " + value); }
        public static void Unregister(string key) { Keep("Unregister " + key); }
        public static void Track(string eventName) { Keep("Track " + eventName); }
        public static void Track(string eventName, Value properties) { Keep("Track " + eventName + " " + properties); }

#pragma warning disable CS8981
        public static class people
        {
            public static void Set(string property, Value to) { Keep("people.Set " + property + " = " + to); }
            public static void Set(Value properties) { Keep("people.Set " + properties); }
        }
    }

    public class Value
    {
        readonly object scalar;
        Dictionary<string, Value> properties;

        public Value() { }
        Value(object scalar) { this.scalar = scalar; }

        /// <summary>
        /// Only string, int and double convert implicitly here, while Mixpanel's Value also
        /// converts from other types such as bool.
        /// </summary>
        public static implicit operator Value(string v) { return new Value(v); }
        public static implicit operator Value(int v) { return new Value(v); }
        public static implicit operator Value(double v) { return new Value(v); }

        public Value this[string key]
        {
            get { return properties != null && properties.TryGetValue(key, out var v) ? v : null; }
            set
            {
                if (properties == null) properties = new Dictionary<string, Value>();
                properties[key] = value;
            }
        }

        public override string ToString()
        {
            if (properties != null) return "{" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value)) + "}";
            return Convert.ToString(scalar, CultureInfo.InvariantCulture);
        }
    }
}
