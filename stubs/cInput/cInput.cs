// Stand-in for cInput, the third-party input manager the game binds its controls with: actions map
// to up to two named inputs of the stand-in engine (keys, joystick buttons, half axes such as
// "Joy1 Axis 2+"), axes to a negative and a positive action, and a menu lists the bindings.
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
	static readonly Dictionary<string, List<string>> keys = new Dictionary<string, List<string>>();
	static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
	static bool menuShown;

	public static bool allowDuplicates { get; set; }

	public static void SetKey(string action, string primary) { SetKey(action, primary, null); }

	public static void SetKey(string action, string primary, string secondary)
	{
		var inputs = new List<string>();
		foreach (string input in new[] { primary, secondary })
			if (input != null && (allowDuplicates || !BoundElsewhere(action, input))) inputs.Add(input);
		keys[action] = inputs;
	}

	public static void SetAxis(string axis, string negativeAction, string positiveAction)
	{
		axes[axis] = new[] { negativeAction, positiveAction };
	}

	public static bool GetButton(string action)
	{
		if (keys.TryGetValue(action, out List<string> inputs))
			foreach (string input in inputs) if (Held(input)) return true;
		return false;
	}

	public static bool GetButtonUp(string action)
	{
		if (keys.TryGetValue(action, out List<string> inputs))
			foreach (string input in inputs) if (Input.GetButtonUp(input)) return true;
		return false;
	}

	public static float GetAxis(string axis)
	{
		if (!axes.TryGetValue(axis, out string[] actions)) return 0;
		return (GetButton(actions[1]) ? 1 : 0) - (GetButton(actions[0]) ? 1 : 0);
	}

	public static void ShowMenu(bool show) { menuShown = show; }

	public static bool ShowMenu() { return menuShown; }

	internal static void OnGUI()
	{
		if (!menuShown) return;
		foreach (var binding in keys) GUILayout.Label(binding.Key + ": " + string.Join(" / ", binding.Value));
		if (GUILayout.Button("Close")) menuShown = false;
	}

	internal static void Reset()
	{
		keys.Clear();
		axes.Clear();
		menuShown = false;
		allowDuplicates = false;
	}

	static bool BoundElsewhere(string action, string input)
	{
		foreach (var binding in keys)
			if (binding.Key != action && binding.Value.Contains(input)) return true;
		return false;
	}

	// "Joy1 Axis 2+" is held while the axis "Joy1 Axis 2" is above zero, "...-" while below.
	static bool Held(string input)
	{
		if (input.EndsWith("+") && input.Contains(" Axis ")) return Input.GetAxis(input.Substring(0, input.Length - 1)) > 0;
		if (input.EndsWith("-") && input.Contains(" Axis ")) return Input.GetAxis(input.Substring(0, input.Length - 1)) < 0;
		return Input.GetButton(input);
	}
}
