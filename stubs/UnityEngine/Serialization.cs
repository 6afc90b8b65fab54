// Stand-in for the Unity engine's serializer as seen through Object.Instantiate and JsonUtility:
// only what the game's scripts call. Fields copied/written are the ones Unity serializes
// (public or [SerializeField], not readonly/[NonSerialized], of a serializable type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Ser
    {
        internal static readonly Assembly Engine = typeof(Object).Assembly;
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, bool), FieldInfo[]> declared = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Dictionary<(Type, bool), FieldInfo[]> chains = new Dictionary<(Type, bool), FieldInfo[]>();

        // Serialized fields declared by this type only (json: UnityEngine.Object references left out).
        internal static FieldInfo[] Declared(Type t, bool json)
        {
            if (!declared.TryGetValue((t, json), out var r))
                declared[(t, json)] = r = t.GetFields(All).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType, json, true)).ToArray();
            return r;
        }

        // Serialized fields of the type and its bases (base fields first), stopping at the engine's Object classes.
        internal static FieldInfo[] Fields(Type type, bool json)
        {
            if (chains.TryGetValue((type, json), out var r)) return r;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !(t.Assembly == Engine && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                chain.Insert(0, t);
            return chains[(type, json)] = chain.SelectMany(t => Declared(t, json)).ToArray();
        }

        internal static bool Serializable(Type t, bool json, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), json, false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && Serializable(t.GetGenericArguments()[0], json, false);
            if (typeof(Object).IsAssignableFrom(t)) return !json;
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters)
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }
    }

    internal static class Cloner
    {
        internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src is null) { var copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = Make(src, map, pairs);
            root.name = src.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var (s, d) in pairs) CopyComponent(s, d, map);
            EngineLoop.Launch(root);
            return map[original];
        }

        static GameObject Make(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name) { tag = s.tag, awaitingBuild = true, activeSelfField = s.activeSelfField };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.CopyFrom(s.transform);
            foreach (var c in s.components)
                if (!(c is Transform)) { var d = g.AddRaw(c.GetType()); map[c] = d; pairs.Add((c, d)); }
            foreach (var ch in s.transform.children) Make(ch.go, map, pairs).transform.Attach(g.transform);
            return g;
        }

        // Game components: their serialized fields. Engine components: all their own state (not the base bookkeeping).
        static void CopyComponent(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (s is Behaviour sb) ((Behaviour)d).enabledField = sb.enabledField;
            for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.Assembly == Ser.Engine ? t.GetFields(Ser.All) : Ser.Declared(t, false))
                    f.SetValue(d, Copy(f.GetValue(s), map, 0));
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Ser.All)) yield return f;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: case Delegate _: return v;
            }
            var t = v.GetType();
            if (t.IsValueType || depth > 16) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList list && t.IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in list) r.Add(Copy(x, map, depth + 1));
                return r;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) r[e.Key] = Copy(e.Value, map, depth + 1);
                return r;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
            var n = New(t);
            foreach (var f in t.Assembly == Ser.Engine ? AllFields(t) : Ser.Fields(t, false))
                f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
            return n;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, settings);
        /// <summary>
        /// Null or empty text gives default(T) here, unlike Unity, which throws an
        /// ArgumentException for an empty document.
        /// </summary>
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, settings);

        // Fields only (public or [SerializeField]); objects made without running constructors when there is no parameterless one.
        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Ser.Fields(t, true).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                c.DefaultCreator = () => Cloner.New(t);
                c.DefaultCreatorNonPublic = false;
                return c;
            }
        }
    }
}
