using System;
using UnityEngine;

namespace Situations
{
    /// <summary>
    /// Story action that watches a trigger zone by its world element ID and reports enter, exit,
    /// drop and pick-up events to the situation.
    /// </summary>
    public class TriggerSituationActionObject : SituationActionObjectWithEvents
    {
        public const string SHORT_NAME = "trigger";

        // Events
        private const string EVENT_ON_ENTER = "onEntered";
        private const string EVENT_ON_EXIT = "onExited";
        private const string EVENT_ON_OBJECT_PLACED = "onObjectPlaced";
        private const string EVENT_ON_OBJECT_PICKED_UP = "onObjectPickedUp";

        // Constructor
        public TriggerSituationActionObject(string id, string name)
            : base(id)
        {
            targetName = name;
        }

        /// <summary>
        /// Resolves the target name (with {arg1} substituted) to the TriggerEvents on that world
        /// element; returns null when either the object or the component is missing.
        /// </summary>
        public override object GetEvaluatedTarget(string arg1Value)
        {
            // Get The godammm GameObjects
            GameObject triggerObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(ParseVariables(targetName, arg1Value));

            // Failed to find gameobject
            TriggerEvents trigger = null;

            // Found it, now get a triggerEvents component if it exists.
            if (triggerObj != null)
            {
                trigger = triggerObj.GetComponent<TriggerEvents>();
            }

            // Return null if the target wasn't found
            return trigger;
        }

        /// <summary>
        /// Performs nothing but a lookup; it only logs when the trigger can't be resolved, since
        /// all behaviour lives in the events.
        /// </summary>
        public override void ExecuteAction(string arg1Value)
        {
            // Target Not Found
            if (GetEvaluatedTarget(arg1Value) == null)
            {
                Debug.LogError("Couldn't find a TriggerEvents on " + targetName);
            }
        }

        protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
        {
            TriggerEvents trigger = evaluatedTarget as TriggerEvents;
            // The drop zone is optional and only needed for the placed/picked-up events, so it is
            // looked up once here and checked per event.
            DraggableItemDropZone dropZone = trigger != null ? trigger.gameObject.GetComponent<DraggableItemDropZone>() : null;
            if (trigger != null)
            {
                // Setup Event
                if (eventType == EVENT_ON_ENTER)
                {
                    if (addListener)
                    {
                        trigger.OnEnterTrigger += TriggerWasEntered;
                    }
                    else
                    {
                        trigger.OnEnterTrigger -= TriggerWasEntered;
                    }
                }

                // Setup Event
                if (eventType == EVENT_ON_EXIT)
                {
                    if (addListener)
                    {
                        trigger.OnExitTrigger += TriggerWasExited;
                    }
                    else
                    {
                        trigger.OnExitTrigger -= TriggerWasExited;
                    }
                }

                // Setup Event
                if (eventType == EVENT_ON_OBJECT_PICKED_UP)
                {
                    // Enter and exit need only TriggerEvents, but the placed and picked-up events
                    // also need a DraggableItemDropZone on the same object.
                    if (dropZone != null)
                    {
                        if (addListener)
                        {
                            dropZone.OnDraggablePickedUp += DraggableWasPickedUp;
                        }
                        else
                        {
                            dropZone.OnDraggablePickedUp -= DraggableWasPickedUp;
                        }
                    }
                    else
                    {
                        Debug.LogError("There is no DraggableItemDropZone on the trigger object, can't listen for Draggable events");
                    }
                }

                // Setup Event
                if (eventType == EVENT_ON_OBJECT_PLACED)
                {
                    if (dropZone != null)
                    {
                        if (addListener)
                        {
                            dropZone.OnDraggableDropped += DraggableWasDropped;
                        }
                        else
                        {
                            dropZone.OnDraggableDropped -= DraggableWasDropped;
                        }
                    }
                    else
                    {
                        Debug.LogError("There is no DraggableItemDropZone on the trigger object, can't listen for Draggable events");
                    }
                }
            }
        }

        // Handles Draggable picked up from the dropzone
        private void DraggableWasPickedUp(DraggableItemInteractable item)
        {
            // A null item still raises the event, with an empty parameter, so listeners fire
            // either way.
            if (item != null)
            {
                HandleEventOccurring(EVENT_ON_OBJECT_PICKED_UP, item.gameObject.name);
            }
            else
            {
                HandleEventOccurring(EVENT_ON_OBJECT_PICKED_UP, string.Empty);
            }
        }

        // Handles Draggable dropped in the dropzone
        private void DraggableWasDropped(DraggableItemInteractable item)
        {
            if (item != null)
            {
                HandleEventOccurring(EVENT_ON_OBJECT_PLACED, item.gameObject.name);
            }
            else
            {
                HandleEventOccurring(EVENT_ON_OBJECT_PLACED, string.Empty);
            }
        }

        // Handles Entered Trigger
        private void TriggerWasEntered(Collider c)
        {
            if (c != null)
            {
                // The event parameter is the entering element's unique ID, not its Unity name, so
                // scripts can match it against world element IDs.
                UniqueWorldElement uwe = c.GetComponent<UniqueWorldElement>();

                // NOTE!! HACK
                // If there isn't an UWE here, see if there's one on the parent transform instead.
                // This will cover cases where the collider is attached to a child Unity transform
                // rather than the root unity transform.
                if (uwe == null && c.transform.parent != null)
                {
                    uwe = c.transform.parent.GetComponent<UniqueWorldElement>();
                }

                if (uwe != null)
                {
                    HandleEventOccurring(EVENT_ON_ENTER, uwe.ID);
                }
                else
                {
                    // A collider with no UniqueWorldElement on itself or its direct parent still
                    // fires, with an empty parameter.
                    HandleEventOccurring(EVENT_ON_ENTER, string.Empty);
                }
            }
            else
            {
                HandleEventOccurring(EVENT_ON_ENTER, string.Empty);
            }
        }

        // Handles exited Trigger
        private void TriggerWasExited(Collider c)
        {
            if (c != null)
            {
                UniqueWorldElement uwe = c.GetComponent<UniqueWorldElement>();

                // NOTE!! HACK
                // If there isn't an UWE here, see if there's one on the parent transform instead.
                // This will cover cases where the collider is attached to a child Unity transform
                // rather than the root unity transform.
                if (uwe == null && c.transform.parent != null)
                {
                    uwe = c.transform.parent.GetComponent<UniqueWorldElement>();
                }

                if (uwe != null)
                {
                    // Same rule as on enter: ID from the collider or its direct parent, otherwise
                    // empty.
                    HandleEventOccurring(EVENT_ON_EXIT, uwe.ID);
                }
                else
                {
                    HandleEventOccurring(EVENT_ON_EXIT, string.Empty);
                }
            }
            else
            {
                HandleEventOccurring(EVENT_ON_EXIT, string.Empty);
            }
        }

        // Get Short Action Name
        public override string GetShortActionName()
        {
            return SHORT_NAME;
        }
    }
}
