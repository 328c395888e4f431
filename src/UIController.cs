using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The design scene's UI: the selection toggle, the bottom bar and the irregular and QR windows.
/// </summary>
public class UIController : MonoBehaviour
{
	public static UIController UIObject;

	public Toggle IsSelect;
	public RectTransform BottomMiddle;
	public float AnimSpeed = 0.5f;
	public GameObject IrregularWindow;
	public GameObject QRWindow;

	void Awake()
	{
		UIObject = this;
	}

	/// <summary>
	/// Opens the window where an irregular long paving gets its size.
	/// </summary>
	public void Irregular_Show()
	{
		IrregularWindow.SetActive(true);
	}

	/// <summary>
	/// Stops the camera and closes the QR scan window.
	/// </summary>
	public void QRCanel()
	{
		ScanQRcode.UserQR.StopScanQR();
		QRWindow.SetActive(false);
	}
}
