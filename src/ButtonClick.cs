using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Raises ButtonOnClick with its Button when the Button is clicked.
/// </summary>
public class ButtonClick : MonoBehaviour
{
	public delegate void ButtonClickEventHandler(Button btn);
	public event ButtonClickEventHandler ButtonOnClick;

	void Awake()
	{
		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(delegate()
		{
			if (ButtonOnClick != null)
			{
				ButtonOnClick(btn);
			}
		});
	}
}
