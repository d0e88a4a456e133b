namespace Situations
{
	/// <summary>
	/// A value a variable takes when a situation starts, if nothing has set it yet.
	/// </summary>
	public class SituationDefaultObject
	{
		// Null when the situation names an unknown variable.
		public VariableObject VariableObj { get; private set; }
		public string SetValue { get; private set; }

		public SituationDefaultObject(VariableObject variableObj, string setValue)
		{
			VariableObj = variableObj;
			SetValue = setValue;
		}
	}
}
