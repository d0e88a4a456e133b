// Stand-in for Unity's message dispatch (UnityEngine): finds Awake, Update, SendMessage targets... by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class MessageTable
	{
		static readonly Dictionary<Type, MessageTable> tables = new Dictionary<Type, MessageTable>();
		static readonly Dictionary<(Type, string), MethodInfo[]> candidates = new Dictionary<(Type, string), MethodInfo[]>();

		internal readonly MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit;

		MessageTable(Type t)
		{
			Awake = Find(t, "Awake");
			OnEnable = Find(t, "OnEnable");
			Start = Find(t, "Start");
			FixedUpdate = Find(t, "FixedUpdate");
			Update = Find(t, "Update");
			LateUpdate = Find(t, "LateUpdate");
			OnGUI = Find(t, "OnGUI");
			OnDisable = Find(t, "OnDisable");
			OnDestroy = Find(t, "OnDestroy");
			OnApplicationQuit = Find(t, "OnApplicationQuit");
		}

		internal static MessageTable For(Type t)
		{
			if (!tables.TryGetValue(t, out MessageTable table))
			{
				table = new MessageTable(t);
				tables[t] = table;
			}
			return table;
		}

		// Methods of that name with at most one parameter, any access, declared in the class or a base below MonoBehaviour, most derived first.
		static MethodInfo[] Candidates(Type t, string name)
		{
			if (!candidates.TryGetValue((t, name), out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(object); b = b.BaseType)
				{
					foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						{
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				candidates[(t, name)] = found;
			}
			return found;
		}

		internal static MethodInfo Find(Type t, string name)
		{
			foreach (MethodInfo m in Candidates(t, name))
			{
				if (m.GetParameters().Length == 0)
				{
					return m;
				}
			}
			return null;
		}

		// With a value, a one-parameter method that takes it is preferred; otherwise the parameterless one.
		internal static MethodInfo FindSend(Type t, string name, object value)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in Candidates(t, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					zero ??= m;
				}
				else if (one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
				{
					one = m;
				}
			}
			return value != null ? one ?? zero : zero ?? one;
		}

		internal static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0)
			{
				return null;
			}
			Type pt = ps[0].ParameterType;
			return new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
		}

		// Runs a message; an exception is logged and the caller goes on, as in Unity.
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
		{
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, mb);
			}
			catch (Exception e)
			{
				Debug.LogException(e, mb);
			}
			return null;
		}
	}
}
