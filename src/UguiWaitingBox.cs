/*
 * Keeps a single waiting box. Show loads the WaitingBoxCanvas prefab on first use and afterwards
 * only changes its text. Close destroys it and clears the static reference, so the next Show loads
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
public class UguiWaitingBox : MonoBehaviour {
	public static GameObject WaitingBox;
	public Text Message;

	public  void ShowBox (string message) {
		Message.text = message;
	}
	
	public static void Show(string message) {
		if (WaitingBox == null) {
			GameObject waitingbox = Instantiate(Resources.Load("WaitingBoxCanvas")) as GameObject;
			waitingbox.name = "WaitingBoxCanvas";
			waitingbox.GetComponent<UguiWaitingBox>().ShowBox(message);
			WaitingBox = waitingbox;
		} else {
			WaitingBox.GetComponent<UguiWaitingBox>().Message.text = message;
		}
	}

	public static void Close(){
		if(WaitingBox != null){
			Destroy(WaitingBox);
			WaitingBox = null;
		}
	}
}
