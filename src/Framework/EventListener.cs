using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer listener added to any object on demand: clicks and drags become calls of the public
/// delegate fields, each given the object itself.
/// </summary>
public class EventListener : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public VoidDelegate onDragBegin;
	public VectorDelegate onDrag;
	public VoidDelegate onDragEnd;

	public static EventListener Get(GameObject go)
	{
		EventListener listener = go.GetComponent<EventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventListener>();
		}
		return listener;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (onDragBegin != null)
		{
			onDragBegin(gameObject);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (onDrag != null)
		{
			onDrag(gameObject, eventData.delta);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (onDragEnd != null)
		{
			onDragEnd(gameObject);
		}
	}
}
