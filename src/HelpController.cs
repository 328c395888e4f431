/*
 * Opens a help window in one of three ways: the brand help.html, a themed HTML page from the help
 * folder, or a prefab loaded from Resources and placed in the window's Content. Each way creates a
 * new HelpCanvas and slides Window to y=0 over 0.2 s. The HTML ways create the web view only after
 * that slide ends, and store it in WebViewObject so Close can dispose of it. Close closes the web
 * view, slides the window up to scene height, and destroys the canvas when the slide completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HelpController : MonoBehaviour 
{
	public RectTransform Window;
	public RectTransform Content;

	private GameObject WebViewObject;

	public static void HelpShow()
	{
		string Filepath = GlobeClass.GetBrand_FilePath () + "/help.html";
		
		// If help.html is missing, no window opens.
		if (System.IO.File.Exists (Filepath)) 
		{
			GameObject HelpWindows = Instantiate (Resources.Load ("HelpCanvas")) as GameObject;
			HelpWindows.name = "HelpCanvas";

			HelpWindows.GetComponent<HelpController> ().Window.DOLocalMoveY (0.0f, 0.2f, true).OnComplete (delegate() 
			                                                                                                     {
				int Width = Screen.width;
				// The height leaves a 50-unit strip scaled by screen width over 1024. For example,
				// at 2048x1536 the height is 1536 - 50*2 = 1436. The view is anchored at bottom
				// centre, so the strip stays at the top.
				int Height = Mathf.FloorToInt(Screen.height - 50 * (Screen.width / 1024f));
				
				HelpWindows.GetComponent<HelpController>().WebViewObject = WebViewController.LoadNetUrl(Filepath, Width, Height, Awesomium.Unity.GUIAnchor.BottomCenter, null, null);
			});
		}
	}

	public static void HelpShow(string HelpTheme)
	{
		// HelpTheme is a page name without its extension, looked up in the help folder.
		string Filepath = GlobeClass.GetHelp_Path() + "/" + HelpTheme + ".html";
		
		if (System.IO.File.Exists (Filepath)) 
		{
			GameObject HelpWindows = Instantiate (Resources.Load ("HelpCanvas")) as GameObject;
			HelpWindows.name = "HelpCanvas";

			HelpWindows.GetComponent<HelpController> ().Window.DOLocalMoveY (0.0f, 0.2f, true).OnComplete (delegate() 
			                                                                                                     {
				int Width = Screen.width;
				int Height = Mathf.FloorToInt(Screen.height - 50 * (Screen.width / 1024f));
				
				HelpWindows.GetComponent<HelpController>().WebViewObject = WebViewController.LoadNetUrl(Filepath, Width, Height, Awesomium.Unity.GUIAnchor.BottomCenter, null, null);
			});
		}
	}

	public static void HelpShowLocal(string helpTheme)
	{
		// This variant has no existence check; helpTheme is used as a Resources prefab path.
		GameObject HelpWindows = Instantiate (Resources.Load ("HelpCanvas")) as GameObject;
		HelpWindows.name = "HelpCanvas";

		GameObject help = Instantiate(Resources.Load(helpTheme)) as GameObject;

		if (help.GetComponent<ScrollRect> () != null)
		{
			// Scrolling is turned off during the slide-in and turned back on in the OnComplete
			// callback below.
			help.GetComponent<ScrollRect>().enabled = false;
		}

		help.transform.SetParent (HelpWindows.GetComponent<HelpController> ().Content,false);
		// Zero offsets make the content's rect match its anchors inside Content.
		help.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
		help.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);

		HelpWindows.GetComponent<HelpController> ().Window.DOLocalMoveY (0.0f, 0.2f, true).OnComplete (delegate() 
		                                                                                                     {
			if (help.GetComponent<ScrollRect> () != null)
			{
				help.GetComponent<ScrollRect>().enabled = true;
			}
		});
	}

	public void Close()
	{
		// The local variant never assigns WebViewObject, so it passes null here.
		WebViewController.Close (WebViewObject);

		Window.DOLocalMoveY (GlobeClass.GetScaleSceneHeight (), 0.2f, true).OnComplete (delegate() 
		                                                                                {
			Destroy (gameObject);
		});
	}
}
