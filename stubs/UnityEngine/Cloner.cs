// Engine stand-in: Object.Instantiate. Clones a hierarchy, names the copy "(Clone)", copies
// the serialized fields (public or [SerializeField]; every field of the engine's own
// components) and points each reference into the copied hierarchy at its copy, scene-wired
// button listeners included. The copy wakes (Awake, OnEnable) once it is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Cloner).Assembly;

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation)
            where T : UnityEngine.Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a Component comes back as the same
            // instance in this stub, unlike Unity, which returns a new copy of it (a Material or a
            // ScriptableObject, for example).
            if (srcRoot is null) return original;
            var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(srcRoot, map);
            clone.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && src is not Transform) CopyFields(src, (Component)pair.Value, map);

            Engine.AddRoot(clone);
            if (parent is not null) clone._transform.SetParent(parent, false);
            if (position.HasValue) clone._transform.position = position.Value;
            if (rotation.HasValue) clone._transform.rotation = rotation.Value;
            if (!clone.IsAsset) Engine.Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, activeSelf_ = src.activeSelf_, hideFlags = src.hideFlags };
            if (src._transform is RectTransform srt) Engine.MakeRect(g).sizeDelta = srt.sizeDelta;
            var t = g._transform;
            t.lp = src._transform.lp; t.lr = src._transform.lr; t.ls = src._transform.ls;
            map[src] = g;
            map[src._transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src._transform.children)
            {
                if (child._go.destroyed) continue;
                var cc = CloneTree(child._go, map);
                cc._transform._parent = t;
                t.children.Add(cc._transform);
            }
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            for (var type = src.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                bool engineType = type.Assembly == engineAssembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (!Serializable(f.FieldType, engineType)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t, bool engineType)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (engineType) return true;
            if (t.IsArray) return Serializable(t.GetElementType(), false);
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], false);
            // A field whose type is a plain class, even one marked [Serializable], is not copied
            // here and keeps the value the new component was constructed with, unlike Unity, which
            // copies serializable classes into the clone.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(UnityEngine.Object).IsAssignableFrom(t)
                || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t);
        }

        static object Copy(object value, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            switch (value)
            {
                case null: return null;
                case UnityEngine.Object o: return map.TryGetValue(o, out var c) ? c : o;
                case UnityEngine.Events.UnityEventBase e: return e.CloneWith(x => (UnityEngine.Object)Copy(x, map));
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Copy(item, map));
                    return copy;
                default: return value;
            }
        }
    }
}
