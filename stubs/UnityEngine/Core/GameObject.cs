// Stand-in for Unity's GameObject (UnityEngine): active state, components, tag, layer, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool activeSelfFlag = true;
		[NonSerialized] internal bool activeCached = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroyOnLoad;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = PlayerLoop.BuildingAsset;
			PlayerLoop.Register(this);
			AddComponentInternal(typeof(Transform));
			if (components != null)
			{
				foreach (Type t in components)
				{
					AddComponent(t);
				}
			}
		}

		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any number is accepted here, unlike Unity, which only allows layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeCached; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted in this stub, unlike Unity, which throws when the tag is not
			// defined in the project's tags.
			set { m_Tag = value; }
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
			{
				return;
			}
			activeSelfFlag = value;
			PlayerLoop.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			// DisallowMultipleComponent is not checked here, so a second copy of the component is
			// added, while Unity refuses to add it.
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) is null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = AddComponentInternal(componentType);
			PlayerLoop.Activate(c);
			return c;
		}

		// Creates and attaches the component with no messages; a RectTransform replaces the Transform.
		internal Component AddComponentInternal(Type type)
		{
			if (m_Transform is not null && type.IsInstanceOfType(m_Transform))
			{
				return m_Transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			if (c is Transform t)
			{
				if (m_Transform is null)
				{
					components.Add(t);
				}
				else
				{
					m_Transform.ReplaceWith(t);
				}
				m_Transform = t;
			}
			else
			{
				components.Add(c);
			}
			PlayerLoop.Register(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Collect<T>(typeof(T), false, false, true).ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> found = Collect<T>(typeof(T), true, includeInactive, false);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Collect<T>(typeof(T), true, includeInactive, true).ToArray();
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t is not null; t = t.m_Parent)
			{
				Component c = t.m_GameObject.activeCached ? t.m_GameObject.GetComponent(type) : null;
				if (c is not null)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		// Depth-first over this object (and its children), skipping inactive objects unless asked.
		List<T> Collect<T>(Type type, bool children, bool includeInactive, bool all)
		{
			List<T> found = new List<T>();
			CollectInto(this, type, children, includeInactive, all, found);
			return found;
		}

		static void CollectInto<T>(GameObject go, Type type, bool children, bool includeInactive, bool all, List<T> found)
		{
			if (!includeInactive && children && !go.activeCached)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (type.IsInstanceOfType(c))
				{
					found.Add((T)(object)c);
					if (!all)
					{
						return;
					}
				}
			}
			if (children)
			{
				foreach (Transform child in go.m_Transform.children)
				{
					CollectInto(child.m_GameObject, type, true, includeInactive, all, found);
					if (!all && found.Count > 0)
					{
						return;
					}
				}
			}
		}

		public void SendMessage(string methodName)
		{
			PlayerLoop.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			PlayerLoop.SendMessage(this, methodName, value, options);
		}

		// A name, or a path with '/' ("/Root/Child" starts at a root); active objects only.
		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in PlayerLoop.gameObjects)
			{
				if (go.destroyed || go.isAsset || !go.activeCached || go.name != parts[0] || (rootOnly && go.m_Transform.m_Parent is not null))
				{
					continue;
				}
				Transform t = parts.Length > 1 ? go.m_Transform.Find(parts[1]) : go.m_Transform;
				if (t is not null && t.m_GameObject.activeCached)
				{
					return t.m_GameObject;
				}
			}
			return null;
		}
	}
}
