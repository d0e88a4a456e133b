/*
 * Lets situation scripts react when a world variable changes, by subscribing to that variable's
 * OnChange event. The target is looked up by its raw name without variable parsing, so the
 * argument value has no effect, and executing the action does nothing. SetupEvents accepts only
 * onChange; any other event name or a missing variable is logged as an error.
 */
using System;
using UnityEngine;

namespace Situations
{
    public class VariableSituationActionObject : SituationActionObjectWithEvents
    {
        public const string SHORT_NAME = "variable";

        // Events
        private const string EVENT_ON_CHANGE = "onChange";

        // Constructor
        public VariableSituationActionObject(string id, string name)
            : base(id)
        {
            targetName = name;
        }

        public override object GetEvaluatedTarget(string arg1Value)
        {
            return GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(targetName);
        }

        public override void ExecuteAction(string arg1Value)
        {

        }

        protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
        {
            VariableObject tempTargetVariable = evaluatedTarget as VariableObject;
            if (tempTargetVariable != null)
            {
                // Setup Event
                if (eventType == EVENT_ON_CHANGE)
                {
                    if (addListener)
                    {
                        // Each add subscribes once more, so attaching again without removing
                        // raises the event several times per change.
                        tempTargetVariable.OnChange += VariableChange;
                    }
                    else
                    {
                        tempTargetVariable.OnChange -= VariableChange;
                    }
                }
                else
                {
                    Debug.LogError("Unknown Variable EventType:" + eventType);
                }
            }
            else
            {
                Debug.LogError("Unknown Variable: " + targetName);
            }
        }

        // Handle Variable Change
        private void VariableChange(VariableObject variableObj)
        {
            // The changed variable is not passed on; listeners get an empty value and read the
            // variable themselves.
            HandleEventOccurring(EVENT_ON_CHANGE, string.Empty);
        }

        // Get Short Action Name
        public override string GetShortActionName()
        {
            return SHORT_NAME;
        }
    }
}
