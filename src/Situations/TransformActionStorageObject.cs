/*
 * Collects target values per axis for position, rotation and scale, each with a flag set only by
 * that axis's setter. The three Get methods merge those values with a transform's current ones, so
 * any axis that was not set passes through unchanged. Position and rotation can each be read in
 * local or world space, while scale always uses localScale. The change-enabled properties are true
 * only when at least one axis of their channel was set, so callers can skip the others.
 */
using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Position, rotation and scale values of a tween or unique element action. Only the axes that
	/// were set change; the others keep the transform's current value.
	/// </summary>
	public class TransformActionStorageObject
	{
		Vector3 pos = Vector3.zero;
		Vector3 rot = Vector3.zero;
		Vector3 scale = Vector3.one;

		bool wasRotXSet = false;
		bool wasRotYSet = false;
		bool wasRotZSet = false;
		bool wasScaleXSet = false;
		bool wasScaleYSet = false;
		bool wasScaleZSet = false;

		public bool WasPosXSet { get; private set; }
		public bool WasPosYSet { get; private set; }
		public bool WasPosZSet { get; private set; }
		public bool IsPosLocal { get; private set; }
		public bool IsRotLocal { get; private set; }

		public bool IsPosChangeEnabled { get { return WasPosXSet || WasPosYSet || WasPosZSet; } }
		public bool IsRotChangeEnabled { get { return wasRotXSet || wasRotYSet || wasRotZSet; } }
		public bool IsScaleChangeEnabled { get { return wasScaleXSet || wasScaleYSet || wasScaleZSet; } }
		public bool IsAnyChangeEnabled { get { return IsPosChangeEnabled || IsRotChangeEnabled || IsScaleChangeEnabled; } }

		public TransformActionStorageObject()
		{
		}

		public void SetPosX(float x) { pos.x = x; WasPosXSet = true; }
		public void SetPosY(float y) { pos.y = y; WasPosYSet = true; }
		public void SetPosZ(float z) { pos.z = z; WasPosZSet = true; }
		public void SetRotX(float x) { rot.x = x; wasRotXSet = true; }
		public void SetRotY(float y) { rot.y = y; wasRotYSet = true; }
		public void SetRotZ(float z) { rot.z = z; wasRotZSet = true; }
		public void SetScaleX(float x) { scale.x = x; wasScaleXSet = true; }
		public void SetScaleY(float y) { scale.y = y; wasScaleYSet = true; }
		public void SetScaleZ(float z) { scale.z = z; wasScaleZSet = true; }
		public void SetPosLocal(bool local) { IsPosLocal = local; }
		public void SetRotLocal(bool local) { IsRotLocal = local; }

		public Vector3 GetNewPosBasedOnTransform(Transform t)
		{
			// Example: with only SetPosY(2) called and the transform at (5, 0, 1), the result is
			// (5, 2, 1).
			Vector3 current = IsPosLocal ? t.localPosition : t.position;
			return new Vector3(WasPosXSet ? pos.x : current.x, WasPosYSet ? pos.y : current.y, WasPosZSet ? pos.z : current.z);
		}

		public Vector3 GetNewRotBasedOnTransform(Transform t)
		{
			// Unity reports euler angles between 0 and 360, so an unset axis comes back in that
			// form; for example, an angle set as -30 is read as 330.
			Vector3 current = IsRotLocal ? t.localEulerAngles : t.eulerAngles;
			return new Vector3(wasRotXSet ? rot.x : current.x, wasRotYSet ? rot.y : current.y, wasRotZSet ? rot.z : current.z);
		}

		public Vector3 GetNewScaleBasedOnTransform(Transform t)
		{
			// Scale ignores both local flags; an unset axis keeps localScale, never the default of
			// one.
			Vector3 current = t.localScale;
			return new Vector3(wasScaleXSet ? scale.x : current.x, wasScaleYSet ? scale.y : current.y, wasScaleZSet ? scale.z : current.z);
		}
	}
}
