/*
 * Shows a floating ball that stays across scene loads, but only once the brand folder holds
 * home.html. Clicking the ball slides a web view panel into view and opens that page in an
 * Awesomium view sized to the screen. CreatFloatingBall builds the single instance kept in Init,
 * or shows it again if it already exists. Hide and Show toggle that same instance. When the page
 * is ready, a global JavaScript object named "Unity" is bound, so the page can call
 * LoadScene("Close") to slide the panel away and close the view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Awesomium.Core;

public class FloatingController : MonoBehaviour
{
	public static FloatingController Init;

	public DragButton FloatingBall;
	public RectTransform WebViewBackGroud;

	[System.NonSerialized]
	private GameObject WebViewObject;

	public Camera UICamera;

	public static void CreatFloatingBall()
	{
		// When home.html is missing, nothing is created, so Init stays null and Hide and Show do
		// nothing.
		if (Init == null)
		{
			string Filepath = GlobeClass.GetBrand_FilePath () + "/home.html";
			
			if (System.IO.File.Exists (Filepath)) 
			{
				GameObject ball = Instantiate (Resources.Load ("FloatingBallCanvas")) as GameObject;
				ball.name = "FloatingBallCanvas";
				Init = ball.GetComponent<FloatingController> ();

				string LogoPath = GlobeClass.GetBrand_FilePath () + "/Logo.png";
				if(System.IO.File.Exists(LogoPath))
				{
					// The ball sprite is replaced only when Logo.png exists; the sprite is built
					// with 75 and 75 as its size arguments.
					Init.FloatingBall.GetComponent<Image> ().sprite = GlobeClass.CreatSprite (GlobeClass.LoadTextureByPath (LogoPath), 75, 75);
				}

				// The ball survives scene loads, so each later call takes the else branch and only
				// reshows it.
				DontDestroyOnLoad (Init.gameObject);
			}
		}
		else 
		{
			Show ();
		}
	}

	void Awake()
	{
		FloatingBall.ButtonClick += new DragButton.ClickEventHandler (Boll_Click);
	}

	public static void Hide()
	{
		if (Init != null)
		{
			Init.gameObject.SetActive(false);
		}
	}

	public static void Show()
	{
		if (Init != null)
		{
			Init.gameObject.SetActive(true);
		}
	}

	public void Boll_Click()
	{
		string Filepath = GlobeClass.GetBrand_FilePath () + "/home.html";
		
		WebViewBackGroud.gameObject.SetActive (true);
		// The web view is created only after the 0.3 s slide to y=0 ends; the brand folder goes to
		// the page in the videoPath query parameter.
		WebViewBackGroud.DOLocalMoveY (0.0f, 0.3f, true).OnComplete (delegate() 
		                                                             {
			int Width = Screen.width;
			int Height = Screen.height;

			WebViewObject = WebViewController.LoadNetUrl(UICamera, Filepath + "?videoPath=" + GlobeClass.GetBrand_FilePath(), Width, Height, Awesomium.Unity.GUIAnchor.UpperCenter, OnDocumentReady, null);
		});
	}

	void OnDocumentReady(object sender, UrlEventArgs e)
	{
		try{
			// WebViewObject is assigned in the tween callback above; any exception here, such as a
			// missing component, is shown in a message box instead of being thrown.
			JSObject obj = (JSObject)WebViewObject.GetComponent<Awesomium.Unity.WebUIComponent>().CreateGlobalJavascriptObject ("Unity");

			obj.Bind ("LoadScene", false, OnJsClick);
		}catch(System.Exception ex)
		{
			UguiMessageBox.Show("Message",ex.Message);
		}
	}

	//Awesomium Engine JS方法点击事件
	void OnJsClick(object sender, JavascriptMethodEventArgs e)
	{
		if(e.MethodName == "LoadScene")
		{
			// Only the first argument is checked, and only "Close" has an effect.
			if(e.Arguments[0].ToString() == "Close")
			{
				CloseWebview();
			}
		}
	}

	public void CloseWebview()
	{
		// The panel slides back to scene height but stays active.
		WebViewBackGroud.DOLocalMoveY (GlobeClass.GetScaleSceneHeight(), 0.3f, true);

		if (WebViewObject != null) 
		{
			WebViewController.Close (WebViewObject);
		}
	}
}
