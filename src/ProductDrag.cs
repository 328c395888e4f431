using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Hands drags on a list item to the list's ScrollRect, so the list scrolls under the item.
/// </summary>
public class ProductDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public ScrollRect ParentScrollRect;

	public void OnBeginDrag(PointerEventData eventData)
	{
		ParentScrollRect.OnBeginDrag(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		ParentScrollRect.OnDrag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		ParentScrollRect.OnEndDrag(eventData);
	}
}
