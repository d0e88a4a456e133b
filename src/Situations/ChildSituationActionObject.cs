/*
 * Asks the global situation controller to start the linked situation as a child of this action's
 * primary situation.
 */
using UnityEngine;

namespace Situations
{
    public class ChildSituationActionObject : SituationActionObject
    {
		public const string SHORT_NAME = "childSituation";

		string situationLink;
		
		public ChildSituationActionObject( string id ) : base( id )
		{
		}

		public void SetSituationLink(string _link)
		{
			situationLink = _link;
		}

		public override void ExecuteAction( string arg1Value )
		{
			// The link is passed as stored, without ParseVariables, and stays null if
			// SetSituationLink was never called.
			GlobalStorage.Instance.SitutationController.StartChildSituation( situationLink, this.PrimarySituationObj );
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
    }
}
