/*
 * Logs the action's text after variable substitution; text beginning with "Error" (case-sensitive)
 * goes to the error log, so "Error: bad state" is logged as an error and "error..." is not.
 */
using UnityEngine;

namespace Situations
{
    public class DebugLogSituationActionObject : SituationActionObject
    {
		public const string SHORT_NAME = "debugLog";
		
		string output;

        public DebugLogSituationActionObject( string id, string output ) : base( id )
        {
			this.output = output;
        }

		public override void ExecuteAction( string arg1Value )
		{
			string parsedOutput = ParseVariables( output, arg1Value );

			if( parsedOutput.StartsWith("Error") )
			{
				Debug.LogError("Debug Error Log Action: "+parsedOutput);
			}
			else
			{
				Debug.Log("Debug Log Action: "+parsedOutput);
			}
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
    }
}
