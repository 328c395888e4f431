using UnityEngine;
using Awesomium.Unity;
using Awesomium.Core;
public class WebPlane : WebUIScript 
{

	public GUIAnchor PlaneAnchor;

	public Camera WebViewCamera;
	private WebSession session;
	GUIAnchor anchor ;
	int width;
	int height;
	UnityEngine.Rendering.AmbientMode OldMode;
	Color BackGroundColor;
	protected override void Awake()
	{
		
		if (!WebCore.IsInitialized)
		{
			var vConfig = new WebConfig()
			{
				LogLevel = LogLevel.Normal,
				PluginsPath = Application.dataPath + "/Plugins",
			
			};
			WebCore.Initialize(vConfig);
			
#if UNITY_EDITOR
			Debug.Log("Awesomium Version: " + WebCore.Version);
#endif
		}

		
		if(Application.isEditor)
		    return;

		if (!webUI) 
		{
			return;
		}
		
		if (session == null)
		{
			var prefs = new WebPreferences()
			{
				SmoothScrolling = true,
				FileAccessFromFileURL = true,
				Databases = true,
				WebGL = true,
			};
			session = WebCore.CreateWebSession(prefs);
		}
		webUI.WebSession = session;
	}

	protected override void Start()
	{
		OldMode = RenderSettings.ambientMode;
		BackGroundColor = RenderSettings.ambientLight;
		RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
		RenderSettings.ambientLight = Color.white;
		WebViewCamera.tag = "MainCamera";
		WebViewCamera.transform.SetAsFirstSibling();
		WebViewCamera.orthographic = true;
		WebViewCamera.orthographicSize = 0.5f;
		SetPlaneInformation ();
	}
	
	//UI位置转换为3D坐标
	private void SetPlaneInformation(){
		
		float UiwidthScale = 1f / Screen.height;
		float UiHeightScale = Screen.width * UiwidthScale;
		
		transform.localScale = new Vector3(webUI.Width * UiwidthScale,webUI.Height * UiwidthScale,1);
		anchor = PlaneAnchor;
		width = webUI.Width;
		height = webUI.Height;
		float TranformX = 0;
		float TranformY = 0;
		
		switch (PlaneAnchor) {
			
		case GUIAnchor.TopLeft:
			TranformX = 0 - (UiHeightScale - transform.localScale.x) / 2;
			TranformY = 0 + (1 - transform.localScale.y) / 2; 
			break;
		case GUIAnchor.TopCenter:
			TranformY = 0 + (1 - transform.localScale.y) / 2;
			break;
		case GUIAnchor.TopRight:
			TranformX = 0 + (UiHeightScale - transform.localScale.x) / 2;
			TranformY = 0 + (1 - transform.localScale.y) / 2;
			break;
		case GUIAnchor.MiddleLeft:
			TranformX = 0 - (UiHeightScale - transform.localScale.x) / 2;
			break;
		case GUIAnchor.MiddleRight:
			TranformX = 0 + (UiHeightScale - transform.localScale.x) / 2;
			break;
		case GUIAnchor.BottonLeft:
			TranformX = 0 - (UiHeightScale - transform.localScale.x) / 2;
			TranformY = 0 - (1 - transform.localScale.y) / 2;
			break;
		case GUIAnchor.BottonCenter:
			TranformY = 0 - (1 - transform.localScale.y) / 2;
			break;
		case GUIAnchor.BottomRight:
			TranformX = 0 + (UiHeightScale - transform.localScale.x) / 2;
			TranformY = 0 - (1 - transform.localScale.y) / 2;
			break;
		}
		transform.localPosition = new Vector3(TranformX,TranformY,1);
	}
	protected override void Update ()
	{
		if (anchor != PlaneAnchor || width != webUI.Width || height != webUI.Height) {
			SetPlaneInformation ();		
		}
	}

	protected override void OnDestroy()
	{
		RenderSettings.ambientMode = OldMode;
		RenderSettings.ambientLight = BackGroundColor;
	}

}
