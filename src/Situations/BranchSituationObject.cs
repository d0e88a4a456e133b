/*
 * Holds a branch's link, conditions string, argument and delay as plain data. The properties can
 * be changed only through the constructors and SetValues.
 */
using UnityEngine;

namespace Situations
{ 
    public class BranchSituationObject
    {
        public string Link { get; private set; }
        public string ConditionsString { get; private set; }
        public string Arg1 { get; private set; }
        public float Delay { get; private set; }

        /// <summary>
        /// In this short form Arg1 starts empty and Delay starts at 0.
        /// </summary>
        public BranchSituationObject(string link, string conditionsString)
        {
            Link = link;
            ConditionsString = conditionsString;
            Arg1 = string.Empty;
            Delay = 0;

        }

        public BranchSituationObject(string link, string conditionsString, string arg1,float delay)
        {
            Link = link;
           ConditionsString = conditionsString;
            Arg1 = arg1;
           Delay = delay;
        }

        /// <summary>
        /// Changes only Link and ConditionsString; Arg1 and Delay keep their current values.
        /// </summary>
        public void SetValues(string _link, string _conditionsString)
        {
            Link = _link;
            ConditionsString = _conditionsString;
        }

        public void SetValues(string _link, string _conditionsString,string _arg1, float _delay)
        {
            Link = _link;
            ConditionsString = _conditionsString;
            Arg1 = _arg1;
            Delay = _delay;
        }
    }
}
