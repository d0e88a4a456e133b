using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
	/// <summary>The start's commands: wait, press, hold, type, click, set, screen, quit.</summary>
	public class Commands
	{
		private readonly TextWriter output;

		public Commands(TextWriter output)
		{
			this.output = output;
		}

		/// <summary>Runs one command line; false once the run should end.</summary>
		public bool Execute(string line)
		{
			string trimmed = line.Trim();
			// Blank lines and lines starting with '#' do nothing and never end the run.
			if (trimmed.Length == 0 || trimmed.StartsWith("#"))
			{
				return true;
			}
			int space = trimmed.IndexOf(' ');
			string verb = space < 0 ? trimmed : trimmed.Substring(0, space);
			// Everything after the first space, trimmed, is the argument; a bare verb gets an
			// empty one.
			string rest = space < 0 ? string.Empty : trimmed.Substring(space + 1).Trim();
			switch (verb)
			{
				case "wait":
					PlayerLoop.RunSeconds(ParseSeconds(rest));
					break;
				case "press":
					Press(rest);
					break;
				case "hold":
					int last = rest.LastIndexOf(' ');
					// The last word is the hold time: "hold LeftShift+W 1.5" holds both keys for
					// 1.5 s. With no space the hold lasts 0 s. A last word that is not a number is
					// reported and also gives 0 s.
					Hold(last < 0 ? rest : rest.Substring(0, last), last < 0 ? 0f : ParseSeconds(rest.Substring(last + 1)));
					break;
				case "type":
					PlayerLoop.TypeText(rest);
					// Waits (length + 1) / 30 seconds: "hello" runs 6 / 30 = 0.2 s.
					PlayerLoop.RunSeconds((rest.Length + 1) / 30f);
					break;
				case "click":
					Click(rest);
					break;
				case "set":
					int split = rest.IndexOf(' ');
					// The first word is the name; the rest, spaces included, is the text.
					Set(split < 0 ? rest : rest.Substring(0, split), split < 0 ? string.Empty : rest.Substring(split + 1));
					break;
				case "screen":
					Screen();
					break;
				case "quit":
					return false;
				default:
					output.WriteLine("Unknown command: " + verb);
					break;
			}
			// Also ends the run when the game asked to quit while the command ran.
			return !PlayerLoop.QuitRequested;
		}

		private float ParseSeconds(string text)
		{
			float seconds;
			// Invariant culture, so "1.5" is always read with a dot. Negative or unreadable values
			// are reported and become 0.
			if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
			{
				output.WriteLine("Not a number of seconds: " + text);
				return 0f;
			}
			return seconds;
		}

		// Keys joined by '+' go down in the same frame, e.g. LeftShift+Escape.
		private void Press(string keys)
		{
			foreach (string key in keys.Split('+'))
			{
				KeyCode code;
				// Unity KeyCode names match case-insensitively; anything else is tried as an
				// InControl control.
				if (Enum.TryParse(key, true, out code))
				{
					PlayerLoop.PressKey(code);
				}
				else if (!InControl.InputManager.SimulatePress(key))
				{
					output.WriteLine("Unknown key: " + key);
					// An unknown name stops here, before any frame runs.
					return;
				}
			}
			// The frame the key goes down, and the frame it comes up again.
			PlayerLoop.Frame();
			PlayerLoop.Frame();
		}

		// Holds or lets go of a key or InControl control; false if there is none of that name.
		private static bool HoldOne(string key, bool down)
		{
			KeyCode code;
			if (Enum.TryParse(key, true, out code))
			{
				PlayerLoop.HoldKey(code, down);
				return true;
			}
			return InControl.InputManager.SetControlValue(key, down ? 1f : 0f);
		}

		// Keys joined by '+' are held together.
		private void Hold(string keys, float seconds)
		{
			string[] names = keys.Split('+');
			foreach (string key in names)
			{
				if (!HoldOne(key, true))
				{
					output.WriteLine("Unknown key: " + key);
					return;
				}
			}
			PlayerLoop.RunSeconds(seconds);
			foreach (string key in names)
			{
				HoldOne(key, false);
			}
			PlayerLoop.Frame();
		}

		private static GameObject FindActive(string name)
		{
			// Only active objects count; of several with the same name, the first found wins.
			return PlayerLoop.SceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		private void Click(string name)
		{
			GameObject target = FindActive(name);
			// Tried in order: a uGUI click handler, then a tk2d UI item, then an immediate-mode
			// GUI control whose text matches.
			if (target != null && ExecuteEvents.CanHandleEvent<IPointerClickHandler>(target))
			{
				ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			}
			else if (target != null && target.GetComponent<tk2dUIItem>() != null)
			{
				target.GetComponent<tk2dUIItem>().SimulateClick();
			}
			else if (GUIHost.LastFrameControls.Any(c => c.Text == name))
			{
				GUIHost.PressButton(name);
			}
			else
			{
				output.WriteLine("Nothing to click named " + name);
				return;
			}
			PlayerLoop.Frame();
		}

		private void Set(string name, string text)
		{
			GameObject target = FindActive(name);
			// Only the exact text "on" turns a toggle on; "On" or anything else turns it off.
			bool on = text == "on";
			// Tried in order: uGUI input field, uGUI toggle, tk2d text input, then a GUI toggle
			// matched by text, then any GUI control matched by name or text.
			if (target != null && target.GetComponent<InputField>() != null)
			{
				target.GetComponent<InputField>().text = text;
			}
			else if (target != null && target.GetComponent<Toggle>() != null)
			{
				target.GetComponent<Toggle>().isOn = on;
			}
			else if (target != null && target.GetComponent<tk2dUITextInput>() != null)
			{
				target.GetComponent<tk2dUITextInput>().Text = text;
			}
			else if (GUIHost.LastFrameControls.Any(c => c.Kind == "Toggle" && c.Text == name))
			{
				GUIHost.SetToggle(name, on);
			}
			else if (GUIHost.LastFrameControls.Any(c => c.Name == name || c.Text == name))
			{
				GUIHost.SetText(name, text);
			}
			else
			{
				output.WriteLine("Nothing to set named " + name);
				return;
			}
			PlayerLoop.Frame();
		}

		private void Screen()
		{
			output.WriteLine("scene: " + Application.loadedLevelName);
			EventSystem events = EventSystem.current;
			GameObject selected = events != null ? events.currentSelectedGameObject : null;
			output.WriteLine("selected: " + (selected != null ? selected.name : "none"));
			foreach (GameObject o in PlayerLoop.SceneObjects.Where(o => o.activeInHierarchy))
			{
				Text text = o.GetComponent<Text>();
				TextMesh mesh = o.GetComponent<TextMesh>();
				TMPro.TextMeshPro pro = o.GetComponent<TMPro.TextMeshPro>();
				tk2dTextMesh tk = o.GetComponent<tk2dTextMesh>();
				// The first text found wins: an enabled uGUI Text, any TextMesh, then an enabled
				// TextMeshPro or tk2d text.
				string shown = text != null && text.enabled ? text.text
					: mesh != null ? mesh.text
					: pro != null && pro.enabled ? pro.text
					: tk != null && tk.enabled ? tk.text : null;
				if (!string.IsNullOrEmpty(shown))
				{
					// Newlines become " / " so each object stays on one output line.
					output.WriteLine("text " + o.name + ": " + shown.Replace("\n", " / "));
				}
			}
			foreach (GUIHost.Control control in GUIHost.LastFrameControls)
			{
				output.WriteLine("gui " + control);
			}
		}
	}
}
