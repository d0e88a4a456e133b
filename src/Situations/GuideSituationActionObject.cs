using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Situation action object for guide - for when a guide (new marker telling the player where to go) is to be set
	/// </summary>
	public class GuideSituationActionObject : SituationActionObjectWithEvents
	{
		//Keyword for this action
		public const string SHORT_NAME = "guide";

        private const string EVENT_ON_NEAR = "onNear";

		/// <summary>
		/// Each operation has its own flag, so one action can clear, add and remove in a single
		/// run.
		/// </summary>
		private bool setArg = false; //if the action sets the arg
		private bool setRemoveArg = false; //if this action removes the arg guide
		private bool clear = false; //if all guides should be cleared
		
		private string arg = string.Empty; //arg to set
		private string removeArg = string.Empty; //arg to remove
	
		/// <summary>
		/// Initializes a new instance of the <see cref="Situations.GuideSituationActionObject"/> class with its unique action ID
		/// </summary>
		/// <param name='id'>
		/// Unique action ID
		/// </param>
		public GuideSituationActionObject(string id) : base(id)
		{
			//nothing
		}
		
		/// <summary>
		/// Sets the guide name to add.
		/// </summary>
		/// <param name='n'>
		/// Name of the guide.
		/// </param>
		public void SetName(string n)
		{
			setArg = true;
			arg = n;
		}

        // <summary>
        // Sets the marker to remove.
        // </summary>
        // <param name='n'>
        // Name of the marker to remove
        // </param>
        public void SetRemoveName(string n)
        {
            setRemoveArg = true;
            removeArg = n;
        }

		/// <summary>
		/// Sets if all markers should be cleared on execution
		/// </summary>
		/// <param name='c'>
		/// True if all markers should be cleared
		/// </param>
		public void SetClear(bool c)
		{
			clear = c;
		}
	
		/// <summary>
		/// Execute this action with the output value from the previous call
		/// </summary>
		/// <param name='arg1Value'>
		/// Value from a previous action - to use with macros.
		/// </param>
		public override void ExecuteAction(string arg1Value)
		{
            // Clearing comes first so an add in the same action survives the clear.
            if (clear)
			{
			    UIManager.instance.ClearAllGuideArrows();
			}
						
			if (setArg)
			{
				string evaluatedArg = ParseVariables(arg, arg1Value);
				UIManager.instance.AddGuideArrow(evaluatedArg);
			}
						
			// Removal runs after the add, so adding and removing the same evaluated name in one
			// action leaves no arrow.
			if (setRemoveArg)
			{
				string evaluatedArg = ParseVariables(removeArg, arg1Value);
				UIManager.instance.RemoveGuideArrow(evaluatedArg);
			}
		
		}

        protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
        {
            // The target is assumed to be a GuideArrow; any other object gives null here and the
            // onNear branch dereferences it.
            GuideArrow guide = evaluatedTarget as GuideArrow;

            if (eventType == EVENT_ON_NEAR)
            {
                if (addListener)
                {
                    guide.OnNearedTarget += GuideWasNeared;
                    // Forces a check right away so a player already near the target raises the
                    // event without moving.
                    guide.ForceNearCheck();
                }
                else
                {
                    guide.OnNearedTarget -= GuideWasNeared;
                }
            }
        }
        /// <summary>
        /// Subscribed for onNear but only logs; it never calls HandleEventOccurring, so onNear
        /// never advances the situation.
        /// </summary>
        void GuideWasNeared(string guideName)
        {
            Debug.LogError("Removed guide due to issue, do not think it is still used");
        }

		/// <summary>
		/// Gets the short version of this action's name.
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
