/*
 * Runs a stored user script through ScriptEvaluator each time the action executes, after
 * substituting the current first argument into its variables; it has no events and keeps no state
 * beyond the script text.
 */
using System;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Situations
{
    public class UserScriptSituationActionObject : SituationActionObject
    {
        public const string SHORT_NAME = "userScript";

        // Req Parameters
        private string userScript;

        // General
        public UserScriptSituationActionObject(string id, string userScript)
            : base(id)
        {
            this.userScript = userScript;
        }

        // Execute
        public override void ExecuteAction(string arg1Value)
        {
            // Run the user script
            ScriptEvaluator.RunUserScript(ParseVariables(userScript, arg1Value));
        }

        // Get Short Action Name
        public override string GetShortActionName()
        {
            return SHORT_NAME;
        }
    }
}
