// The stand-in's hook for the start (play/) and tests: the IMGUI controls drawn in the last frame, and button presses, texts and toggles fed to the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUIHost
	{
		public sealed class Control
		{
			public string Kind { get; }
			public string Text { get; }
			public string Name { get; }
			public string Value { get; }
			public Rect Rect { get; }

			internal Control(string kind, string text, string name, string value, Rect rect)
			{
				Kind = kind;
				Text = text ?? string.Empty;
				Name = name;
				Value = value;
				Rect = rect;
			}

			public override string ToString()
			{
				return Kind + (Name != null ? " [" + Name + "]" : "") + " \"" + Text + "\"" + (Value != null ? " = " + Value : "");
			}
		}

		private static List<Control> s_Controls = new List<Control>();
		private static List<string> s_PendingPresses = new List<string>();
		private static List<string> s_Presses = new List<string>();
		private static Dictionary<string, string> s_PendingTexts = new Dictionary<string, string>();
		private static Dictionary<string, string> s_Texts = new Dictionary<string, string>();
		private static Dictionary<string, bool> s_PendingToggles = new Dictionary<string, bool>();
		private static Dictionary<string, bool> s_Toggles = new Dictionary<string, bool>();
		private static readonly List<string> s_LabelsBeforeField = new List<string>();

		static GUIHost()
		{
			PlayerLoop.Resetting += () =>
			{
				s_PendingPresses.Clear();
				s_PendingTexts.Clear();
				s_PendingToggles.Clear();
				BeginFrame();
			};
		}

		// Every control drawn since the last GUI.BeginFrame, in drawing order.
		public static IReadOnlyList<Control> LastFrameControls
		{
			get { return s_Controls; }
		}

		// In the next frame, the first Button, Toggle or SelectionGrid cell drawn with this label is pressed once.
		public static void PressButton(string label)
		{
			s_PendingPresses.Add(label);
		}

		// In the next frame, the first TextField/TextArea named so (SetNextControlName) or drawn after a Label with this text returns text.
		public static void SetText(string labelOrName, string text)
		{
			s_PendingTexts[labelOrName] = text;
		}

		// In the next frame, the first Toggle drawn with this label returns on.
		public static void SetToggle(string label, bool on)
		{
			s_PendingToggles[label] = on;
		}

		internal static void BeginFrame()
		{
			s_Controls = new List<Control>();
			s_Presses = s_PendingPresses;
			s_PendingPresses = new List<string>();
			s_Texts = s_PendingTexts;
			s_PendingTexts = new Dictionary<string, string>();
			s_Toggles = s_PendingToggles;
			s_PendingToggles = new Dictionary<string, bool>();
			s_LabelsBeforeField.Clear();
		}

		internal static void Record(string kind, string text, string name, string value, Rect rect)
		{
			s_Controls.Add(new Control(kind, text, name, value, rect));
			if (kind == "Label")
			{
				s_LabelsBeforeField.Add(text);
			}
			else if (kind != "Box" && kind != "Texture")
			{
				s_LabelsBeforeField.Clear();
			}
		}

		internal static bool TakePress(string label)
		{
			return label != null && s_Presses.Remove(label);
		}

		internal static bool TakeToggle(string label, out bool on)
		{
			if (label != null && s_Toggles.TryGetValue(label, out on))
			{
				s_Toggles.Remove(label);
				return true;
			}
			on = false;
			return false;
		}

		// Call before recording the field, while the labels drawn before it are still known.
		internal static bool TakeText(string name, out string text)
		{
			if (name != null && s_Texts.TryGetValue(name, out text))
			{
				s_Texts.Remove(name);
				return true;
			}
			foreach (string label in s_LabelsBeforeField)
			{
				if (label != null && s_Texts.TryGetValue(label, out text))
				{
					s_Texts.Remove(label);
					return true;
				}
			}
			text = null;
			return false;
		}
	}
}
