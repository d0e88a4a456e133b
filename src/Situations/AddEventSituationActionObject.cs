/*
 * A situation action that attaches itself as an event to another action. ExecuteAction finds the
 * target for its argument through the inherited GetListenTarget and calls AddEvent only when that
 * target accepts an event for the argument. A missing target or a refusal leaves nothing attached.
 */
using UnityEngine;
namespace Situations
{
    public class AddEventSituationActionObject : GeneralEventSituationActionObject
    {
        public const string SHORT_NAME = "addEvent";

        public AddEventSituationActionObject(string id,string actionID, string type, string link, bool fireOnce)
            : base(id,actionID, type, link, fireOnce)
        {

        }

        public override void ExecuteAction(string arg1Value)
        {
            SituationActionObjectWithEvents actionObjWithEvents = GetListenTarget(arg1Value);
            if (actionObjWithEvents != null)
            {
                if (actionObjWithEvents.CanAttachEvent(arg1Value) == true)
                {
                    actionObjWithEvents.AddEvent(this, arg1Value);
                }
            }
        }

        public override string GetShortActionName()
        {
            return SHORT_NAME;
        }
    }
}
