// Stand-in for cInput 2: named actions bound to up to two keys (each with an optional modifier held), answered from UnityEngine.Input; a changed primary key is kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class cInput
{
	private static readonly Dictionary<string, KeyCode[]> Bindings = new Dictionary<string, KeyCode[]>();

	public static void Init() { }

	public static void SetKey(string action, string primary)
	{
		SetKey(action, primary, "None", "None", "None");
	}

	public static void SetKey(string action, string primary, string secondary)
	{
		SetKey(action, primary, secondary, "None", "None");
	}

	// Held as { primary, primary modifier, secondary, secondary modifier }.
	public static void SetKey(string action, string primary, string secondary, string primaryModifier, string secondaryModifier)
	{
		Bindings[action] = new[] { PlayerPrefs.GetString("cInput_" + action, primary), primaryModifier, secondary, secondaryModifier }
			.Select(name => (KeyCode)Enum.Parse(typeof(KeyCode), name)).ToArray();
	}

	internal static IEnumerable<string> Actions { get { return Bindings.Keys.ToList(); } }

	internal static string GetText(string action)
	{
		KeyCode[] keys = Bindings[action];
		return keys[0] + (keys[2] != KeyCode.None ? " / " + keys[2] : "");
	}

	internal static void ChangeKey(string action, KeyCode key)
	{
		Bindings[action][0] = key;
		PlayerPrefs.SetString("cInput_" + action, key.ToString());
	}

	// Any key may serve as a modifier here, so nothing needs registering.
	public static void AddModifier(KeyCode modifier) { }

	public static bool GetKey(string action)
	{
		return Bound(action, Input.GetKey);
	}

	public static bool GetKeyDown(string action)
	{
		return Bound(action, Input.GetKeyDown);
	}

	private static bool Bound(string action, Func<KeyCode, bool> state)
	{
		KeyCode[] keys;
		if (!Bindings.TryGetValue(action, out keys))
			return false;
		for (int i = 0; i < keys.Length; i += 2)
			if (keys[i] != KeyCode.None && state(keys[i]) && (keys[i + 1] == KeyCode.None || Input.GetKey(keys[i + 1])))
				return true;
		return false;
	}
}
