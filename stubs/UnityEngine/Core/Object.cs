// Stand-in for Unity's Object (UnityEngine): identity, destroyed-is-null, Destroy, Instantiate and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		[NonSerialized] internal int instanceId = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_Name = "";

		public string name
		{
			get { return this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set
			{
				if (this is Component c && (object)c.m_GameObject != null)
				{
					c.m_GameObject.m_Name = value;
				}
				else
				{
					m_Name = value;
				}
			}
		}

		// Instantiate of an object outside any GameObject (a Material, a Texture...): a field-by-field copy.
		internal Object CloneRaw()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = ++nextId;
			o.destroyed = false;
			o.m_Name = m_Name + "(Clone)";
			return o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return CompareBaseObjects(this, (Object)other);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
			if (an && bn)
			{
				return true;
			}
			if (bn)
			{
				return a.destroyed;
			}
			if (an)
			{
				return b.destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return !CompareBaseObjects(exists, null);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null))
			{
				return;
			}
			PlayerLoop.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if ((object)go != null)
			{
				go.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));
		}

		public static Object FindObjectOfType(Type type)
		{
			// Gives the earliest-created live match; Unity names no order for which match it
			// returns.
			foreach (Object o in PlayerLoop.FindLive(type))
			{
				return o;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in PlayerLoop.FindLive(typeof(T)))
			{
				found.Add((T)o);
			}
			return found.ToArray();
		}
	}
}
