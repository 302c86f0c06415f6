using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click listener for rows inside a ScrollRect: drags on the row are handed on to the drag
/// handlers of its parents (the scroll view), and a press that turned into a drag is no click.
/// </summary>
public class EventListenerScroll : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public EventListener.VoidDelegate onClick;

	private bool m_Dragged;

	public static EventListenerScroll Get(GameObject go)
	{
		EventListenerScroll listener = go.GetComponent<EventListenerScroll>();
		if (listener == null)
		{
			listener = go.AddComponent<EventListenerScroll>();
		}
		return listener;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_Dragged = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!m_Dragged && onClick != null)
		{
			onClick(gameObject);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		m_Dragged = true;
		foreach (IBeginDragHandler handler in ParentHandlers<IBeginDragHandler>())
		{
			handler.OnBeginDrag(eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		foreach (IDragHandler handler in ParentHandlers<IDragHandler>())
		{
			handler.OnDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		foreach (IEndDragHandler handler in ParentHandlers<IEndDragHandler>())
		{
			handler.OnEndDrag(eventData);
		}
	}

	/// <summary>
	/// The handlers of type T on the nearest parent that has any.
	/// </summary>
	private System.Collections.Generic.List<T> ParentHandlers<T>() where T : class
	{
		System.Collections.Generic.List<T> handlers = new System.Collections.Generic.List<T>();
		for (Transform t = transform.parent; t != null && handlers.Count == 0; t = t.parent)
		{
			foreach (MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
			{
				T handler = behaviour as T;
				if (handler != null)
				{
					handlers.Add(handler);
				}
			}
		}
		return handlers;
	}
}
