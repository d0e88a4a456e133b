using System;
using System.Collections.Generic;
using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Base for actions that raise events: addEvent attaches a link to one of its event types, and
	/// when the event occurs the link runs, now or after the event's delay.
	/// </summary>
	public abstract class SituationActionObjectWithEvents : SituationActionObject
	{
		protected string targetName;

		List<ActiveEventContainer> activeEvents = new List<ActiveEventContainer>();
		List<ActiveDelayContainer> activeDelays = new List<ActiveDelayContainer>();

		public SituationActionObjectWithEvents(string id) : base(id)
		{
		}

		public bool AreEventsOrDelaysStillActive
		{
			get { return activeEvents.Count > 0 || activeDelays.Count > 0; }
		}

		/// <summary>
		/// The object whose events are hooked; kept so the same object is unhooked later.
		/// </summary>
		public virtual object GetEvaluatedTarget(string arg1Value)
		{
			return null;
		}

		public virtual bool CanAttachEvent(string arg1Value)
		{
			return true;
		}

		protected abstract void SetupEvents(string eventType, bool addListener, object evaluatedTarget);

		public void AddEvent(GeneralEventSituationActionObject eventObj, string arg1Value)
		{
			object target = GetEvaluatedTarget(arg1Value);
			string evaluatedParameter = eventObj.ParseVariables(eventObj.Parameter ?? string.Empty, arg1Value);
			// Null means no arg1 was given, so the link gets the event's own parameter.
			string evaluatedArg1 = eventObj.Arg1 != null ? eventObj.ParseVariables(eventObj.Arg1, arg1Value) : null;

			// Listeners are hooked once per event type and target; every matching event shares them.
			bool isHooked = IsHooked(eventObj.EventType, target);
			activeEvents.Add(new ActiveEventContainer(eventObj, evaluatedParameter, evaluatedArg1, target));
			if (!isHooked)
			{
				SetupEvents(eventObj.EventType, true, target);
			}
		}

		/// <summary>
		/// Removes the events of that type; an empty link removes them whatever their link.
		/// </summary>
		public void RemoveEvent(string eventType, string link)
		{
			foreach (ActiveEventContainer container in activeEvents.ToArray())
			{
				if (container.ActiveEvent.EventType == eventType && (link == string.Empty || container.ActiveEvent.Link == link))
				{
					RemoveActiveEvent(container);
				}
			}
			CheckBaseSituationEventsAndDelays();
		}

		public void ClearAllEventsAndDelays()
		{
			foreach (ActiveEventContainer container in activeEvents.ToArray())
			{
				RemoveActiveEvent(container);
			}
			foreach (ActiveDelayContainer delay in activeDelays)
			{
				TimeManager.CancelInvoke(delay.DelayTimeManagerDelgate);
			}
			activeDelays.Clear();
		}

		protected void HandleEventOccurring(string eventType, string parameter)
		{
			foreach (ActiveEventContainer container in activeEvents.ToArray())
			{
				// An earlier link may have removed it.
				if (!activeEvents.Contains(container) || container.ActiveEvent.EventType != eventType)
				{
					continue;
				}
				if (container.EvaluatedParameter != string.Empty && !string.Equals(container.EvaluatedParameter, parameter, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}

				GeneralEventSituationActionObject eventObj = container.ActiveEvent;
				string linkArg1 = container.EvaluatedArg1 ?? parameter;

				if (eventObj.FireOnce)
				{
					RemoveActiveEvent(container);
				}

				if (eventObj.Delay > 0)
				{
					ActiveDelayContainer delay = null;
					TimeManager.DelegateTimeComplete delayComplete = () =>
					{
						activeDelays.Remove(delay);
						GlobalStorage.Instance.SitutationController.ExecuteLink(eventObj.Link, linkArg1, eventObj);
						CheckBaseSituationEventsAndDelays();
					};
					delay = new ActiveDelayContainer(eventObj, delayComplete);
					activeDelays.Add(delay);
					TimeManager.Invoke(delayComplete, eventObj.Delay);
				}
				else
				{
					GlobalStorage.Instance.SitutationController.ExecuteLink(eventObj.Link, linkArg1, eventObj);
				}
			}
			CheckBaseSituationEventsAndDelays();
		}

		void RemoveActiveEvent(ActiveEventContainer container)
		{
			activeEvents.Remove(container);
			if (!IsHooked(container.ActiveEvent.EventType, container.EvaluatedTarget))
			{
				SetupEvents(container.ActiveEvent.EventType, false, container.EvaluatedTarget);
			}
		}

		bool IsHooked(string eventType, object target)
		{
			return activeEvents.Exists(c => c.ActiveEvent.EventType == eventType && Equals(c.EvaluatedTarget, target));
		}

		/// <summary>
		/// Lets a goto waiting for the events and delays to end go on.
		/// </summary>
		void CheckBaseSituationEventsAndDelays()
		{
			if (SituationController.currBaseSituation != null)
			{
				SituationController.currBaseSituation.CheckIfEventsAndDelaysAreRunning();
			}
		}
	}
}
