// Stand-in for NGUI's NGUITools, BetterList and ByteReader: activation, child creation, sound volume, colour and markup helpers, written from src/'s calls.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}

	public static AudioSource PlaySound(AudioClip clip) { return null; }

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActiveSelf(GameObject go, bool state) { go.SetActive(state); }

	/// <summary>
	/// Like NGUI 2: activating an object whose children are all inactive activates them too, level by level.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
		if (!state) return;
		foreach (Transform child in go.transform) if (child.gameObject.activeSelf) return;
		foreach (Transform child in go.transform) SetActive(child.gameObject, true);
	}

	/// <summary>
	/// Instantiates the prefab under the parent, keeping the prefab's local position, rotation and scale, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) Attach(parent, go);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		if (parent != null) Attach(parent, go);
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		Transform t = go.transform;
		Vector3 pos = t.localPosition, scale = t.localScale;
		Quaternion rot = t.localRotation;
		t.parent = parent.transform;
		t.localPosition = pos;
		t.localRotation = rot;
		t.localScale = scale;
		go.layer = parent.layer;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj) { if (obj != null) Object.Destroy(obj); }

	public static Color ParseColor(string text, int offset)
	{
		Func<int, float> channel = i => Convert.ToInt32(text.Substring(offset + i, 2), 16) / 255f;
		return new Color(channel(0), channel(2), channel(4));
	}

	public static string EncodeColor(Color c) { return Hex(c.r) + Hex(c.g) + Hex(c.b); }

	static string Hex(float v) { return ((int)Math.Round(Math.Clamp(v, 0f, 1f) * 255f)).ToString("X2"); }

	public static string StripSymbols(string text) { return text == null ? null : Regex.Replace(text, @"\[([0-9A-Fa-f]{6}|-)\]", ""); }

	public static Color ApplyPMA(Color c) { return new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a); }
}

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size;

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}
}

public class ByteReader
{
	readonly string mText;

	public ByteReader(TextAsset asset) { mText = Encoding.UTF8.GetString(asset.bytes).TrimStart('\uFEFF'); }

	/// <summary>
	/// Reads "key = value" lines; "//" lines are comments and "\n" in a value becomes a line break.
	/// </summary>
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		foreach (string line in mText.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (line.StartsWith("//") || eq < 0) continue;
			string key = line.Substring(0, eq).Trim(), val = line.Substring(eq + 1).Trim();
			if (key.Length > 0 && val.Length > 0) dict[key] = val.Replace("\\n", "\n");
		}
		return dict;
	}
}
