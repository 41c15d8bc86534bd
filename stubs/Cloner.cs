// Stand-in for Unity's serializer as Instantiate and AddComponent use it: which fields are
// serialized, the defaults it gives them, and the copy of a whole hierarchy whose references to
// objects inside the original point at their counterparts in the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serialized.TryGetValue(type, out var list))
            {
                var found = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Fields))
                    {
                        if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (IsSerializable(f.FieldType)) found.Add(f);
                    }
                }
                serialized[type] = list = found.ToArray();
            }
            return list;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.Namespace == "UnityEngine" && t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object NewInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        // What the serializer leaves in a field it has no value for.
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else
                {
                    var value = NewInstance(t);
                    if (!(value is IList) && !(value is UnityEventBase)) FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is Component comp ? comp.gameObject : original as GameObject;
            // Any other Object, such as a ScriptableObject, throws here, whereas Unity's
            // Instantiate copies those too.
            if (source == null) throw new ArgumentException("Only GameObjects and components can be instantiated.");

            var map = new Dictionary<Object, Object>();
            bool asset = Engine.buildingAssets;
            Engine.buildingAssets = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
            }
            finally
            {
                Engine.buildingAssets = asset;
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            if (!asset)
            {
                foreach (var go in map.Values.OfType<GameObject>())
                {
                    go.isAsset = false;
                    Engine.liveObjects.Add(go);
                }
                if (copy.activeInHierarchy) Engine.Activate(copy);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.active = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = Engine.NewComponent(c.GetType(), go);
                go.components.Add(copy);
                map[c] = copy;
            }
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (var child in source.transform.children)
            {
                if (!child.destroyed) CopyTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object u) return map.TryGetValue(u, out var mapped) ? mapped : u;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is UnityEventBase ev) return ev.CopyWith(d => Remap(d, map));
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return value;
            var result = NewInstance(t);
            CopyFields(value, result, map);
            return result;
        }

        // A listener on an object inside the original calls its counterpart in the copy; a
        // lambda's captured objects are mapped the same way.
        internal static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            var target = d.Target;
            if (target is Object u && map.TryGetValue(u, out var mapped))
                return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            if (target != null && target.GetType().GetCustomAttribute<CompilerGeneratedAttribute>() != null)
                return Delegate.CreateDelegate(d.GetType(), CopyClosure(target, map), d.Method);
            return d;
        }

        static object CopyClosure(object closure, Dictionary<Object, Object> map)
        {
            var copy = RuntimeHelpers.GetUninitializedObject(closure.GetType());
            foreach (var f in closure.GetType().GetFields(Fields))
            {
                var value = f.GetValue(closure);
                if (value is Object u && map.TryGetValue(u, out var mapped)) value = mapped;
                else if (value != null && value.GetType().GetCustomAttribute<CompilerGeneratedAttribute>() != null) value = CopyClosure(value, map);
                f.SetValue(copy, value);
            }
            return copy;
        }
    }
}
