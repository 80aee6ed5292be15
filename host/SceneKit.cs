using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;

namespace Host
{
    /// <summary>
    /// What Unity reads from a scene file: GameObjects, the project's components named by type
    /// name, and their inspector fields set by name. A script that is not in the build is
    /// reported as Unity reports a missing script, and the scene goes on without it.
    /// </summary>
    public static class SceneKit
    {
        public static GameObject Obj(string name, Transform parent = null, params string[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            foreach (var c in components) Add(go, c);
            return go;
        }

        public static Component Add(GameObject go, string typeName, params (string field, object value)[] fields)
        {
            var type = Type(typeName);
            var c = (type != null ? go.GetComponent(type) : null) ?? go.AddComponent(typeName);
            if (c != null) foreach (var (field, value) in fields) Set(c, field, value);
            return c;
        }

        /// <summary>Sets a field or property by name, as the inspector would.</summary>
        public static void Set(object target, string member, object value)
        {
            var t = target.GetType();
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var f = t.GetField(member, all);
            if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
            var p = t.GetProperty(member, all);
            if (p != null) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
            Debug.LogWarning("Host: " + t.Name + " has no field " + member);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (type.IsArray && value is System.Collections.IEnumerable seq)
            {
                var items = seq.Cast<object>().Select(v => Convert(v, type.GetElementType())).ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, arr, items.Length);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is System.Collections.IEnumerable list)
            {
                var l = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var v in list) l.Add(Convert(v, type.GetGenericArguments()[0]));
                return l;
            }
            return System.Convert.ChangeType(value, type);
        }

        /// <summary>
        /// What Unity's serializer gives a blank prefab's script: each unset GameObject, Transform or widget field a
        /// child named after the field carrying that type, each list or array empty. Game scripts are left to the caller.
        /// </summary>
        public static Component Fill(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var t = f.FieldType;
                if (f.GetValue(c) is object v && !(v is UnityEngine.Object o && !o)) continue;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Assembly != typeof(Script).Assembly || t.Name.StartsWith("UI")))
                {
                    var go = Obj(f.Name, c.transform);
                    f.SetValue(c, t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : go.AddComponent(t));
                    // A button tweens its background sprite and shows its name.
                    if (f.GetValue(c) is UIButtonColor b)
                    {
                        b.tweenTarget = Obj("Background", go.transform, "UISprite");
                        Add(go, "BoxCollider");
                        Add(Obj("Label", go.transform), "UILabel", ("text", f.Name));
                    }
                }
            }
            return c;
        }

        /// <summary>An NGUI button: a collider to hit and a child "Label" showing its text.</summary>
        public static GameObject Button(string name, Transform parent, string text, params string[] components)
        {
            var go = Obj(name, parent, components);
            Add(go, "BoxCollider");
            Add(Obj("Label", go.transform), "UILabel", ("text", text));
            return go;
        }

        /// <summary>A game type by name, or null while its file is out of the build.</summary>
        public static Type Type(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        /// <summary>A prefab asset: a blank tree carrying the named scripts, never run until instantiated.</summary>
        public static GameObject Prefab(string name, params string[] components)
        {
            var go = Prefabs.MakeAsset(new GameObject(name));
            foreach (var c in components) Add(go, c);
            return go;
        }
    }
}
