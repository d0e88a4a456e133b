/*
 * Holds one assignment to a situation variable. Each time it runs, ExecuteAction passes the stored
 * value through ParseVariables with that run's arg1 value and hands the name, the type and the
 * result to the world's situation system.
 */
namespace Situations
{
	/// <summary>
	/// Sets a situation variable, read back in scripts as SituationVariable["name"].
	/// </summary>
	public class SituationVariableSituationActionObject : SituationActionObject
	{
		public const string SHORT_NAME = "situationVariable";

		string name;
		VariableObject.VariableType type;
		string value;

		public SituationVariableSituationActionObject(string id, string name, VariableObject.VariableType type, string value) : base(id)
		{
			this.name = name;
			this.type = type;
			this.value = value;
		}

		public override void ExecuteAction(string arg1Value)
		{
			// Parsing happens here rather than in the constructor, so one action can store
			// different results for different arg1 values.
			GlobalStorage.Instance.WorldData.SituationSystem.AddSituationVariable(name, type, ParseVariables(value, arg1Value));
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
