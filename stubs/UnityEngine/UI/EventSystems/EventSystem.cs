// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current selection and, each Update, the active input module's Process().
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

		static EventSystem()
		{
			PlayerLoop.Resetting += () => m_EventSystems.Clear();
		}

		[NonSerialized]
		private List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();
		[NonSerialized]
		private BaseInputModule m_CurrentInputModule;

		[SerializeField]
		private GameObject m_FirstSelected;
		[SerializeField]
		private bool m_sendNavigationEvents = true;

		[NonSerialized]
		private GameObject m_CurrentSelected;
		[NonSerialized]
		private bool m_SelectionGuard;
		[NonSerialized]
		private BaseEventData m_DummyData;

		public static EventSystem current
		{
			get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
			set
			{
				if (m_EventSystems.Remove(value))
				{
					m_EventSystems.Insert(0, value);
				}
			}
		}

		public bool sendNavigationEvents
		{
			get { return m_sendNavigationEvents; }
			set { m_sendNavigationEvents = value; }
		}

		public GameObject firstSelectedGameObject
		{
			get { return m_FirstSelected; }
			set { m_FirstSelected = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		// Unity 5.x keeps this only for old code and always answers null.
		[System.Obsolete("lastSelectedGameObject is no longer supported")]
		public GameObject lastSelectedGameObject
		{
			get { return null; }
		}

		public void UpdateModules()
		{
			m_SystemInputModules = new List<BaseInputModule>(GetComponents<BaseInputModule>());
			m_SystemInputModules.RemoveAll(module => !module.IsActive());
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected == m_CurrentSelected)
			{
				m_SelectionGuard = false;
				return;
			}
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			if (m_DummyData == null)
			{
				m_DummyData = new BaseEventData(this);
			}
			SetSelectedGameObject(selected, m_DummyData);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = null;
			}
			m_EventSystems.Remove(this);
			base.OnDisable();
		}

		private void TickModules()
		{
			foreach (BaseInputModule module in m_SystemInputModules)
			{
				if (module != null)
				{
					module.UpdateModule();
				}
			}
		}

		private void ChangeEventModule(BaseInputModule module)
		{
			if (m_CurrentInputModule == module)
			{
				return;
			}
			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.DeactivateModule();
			}
			if (module != null)
			{
				module.ActivateModule();
			}
			m_CurrentInputModule = module;
		}

		protected virtual void Update()
		{
			if (current != this)
			{
				return;
			}
			TickModules();

			bool changedModule = false;
			foreach (BaseInputModule module in m_SystemInputModules)
			{
				if (module.IsModuleSupported() && module.ShouldActivateModule())
				{
					if (m_CurrentInputModule != module)
					{
						ChangeEventModule(module);
						changedModule = true;
					}
					break;
				}
			}

			if (m_CurrentInputModule == null)
			{
				foreach (BaseInputModule module in m_SystemInputModules)
				{
					if (module.IsModuleSupported())
					{
						ChangeEventModule(module);
						changedModule = true;
						break;
					}
				}
			}

			if (!changedModule && m_CurrentInputModule != null)
			{
				m_CurrentInputModule.Process();
			}
		}
	}
}
