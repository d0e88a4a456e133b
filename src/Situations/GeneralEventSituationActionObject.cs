/*
 * Abstract base for actions that attach to an event raised by another action in the same
 * situation. It stores the target action id, the event type name, a link, a fire-once flag, and
 * optional parameter, delay and first-argument values. GetListenTarget resolves the target action;
 * when no id is given, it falls back to the situation's last action. ToString adds these fields
 * for log messages.
 */
using UnityEngine;

namespace Situations
{
	public abstract class GeneralEventSituationActionObject : SituationActionObject
	{
		public string ActionID{ get; private set; }
		public string EventType{ get; private set; }
		public string Link{ get; private set; }
		public bool FireOnce{ get; private set; }

		public string Parameter{ get; private set; }
		public float Delay{ get; private set; }
		public string Arg1{ get; private set; }

		bool parameterWasSet = false;
		bool delayWasSet = false;
		bool arg1wasSet = false;
		
		public GeneralEventSituationActionObject( string id, string actionID, string eventType, string link, bool fireOnce ) : base( id )
		{
			ActionID = actionID;
			EventType = eventType;
			Link = link;
			FireOnce = fireOnce;
		}
		
		public void SetParameter( string p )
		{
			Parameter = p;
			parameterWasSet = true;
		}

		public void SetDelay( float d )
		{
			Delay = d;
			delayWasSet = true;
		}
		
		public void SetArg1( string a )
		{
			Arg1 = a;
			arg1wasSet = true;
		}
		
		/// <summary>
		/// Returns null, after logging, when no id can be determined or the id does not match an
		/// action with events.
		/// </summary>
		protected SituationActionObjectWithEvents GetListenTarget( string arg1Value )
		{
			string actionIDToUse = ParseVariables( ActionID, arg1Value );
			
			SituationActionObjectWithEvents listenTarget = null;
			
			// An empty id (after parsing) means "the previous action". For example, after a camera
			// action it attaches to that camera action.
			if( actionIDToUse == string.Empty )
			{
				if( PrimarySituationObj.LastActionObj != null && PrimarySituationObj.LastActionObj as SituationActionObjectWithEvents != null )
				{
					actionIDToUse = PrimarySituationObj.LastActionObj.ID;
				}
				else
				{
					// actionIDToUse stays empty here, so the "No Action ID" error below is also
					// logged.
					Debug.LogError("Can not add event to null or non-SituationActionObjectWithEvents:"+PrimarySituationObj.LastActionObj );
				}
			}
			if( actionIDToUse != string.Empty )
			{
				// The as-cast yields null for actions without events, so they are reported as not
				// found.
				listenTarget = PrimarySituationObj.GetActionByID( actionIDToUse ) as SituationActionObjectWithEvents;
				if( listenTarget == null )
				{
					Debug.LogError("Listener could not be found based on id:"+actionIDToUse );
				}
			}
			else
			{
				Debug.LogError("No Action ID available for add event:"+this.ToString() );
			}
			
			return listenTarget;
		}
		public override string ToString ()
		{
			string baseString = base.ToString ();
			
			// The id is shown only when it is not empty, so actions relying on the last-action
			// fallback omit it.
			if( ActionID != string.Empty )
			{
				baseString += " ActionID:"+ActionID;
			}
			
			baseString += " Type:"+EventType+"Link:"+Link+" FireOnce:"+FireOnce.ToString();
			
			return baseString;
		}
		
	}
}
