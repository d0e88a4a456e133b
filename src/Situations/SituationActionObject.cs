/*
 * Holds a named action that belongs to a module and fills placeholders in text before that text is
 * used. Subclasses supply ExecuteAction and a short name. ParseVariables resolves each {name}
 * token by checking three sources in order: arg1, then a local variable of the current base
 * situation, then a global variable. SetParentModuleObj must run before PrimarySituationObj is
 * read.
 */
using System;
using UnityEngine;

namespace Situations
{
    public abstract class SituationActionObject
    {
        public string ID { get; private set; }
        public SituationModuleObject ModuleObj { get; private set; }
        /// <summary>
        /// Delegates to ModuleObj, so it throws a NullReferenceException until a parent module has
        /// been set.
        /// </summary>
        public SituationPrimaryObject PrimarySituationObj { get { return ModuleObj.PrimarySituationObj; } }
        public void SetParentModuleObj(SituationModuleObject moduleObj) { ModuleObj = moduleObj; }

        public SituationActionObject(string id)
        {
            ID = id;
        }

        public abstract void ExecuteAction(string arg1Value);

        public override string ToString()
        {
            string idString = string.Empty;

            // An ID that starts with a digit is left out, so "12" gives an empty string and "door"
            // gives " ID:door".
            if (ID != string.Empty && !Char.IsDigit(ID[0]))
                idString += " ID:" + ID;

            return idString;
        }

        public string ParseVariables(string input, string arg1Value)
        {
            // Text shorter than three characters cannot hold a token with a name, so it is
            // returned unchanged.
            if (input == null || input == string.Empty || input.Length<3)
                return input;

            string outputStr = input;

            while (outputStr.Contains("{"))
            {
                int firstBrace = outputStr.IndexOf("{");
                // The search starts at the first opening brace, so only the first token is handled
                // on each pass.
                int closeBrace = outputStr.IndexOf("}", firstBrace);

                if (closeBrace == -1)
                {
                    Debug.LogError("Mismatched braces: '" + outputStr + "'");
                    break;
                }

                // For "Hi {+name}!", substr is "+name"; the leading + is stripped below and the
                // value is capitalized.
                string substr = outputStr.Substring(firstBrace+1, closeBrace - firstBrace - 1);
                string replacement=string.Empty;
                bool foundTarget = false;

                bool capitalize = false;
                string tokenAsWritten = substr;
                if (substr.Length > 0 && substr[0] == '+')
                {
                    substr = substr.Substring(1);
                    capitalize = true;
                }

                if (substr == "arg1")
                {
                    replacement = arg1Value;
                    foundTarget = true;
                }
                else if (SituationController.currBaseSituation.LocalVariables.ContainsKey(substr))
                {
                    replacement = SituationController.currBaseSituation.LocalVariables[substr].GetValObject().ToString();
                    foundTarget = true;
                }
                else
                {
                    var varObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(substr);
                    if (varObj!=null)
                    {
                        replacement=varObj.GetValObject().ToString();
                        foundTarget=true;
                    }
                }

                // An unresolved token keeps an empty replacement, so the Replace below still
                // removes it and the loop moves on.
                if (!foundTarget)
                    Debug.LogError("{Module: " + ModuleObj.ID + ", Action:" + ModuleObj.Actions.IndexOf(this) + "} Couldn't find '" + substr + "' as either a Local Variable in " + SituationController.currBaseSituation.ID + " or as a regular variable -> " + input);
                else if (capitalize && !string.IsNullOrEmpty(replacement))
                {
                    replacement = Char.ToUpper(replacement[0]) + replacement.Substring(1);

                }

                // Every copy of the same token is replaced at once, so "{+name}" with the value
                // "ann" becomes "Ann" everywhere it appears.
                outputStr = outputStr.Replace("{" + tokenAsWritten + "}", replacement);

            }

            // Leftover braces come from the mismatched-brace break above or from a stray closing
            // brace.
            if (outputStr.Contains("{") || outputStr.Contains("}"))
            {
                Debug.LogError("Variables in string could not be parsed correctly (probably mismatched braces): '" + input + "'");
            }

            return outputStr;
        }

        public abstract string GetShortActionName();
    }
}
