// Stand-in for the Unity engine's UI parts (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// components that only hold their values, for running the game's scripts outside Unity; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> l = new List<UnityAction>();
		public void AddListener(UnityAction call) => l.Add(call);
		public void Invoke() { foreach (var a in l.ToList()) a(); }
		// A copied button calls the copied objects its listeners were bound to.
		internal UnityEvent Copy(Dictionary<object, object> map) => new UnityEvent
		{
			l = l.Select(a => a.Target != null && map.TryGetValue(a.Target, out var n) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), n, a.Method) : a).ToList()
		};
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// Host side: whether a pointer is over a UI object.
		public bool isPointerOverGameObject;
		public GameObject currentSelectedGameObject { get; set; }
		public static EventSystem current => Object.FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);
		public bool IsPointerOverGameObject(int pointerId) => isPointerOverGameObject;
	}
}
