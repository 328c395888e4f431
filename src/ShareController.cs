/*
 * Holds three share dialogs, each created from Resources by a static method. PCShare shows a QR
 * code for a URL and copies the URL to the clipboard. PhoneShare passes the pressed button's name
 * to a callback and then closes. ShareController sends, through ShareSDK, either an image or a web
 * page with that image to WeChat chat or Moments. The web page is sent when Url is set, and the
 * result is reported in a message box.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.IO;
using cn.sharesdk.unity3d;

public class PCShare : MonoBehaviour 
{
	public string Url;
	public RawImage QR;

	public static void Show(string Url)
	{
		GameObject PC = Instantiate (Resources.Load ("Share/PCShareCanvas")) as GameObject;

		PC.GetComponent<PCShare> ().Url = Url;
		PC.GetComponent<PCShare> ().QR.texture = GlobeClass.CreatQRForString (Url);

		// The URL is copied as soon as the dialog opens, and CopyText copies it again.
		GUIUtility.systemCopyBuffer = Url;
	}

	public void CopyText()
	{
		GUIUtility.systemCopyBuffer = Url;
	}

	public void Close()
	{
		Destroy (gameObject);
	}
}

public class PhoneShare : MonoBehaviour 
{
	public UnityAction<string> CallBack;

	public static void Show(UnityAction<string> callback)
	{
		GameObject PhoneShareCanvas = Instantiate (Resources.Load ("Share/PhoneShareCanvas")) as GameObject;

		PhoneShareCanvas.GetComponent<PhoneShare> ().CallBack = callback;
	}

	public void Button_Click(GameObject Btn)
	{
		// Without a callback, buttons do nothing and the dialog stays open.
		if (CallBack != null) 
		{
			CallBack(Btn.name);
			Destroy (gameObject);
		}
	}

	public void Close()
	{
		Destroy (gameObject);
	}
}

public class ShareController : MonoBehaviour 
{
	string ShareImagePath;
	string Url = string.Empty;

	public cn.sharesdk.unity3d.ShareSDK ssdk;
	
	void Start () 
	{
		// The result handler is set in Start, before any share can be triggered.
		ssdk.shareHandler = ShareResultHandler;
		CreatShareLogo ();
	}

	//创建2维码中心的logo
	void CreatShareLogo()
	{
		string LogoFilePath = Application.persistentDataPath + "/ShareLogo.jpg";

		// The logo is written to persistent data once, from a Resources texture encoded as JPG at
		// quality 100.
		if (!File.Exists (LogoFilePath)) 
		{
			Texture2D logo = Resources.Load("Share/ShareLogo") as Texture2D;
			File.WriteAllBytes(LogoFilePath,logo.EncodeToJPG(100));
		}
	}

	public void SetUI()
	{
		// Only the two-argument CreatShare sets Url before calling this, so the plain share box
		// keeps its default QR and URL field.
		if (Url != string.Empty) 
		{
			transform.FindChild ("BackCollider/ShareBox/QR").GetComponent<RawImage> ().texture = GlobeClass.CreatQRForString (Url);
			transform.FindChild ("BackCollider/ShareBox/URLInput").GetComponent<InputField> ().text = Url;
		}
	}

	public void Close()
	{
		Destroy (gameObject);
	}

	public void Share_Click(Button Btn)
	{
		ShareContent content = new ShareContent();

		// With an empty Url, only the image is shared as Image content, with no link.
		if (Url != string.Empty) 
		{
			content.SetTitle ("I CYRONIA VISION custom a decoration style, come and have a look");
			content.SetImagePath (ShareImagePath);
			content.SetUrl (Url);
			content.SetShareType ((int)ContentType.Webpage);
		} 
		else
		{	
			content.SetTitle ("I CYRONIA VISION custom a decoration style, come and have a look");
			content.SetImagePath (ShareImagePath);
			content.SetShareType ((int)ContentType.Image);
		}

		// The button's name picks the platform; any other name builds the content but shares
		// nothing.
		switch (Btn.name) 
		{
		case "WeChatSession":
			ssdk.ShareContent(PlatformType.WeChat,content);

			break;
			
		case "WeChatTimeline":
			ssdk.ShareContent(PlatformType.WeChatMoments,content);

			break;
		}
	}

	void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		// States other than Success and Fail show no message.
		if (state == ResponseState.Success) 
		{
			UguiMessageBox.Show("Message","Success");
		}
		else if(state == ResponseState.Fail)
		{
			UguiMessageBox.Show("Message","Failed");
		}
	}

	public static void CreatShare(string path)
	{
		// This variant shares only the image, because Url stays empty.
		GameObject ShareCanvas = Instantiate (Resources.Load ("ShareCanvas")) as GameObject;
		ShareCanvas.name = "ShareCanvas";

		ShareCanvas.GetComponent<ShareController> ().ShareImagePath = path;
	}

	public static void CreatShare(string Url,string ImagePath)
	{
		GameObject ShareCanvas = Instantiate (Resources.Load ("DIYShareCanvas")) as GameObject;
		ShareCanvas.name = "ShareCanvas";
		
		ShareCanvas.GetComponent<ShareController> ().ShareImagePath = ImagePath;
		ShareCanvas.GetComponent<ShareController> ().Url = Url;
		ShareCanvas.GetComponent<ShareController> ().SetUI ();
	}
}
