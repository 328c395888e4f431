using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Colours its Graphic: PressedColor while pressed, NormalColor otherwise.
/// </summary>
public class ColorAnim : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Color NormalColor = Color.black;
	public Color PressedColor = Color.gray;
	/// <summary>
	/// The Graphic to colour; the first one on this object or below it when left empty.
	/// </summary>
	public Graphic Target;

	bool IsPressed = false;

	void Awake()
	{
		if (Target == null)
		{
			Target = GetComponentInChildren<Graphic>();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		IsPressed = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		IsPressed = false;
	}

	void Update()
	{
		Target.color = IsPressed ? PressedColor : NormalColor;
	}
}
