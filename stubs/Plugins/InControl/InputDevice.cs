// Stand-in for InControl's InputDevice: the controls the game reads.
using System.Collections.Generic;

namespace InControl
{
	public class InputDevice
	{
		internal readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>();
		private readonly InputControl menu;

		/// <summary>
		/// Creates only these nine controls, named as the host hooks expect; InControl's
		/// InputDevice also has triggers, bumpers, a right stick and more.
		/// </summary>
		public InputDevice(string name)
		{
			Name = name;
			DPadUp = AddControl("DPadUp");
			DPadDown = AddControl("DPadDown");
			DPadLeft = AddControl("DPadLeft");
			DPadRight = AddControl("DPadRight");
			Action1 = AddControl("Action1");
			Action2 = AddControl("Action2");
			LeftStickX = AddControl("LeftStickX");
			LeftStickY = AddControl("LeftStickY");
			menu = AddControl("Menu");
			Direction = new TwoAxisInputControl();
		}

		public string Name { get; private set; }
		public InputControl DPadUp { get; private set; }
		public InputControl DPadDown { get; private set; }
		public InputControl DPadLeft { get; private set; }
		public InputControl DPadRight { get; private set; }
		public InputControl Action1 { get; private set; }
		public InputControl Action2 { get; private set; }
		public InputControl LeftStickX { get; private set; }
		public InputControl LeftStickY { get; private set; }

		// The d-pad when it is pressed, otherwise the left stick.
		public TwoAxisInputControl Direction { get; private set; }

		public bool MenuWasPressed
		{
			get { return menu.WasPressed; }
		}

		private InputControl AddControl(string name)
		{
			InputControl control = new InputControl();
			controls.Add(name, control);
			return control;
		}

		internal void UpdateDirection()
		{
			float x = DPadRight.Value - DPadLeft.Value;
			float y = DPadUp.Value - DPadDown.Value;
			if (x == 0f && y == 0f)
			{
				x = LeftStickX.Value;
				y = LeftStickY.Value;
			}
			Direction.X = x;
			Direction.Y = y;
		}
	}
}
