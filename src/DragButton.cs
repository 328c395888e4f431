using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A button that can be dragged around the screen; ButtonClick is raised on a click without a drag.
/// </summary>
public class DragButton : MonoBehaviour, IPointerDownHandler, IDragHandler
{
	public delegate void ClickEventHandler();
	public event ClickEventHandler ButtonClick;

	bool IsDrag = false;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(Click);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		IsDrag = false;
	}

	public void OnDrag(PointerEventData eventData)
	{
		IsDrag = true;
		((RectTransform)transform).anchoredPosition += eventData.delta;
	}

	void Click()
	{
		if (!IsDrag && ButtonClick != null)
		{
			ButtonClick();
		}
		IsDrag = false;
	}
}
