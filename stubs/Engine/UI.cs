// Stand-in for the engine's UI components (Text, Image, Button, Toggle) and UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		float fill = 1f;
		public Sprite sprite;
		public Type type;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		internal bool Clickable => interactable && isActiveAndEnabled;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
		public void Click()
		{
			if (!Clickable) return;
			try { onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
		}
	}

	public class Toggle : Selectable
	{
		bool on = true;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		public bool isOn
		{
			get => on;
			// Setting isOn here only stores the value and raises onValueChanged; Unity's Toggle
			// also notifies its ToggleGroup and updates its checkmark graphic.
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
		public void Click()
		{
			if (!Clickable) return;
			try { isOn = !isOn; } catch (Exception e) { Debug.LogException(e); }
		}
	}
}
