using System.Collections.Generic;

namespace Situations
{
	/// <summary>
	/// A named list of actions inside a situation; a link runs one module's actions in order.
	/// </summary>
	public class SituationModuleObject
	{
		public string ID { get; private set; }
		public SituationPrimaryObject PrimarySituationObj { get; private set; }
		public List<SituationActionObject> Actions { get; private set; }

		public SituationModuleObject(string id, SituationPrimaryObject primarySituationObj)
		{
			ID = id;
			PrimarySituationObj = primarySituationObj;
			Actions = new List<SituationActionObject>();
		}

		public void SetActionsList(List<SituationActionObject> actions)
		{
			Actions = actions;
		}

		/// <summary>
		/// Unhooks every event, cancels event delays and rule timers. A delayed goto still fires.
		/// </summary>
		public void ClearAllEventsAndDelays()
		{
			foreach (SituationActionObject action in Actions)
			{
				if (action is SituationActionObjectWithEvents)
				{
					(action as SituationActionObjectWithEvents).ClearAllEventsAndDelays();
				}
				else if (action is RuleSituationActionObject)
				{
					(action as RuleSituationActionObject).CancelTimer();
				}
			}
		}
	}
}
