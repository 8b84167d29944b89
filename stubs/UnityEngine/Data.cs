// Stands in for UnityEngine's PlayerPrefs (one JSON file at $PLAYERPREFS_PATH) and JsonUtility (Newtonsoft.Json, fields only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static JObject prefs;
        static string path;

        static JObject Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (string.IsNullOrEmpty(path)) path = "playerprefs.json";
                if (!File.Exists(path)) return prefs = new JObject();
                using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None })
                {
                    return prefs = JObject.Load(reader);
                }
            }
        }

        internal static void Reload() => prefs = null;

        static void Save() => File.WriteAllText(path, prefs.ToString());

        /// <summary>
        /// Each change is written to the file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string k, JToken v)
        {
            Prefs[k] = v;
            Save();
        }

        public static bool HasKey(string k) => Prefs.ContainsKey(k);
        public static int GetInt(string k, int d = 0) => Prefs[k] is JValue v && v.Type == JTokenType.Integer ? (int)v : d;
        public static string GetString(string k, string d = "") => Prefs[k] is JValue v && v.Type == JTokenType.String ? (string)v : d;
        public static void SetInt(string k, int v) => Set(k, v);
        public static void SetString(string k, string v) => Set(k, v);

        public static void DeleteKey(string k)
        {
            if (Prefs.Remove(k)) Save();
        }

        public static void DeleteAll()
        {
            Prefs.RemoveAll();
            Save();
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            DateParseHandling = DateParseHandling.None,
        };

        /// <summary>
        /// Newtonsoft here also writes dictionaries and top-level arrays, which Unity's JsonUtility
        /// does not handle.
        /// </summary>
        public static string ToJson(object o) => JsonConvert.SerializeObject(o, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        // Public fields and [SerializeField] non-public ones (base class first); no properties, readonly or [NonSerialized] fields.
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var members = new List<MemberInfo>();
                for (; t != null && t != typeof(object); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
