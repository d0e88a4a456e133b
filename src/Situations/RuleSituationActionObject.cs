/*
 * Keeps the branches in order (if, each elseif, else) and, on execute, follows only the first
 * whose substituted conditions evaluate true; if none holds, nothing happens. A positive delay
 * schedules the link through TimeManager and sets a flag that refuses re-execution until the timer
 * fires or CancelTimer runs. Each link runs a module of this action's own situation, then has that
 * situation check whether events and delays are still running.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Follows the link of the first branch (if, then each elseif, then else) whose conditions
	/// hold, at once or after the branch's delay.
	/// </summary>
	public class RuleSituationActionObject : SituationActionObject
	{
		public const string SHORT_NAME = "rule";

		List<BranchSituationObject> branches = new List<BranchSituationObject>();
		bool isTimerRunning = false;
		TimeManager.DelegateTimeComplete timerComplete = null;

		public RuleSituationActionObject(string id, BranchSituationObject ifBranch, List<BranchSituationObject> elseIfBranches, BranchSituationObject elseBranch) : base(id)
		{
			if (ifBranch != null)
			{
				branches.Add(ifBranch);
			}
			if (elseIfBranches != null)
			{
				branches.AddRange(elseIfBranches);
			}
			if (elseBranch != null)
			{
				branches.Add(elseBranch);
			}
		}

		public bool IsTimerRunning
		{
			get { return isTimerRunning; }
		}

		public override void ExecuteAction(string arg1Value)
		{
			// A pending delayed link blocks this action, so one rule never has two timers at once.
			if (isTimerRunning)
			{
				Debug.LogError("Timer is currently running, an error has ocurred: " + ModuleObj.ID + " action[" + ModuleObj.Actions.IndexOf(this) + "]");
				return;
			}

			foreach (BranchSituationObject branch in branches)
			{
				if (ScriptEvaluator.EvaluateConditions(ParseVariables(branch.ConditionsString, arg1Value)))
				{
					// Without an arg1 of its own the branch passes the caller's arg1 on.
					string linkArg1 = branch.Arg1 != string.Empty ? ParseVariables(branch.Arg1, arg1Value) : arg1Value;
					if (branch.Delay > 0)
					{
						isTimerRunning = true;
						// Clears the flag before linking, so the linked module may run this rule
						// again.
						timerComplete = () => { isTimerRunning = false; Link(branch.Link, linkArg1); };
						TimeManager.Invoke(timerComplete, branch.Delay);
					}
					else
					{
						Link(branch.Link, linkArg1);
					}
					return;
				}
			}
		}

		public void CancelTimer()
		{
			if (isTimerRunning)
			{
				// A cancelled timer means the branch's link is never followed.
				TimeManager.CancelInvoke(timerComplete);
				isTimerRunning = false;
			}
		}

		void Link(string link, string linkArg1)
		{
			GlobalStorage.Instance.SitutationController.ExecuteLink(link, linkArg1, this);
			PrimarySituationObj.CheckIfEventsAndDelaysAreRunning();
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
