// Stand-in for Unity's Resources, TextAsset and LayerMask: assets the host registers by path, blank placeholders for the rest.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) Prefabs.MakeAsset(go);
			assets[path] = asset;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>
		/// Unity returns null for a path with no asset, but here a blank placeholder of the asked
		/// type is made and registered under that path.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object asset) && asset)
			{
				if (type.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject g && typeof(Component).IsAssignableFrom(type))
				{
					Component c = g.GetComponent(type);
					if (c != null) return c;
				}
			}
			Object placeholder = Placeholder(path, type);
			if (!assets.ContainsKey(path)) Register(path, placeholder is Component pc ? pc.gameObject : placeholder);
			return placeholder;
		}

		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				var holder = Prefabs.MakeAsset(new GameObject(name));
				return holder.AddComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var o = (Object)Activator.CreateInstance(type);
				o.name = name;
				return o;
			}
			return Prefabs.MakeAsset(new GameObject(name));
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Runtime.Find(type, true); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		public TextAsset(byte[] bytes) { data = bytes; }

		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value;

		/// <summary>
		/// Unity returns -1 for a layer name that is not defined, but here an unknown name is
		/// appended as a new layer while fewer than 32 exist.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}
}
