/*
 * Bundles a triggered event action with the parameter, first argument and target object it was
 * evaluated against; all four are set once in the constructor and are read-only afterwards.
 */
namespace Situations
{
  	public class ActiveEventContainer
	{
		public GeneralEventSituationActionObject ActiveEvent { get; private set; }

	  	public string EvaluatedParameter { get; private set; }

	  	public string EvaluatedArg1 { get; private set; }

	  	public object EvaluatedTarget { get; private set; }

	  	public ActiveEventContainer(GeneralEventSituationActionObject activeEvent, string evaluatedParameter, string evaluatedArg1, object evaluatedTarget)
		{
            ActiveEvent = activeEvent;
			EvaluatedParameter = evaluatedParameter;
			EvaluatedArg1 = evaluatedArg1;
			EvaluatedTarget = evaluatedTarget;
		}
	}
}
