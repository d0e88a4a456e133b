namespace Situations
{
	/// <summary>
	/// Detaches from the listened action the events of its type and link that addEvent attached.
	/// </summary>
	public class RemoveEventSituationActionObject : GeneralEventSituationActionObject
	{
		public const string SHORT_NAME = "removeEvent";

		public RemoveEventSituationActionObject(string id, string actionID, string type, string link)
			: base(id, actionID, type, link, false)
		{
		}

		public override void ExecuteAction(string arg1Value)
		{
			SituationActionObjectWithEvents actionObjWithEvents = GetListenTarget(arg1Value);
			if (actionObjWithEvents != null)
			{
				actionObjWithEvents.RemoveEvent(EventType, Link);
			}
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
