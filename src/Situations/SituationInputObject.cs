using System.Collections.Generic;

namespace Situations
{
	/// <summary>
	/// A variable a situation needs set before it starts; the choices are null for Boolean ones.
	/// </summary>
	public class SituationInputObject
	{
		public VariableObject VariableObj { get; private set; }
		public List<string> ChoiceOptions { get; private set; }

		public SituationInputObject(VariableObject variableObj, List<string> choiceOptions)
		{
			VariableObj = variableObj;
			ChoiceOptions = choiceOptions;
		}
	}
}
