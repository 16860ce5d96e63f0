// Stand-in for the game engine (UnityEngine): what the scene loader does with serialized fields, and
// Instantiate's copy of a hierarchy. Not the engine; a plain replacement so the game's scripts run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>The serialized fields of a game type: public or [SerializeField], not static, const or readonly.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        internal static bool IsSerializableData(Type t) =>
            (t.Attributes & TypeAttributes.Serializable) != 0 && !IsEngineType(t) && !t.IsPrimitive && !t.IsEnum &&
            t.Namespace?.StartsWith("System") != true && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);

        /// <summary>Gives null serialized fields what the loader leaves: "" for a string, an empty event,
        /// list or array, a new [Serializable] object; object references stay null.</summary>
        internal static void Init(object target, int depth = 0)
        {
            if (target == null || depth > 10) return;
            foreach (var f in Fields(target.GetType())) f.SetValue(target, Fill(f.GetValue(target), f.FieldType, depth + 1));
        }

        internal static object Fill(object value, Type type, int depth)
        {
            if (type == typeof(string)) return value ?? "";
            if (typeof(Object).IsAssignableFrom(type)) return value;
            if (typeof(UnityEventBase).IsAssignableFrom(type)) return value ?? Activator.CreateInstance(type);
            if (type.IsArray)
            {
                var array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                for (int i = 0; i < array.Length; i++) array.SetValue(Fill(array.GetValue(i), type.GetElementType(), depth), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)(value ?? Activator.CreateInstance(type));
                for (int i = 0; i < list.Count; i++) list[i] = Fill(list[i], type.GetGenericArguments()[0], depth);
                return list;
            }
            if (IsSerializableData(type))
            {
                value ??= Activator.CreateInstance(type);
                Init(value, depth);
            }
            return value;
        }
    }

    /// <summary>Instantiate: copies a hierarchy with its components; references into the copied
    /// hierarchy point at the copies.</summary>
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.prefab = true;
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray()) if (pair.Key is Component c && c is not Transform) FillComponent(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            else { copy.transform.position = source.transform.position; copy.transform.rotation = source.transform.rotation; }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            copy.prefab = false;
            if (copy.activeInHierarchy) Engine.Activated(copy);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.prefab = true;
            if (!source.activeSelf) copy.SetActive(false);
            if (source.transform is RectTransform rect) copy.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = t;
            foreach (var c in source.components.Skip(1))
            {
                var made = IsEngine(c) ? (Component)c.ShallowCopy() : (Component)Activator.CreateInstance(c.GetType());
                made.awoken = false;
                if (made is MonoBehaviour mb) mb.started = false;
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.prefab = false;
                childCopy.transform.SetParent(t, false);
            }
            return copy;
        }

        private static bool IsEngine(Object o) => Serialization.IsEngineType(o.GetType());

        private static void FillComponent(Component source, Component copy, Dictionary<Object, Object> map)
        {
            if (IsEngine(source))
            {
                for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(copy, Copy(f.GetValue(source), map));
            }
            else
            {
                ((Behaviour)copy).enabled = ((Behaviour)source).enabled;
                foreach (var f in Serialization.Fields(source.GetType())) f.SetValue(copy, Copy(f.GetValue(source), map));
            }
        }

        private static object CopyData(object source, Dictionary<Object, Object> map)
        {
            object copy = Activator.CreateInstance(source.GetType());
            foreach (var f in Serialization.Fields(source.GetType())) f.SetValue(copy, Copy(f.GetValue(source), map));
            return copy;
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase e: return e.Copy();
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
            }
            // A serialized field of a type the engine does not serialize, such as a public
            // Dictionary, ends up sharing the original's instance with the clone here; in Unity
            // the clone keeps the value its own field initializer gave it.
            return Serialization.IsSerializableData(value.GetType()) ? CopyData(value, map) : value;
        }
    }
}
