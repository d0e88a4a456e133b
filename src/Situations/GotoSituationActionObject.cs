using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Situation action object for goto - for goto an area/situation
	/// </summary>
	public class GotoSituationActionObject : SituationActionObject
	{
		//Keyword for this action
		public const string SHORT_NAME = "goto";
		
		/// <summary>
		/// Evaluated against the caller's arg1Value on every run, so a macro here can resolve
		/// differently each time the action fires.
		/// </summary>
		private string arg1 = string.Empty; //opt: Optional output value to use as macros
        
		private bool isModuleLink = false; //If currently set up to link to a module
        private bool isSituationLink = false; //If currently set up to link to a situation
        private bool isChildSituation = false;
        private string link; //ID of module to go to (if type is module)
		private string situationLink; //ID of situation to go to (if type is situation)
        private bool clearEvents = false; //If all current events/delays should be cleared before going to the new situation
        private bool useDelay = false;
        private float delay = 0f;
        private bool useArg1 = false;
        private bool isTimerRunning = false;
        private string deferredArg1 = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="Situations.GotoSituationActionObject"/> class with a unique action ID.
		/// </summary>
		/// <param name='id'>
		/// Unique action ID.
		/// </param>
		public GotoSituationActionObject(string id) : base(id)
		{
			//nothing
		}

        public bool IsTimerRunning
        {
            get { return isTimerRunning; }
        }
        public void SetClearEvents(bool _clear)
        {
            clearEvents = _clear;
        }

		/// <summary>
		/// Sets up the goto action to go to a module.
		/// </summary>
		/// <param name='_link'>
		/// Module ID to go to.
		/// </param>
		public void SetModuleLink(string _link)
		{
			link = _link;
			isModuleLink = true;
		}

		/// <summary>
		/// Sets up this action to go to a situation
		/// </summary>
		/// <param name='_link'>
		/// Situation ID to go to
		/// </param>
		public void SetSituationLink(string _link)
		{
			situationLink = _link;
            isSituationLink = true;
		}
        public void SetIsChildSituation(bool _child)
        {
            isChildSituation = _child;
        }
        public void SetDelay(float d)
        {
            useDelay = true;
            delay = d;

            isTimerRunning = false;
        }
        public void SetArg1(string a)
        {
            useArg1 = true;
            arg1 = a;
        }

        /// <summary>
        /// A second call while a delayed goto is pending is refused and logged rather than queued,
        /// so the first link always wins.
        /// </summary>
        public override void ExecuteAction(string arg1Value)
        {
            if (!isTimerRunning)
            {
                string evaluatedArg1 = ParseVariables(arg1, arg1Value);

                // The delay field, not useDelay, decides the path: a delay of zero or less links
                // immediately within this call.
                if (delay > 0)
                { 
                    isTimerRunning = true;
                    // The lambda captures evaluatedArg1, so the delayed link uses the value parsed
                    // at execute time, not one parsed later.
                    TimeManager.Invoke(new TimeManager.DelegateTimeComplete(() => { TimerComplete(evaluatedArg1); }), delay);
                }
                else
                {
                    TimerComplete(evaluatedArg1);
                }
            }
            else
            {
                Debug.LogError("Timer is currently running, an error has ocurred: " + ModuleObj.ID + " action[" + ModuleObj.Actions.IndexOf(this) + "]");
            }
        }
        /// <summary>
        /// Module and situation links are independent flags, so an action set up with both runs
        /// both, module first.
        /// </summary>
        private void TimerComplete(string evaluatedArg1)
        {
            isTimerRunning = false;

            if (isModuleLink)
            {
                GlobalStorage.Instance.SitutationController.ExecuteLink(link, evaluatedArg1, this);
            }

            if (isSituationLink)
            {
                if (!isChildSituation)
                {
                    //if should clear all events, do it before the checking
                    if (clearEvents)
                    {
                        SituationController.currBaseSituation.ClearAllEventsAndDelays();
                    }

                    // If the current base situation still has events or delays, the link is
                    // deferred to DoSituationLink instead of starting now.
                    if (SituationController.currBaseSituation.CheckIfEventsAndDelaysAreRunning() == true)
                    {
                        Debug.LogError("Can't link to " + situationLink + " yet, events and delays are still running in " + SituationController.currBaseSituation.ID + ". Attaching listener to OnAllEventsAndDelaysComplete");
                        // The listener is attached before the events are cleared, so the
                        // completion raised by the clear below can trigger the link.
                        deferredArg1 = evaluatedArg1;
                        SituationController.currBaseSituation.OnAllEventsAndDelaysComplete +=DoSituationLink;

                        SituationController.currBaseSituation.EchoEventsAndDelays();
                        SituationController.currBaseSituation.ClearAllEventsAndDelays();
                    }
                    else
                    {
                        Debug.Log("No events are active in " + SituationController.currBaseSituation.ID + ", executing " + situationLink);
                        // This local shadows the clearEvents field; the field only decides the
                        // pre-clear above, while the evaluated arg1 being "true" (any case)
                        // decides what StartSituation clears.
                        bool clearEvents = false;
                        if (evaluatedArg1.ToLower() == "true")
                        {
                            clearEvents = true;
                        }
                        GlobalStorage.Instance.SitutationController.StartSituation(situationLink, clearEvents);
                    }
                }
                else
                {
                    GlobalStorage.Instance.SitutationController.StartChildSituation(situationLink, PrimarySituationObj);
                }

            }
            // Runs after every link type so the primary situation can re-check its own pending
            // events and delays.
            PrimarySituationObj.CheckIfEventsAndDelaysAreRunning();
            
        }
        /// <summary>
        /// Unhooks itself first so it fires once per deferral.
        /// </summary>
        void DoSituationLink()
        {
            Debug.Log("Events have finished running, linking to " + situationLink);
            SituationController.currBaseSituation.OnAllEventsAndDelaysComplete -= DoSituationLink;
            bool clearEvents = false;
            // Uses arg1 as evaluated when the link was deferred, as the immediate path does.
            if (deferredArg1.ToLower() == "true")
            {
                clearEvents = true;
            }
            GlobalStorage.Instance.SitutationController.StartSituation(situationLink, clearEvents);
        }

		/// <summary>
		/// Gets the name of the short action.
		/// </summary>
		/// <returns>
		/// The short action name.
		/// </returns>
		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
