using UnityEngine;
using Awesomium.Unity;
using System;
using Awesomium.Core;
public class WebViewController : MonoBehaviour {


	/// <summary>
	/// 打开网页
	/// </summary>
	/// <param name="Camera">主相机</param>
	/// <param name="Url">URL.</param>
	/// <param name="Width">网页几何大小宽度</param>
	/// <param name="Height">网页几何大小高度</param>
	/// <param name="DocumentReady">A document ready.</param>
	/// <param name="LoadingFrameFailed">A loading frame failed.</param>
	public static GameObject LoadNetUrl(Camera Camera,string Url,int Width,int Height, 
	                                    GUIAnchor Anchor,UrlEventHandler DocumentReady = null, 
	                                    LoadingFrameFailedEventHandler LoadingFrameFailed = null){

		GameObject WebObject = Instantiate (Resources.Load ("WebPlane")) as GameObject;
		try {
			WebObject.name = "WebView";
			WebObject.GetComponent<WebPlane>().WebViewCamera = Camera;
			WebObject.GetComponent<WebPlane>().PlaneAnchor = Anchor;
			WebObject.transform.SetParent(Camera.transform, false);

			//设置网页布局大小
			WebObject.GetComponent<WebUIComponent>().Width = Width;
			WebObject.GetComponent<WebUIComponent>().Height = Height;

			//载入完成回调
			if(DocumentReady != null)
				WebObject.GetComponent<WebUIComponent>().DocumentReady += DocumentReady;
			//载入失败回调
			if(LoadingFrameFailed != null)
				WebObject.GetComponent<WebUIComponent>().LoadingFrameFailed += LoadingFrameFailed;
			
			//设置网页url
			WebObject.GetComponent<WebUIComponent>().Source = new Uri(Url);
			
		} catch (Exception e) {
			Debug.LogException(e);
		}
		return WebObject;
	}

	public static GameObject LoadNetUrl(string Url,int Width,int Height,GUIAnchor Anchor, UrlEventHandler DocumentReady = null, 
	                                    LoadingFrameFailedEventHandler LoadingFrameFailed = null){

		if (!Awesomium.Core.WebCore.IsInitialized)
		{
			var vConfig = new Awesomium.Core.WebConfig()
			{
				LogLevel = Awesomium.Core.LogLevel.Normal,
				PluginsPath = Application.dataPath + "/Plugins",
			};
			Awesomium.Core.WebCore.Initialize(vConfig);
			
#if UNITY_EDITOR
			Debug.Log("Awesomium Version: " + Awesomium.Core.WebCore.Version);
#endif
		}

		GameObject WebObject = Instantiate (Resources.Load ("WebUIView")) as GameObject;
		try {
			WebObject.name = "WebView";
			WebObject.GetComponent<WebUIComponent>().WebSession = WebCore.CreateWebSession( new WebPreferences()
			                                                                               {
				FileAccessFromFileURL = true,
				Databases = true,
				WebGL = true,
			});
			WebObject.GetComponent<WebUIComponent>().Width = Width;
			WebObject.GetComponent<WebUIComponent>().Height = Height;
			WebObject.GetComponent<WebUIComponent>().Anchor = Anchor;
			
			//载入完成回调
			if(DocumentReady != null)
				WebObject.GetComponent<WebUIComponent>().DocumentReady += DocumentReady;
			//载入失败回调
			if(LoadingFrameFailed != null)
				WebObject.GetComponent<WebUIComponent>().LoadingFrameFailed += LoadingFrameFailed;
			
			//设置网页url
			WebObject.GetComponent<WebUIComponent>().Source = new Uri(Url);
			
		} catch (Exception e) {
			Debug.LogException(e);
		}
		return WebObject;
	}

	public static void LoadNetUrl(GameObject webview,string Url){
		webview.GetComponent<WebUIComponent>().Source = new Uri(Url);
	}

	/// <summary>
	/// 关闭网页
	/// </summary>
	/// <param name="WebviewObject">Webview object.</param>
	public static void Close(GameObject WebviewObject){
		if(WebviewObject != null){
			WebviewObject.GetComponent<WebUIComponent>().Dispose();
			Destroy(WebviewObject);
		}
	}
}
