// Stand-in for Unity's Instantiate (UnityEngine): copies a hierarchy and its serialized fields the way Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (original is null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src is null)
			{
				return original.CloneRaw();
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy = PlayerLoop.Build(() =>
			{
				GameObject root = CopyHierarchy(src.m_Transform, null, map, sources);
				root.name = src.name + "(Clone)";
				foreach (Component c in sources)
				{
					CopyFields(c, map[c], c.GetType(), map, 0);
				}
				if (setPose)
				{
					root.m_Transform.position = position;
					root.m_Transform.rotation = rotation;
				}
				return root;
			});
			return ReferenceEquals(original, src) ? copy : (Object)map[original];
		}

		static GameObject CopyHierarchy(Transform src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject s = src.m_GameObject;
			GameObject go = new GameObject(s.name);
			go.tag = s.tag;
			go.layer = s.layer;
			map[s] = go;
			foreach (Component c in s.components.ToArray())
			{
				map[c] = go.AddComponentInternal(c.GetType());
				sources.Add(c);
			}
			if (parent is not null)
			{
				go.m_Transform.SetParent(parent, false);
			}
			go.SetActive(s.activeSelf);
			foreach (Transform child in src.children.ToArray())
			{
				CopyHierarchy(child, go.m_Transform, map, sources);
			}
			return go;
		}

		// Game types: public or [SerializeField] fields; engine types: every field but [NonSerialized] bookkeeping.
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType))
					{
						continue;
					}
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
					{
						continue;
					}
					if (TryCopy(f.GetValue(src), map, depth, out object value))
					{
						f.SetValue(dst, value);
					}
				}
			}
		}

		static bool TryCopy(object value, Dictionary<object, object> map, int depth, out object result)
		{
			result = value;
			// A null field stays null in the copy, while Unity's serializer gives a null field of
			// a serializable plain class a new empty instance.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return true;
			}
			if (value is Object o)
			{
				if (map.TryGetValue(o, out object copy))
				{
					result = copy;
				}
				return true;
			}
			Type vt = value.GetType();
			if (value is Array array)
			{
				Array a = Array.CreateInstance(vt.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					a.SetValue(TryCopy(array.GetValue(i), map, depth, out object e) ? e : null, i);
				}
				result = a;
				return true;
			}
			if (value is IList list && IsList(vt))
			{
				IList l = (IList)Activator.CreateInstance(vt);
				foreach (object item in list)
				{
					l.Add(TryCopy(item, map, depth, out object e) ? e : null);
				}
				result = l;
				return true;
			}
			if (depth >= MaxDepth || !SerializableClass(vt))
			{
				return false;
			}
			// The copy takes the value's runtime type, while Unity's serializer copies a plain
			// class field by its declared type unless the field is marked SerializeReference.
			object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true)
				: RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(value, n, vt, map, depth + 1);
			result = n;
			return true;
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Element(t.GetElementType());
			}
			if (IsList(t))
			{
				return Element(t.GetGenericArguments()[0]);
			}
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || SerializableClass(t);
		}

		static bool Element(Type t)
		{
			return !t.IsArray && !IsList(t) && Serializable(t);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}
	}
}
