// Stand-in for InControl's InputManager: one device named "None" whose controls stay idle unless the host sets them.
// Host hooks (used by the start's `press`/`hold`), by control name: DPadUp, DPadDown, DPadLeft, DPadRight,
// Action1, Action2, LeftStickX, LeftStickY, Menu. Both return false for an unknown name.
//   InputManager.SimulatePress(name)       the control is down for the next Update only.
//   InputManager.SetControlValue(name, v)  the control holds value v (1 = down, 0 = up, -1..1 for sticks) until set again.
using System.Collections.Generic;

namespace InControl
{
	public static class InputManager
	{
		private static readonly InputDevice device = new InputDevice("None");
		private static readonly Dictionary<string, float> heldValues = new Dictionary<string, float>();
		private static readonly HashSet<string> pendingPresses = new HashSet<string>();

		public static InputDevice ActiveDevice
		{
			get { return device; }
		}

		public static void Setup()
		{
		}

		public static void Update()
		{
			foreach (KeyValuePair<string, InputControl> pair in device.controls)
			{
				float value;
				heldValues.TryGetValue(pair.Key, out value);
				if (pendingPresses.Remove(pair.Key))
				{
					value = 1f;
				}
				pair.Value.UpdateWithValue(value);
			}
			device.UpdateDirection();
		}

		public static bool SimulatePress(string controlName)
		{
			if (!device.controls.ContainsKey(controlName))
			{
				return false;
			}
			pendingPresses.Add(controlName);
			return true;
		}

		public static bool SetControlValue(string controlName, float value)
		{
			if (!device.controls.ContainsKey(controlName))
			{
				return false;
			}
			heldValues[controlName] = value;
			return true;
		}
	}
}
