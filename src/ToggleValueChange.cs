using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Raises ValueChange on every change of its Toggle, and LongPress when the Toggle is held down.
/// </summary>
public class ToggleValueChange : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public delegate void ToggleValueChangeEventHandler(Toggle tog);
	public event ToggleValueChangeEventHandler ValueChange;

	public delegate void LongPressEventHandler(Toggle tog);
	public event LongPressEventHandler LongPress;

	/// <summary>
	/// Seconds of holding that make a long press.
	/// </summary>
	public float LongPressTime = 1f;

	Toggle tog;
	bool IsDown = false;
	float DownTime;

	void Awake()
	{
		tog = GetComponent<Toggle>();
		tog.onValueChanged.AddListener(delegate(bool isOn)
		{
			if (ValueChange != null)
			{
				ValueChange(tog);
			}
		});
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		IsDown = true;
		DownTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		IsDown = false;
	}

	void Update()
	{
		if (IsDown && Time.time - DownTime >= LongPressTime)
		{
			// Raised once a hold.
			IsDown = false;
			if (LongPress != null && tog.interactable)
			{
				LongPress(tog);
			}
		}
	}
}
