using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Pairs the event that started a delay with the time manager callback that fires when the
	/// delay ends.
	/// </summary>
	public class ActiveDelayContainer
	{
		// Holds the delay time remaining until it will fire the event
		public TimeManager.DelegateTimeComplete DelayTimeManagerDelgate { get; private set; }

		// Holds the triggered event, which is not the same as the event that will be fired after the delay!!
		public GeneralEventSituationActionObject ActiveEvent { get; private set; }

		public ActiveDelayContainer(GeneralEventSituationActionObject activeEvent, TimeManager.DelegateTimeComplete delayTimeManagerDelgate)
		{
			ActiveEvent = activeEvent;
			DelayTimeManagerDelgate = delayTimeManagerDelgate;
		}
	}
}
