// Stand-in for Unity's Matrix4x4 (UnityEngine): the identity matrix that GUI.matrix holds (mRowColumn fields).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m11, m22, m33;

		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }
	}
}
