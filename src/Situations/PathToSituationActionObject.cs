/*
 * Walks a character, found by its substituted name, toward a destination built from its own
 * position. Any axis flagged in the data is replaced by the stored position plus the optional
 * relativeTo element's position. The action is skipped when onlyIfNamed meets a blank name, or
 * when onlyIfAlive meets a dead character. SetupEvents ties the onComplete and onPathNodeReached
 * events to the controller's own events, whose handlers raise them through HandleEventOccurring.
 * On arrival, the optional facing is applied once by a handler that removes itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Walks a character to a position and raises onComplete on arrival, and onPathNodeReached
	/// (with the node's name) at each path node on the way.
	/// </summary>
	public class PathToSituationActionObject : SituationActionObjectWithEvents
	{
		public const string SHORT_NAME = "pathTo";

		private const string EVENT_ON_COMPLETE = "onComplete";
		private const string EVENT_ON_PATH_NODE_REACHED = "onPathNodeReached";

		Vector3 pos;
		/// <summary>
		/// An axis whose flag is false keeps the character's current coordinate, so unflagged axes
		/// do not move.
		/// </summary>
		bool hasPosX, hasPosY, hasPosZ;
		bool hasEndFacingLeft;
		bool endFacingLeft;
		bool hasRelativeTo;
		string relativeTo;
		bool onlyIfAlive;
		bool onlyIfNamed;
		List<PathNode> pathNodes;
		// onlyIfAlive arrives true unless the data turns it off, so the has* flags are not needed.

		public PathToSituationActionObject(string id, string name, Vector3 pos, bool hasPosX, bool hasPosY, bool hasPosZ, bool hasEndFacingLeft, bool endFacingLeft, bool hasRelativeTo, string relativeTo, bool hasOnlyIfAlive, bool hasOnlyIfNamed, bool onlyIfAlive, bool onlyIfNamed, List<PathNode> pathNodes) : base(id)
		{
			targetName = name;
			this.pos = pos;
			this.hasPosX = hasPosX;
			this.hasPosY = hasPosY;
			this.hasPosZ = hasPosZ;
			this.hasEndFacingLeft = hasEndFacingLeft;
			this.endFacingLeft = endFacingLeft;
			this.hasRelativeTo = hasRelativeTo;
			this.relativeTo = relativeTo;
			this.onlyIfAlive = onlyIfAlive;
			this.onlyIfNamed = onlyIfNamed;
			this.pathNodes = pathNodes;
		}

		public override object GetEvaluatedTarget(string arg1Value)
		{
			// Returns null when no element has the substituted name, or when that element has no
			// MovementComplexController.
			GameObject targetObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(ParseVariables(targetName, arg1Value));
			return targetObj != null ? targetObj.GetComponent<MovementComplexController>() : null;
		}

		public override bool CanAttachEvent(string arg1Value)
		{
			// Applies the same blank-name test that makes ExecuteAction return early.
			return !(onlyIfNamed && ParseVariables(targetName, arg1Value).Trim() == string.Empty);
		}

		public override void ExecuteAction(string arg1Value)
		{
			string evaluatedName = ParseVariables(targetName, arg1Value);
			if (onlyIfNamed && evaluatedName.Trim() == string.Empty)
			{
				return;
			}

			MovementComplexController mcc = GetEvaluatedTarget(arg1Value) as MovementComplexController;
			if (mcc == null)
			{
				Debug.LogError("Could not find a MovementComplexController on:" + evaluatedName + "(module: " + ModuleObj.ID + ", action " + ModuleObj.Actions.IndexOf(this) + ")");
				return;
			}

			if (onlyIfAlive && IsDead(mcc.gameObject, evaluatedName))
			{
				return;
			}

			// Example: character at (3, 0, 5), only hasPosX set with pos.x 2, relativeTo at (10,
			// 0, 0) gives dest (12, 0, 5). If relativeTo is missing, the offset stays zero and pos
			// is used as an absolute position.
			Vector3 dest = mcc.transform.position;
			Vector3 offset = Vector3.zero;
			if (hasRelativeTo)
			{
				GameObject relativeToObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(ParseVariables(relativeTo, arg1Value));
				if (relativeToObj != null)
				{
					offset = relativeToObj.transform.position;
				}
				else
				{
					Debug.LogError("Could not find relativeTo element:" + relativeTo);
				}
			}
			if (hasPosX)
			{
				dest.x = pos.x + offset.x;
			}
			if (hasPosY)
			{
				dest.y = pos.y + offset.y;
			}
			if (hasPosZ)
			{
				dest.z = pos.z + offset.z;
			}

			if (hasEndFacingLeft)
			{
				// Removing before adding keeps a repeated execution from stacking two facing
				// handlers on the same controller.
				mcc.OnTargetReached -= FaceOnArrival;
				mcc.OnTargetReached += FaceOnArrival;
			}

			// The phase change in SetTargetPos clears path nodes, so they are set after it.
			mcc.SetTargetPos(dest);
			if (pathNodes != null)
			{
				mcc.SetPathNodes(pathNodes);
			}
		}

		bool IsDead(GameObject targetObj, string evaluatedName)
		{
			Attackable attackable = targetObj.GetComponent<Attackable>();
			if (attackable != null && attackable.IsDead)
			{
				return true;
			}
			// Builds the variable name with its first letter upper-cased, so "rita" checks
			// "RitaIsDead". The variable counts only if it was set and is true.
			string capName = evaluatedName.Substring(0, 1).ToUpper() + evaluatedName.Substring(1);
			VariableObject deadVariable = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndexCustom(capName + "IsDead", false);
			return deadVariable != null && deadVariable.WasSet && deadVariable.GetValBoolean();
		}

		void FaceOnArrival(MovementComplexController mcc)
		{
			// Unsubscribes itself first, so the facing is forced only on the next arrival and not
			// on later ones.
			mcc.OnTargetReached -= FaceOnArrival;
			mcc.ForceFaceDirection(endFacingLeft);
		}

		protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
		{
			MovementComplexController mcc = evaluatedTarget as MovementComplexController;
			if (mcc == null)
			{
				Debug.LogError("PathTo target not found:" + targetName);
				return;
			}

			// Other event names are logged as errors and attach nothing.
			if (eventType == EVENT_ON_COMPLETE)
			{
				if (addListener)
				{
					mcc.OnTargetReached += TargetReached;
				}
				else
				{
					mcc.OnTargetReached -= TargetReached;
				}
			}
			else if (eventType == EVENT_ON_PATH_NODE_REACHED)
			{
				if (addListener)
				{
					mcc.OnPathNodeReached += PathNodeReached;
				}
				else
				{
					mcc.OnPathNodeReached -= PathNodeReached;
				}
			}
			else
			{
				Debug.LogError("Event Not Implemented:" + eventType);
			}
		}

		void TargetReached(MovementComplexController mcc)
		{
			HandleEventOccurring(EVENT_ON_COMPLETE, string.Empty);
		}

		void PathNodeReached(MovementComplexController mcc, PathNode node)
		{
			// The node's name becomes the arg1 of the linked module.
			HandleEventOccurring(EVENT_ON_PATH_NODE_REACHED, node.name);
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
