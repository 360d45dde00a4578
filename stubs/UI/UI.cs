// Stand-in for the Unity engine: UnityEngine.UI (graphics, texts, images, buttons, sliders, input fields, dropdowns).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetNativeSize() { }
	}
	public class MaskableGraphic : Graphic
	{
	}
	public class Text : MaskableGraphic
	{
		public string text = "";
	}
	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public Sprite sprite;
		public Type type;
		/// <summary>
		/// Empty in this stub; Unity's Image sizes the RectTransform to the sprite's pixel size.
		/// </summary>
		public override void SetNativeSize() { }
	}

	public class Selectable : UIBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
	{
		bool m_Interactable = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		/// <summary>
		/// Ignores CanvasGroups; Unity's version is also false when a parent CanvasGroup disallows
		/// interaction.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }
		public virtual void Select() { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Fires for any mouse button in this stub; Unity's Button returns early unless the left
		/// button was clicked.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn;
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
		/// <summary>
		/// Any mouse button flips the value here; Unity's Toggle reacts to the left button only.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		/// <summary>
		/// These are plain fields, so changing them leaves value unclamped; Unity's setters clamp
		/// it again.
		/// </summary>
		public float minValue = 0f, maxValue = 1f;
		public bool wholeNumbers;
		float m_Value;
		public float value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}
		void Set(float v, bool notify)
		{
			float lo = Math.Min(minValue, maxValue), hi = Math.Max(minValue, maxValue);
			v = Math.Max(lo, Math.Min(hi, v));
			if (wholeNumbers) v = (float)Math.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (notify) onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public int characterLimit;
		public Text textComponent;
		public Graphic placeholder;
		string m_Text = "";
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}
		public DropdownEvent onValueChanged = new DropdownEvent();
		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		int m_Value;
		public int value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}
		void Set(int v, bool notify)
		{
			if (options.Count > 0) v = Math.Max(0, Math.Min(options.Count - 1, v));
			if (m_Value == v) return;
			m_Value = v;
			RefreshShownValue();
			if (notify) onValueChanged.Invoke(v);
		}
		public void RefreshShownValue()
		{
			if (captionText != null && m_Value >= 0 && m_Value < options.Count) captionText.text = options[m_Value].text;
		}
	}
}
