/*
 * Evaluates and runs a small text script language for dialog and situations. EvaluateConditions
 * splits a condition on " and " and " or " and passes each clause to EvaulateSingleCondition. That
 * method finds the comparison operator, resolves both operands through GetValueOfSide and compares
 * them in Evaluate. RunUserScript treats each script line as an assignment: it reads the right
 * side with GetValueOfSide and writes the left side with SetValueOfSide. Both directions go
 * through GetValueOfSideInternal, which parses literals, + and - arithmetic, and bracketed
 * references to conversations, dialog entries, variables and actors in the world data reached
 * through GlobalStorage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScriptEvaluator
{
    /// <summary>
    /// Comparison operators in search order. Each position must equal the EvaluatorType value it
    /// maps to, because EvaulateSingleCondition casts the list index straight to the enum.
    /// </summary>
    private static List<string> strEvaluators;
    static ScriptEvaluator()
    {
        // Two-character operators come before the one-character ones they contain, so "a >= 3" is
        // matched as >= rather than >, and "a == 3" as == rather than =.
        strEvaluators = new List<string>();
        strEvaluators.Add("==");
        strEvaluators.Add("~=");
        strEvaluators.Add(">=");
        strEvaluators.Add("<=");
        strEvaluators.Add(">");
        strEvaluators.Add("<");
        strEvaluators.Add("=");
    }

    /// <summary>
    /// Values 0 to 6 follow the order of strEvaluators, and Unknown means no operator was found.
    /// SetEqual is the plain "=" and has no comparison branch in Evaluate, so a condition clause
    /// that uses it evaluates to false.
    /// </summary>
    public enum EvaluatorType
    {
        Unknown = -1,
        EqualTo,
        NotEqualTo,
        GreaterThanAndEqualTo,
        LessThanAndEqualTo,
        GreaterThan,
        LessThan,
        SetEqual
    }

    /// <summary>
    /// Evaluates without an owning dialog entry, so only references that do not fall back on the
    /// entry's conversation can be resolved.
    /// </summary>
    public static bool EvaluateConditions(string conditionalStr)
    {
        return EvaluateConditions(conditionalStr,null);
    }

    /// <summary>
    /// Evaluates the entry's own ConditionsString, with the entry supplying the conversation for
    /// ResultStatus, Dialog and Conversation references.
    /// </summary>
    public static bool EvaluateConditions(DialogEntryObject owningDialogEntryObj)
    {
        return EvaluateConditions(owningDialogEntryObj.ConditionsString, owningDialogEntryObj);
    }

    /// <summary>
    /// Evaluates clauses left to right and stops early where it can. A true clause before " or "
    /// returns true at once, and a true clause before " and " moves on to the next clause. A false
    /// clause skips past the first remaining " or ", or returns false when none is left. For "A and
    /// B or C" with A true and B false: A passes, the text becomes " B or C", B fails, evaluation
    /// jumps to "C", and C's value is the result.
    /// </summary>
    public static bool EvaluateConditions(string conditionalStr, DialogEntryObject owningDialogEntryObj)
    {
        // An empty condition string is treated as satisfied.
        if (conditionalStr == string.Empty)
        {
            return true;
        }

        string spaceStr = " ";
        // Line breaks become spaces so that and/or keywords at the start or end of a line still
        // match the space-padded searches below.
        conditionalStr = conditionalStr.Replace("\r\n", spaceStr).Replace("\n", spaceStr).Replace("\r", spaceStr);

        bool result = false;
        int andIndex = -1, orIndex = -1;
        int min = 0;
        string currStr = conditionalStr;
        bool currResult = true;
        bool andOperation=false;

        if (conditionalStr != string.Empty)
        {
            while (min >= 0)
            {
                // Keywords match only in lower case with a space on each side, so "AND" stays part
                // of the clause text.
                andIndex = currStr.IndexOf(" and ");
                orIndex = currStr.IndexOf(" or ");

                // Whichever keyword appears first decides how the clause before it combines with
                // what follows.
                if (andIndex >= 0 && orIndex >= 0)
                {
                    if (andIndex < orIndex)
                    {
                        andOperation = true;
                        min = andIndex;
                    }
                    else
                    {
                        andOperation = false;
                        min = orIndex;
                    }
                }
                else if (andIndex >= 0)
                {
                    andOperation = true;
                    min = andIndex;
                }
                else if (orIndex >= 0)
                {
                    andOperation = false;
                    min = orIndex;
                }
                else
                {
                    min = -1;
                }


                if (min < 0)
                {
                    // No keyword is left, so the final clause alone decides the result.
                    result = EvaulateSingleCondition(currStr.Trim(), owningDialogEntryObj);
                }
                else
                {
                    currResult = EvaulateSingleCondition(currStr.Substring(0, min).Trim(), owningDialogEntryObj);
                    if (currResult)
                    {
                        if (andOperation == false)
                        {
                            result = true;
                            break;
                        }
                        else
                        {
                            // Drops the clause and its keyword. After TrimStart the text starts
                            // with "and", and cutting at the first space leaves the rest with one
                            // leading space: " and B or C" becomes " B or C".
                            currStr = currStr.Substring(min).TrimStart();
                            currStr = currStr.Substring(currStr.IndexOf(' '));
                        }
                    }
                    else
                    {
                        // orIndex is the first " or " in the remaining text, which may lie several
                        // " and " clauses further on. A failed clause therefore abandons its whole
                        // and-group and resumes at the next alternative; 4 is the length of " or
                        // ".
                        if (orIndex >= 0)
                        {
                            currStr = currStr.Substring(orIndex + 4).Trim();
                        }
                        else
                        {
                            // A failed clause with no " or " after it makes the whole condition
                            // false.
                            result = false;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Picks the first operator from strEvaluators that occurs anywhere in the clause, splits the
    /// clause around it and compares the two resolved sides. A clause with no operator is a bare
    /// value compared for equality with true. For "Variable["gold"] &gt;= 5", &gt;= is found at
    /// list index 2, giving GreaterThanAndEqualTo with the sides Variable["gold"] and 5.
    /// </summary>
    private static bool EvaulateSingleCondition(string conditionStr, DialogEntryObject owningDialogEntryObj)
    {
        bool result = true;
        EvaluatorType eType = EvaluatorType.Unknown;
        string eTypeStr = string.Empty;
        object leftSide = null;
        object rightSide = null;

        for (int i = 0; i < strEvaluators.Count; i++)
        {
            if (conditionStr.IndexOf(strEvaluators[i]) >= 0)
            {
                eType = (EvaluatorType)i;
                eTypeStr = strEvaluators[i];
                break;
            }
        }

        if (eType != EvaluatorType.Unknown)
        {
            // RemoveEmptyEntries drops blank pieces, so an operator with nothing on one side, or
            // one that occurs twice, gives a piece count other than 2 and is reported below.
            string[] splitR = conditionStr.Split(new string[] { eTypeStr }, System.StringSplitOptions.RemoveEmptyEntries);
            if (splitR.Length == 2)
            {
                leftSide = GetValueOfSide(splitR[0].Trim(), owningDialogEntryObj);
                rightSide = GetValueOfSide(splitR[1].Trim(), owningDialogEntryObj);
            }
            else
            {
                Debug.LogError("Incorrect Split:" + conditionStr);
            }
        }
        else
        {
            eType = EvaluatorType.EqualTo;
            eTypeStr = "==";

            leftSide = GetValueOfSide(conditionStr.Trim(), owningDialogEntryObj);
            rightSide = true;
        }

        // A side that failed to resolve, or a clause whose split was reported above, makes the
        // clause false instead of reaching Evaluate.
        if (leftSide == null || rightSide == null)
        {
            Debug.LogError("Evaluating Left Side or Right Side is null:" + conditionStr);
            return false;
        }

        result = Evaluate(leftSide, rightSide, eType);

        return result;
    }

    /// <summary>
    /// Brings both sides to one type and applies the operator. When int and float are mixed, the
    /// int is widened to float; any other mismatch compares the ToString forms, so the int 3 equals
    /// the string "3". Strings and bools support only == and ~=, and any other operator on them
    /// returns false without a log entry. Ints and floats support every operator except SetEqual.
    /// </summary>
    private static bool Evaluate(object leftSide, object rightSide, EvaluatorType evaluator)
    {
        bool result = false;
        if (leftSide != null && rightSide != null && leftSide.GetType() != rightSide.GetType())
        {
            if (leftSide is int && rightSide is float)
            {
                leftSide = Convert.ToSingle((int)leftSide);
            }
            else if (leftSide is float && rightSide is int)
            {
                rightSide = Convert.ToSingle((int)rightSide);
            }
            else
            {
                leftSide = leftSide.ToString();
                rightSide = rightSide.ToString();
            }
        }

        if (leftSide is string)
        {
            if (evaluator == EvaluatorType.EqualTo)
            {
                result = ((string)leftSide == (string)rightSide);
            }
            else if (evaluator == EvaluatorType.NotEqualTo)
            {
                result = ((string)leftSide != (string)rightSide);
            }
        }
        else if (leftSide is bool)
        {
            if (evaluator == EvaluatorType.EqualTo)
            {
                result = ((bool)leftSide == (bool)rightSide);
            }
            else if (evaluator == EvaluatorType.NotEqualTo)
            {
                result = ((bool)leftSide != (bool)rightSide);
            }
        }
        else if (leftSide is int)
        {
            if (evaluator == EvaluatorType.EqualTo)
            {
                // The unboxing casts assume rightSide has the same type.
                result = ((int)leftSide == (int)rightSide);
            }
            else if (evaluator == EvaluatorType.NotEqualTo)
            {
                result = ((int)leftSide != (int)rightSide);
            }
            else if (evaluator == EvaluatorType.GreaterThan)
            {
                result = ((int)leftSide > (int)rightSide);
            }
            else if (evaluator == EvaluatorType.LessThan)
            {
                result = ((int)leftSide < (int)rightSide);
            }
            else if (evaluator == EvaluatorType.GreaterThanAndEqualTo)
            {
                result = ((int)leftSide >= (int)rightSide);
            }
            else if (evaluator == EvaluatorType.LessThanAndEqualTo)
            {
                result = ((int)leftSide <= (int)rightSide);
            }
            else
            {
                Debug.LogError("Unsupported Evaluator Type");
            }
        }
        else if (leftSide is float)
        {
            if (evaluator == EvaluatorType.EqualTo)
            {
                result = ((float)leftSide == (float)rightSide);
            }
            else if (evaluator == EvaluatorType.NotEqualTo)
            {
                result = ((float)leftSide != (float)rightSide);
            }
            else if (evaluator == EvaluatorType.GreaterThan)
            {
                result = ((float)leftSide > (float)rightSide);
            }
            else if (evaluator == EvaluatorType.LessThan)
            {
                result = ((float)leftSide < (float)rightSide);
            }
            else if (evaluator == EvaluatorType.GreaterThanAndEqualTo)
            {
                result = ((float)leftSide >= (float)rightSide);
            }
            else if (evaluator == EvaluatorType.LessThanAndEqualTo)
            {
                result = ((float)leftSide <= (float)rightSide);
            }
            else
            {
                Debug.LogError("Unsupported Evaluator Type");
            }
        }
        else
        {
            Debug.LogError("Unknown Format:" + leftSide);
        }

        return result;
    }

    /// <summary>
    /// Returns the text between the first '[' and the next ']', quotes included: Variable["gold"]
    /// gives "gold" with its quotation marks. A side containing '(' or no '[' gives an empty
    /// string.
    /// </summary>
    private static string GetArrayIndexIfExistsFromStr(string str)
    {
        string arrayIndex = string.Empty;

        //find array
        if (str.IndexOf('(') < 0 && str.IndexOf('[') >= 0)
        {
            str = str.Substring(str.IndexOf('[') + 1);
            str = str.Substring(0, str.IndexOf(']'));
            arrayIndex = str;
        }

        return arrayIndex;
    }

    /// <summary>
    /// Reads the value a side stands for: an int, bool or string literal, a conversation or dialog
    /// status, or whatever the referenced variable returns. Returns null when the side cannot be
    /// resolved.
    /// </summary>
    public static object GetValueOfSide(string side, DialogEntryObject owningDialogEntryObj)
    {
        return GetValueOfSideInternal(side, owningDialogEntryObj, false, null, null);
    }

    /// <summary>
    /// Writes value to the place named by side, using the same parser in setter mode; the returned
    /// value is not needed here.
    /// </summary>
    private static void SetValueOfSide(string side, DialogEntryObject owningDialogEntryObj, object value)
    {
        GetValueOfSideInternal(side, owningDialogEntryObj, true, value, null);
    }

    /// <summary>
    /// Resolves one side recursively. Arithmetic is handled first, then a '(' is rejected, then the
    /// bracket index is parsed and the prefix picks the target. With no index the side is a literal
    /// or ResultStatus; otherwise it is Conversation, Dialog, a variable kind or Actor. When
    /// isSetter is true the target is also written with value, and handled records whether that
    /// write happened. convoObj carries the conversation chosen by an outer Conversation[...] into
    /// the property lookup.
    /// </summary>
    private static object GetValueOfSideInternal(string side, DialogEntryObject owningDialogEntryObj, bool isSetter, object value, ConversationObject convoObj)
    {
        object result = null;
        string arrayIndex;
        bool arrayIndexIsString;
        int arrayIndexInt = -1;
        bool handled = false;
        string reqName = string.Empty;
        int addIndex = side.IndexOf('+');
        int subIndex = side.IndexOf('-');
        int multiplyIndex = side.IndexOf('*');
        int divideIndex = side.IndexOf('/');
        // Sides containing * or / are refused as a whole, including a literal or name that merely
        // contains those characters.
        if (multiplyIndex >= 0 || divideIndex >= 0)
        {
            Debug.LogError("Multiply and Divide Is Not Supported");
            return null;
        }

        if (addIndex >= 0 || subIndex >= 0)
        {
            bool isAdding = false;
            bool isSubtracting = false;
            int index = -1;
            // The earlier of the first '+' and the first '-' is the split point, and the right
            // part is parsed again, so the right part groups first: "10 - 2 + 3" becomes 10 - (2 +
            // 3) = 5. A leading '-', as in "-5", splits at index 0; the empty left part resolves
            // to null, so the side returns null.
            if ((addIndex >= 0) && (subIndex < 0 || subIndex > addIndex))
            {
                isAdding = true;
                index = addIndex;
            }
            else
            {
                isSubtracting = true;
                index = subIndex;
            }

            object LeftSide = GetValueOfSideInternal(side.Substring(0, index).Trim(), owningDialogEntryObj, isSetter, value, convoObj);
            object RightSide = GetValueOfSideInternal(side.Substring(index + 1, side.Length - (index + 1)).Trim(), owningDialogEntryObj, isSetter, value, convoObj);

            if (LeftSide is string)
            {
                if (isAdding == true)
                {
                    // A right operand that is not a string becomes null through the as cast and
                    // adds nothing to the concatenation.
                    return (LeftSide as string) + (RightSide as string);
                }
                else
                {
                    Debug.LogError("Can not subtract strings");
                }
            }
            else if (LeftSide is int && RightSide is int)
            {
                if (isAdding == true)
                {
                    return (int)LeftSide + (int)RightSide;
                }
                else if (isSubtracting == true)
                {
                    return (int)LeftSide - (int)RightSide;
                }
                else
                {
                    Debug.LogError("Unknown Error");
                }
            }
            else if (LeftSide is float || RightSide is float)
            {
                if (LeftSide is float && RightSide is float)
                {
                    if (isAdding == true)
                    {
                        return (float)LeftSide + (float)RightSide;
                    }
                    else if (isSubtracting == true)
                    {
                        return (float)LeftSide - (float)RightSide;
                    }
                    else
                    {
                        Debug.LogError("Unknown Error");
                    }

                }
                else if (LeftSide is float && RightSide is int)
                {
                    if (isAdding == true)
                    {
                        return (float)LeftSide + (int)RightSide;
                    }
                    else if (isSubtracting == true)
                    {
                        return (float)LeftSide - (int)RightSide;
                    }
                    else
                    {
                        Debug.LogError("Unknown Error");
                    }

                }
                else if (LeftSide is int && RightSide is float)
                {
                    if (isAdding == true)
                    {
                        return (int)LeftSide + (float)RightSide;
                    }
                    else if (isSubtracting == true)
                    {
                        return (int)LeftSide - (float)RightSide;
                    }
                    else
                    {
                        Debug.LogError("Unknown Error");
                    }
                }
                else
                {
                    Debug.LogError("Unknown Casting Situation");
                }
            }
            else
            {
                Debug.LogError("Unknown type for addition/subtraction");
            }

            // Reached only after an error was logged, so result is still null here.
            return result;
        } if (side.IndexOf('(') >= 0)
        {
            Debug.LogError("Unknown parse issue:" + side);
        }
        else
        {
            arrayIndex = GetArrayIndexIfExistsFromStr(side);
            // An absent or quoted index is a name. Anything else must be an integer literal, since
            // int.Parse throws on other text such as Variable[gold].
            arrayIndexIsString = (arrayIndex == string.Empty || arrayIndex.StartsWith("\"")); //if not specified, assume string

            if (arrayIndexIsString)
            {
                arrayIndex = arrayIndex.Trim(new char[] { '"' }); //remove quotations if any
            }
            else
            {
                arrayIndexInt = int.Parse(arrayIndex);
            }

            // With no index, the side is either the ResultStatus of a conversation or a literal
            // value.
            if (arrayIndex == string.Empty)
            {
                if (side.StartsWith("ResultStatus"))
                {
                    // Outside a Conversation[...] reference the owning entry's own conversation is
                    // used, which needs a non-null owning entry.
                    if (convoObj == null)
                    {
                        convoObj = GlobalStorage.Instance.WorldData.ConversationSystem.GetConversationByGroupNameAndID(owningDialogEntryObj.ConversationGroupName, owningDialogEntryObj.ConversationID);
                    }

                    if (isSetter == true)
                    {
                        if (value is string)
                        {
                            convoObj.ResultStatus =value as string;
                            handled = true;
                        }
                        else
                        {
                            Debug.LogError("ResultStatus only supports strings:" + value);
                        }
                    }

                    // The status is read back after any write, so a setter gets back the value it
                    // just stored.
                    result = convoObj.ResultStatus;
                }
                else
                {
                    if (isSetter == true)
                    {
                        Debug.LogError("Can not set now array item");
                    }

                    // A quoted literal yields the text between the first and last quotation marks,
                    // so "done" becomes done. Text with only one mark is reported and yields null.
                    if (side.IndexOf('\"') >= 0)
                    {
                        string trimmedStr = side.Substring(side.IndexOf('\"') + 1);
                        int lastIndexOfQuotation = trimmedStr.LastIndexOf('\"');
                        if (lastIndexOfQuotation >= 0)
                        {
                            result = trimmedStr.Substring(0, trimmedStr.LastIndexOf('\"'));
                        }
                        else
                        {
                            Debug.LogError("Error in evaluation of string:" + side);
                        }
                    }
                    else
                    {
                        int number = 0;
                        float floatNum = 0;
                        bool boolResult = true;
                        // int is tried before float, so "5" stays an int. A value such as "2.5"
                        // parses as float, is reported as unsupported and yields null.
                        // bool.TryParse accepts true and false in any letter case.
                        if (int.TryParse(side, out number))
                        {
                            result = number;
                        }
                        else if (StringExtensions.TryParseFloatInvariantCulture(side, out floatNum))
                        {
                            Debug.LogError("Floating point is unsupported");
                        }
                        else if (bool.TryParse(side, out boolResult))
                        {
                            result = boolResult;
                        }
                        else
                        {
                            Debug.LogError("Unknown Numerical or bool value Value");
                        }
                    }
                }
            }
            else if (side.StartsWith("Conversation"))
            {
                // "previous" and "this" are replaced by the numeric ID of the last or the active
                // conversation. If that conversation is missing, the index stays a string and the
                // lookup is refused below.
                if (arrayIndexIsString == true)
                {
                    if (arrayIndex == "previous")
                    {
                        ConversationObject convoObjPrev = GlobalStorage.Instance.WorldData.ConversationSystem.LastConversationObj;
                        if (convoObjPrev != null)
                        {
                            arrayIndexInt = convoObjPrev.ID;
                            arrayIndexIsString = false;
                        }
                        else
                        {
                            Debug.LogError("Unknown Last Convo:" + convoObjPrev);
                        }
                    }
                    else if (arrayIndex == "this")
                    {
                        if (GlobalStorage.Instance.ConversationController.ActiveConvoObj != null)
                        {
                            arrayIndexInt = GlobalStorage.Instance.ConversationController.ActiveConvoObj.ID;
                            arrayIndexIsString = false;
                        }
                        else
                        {
                            Debug.LogError("Unknown current convo");
                        }
                    }
                }

                if (arrayIndexIsString == true)
                {
                    Debug.LogError("Can not index conversation with string");
                }
                else
                {
                    string conversationGroupName = string.Empty;
                    if (owningDialogEntryObj != null && arrayIndex != "previous")
                    {
                        conversationGroupName = owningDialogEntryObj.ConversationGroupName;
                    }
                    else
                    {
                        ConversationObject convoObjLast = GlobalStorage.Instance.WorldData.ConversationSystem.LastConversationObj;
                        if (convoObjLast != null)
                        {
                            conversationGroupName = convoObjLast.ConversationGroupName;
                        }
                        else
                        {
                            Debug.LogError("Last Convo could not be found, so conversation group name could not be set");
                        }
                    }

                    // The group name comes from the owning dialog entry, or from the last
                    // conversation for "previous" or when running without one. The same numeric
                    // ID can mean different conversations depending on the caller.
                    convoObj = GlobalStorage.Instance.WorldData.ConversationSystem.GetConversationByGroupNameAndID(conversationGroupName, arrayIndexInt);

                    // The text after "]." is parsed again with convoObj set, so
                    // Conversation[this].ResultStatus reads that conversation's status rather than
                    // the owning one's. handled copies isSetter because the nested call reports
                    // its own failed write.
                    string propertyStr = side.Substring(side.IndexOf("]") + 1);
                    if (propertyStr[0] == '.')
                    {
                        propertyStr = propertyStr.Substring(1);
                        result = GetValueOfSideInternal(propertyStr, owningDialogEntryObj, isSetter, value, convoObj);
                        handled = isSetter;
                    }
                    else
                    {
                        Debug.LogError("Converation variable needs to be followed by a '.'");
                    }
                }
            }
            else if (side.StartsWith("Dialog"))
            {

                // Dialog[n] indexes the entries of the conversation passed in from an outer
                // Conversation reference, or else of the owning entry's conversation.
                if (convoObj == null)
                {
                    convoObj = GlobalStorage.Instance.WorldData.ConversationSystem.GetConversationByGroupNameAndID(owningDialogEntryObj.ConversationGroupName, owningDialogEntryObj.ConversationID);
                }

                DialogEntryObject dialogEntryObj = null;
                if (arrayIndexIsString == true)
                {
                    Debug.LogError("Can not index dialog with string");
                }
                else
                {
                    dialogEntryObj = convoObj.Dialog[arrayIndexInt];
                    // The property name is everything after the first '.', and only SimStatus can
                    // be read. It is returned as its ToString text, so conditions compare it with
                    // a quoted string. No Dialog property can be set.
                    reqName = side.Substring(side.IndexOf(".") + 1);
                    if (reqName == "SimStatus")
                    {
                        result = dialogEntryObj.SimStatus.ToString();
                    }
                    else
                    {
                        Debug.LogError("No support for anything other then SimStatus");
                    }
                }

            }
            else if (side.StartsWith("Variable") || side.StartsWith("SituationVariable") || side.StartsWith("LocalVariable") || side.StartsWith("LocalVar"))
            {
                bool specialCase = false;
                if (arrayIndexIsString == false)
                {
                    Debug.LogError("Can not index variable with int");
                }
                else
                {
                    VariableObject varObj = null;
                    // The prefixes are checked in this order. LocalVariable and LocalVar both fall
                    // to the last branch, which resolves names in the current base situation's
                    // LocalVariables.
                    if (side.StartsWith("Variable"))
                    {
                        varObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(arrayIndex);
                        if (varObj == null)
                        {
                            Debug.LogError("Could not find Variable by Index:" + arrayIndex);
                        }
                        else
                        {
                            // "Variable[...].WasSet" reads the flag instead of the value. The
                            // specialCase flag keeps the value from overwriting it below, and
                            // keeps a write to the flag from setting the value.
                            if (side.EndsWith("WasSet"))
                            {
                                specialCase = true;
                                result = varObj.WasSet;
                            }
                        }

                    }
                    else if (side.StartsWith("SituationVariable"))
                    {
                        varObj = GlobalStorage.Instance.WorldData.SituationSystem.GetSituationVariableByIndex(arrayIndex);
                        if (varObj == null)
                        {
                            Debug.LogError("Could not find Situation Variable by Index:" + arrayIndex);
                        }
                    }
                    else
                    {
                        if (SituationController.currBaseSituation.LocalVariables.ContainsKey(arrayIndex) == true)
                        {
                            varObj = SituationController.currBaseSituation.LocalVariables[arrayIndex];
                        }
                        else
                        {
                            // A missing local variable is created with the type of the value being
                            // written, stored at once and reported to SituationEditorDebug. When
                            // reading, value is null, so no type matches and the read falls
                            // through to the false default below.
                            if (value is string)
                            {
                                varObj = new VariableObject(VariableObject.VariableType.Text, arrayIndex, false, false);
                            }
                            else if (value is bool)
                            {
                                varObj = new VariableObject(VariableObject.VariableType.Boolean, arrayIndex, false, false);
                            }
                            else if (value is int || value is float)
                            {
                                varObj = new VariableObject(VariableObject.VariableType.Number, arrayIndex, false, false);
                            }
                            else
                            {
                                Debug.LogError("Unknown local variable type:" + arrayIndex + ":" + value);
                                varObj = null;
                            }


                            if (varObj != null)
                            {
                                // The new variable takes its first value from value's text. For
                                // string, bool and int values the typed setter below writes it
                                // again, while a float is refused there.
                                varObj.SetValUsingExistingObjectType(value.ToString());
                                SituationController.currBaseSituation.LocalVariables[arrayIndex] = varObj;
                                SituationEditorDebug.VariableAdded(varObj, true);
                            }
                        }

                    }
                    
                    // A write must match the variable's type: string to Text, bool to Boolean, int
                    // to Number. Floats are always refused, and a mismatch is logged without
                    // writing.
                    if (isSetter == true && specialCase == false)
                    {
                        if (varObj != null)
                        {
                            if (value is string)
                            {
                                if (varObj.ObjectType == VariableObject.VariableType.Text)
                                {
                                    varObj.SetValText((string)value);
                                    handled = true;
                                }
                                else
                                {
                                    Debug.LogError("Value string does not match type of variableObj type you are trying to set");
                                }
                            }
                            else if (value is bool)
                            {
                                if (varObj.ObjectType == VariableObject.VariableType.Boolean)
                                {
                                    varObj.SetValBoolean((bool)value);
                                    handled = true;
                                }
                                else
                                {
                                    Debug.LogError("Value bool does not match type of variableObj type you are trying to set");
                                }
                            }
                            else if (value is int)
                            {
                                if (varObj.ObjectType == VariableObject.VariableType.Number)
                                {
                                    varObj.SetValNumber((int)value);
                                    handled = true;
                                }
                                else
                                {
                                    Debug.LogError("Value number does not match type of variableObj type you are trying to set");
                                }
                            }
                            else if (value is float)
                            {
                                Debug.LogError("Value cannot be a float! Make it an int instead.");
                            }
                        }
                        else
                        {
                            Debug.LogError("Could not set variable because it could not be found");
                        }
                    }

                    // A missing variable reads as false, so a condition on it compares false with
                    // the other side instead of failing the null check.
                    if (specialCase == false)
                    {
                        if (varObj != null)
                        {
                            result = varObj.GetValObject();
                        }
                        else
                        {
                            Debug.LogError("Could not find variable, defaulting evaluation to False:" + arrayIndex);
                            result = false;
                        }
                        
                    }
                }
            }
            else if (side.StartsWith("Actor"))
            {
                // Actors are looked up by the quoted name in the index. Only IsDead yields a
                // value, and it cannot be written. The other recognised properties log a warning
                // and yield null, which makes any condition clause using them false.
                if (arrayIndexIsString == false)
                {
                    Debug.LogError("Can not index variable with int");
                }
                else
                {
                    ActorObject actorObj = GlobalStorage.Instance.WorldData.ConversationSystem.GetActorByName(arrayIndex);
                    if (actorObj != null)
                    {
                        reqName = side.Substring(side.IndexOf(".")+1);
                        if (reqName == "Status")
                        {
                            Debug.LogWarning("Actor Status is no longer supported");
                        }
                        else if (reqName == "IsInjured")
                        {
                            Debug.LogWarning("Is Injured is no longer supported");
                        }
                        else if (reqName == "IsDead")
                        {
                            if (isSetter == true)
                            {
                                if (value is bool)
                                {
                                    Debug.LogError("Setter support not yet created");
                                }
                                else
                                {
                                    Debug.LogError("Actor Dead Only Supports Value of bool");
                                }
                            }

                            result = actorObj.IsDead;
                        }
                        else if (reqName == "Activity")
                        {
                            Debug.LogWarning("Actor Activity is no longer supported");
                        }
                        else
                        {
                            Debug.LogError("Actor only supports Status");
                        }

                    }
                    else
                    {
                        Debug.LogError("Actor Not Found by Name:" + arrayIndex);
                    }
                }
            }
            else
            {
                Debug.LogError("No support for anything other then Dialog or Variable");
            }
        }
        // Any setter path that did not store the value ends with this log entry naming the side.
        if (isSetter == true)
        {
            if(handled == false)
            {
                Debug.LogError("Setter for:" + side +" is not supported");
            }
        }

        return result;
    }

    /// <summary>
    /// Runs a script without an owning dialog entry.
    /// </summary>
    public static void RunUserScript(string userScript)
    {
        RunUserScript(userScript, null);
    }

    /// <summary>
    /// Runs the entry's own UserScript with the entry as context.
    /// </summary>
    public static void RunUserScript(DialogEntryObject owningDialogEntryObj)
    {
        RunUserScript(owningDialogEntryObj.UserScript, owningDialogEntryObj);
    }

    /// <summary>
    /// Each non-empty line is one statement split on '='. With two pieces, the right side is read
    /// first and then written to the left, so Variable["gold"] = Variable["gold"] + 5 reads the
    /// current value before storing the sum. Because empty pieces are dropped, a line written with
    /// == also splits in two and acts as an assignment. A line with no '=' is passed to the setter
    /// with a null value.
    /// </summary>
    public static void RunUserScript(string userScript, DialogEntryObject owningDialogEntryObj)
    {
        if (userScript != string.Empty)
        {
            string[] splitStr = userScript.Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < splitStr.Length; i++)
            {
                userScript = splitStr[i];
                object rightSide = null;
                string[] splitAssign = userScript.Split(new string[] { "=" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (splitAssign.Length == 2)
                {
                    rightSide = GetValueOfSide(splitAssign[1].Trim(), owningDialogEntryObj);
                    SetValueOfSide(splitAssign[0].Trim(), owningDialogEntryObj, rightSide);
                }
                else if (splitAssign.Length == 1)
                {
                    SetValueOfSide(splitAssign[0].Trim(), owningDialogEntryObj, null);
                }
                else
                {
                    // Lines giving no piece or more than two, such as one with two separate '='
                    // signs, are reported and skipped.
                    Debug.LogError("Incorrect Split:" + userScript);
                }
            }
        }
    }
}
