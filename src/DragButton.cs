using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A button that can be dragged around the screen; ButtonClick is raised on a click without a drag.
/// </summary>
public class DragButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public delegate void ClickEventHandler();
	public event ClickEventHandler ButtonClick;

	bool IsDrag = false;

	void Awake()
	{
		Button btn = GetComponent<Button>();
		if (btn != null)
		{
			btn.onClick.AddListener(Click);
		}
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

	public void OnPointerUp(PointerEventData eventData)
	{
		// With a Button the click comes through its onClick instead.
		if (GetComponent<Button>() == null)
		{
			Click();
		}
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
