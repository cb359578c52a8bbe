// Stand-in for UnityEngine.UI.Slider: a value kept between minValue and maxValue; a change invokes onValueChanged. A
// press or drag on it (left to right) takes the value from where the pointer stands along it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable, IDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			OnDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			Canvas canvas = GetComponentInParent<Canvas>();
			Camera eventCamera = canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
			var rectTransform = (RectTransform)transform;
			Vector2 local;
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()
				|| !RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventCamera, out local))
				return;
			Rect rect = rectTransform.rect;
			// The value is taken from the pointer's place across the slider's own rectangle;
			// Unity's Slider measures along its handle or fill area, follows its direction and
			// rounds when wholeNumbers is set.
			Set(Mathf.Lerp(m_MinValue, m_MaxValue, (local.x - rect.xMin) / rect.width));
		}

		void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			onValueChanged.Invoke(newValue);
		}
	}
}
