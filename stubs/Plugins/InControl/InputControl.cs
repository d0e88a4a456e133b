// Stand-in for InControl's InputControl (a button or one axis) and TwoAxisInputControl.
namespace InControl
{
	public class InputControl
	{
		private bool lastState;

		public float Value { get; private set; }
		public bool IsPressed { get; private set; }

		public bool WasPressed
		{
			get { return IsPressed && !lastState; }
		}

		internal void UpdateWithValue(float value)
		{
			lastState = IsPressed;
			Value = value;
			// Any nonzero value counts as pressed here; InControl uses a threshold.
			IsPressed = value != 0f;
		}

		public static implicit operator float(InputControl control)
		{
			return control.Value;
		}
	}

	public class TwoAxisInputControl
	{
		public static float StateThreshold = 0f;

		public float X { get; internal set; }
		public float Y { get; internal set; }
	}
}
