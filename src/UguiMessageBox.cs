/*
 * A modal message box built from the MessageBoxCanvas prefab. The static Show overloads create a
 * box only while IsShow is false, so a request made while a box is open is dropped. ShowBox closes
 * any waiting box, fills in the text, picks the one- or two-button row and slides the box to y=0.
 * Each button slides the box up to 500, then destroys it, clears IsShow and raises
 * MessageBoxButtonClick with the button pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UguiMessageBox : MonoBehaviour 
{
	public delegate void MessageBoxButtonEventArgs(UguiMessageButton MessageButton);
	public event MessageBoxButtonEventArgs MessageBoxButtonClick;

	/// <summary>
	/// Static and shared by all boxes. It is set in ShowBox and cleared only after a button's
	/// slide-out ends.
	/// </summary>
	public static bool IsShow = false;

	public Text TitleText;
	public Text Message;

	public RectTransform ContentBox;

	public GameObject ButtonListDouble;
	public GameObject ButtonListOne;

	public void ShowBox(string title,string message,UguiMessageButtonStyle messagebuttonStyle)
	{
		// An open waiting box is closed first so it cannot stay over the message.
		UguiWaitingBox.Close ();

		IsShow = true;

		TitleText.text = title;
		Message.text = message;

		// Any other style value leaves both button rows as the prefab has them.
		switch (messagebuttonStyle) 
		{
		case UguiMessageButtonStyle.Ok:

			ButtonListDouble.SetActive(false);
			ButtonListOne.SetActive(true);

			break;

		case UguiMessageButtonStyle.OkAndCanel:

			ButtonListDouble.SetActive(true);
			ButtonListOne.SetActive(false);

			break;
		}

		ContentBox.DOLocalMoveY (0.0f, 0.2f, true);
	}
	
	public void CanelButton_Click()
	{
		ContentBox.DOLocalMoveY (500.0f, 0.2f, true).OnComplete (delegate() 
		                                                         {
			Destroy(transform.gameObject);
			// IsShow is cleared before the handler runs, so the handler can open a new box.
			IsShow = false;
			
			if (MessageBoxButtonClick != null) 
			{
				MessageBoxButtonClick(UguiMessageButton.Canel);
			}
		});
	}
	
	public void OkButton_Click()
	{
		ContentBox.DOLocalMoveY (500.0f, 0.2f, true).OnComplete (delegate() 
		                                                         {
			Destroy(transform.gameObject);
			IsShow = false;
			
			if (MessageBoxButtonClick != null) 
			{
				MessageBoxButtonClick(UguiMessageButton.Ok);
			}
		});
	}
	
	public static void Show(string title,string message)
	{
		if (!IsShow) 
		{
			GameObject MsgBox = Instantiate(Resources.Load("MessageBoxCanvas")) as GameObject;
			MsgBox.name = "MessageBoxCanvas";
			MsgBox.GetComponent<UguiMessageBox>().ShowBox(title,message,UguiMessageButtonStyle.Ok);
		}
	}
	
	public static void Show(string title,string message,UguiMessageButtonStyle messagebuttonStyle)
	{
		if (!IsShow) 
		{
			GameObject MsgBox = Instantiate(Resources.Load("MessageBoxCanvas")) as GameObject;
			MsgBox.name = "MessageBoxCanvas";
			MsgBox.GetComponent<UguiMessageBox>().ShowBox(title,message,messagebuttonStyle);
		}
	}

	public static void Show(string title,string message,UguiMessageButtonStyle messagebuttonStyle,MessageBoxButtonEventArgs MessageBoxButton_Click)
	{
		if (!IsShow) 
		{
			GameObject MsgBox = Instantiate(Resources.Load("MessageBoxCanvas")) as GameObject;
			MsgBox.name = "MessageBoxCanvas";
			MsgBox.GetComponent<UguiMessageBox>().ShowBox(title,message,messagebuttonStyle);
			// The handler is added after ShowBox, but it only fires after a button's tween, so no
			// click is missed.
			MsgBox.GetComponent<UguiMessageBox>().MessageBoxButtonClick += MessageBoxButton_Click;
		}
	}
}
