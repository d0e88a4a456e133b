// Stand-in for Unity's InputField (UnityEngine.UI): while focused it takes Input.inputString each frame; Return ends a single-line edit, Escape cancels it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler, IPointerClickHandler
	{
		public enum ContentType
		{
			Standard,
			Autocorrected,
			IntegerNumber,
			DecimalNumber,
			Alphanumeric,
			Name,
			EmailAddress,
			Password,
			Pin,
			Custom
		}

		public enum LineType
		{
			SingleLine,
			MultiLineSubmit,
			MultiLineNewline
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField]
		protected Text m_TextComponent;
		[SerializeField]
		protected Graphic m_Placeholder;
		[SerializeField]
		private ContentType m_ContentType = ContentType.Standard;
		[SerializeField]
		private LineType m_LineType = LineType.SingleLine;
		[SerializeField]
		private int m_CharacterLimit;
		[SerializeField]
		private SubmitEvent m_EndEdit = new SubmitEvent();
		[SerializeField]
		private OnChangeEvent m_OnValueChange = new OnChangeEvent();
		[SerializeField]
		protected string m_Text = string.Empty;

		[NonSerialized]
		private bool m_AllowInput;
		[NonSerialized]
		private bool m_ShouldActivateNextUpdate;
		[NonSerialized]
		private bool m_WasCanceled;
		[NonSerialized]
		private string m_OriginalText = string.Empty;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public bool isFocused { get { return m_AllowInput; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
				{
					newText = newText.Substring(0, m_CharacterLimit);
				}
				if (m_Text == newText)
				{
					return;
				}
				m_Text = newText;
				m_OnValueChange.Invoke(m_Text);
				UpdateLabel();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		// Shows the text (starred for passwords) in the text component, and the placeholder only while empty.
		private void UpdateLabel()
		{
			if (m_TextComponent != null)
			{
				m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
			}
			if (m_Placeholder != null)
			{
				m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
			}
		}

		public void ActivateInputField()
		{
			// Unity also refuses focus when the text component or its font is missing; this stub
			// checks neither.
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			m_ShouldActivateNextUpdate = true;
		}

		// Focus comes one frame late, as in Unity.
		protected virtual void LateUpdate()
		{
			if (!m_ShouldActivateNextUpdate)
			{
				return;
			}
			m_ShouldActivateNextUpdate = false;
			if (isFocused)
			{
				return;
			}
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
			m_AllowInput = true;
			m_WasCanceled = false;
			m_OriginalText = m_Text;
		}

		public void DeactivateInputField()
		{
			if (!m_AllowInput)
			{
				return;
			}
			m_AllowInput = false;
			if (m_WasCanceled)
			{
				text = m_OriginalText;
			}
			m_EndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				ActivateInputField();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			if (!isFocused)
			{
				m_ShouldActivateNextUpdate = true;
			}
		}

		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (!isFocused)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				m_WasCanceled = true;
				DeactivateInputField();
			}
			else if (!multiLine && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
			{
				DeactivateInputField();
			}
			else
			{
				// Typed text comes from Input.inputString, with '\b' as backspace; Unity instead
				// pops the frame's IMGUI key events and handles each key.
				foreach (char c in Input.inputString)
				{
					if (!ProcessChar(c))
					{
						break;
					}
				}
			}
			eventData.Use();
		}

		// Returns false once editing has ended.
		private bool ProcessChar(char c)
		{
			if (c == '\b')
			{
				if (m_Text.Length > 0)
				{
					text = m_Text.Substring(0, m_Text.Length - 1);
				}
				return true;
			}
			if (c == '\n' || c == '\r')
			{
				if (m_LineType != LineType.MultiLineNewline)
				{
					DeactivateInputField();
					return false;
				}
				c = '\n';
			}
			else if (!IsValidChar(c))
			{
				return true;
			}
			// Appends at the end, as there is no caret; Unity inserts at the caret and replaces
			// any selection.
			text = m_Text + c;
			return true;
		}

		private bool IsValidChar(char c)
		{
			switch (m_ContentType)
			{
				case ContentType.IntegerNumber:
				case ContentType.Pin:
					return char.IsDigit(c) || (c == '-' && m_Text.Length == 0);
				case ContentType.DecimalNumber:
					return char.IsDigit(c) || (c == '.' && !m_Text.Contains(".")) || (c == '-' && m_Text.Length == 0);
				// Any Unicode letter or digit passes; Unity's alphanumeric check accepts only
				// ASCII A–Z, a–z and 0–9.
				case ContentType.Alphanumeric:
					return char.IsLetterOrDigit(c);
				default:
					return !char.IsControl(c);
			}
		}
	}
}
