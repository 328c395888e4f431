using System;
using System.IO;
using System.Xml;
using Awesomium.Unity;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The paving scene, opened from PeiZhuan's scene list: its product picker, QR scan, grout, sharing, VR, orders, web views.</summary>
public class PavingTests : AppTest
{
	string UserDir { get { return Application.persistentDataPath + "/User/demo"; } }

	void OpenPaving()
	{
		SignIn();
		UserDataHelper.ExpirationTime = DateTime.Now.AddDays(30);
		Run("click DownListBtn", "click DownList/4/DownBtn");
		WaitFor(delegate { return File.Exists(LoginController.FilePath + "/scene/S004.unity3d"); }, 20);
		Run("click DownWindow/CloseBtn", "click ScenePage/List/4");
		WaitFor(delegate { return StandIn.SceneName == "Paving" && Player.FindOrNull("ProductList/P1001") != null; }, 20);
	}

	static void Image(string path, int w, int h)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, new Texture2D(w, h).EncodeToJPG());
	}

	static Material Mat(string path, int i)
	{
		return Player.Find(path).GetComponent<MeshRenderer>().materials[i];
	}

	static bool Active(string path) { return Player.FindOrNull(path) != null; }

	static TextureController Tex { get { return TextureController.UserTexture; } }

	void WaitPick(string id)
	{
		WaitFor(delegate { return Tex.SelectTexture != null && Tex.SelectTexture.name == id; }, 10);
	}

	int Clicks(string id)
	{
		return Server.Rows("click").FindAll(delegate(System.Collections.Generic.Dictionary<string, string> r) { return r["productid"] == id; }).Count;
	}

	[Fact]
	public void ProductPickerBrowsesSeriesSearchesAndHandsPickToCombination()
	{
		OpenPaving();
		string shown = Run("show");
		foreach (string s in new string[] { "XiLie1List/10/Label: Floor tiles", "XiLie1List/20/Label", "XiLie1List/user/Label: Custom", "XiLie1List/ZDYHP", "XiLie1List/ZJBDX", "ProductList/P1002/" })
			Assert.Contains(s, shown);
		Run("toggle XiLie1List/10 on");
		Assert.True(Active("XiLie2List/12") && !Active("XiLie1List") && !Player.Find("XiLie2List/11").GetComponent<Toggle>().isOn);
		Run("toggle XiLie2List/12 on");
		Assert.True(Active("ProductList/P1003") && !Active("ProductList/P1001"));
		Run("click BackBtn");
		Assert.True(Active("XiLie1List/10") && !Active("XiLie2List"));

		CombinationClass.CmbObject.IsChangeTexture = true;
		Run("toggle ProductList/P1003 on");
		WaitPick("P1003");
		Assert.Same(Tex.SelectTexture, Mat("Model/Floor", 0).mainTexture);
		Assert.Equal(ConventionController.UserConvention.ZhuanFengColor, Mat("Model/Floor", 1).color);
		Assert.True(Active("UIWindow/Bottom"));
		WaitFor(delegate { return Clicks("P1003") == 1; }, 10);
		// The same pick again reapplies without a reload or a second report.
		Mat("Model/Floor", 0).mainTexture = null;
		Run("toggle ProductList/P1003 off", "toggle ProductList/P1003 on", "wait 0.5");
		Assert.Same(Tex.SelectTexture, Mat("Model/Floor", 0).mainTexture);
		Assert.Equal(1, Clicks("P1003"));

		Run("type SearchInput MARQ", "click SearchBtn");
		Assert.True(Active("ProductList/P1002") && !Active("ProductList/P1003"));
	}

	[Fact]
	public void UserProductIsPickedUnreportedAndDeletedOnLongPress()
	{
		Image(UserDir + "/UserProduct/U1001.jpg", 64, 32);
		Image(UserDir + "/UserProduct/U1001_s.jpg", 16, 16);
		File.WriteAllText(UserDir + "/UserProduct/products_content.xml", "<note><product cid=\"U1001\" parentid=\"0\" title=\"My Slate\" size=\"600x300\" protype=\"private\" src=\"U1001_s.jpg\" puthumb=\"U1001.jpg\" /></note>");
		OpenPaving();
		// A search takes each product's own folder, whichever series is selected.
		Run("type SearchInput slate", "click SearchBtn");
		Assert.Contains("/UserProduct/U1001_s.jpg", Player.Find("ProductList/U1001").GetComponent<ImageItem>().ImagePath);
		Run("toggle XiLie1List/user on", "toggle ProductList/U1001 on");
		WaitPick("U1001");
		Assert.Equal("public", LoadProduct.LoadProductObject.ProductType);
		Assert.Equal(64, Tex.SelectTexture.width);
		Assert.Equal(0, Clicks("U1001"));

		Run("hold ProductList/U1001 1.5");
		Assert.Contains("message: Message | Are you sure you want to delete this product My Slate ?", Run("show"));
		Run("click ButtonListDouble/OkButton");
		WaitFor(delegate { return !Active("ProductList/U1001"); }, 10);
		Assert.False(File.Exists(UserDir + "/UserProduct/U1001.jpg") || File.Exists(UserDir + "/UserProduct/U1001_s.jpg"));
		Assert.DoesNotContain("U1001", File.ReadAllText(UserDir + "/UserProduct/products_content.xml"));
		Assert.Null(Server.Rows("userproduct").Find(delegate(System.Collections.Generic.Dictionary<string, string> r) { return r["id"] == "U1001"; }));
		foreach (XmlNode n in GlobeClass.ProductNodes)
			Assert.NotEqual("U1001", n.Attributes["cid"].Value);
		Run("type SearchInput MARQ", "click SearchBtn");
		Assert.DoesNotContain("/UserProduct/", Player.Find("ProductList/P1002").GetComponent<ImageItem>().ImagePath);
	}

	[Fact]
	public void CombinationAndCornerLineFoldersListPickDeleteAndRefresh()
	{
		OpenPaving();
		Run("toggle XiLie1List/ZDYHP on");
		Assert.Contains("No product in combination", Run("show"));
		Run("click ButtonListOne/OkButton");
		Image(UserDir + "/ZDYHP/mix.jpg", 50, 40);
		Run("click RefreshZDYHPBtn");
		WaitFor(delegate { return Active("ProductList/mix.jpg"); }, 10);
		Run("toggle ProductList/mix.jpg on");
		WaitFor(delegate { return Tex.SelectTextureName == "组合铺贴@mix.jpg"; }, 10);
		Assert.True(CombinationClass.CmbObject.IsChangedTexture);
		Run("click mix.jpg/DeleteBtn");
		Assert.False(File.Exists(UserDir + "/ZDYHP/mix.jpg") || Active("ProductList/mix.jpg"));

		Image(UserDir + "/ZJBDX/line.jpg", 30, 10);
		Run("toggle XiLie1List/ZJBDX on");
		WaitFor(delegate { return Active("ProductList/line.jpg"); }, 10);
		CutController.UserCut.IsCut = true;
		Run("toggle ProductList/line.jpg on");
		Assert.Equal(string.Empty, Tex.SelectTextureName);
		Assert.Equal(30, Tex.SelectTexture.width);
		Assert.Same(Tex.SelectTexture, CutController.UserCut.CutImage.texture);
		Run("click line.jpg/DeleteBtn");
		Assert.False(File.Exists(UserDir + "/ZJBDX/line.jpg"));
	}

	[Fact]
	public void QRScanLoadsProductOrOpensUrlAndShowsIrregularPanel()
	{
		OpenPaving();
		string cam = Data + "/qr1.jpg";
		try
		{
			Scan(cam, LoginController.NetWorkUrl + "/front/?m=interface&a=product&brandid=1&id=P1002");
			WaitPick("P1002");
			Assert.False(Active("PavingCanvas/QRWindow"));
			Assert.Contains("The product is loaded", Run("show"));
			WaitFor(delegate { return Clicks("P1002") == 1; }, 10);
			Run("click ButtonListOne/OkButton");

			Scan(Data + "/qr2.jpg", "https://tiles.example.org/catalogue");
			WaitFor(delegate { return StandIn.OpenedUrls.Contains("https://tiles.example.org/catalogue"); }, 10);
			Assert.False(Active("PavingCanvas/QRWindow"));

			// Not in the local catalogue: the server names the image; an irregular long paving opens its panel.
			XmlDocument doc = new XmlDocument();
			doc.Load(GlobeClass.GetXml_Path() + "/products_content.xml");
			XmlNode note = doc.SelectSingleNode("note");
			note.RemoveChild(note.SelectSingleNode("product[@cid='P1003']"));
			GlobeClass.ProductNodes = note.ChildNodes;
			Tex.PavingType = PavingMethod.Irregular;
			Tex.PM = Method.Long;
			Scan(Data + "/qr3.jpg", LoginController.NetWorkUrl + "/front/?m=interface&a=product&brandid=1&id=P1003");
			WaitFor(delegate { return Active("PavingCanvas/IrregularWindow"); }, 10);
			Assert.Equal(string.Empty, Tex.SelectTexture.name);

			Run("click QRBtn", "click QRWindow/CloseBtn");
			Assert.False(Active("PavingCanvas/QRWindow") || ScanQRcode.UserQR.ScanQRState);

			// Destroyed while scanning, the scan stops.
			Image(cam, 64, 64);
			Environment.SetEnvironmentVariable("STANDIN_CAMERA", cam);
			ScanQRcode qr = ScanQRcode.UserQR;
			Run("click QRBtn", "wait 0.1");
			Assert.True(qr.ScanQRState);
			UnityEngine.Object.Destroy(qr.gameObject);
			Run("wait 0.1");
			Assert.False(qr.ScanQRState);
		}
		finally { Environment.SetEnvironmentVariable("STANDIN_CAMERA", null); }
	}

	void Scan(string file, string text)
	{
		File.WriteAllBytes(file, GlobeClass.CreatQRForString(text, 300, 300, 2).EncodeToJPG(95));
		Environment.SetEnvironmentVariable("STANDIN_CAMERA", file);
		Run("click QRBtn");
		Assert.True(Active("QRWindow/Line") || !Active("PavingCanvas/QRWindow"));
	}

	[Fact]
	public void GroutReflectionAndShadowApplyOrCancel()
	{
		OpenPaving();
		RejectController rc = RejectController.Init;
		Assert.Same(rc.ZhuanfengList[1], Mat("Model/Floor", 0).GetTexture("_ZhuanFeng"));
		Material refl = ModeStaticClass.ModeClass.Reflection;
		Assert.Equal(0.5f, refl.color.a);
		Assert.Equal(0.3f, Mat("Model/WallReflection", 0).color.a, 3);
		Run("click RejectBtn", "wait 1");
		Assert.Equal(new Vector2(0, -20), rc.RejectWindows.anchoredPosition);
		Assert.True(rc.ShadowToggle.isOn);

		Run("toggle Size/2 on", "toggle Color/2 on", "click AllBtn");
		Assert.Equal(Color.black, ConventionController.UserConvention.ZhuanFengColor);
		Assert.Equal(Color.black, IrregularController.UserIrregular.ZhuanFengColor);
		Assert.Same(rc.ZhuanfengList[2], Mat("Model/Wall/Zhuan", 0).GetTexture("_ZhuanFeng"));
		Assert.Equal(Color.black, Mat("Model/Floor", 0).GetColor("_ZFColor"));
		Assert.Equal(new ZhuanFeng(2, 2), ModeStaticClass.ModeClass.HaveZhuanFeng["Floor"]);

		Run("scrollbar FloorReflection 0.2", "toggle RejectWindows/Shadow off");
		Assert.Equal(0.2f, refl.color.a);
		Assert.False(ModeStaticClass.ModeClass.Shadow.gameObject.activeSelf);
		Run("click CanelBtn", "wait 1");
		Assert.Equal(0.5f, refl.color.a);
		Assert.True(ModeStaticClass.ModeClass.Shadow.gameObject.activeSelf);
		Assert.Equal(-900, rc.RejectWindows.anchoredPosition.x);

		Run("click RejectBtn", "toggle RejectBtn on", "scrollbar FloorReflection 0.2", "scrollbar WallReflection 0.9", "click ApplyBtn", "wait 1");
		Assert.Equal(0.2f, refl.color.a);
		Assert.Equal(0.9f, rc.WallReflectionDepth);
		Assert.False(rc.RejectWindows.gameObject.activeSelf || rc.RejectBtn.GetComponent<Toggle>().isOn);
		Run("click RejectBtn", "wait 1");
		Assert.Equal(0.2f, rc.FloorReflectionScrollbar.value);
		Run("click CanelBtn", "wait 1");
		Assert.Equal(0.2f, refl.color.a);
	}

	[Fact]
	public void TileModesTakeTexturesAndGroutThroughControllers()
	{
		OpenPaving();
		// Wall's tile image is 400x200 pixels; the Windows image set halves them.
		Assert.Equal(200, IrregularController.UserIrregular.Width);
		Assert.Equal(100, IrregularController.UserIrregular.Height);
		Assert.Equal(2f, IrregularController.UserIrregular.SizeScaleValue);

		Run("click RejectBtn", "toggle Color/1 on");
		Run("toggle ProductList/P1001 on");
		WaitPick("P1001");
		Assert.Same(Tex.SelectTexture, Mat("Model/Wall/Zhuan", 0).mainTexture);
		Assert.Equal(Tex.SelectTexture.width / 2, IrregularController.UserIrregular.Width);
		Assert.Equal(RejectController.Init.ZhuanfengColor[1], Mat("Model/Wall/Zhuan", 1).color);

		// A private product shows no bottom bar and is not laid in pattern mode.
		Run("toggle XiLie1List/20 on", "toggle ProductList/P1004 on");
		WaitPick("P1004");
		Assert.False(Active("UIWindow/Bottom"));
		Assert.NotSame(Tex.SelectTexture, Mat("Model/Wall/Zhuan", 0).mainTexture);

		SceneModeUVSize.SetSceneSize(0);
		Assert.Equal(1000, SceneModeUVSize.floor_width);
		SceneModeUVSize.floor_width = 7;
		SceneModeUVSize.SetSceneSize(3);
		Assert.Equal(7, SceneModeUVSize.floor_width);
	}

	[Fact]
	public void PanoramaUploadsWithPavingShowsQRAndRetriesAfterFailure()
	{
		OpenPaving();
		CombinationClass.CmbObject.IsChangeTexture = true;
		Run("toggle ProductList/P1001 on");
		WaitPick("P1001");
		Assert.Contains("<paving name=\"Floor\" productnames=\"P1001$\" zhuanfeng=\"1\" zhuanfengcolor=\"0\" />", PlanController.UserPlan.CreatPavingString());

		Server.Stop();
		Run("click PanoramaBtn");
		WaitFor(delegate { return Run("show").Contains("Server connection failed. Do you want to retry?"); }, 20);
		Server = new VendorServer.Server(Port);
		Server.Start();
		Run("click ButtonListDouble/OkButton");
		WaitFor(delegate { return Active("PCShareCanvas(Clone)/QR"); }, 20);
		Assert.Single(Server.Rows("vr"));
		string url = "http://127.0.0.1:" + Port + "/vr/" + Server.Rows("vr")[0]["id"];
		Assert.Equal(url, GUIUtility.systemCopyBuffer);
		GUIUtility.systemCopyBuffer = string.Empty;
		Run("click PCShareCanvas(Clone)/CopyBtn");
		Assert.Equal(url, GUIUtility.systemCopyBuffer);
		Run("click PCShareCanvas(Clone)/CloseBtn");
		Assert.False(Active("PCShareCanvas(Clone)"));
	}

	[Fact]
	public void ScreenshotAndLinkSharesGoThroughShareSdk()
	{
		OpenPaving();
		Run("click ScreenshotBtn", "wait 0.5");
		string image = UserDir + "/SceneImage.jpg";
		Assert.True(File.Exists(image) && Active("PavingCanvas/UIWindow"));
		Run("click ShareBox/WeChatSession");
		ShareSDK.Post post = ShareSDK.Posts[ShareSDK.Posts.Count - 1];
		Assert.Equal(PlatformType.WeChat, post.Platform);
		Assert.Equal((int)ContentType.Image, post.Content.ShareType);
		Assert.Contains("message: Message | Success", Run("show"));
		Run("click ButtonListOne/OkButton", "click ShareBox/CloseBtn");

		ShareController.CreatShare("http://tiles.example.org/s/1", Data + "/missing.jpg");
		Run("wait 0.1");
		Assert.Contains("ShareBox/URLInput: http://tiles.example.org/s/1", Run("show"));
		Assert.NotNull(Player.Find("ShareBox/QR").GetComponent<RawImage>().texture);
		Run("click ShareBox/WeChatTimeline");
		post = ShareSDK.Posts[ShareSDK.Posts.Count - 1];
		Assert.Equal(PlatformType.WeChatMoments, post.Platform);
		Assert.Equal("http://tiles.example.org/s/1", post.Content.Url);
		Assert.Contains("message: Message | Failed", Run("show"));

		string picked = null;
		PhoneShare.Show(delegate(string key) { picked = key; });
		Run("wait 0.1", "click PhoneShareCanvas(Clone)/WeChatTimeline");
		Assert.Equal("WeChatTimeline", picked);
		Assert.False(Active("PhoneShareCanvas(Clone)"));
	}

	[Fact]
	public void VRSwapsCamerasAndShowsCloseButtonAfterClick()
	{
		OpenPaving();
		Run("click VRBtn");
		Assert.False(Active("Model/CameraOrbit/MainCamera") || Active("PavingCanvas/UIWindow"));
		Assert.Equal(new Vector3(1, 1.6f, -3), Player.Find("VRCamera(Clone)").transform.position);
		Run("wait 2.5");
		Assert.False(Active("CloseVRBtn"));
		Input.SetMouseButton(0, true);
		Run("wait 0.1");
		Input.SetMouseButton(0, false);
		Assert.True(Active("CloseVRBtn"));
		Run("wait 2.5");
		Assert.False(Active("CloseVRBtn"));
		Input.SetMouseButton(0, true);
		Run("wait 0.1", "click CloseVRBtn");
		Assert.True(Active("Model/CameraOrbit/MainCamera") && Active("PavingCanvas/UIWindow"));
		Assert.False(Active("VRCamera(Clone)") || Active("VRCanvas(Clone)"));
	}

	// Lays P1001 on the floor and P1002 on the wall, then saves the plan with the scene's button.
	string SavePlan()
	{
		OpenPaving();
		CombinationClass.CmbObject.IsChangeTexture = true;
		Run("toggle ProductList/P1001 on");
		WaitPick("P1001");
		CombinationClass.CmbObject.IsChangeTexture = false;
		Run("toggle ProductList/P1002 on");
		WaitPick("P1002");
		Run("click UIWindow/PlanBtn");
		WaitFor(delegate { return Active("OrderWindows/Product/ProductPanel/Viewport/List/P1002"); }, 10);
		return Directory.GetDirectories(UserDir + "/Plan")[0];
	}

	[Fact]
	public void PlanButtonSavesPlanAndItsOrderTotalsSavesAndSubmits()
	{
		string plan = SavePlan();
		Assert.Equal(PlanController.UserPlan.CreatPavingString(), File.ReadAllText(plan + "/paving.xml"));
		System.Data.DataTable rows = UserDataHelper.GetPlan();
		Assert.Equal(1, rows.Rows.Count);
		Assert.Equal(Path.GetFileName(plan), rows.Rows[0]["plan_name"]);
		Assert.Equal("S004", rows.Rows[0]["scene_number"]);
		Texture2D shot = new Texture2D(2, 2);
		shot.LoadImage(File.ReadAllBytes(plan + "/SceneImage.jpg"));
		Assert.Equal(200 * shot.height / shot.width, Player.Find("OrderWindows/Product/SceneImage").GetComponent<Image>().sprite.rect.height);
		Assert.False(Active("List/P1003"));
		OrderProduct row = Player.Find("List/P1001").GetComponent<OrderProduct>();
		row.PriceInput.onEndEdit.Invoke("2.5");
		row.SumInput.onEndEdit.Invoke("4");
		Run("type ExpensesInputField .");
		Assert.Contains("ExpensesInputField: 0\n", Run("show"));
		Run("type ExpensesInputField 10");
		Assert.Contains("TotalText: 20", Run("show"));

		Run("click OrderUI/AddProductBtn", "toggle AddWindow/Panel/Viewport/ProductList/P1003 on", "click AddWindow/SureBtn");
		WaitFor(delegate { return Active("List/P1003"); }, 10);
		Assert.False(Active("OrderCanvas/AddWindow"));

		Run("click OrderUI/PavingBtn");
		Assert.Contains("PavingText: Floor：Carrara White 600\nZhuan：Nero Marquina 800", Run("show"));
		Run("click PavingWindow/CloseBtn");

		string save = Data + "/saved";
		Environment.SetEnvironmentVariable("STANDIN_SAVE_PATH", save);
		try { Run("click OrderUI/SaveBtn"); }
		finally { Environment.SetEnvironmentVariable("STANDIN_SAVE_PATH", null); }
		Assert.True(File.Exists(save + ".jpg"));
		Assert.Contains("message: Message | Success", Run("show"));
		Run("click ButtonListOne/OkButton");

		Run("type NameInputField Li Wei", "type PhoneInputField 13900000000", "type AddressInputField 1 Tile Road", "click AddressEditor/AddBtn", "click ButtonListDouble/OkButton");
		WaitFor(delegate { return Run("show").Contains("Customer add success"); }, 10);
		Run("click ButtonListOne/OkButton", "click OrderUI/SumbitBtn");
		WaitFor(delegate { return Run("show").Contains("Order submission success"); }, 10);
		System.Collections.Generic.Dictionary<string, string> order = Server.Rows("order")[Server.Rows("order").Count - 1];
		Assert.Equal("P1001*2.5*4*$P1002*0*1*$P1003*0*1*", order["pro"]);
		Assert.Equal("20", order["total"]);
		Assert.False(Active("OrderCanvas/OrderWindows"));
	}

	[Fact]
	public void SavedPlansAreListedNewestFirstInManageAndOpenTheirOrder()
	{
		string first = Path.GetFileName(SavePlan());
		Run("click OrderUI/CloseBtn", "wait 1.1", "click UIWindow/PlanBtn");
		WaitFor(delegate { return Directory.GetDirectories(UserDir + "/Plan").Length == 2; }, 10);
		string second = UserDataHelper.GetPlan().Rows[0]["plan_name"].ToString();
		// The paving scene has no way back to the menu: the app is started again on the same data.
		StandIn.Reset();
		Player.Start(Path.Combine(Path.GetDirectoryName(typeof(AppTest).Assembly.Location), "scenes"));
		Run("type LoginWindows/UserNameInputField demo", "type LoginWindows/PassWordInputField demo123", "call LoginController.Login_Click");
		WaitFor(delegate { return Run("show").Contains("Do you need to synchronize server data?"); }, 10);
		Run("click CanelButton", "wait 0.5");
		UserDataHelper.ExpirationTime = DateTime.Now.AddDays(30);
		OpenFromMenu("Manage");
		Run("toggle Xilie1/Plan on");
		WaitFor(delegate { return Active("List/1/Image") && Player.Find("List/1/Image").GetComponent<RawImage>().texture != null; }, 10);
		string s = Run("show");
		Assert.True(s.IndexOf("List/2/PlanName: " + second) < s.IndexOf("List/1/PlanName: " + first), s);
		Assert.Contains("List/1/SceneNumber: S004", s);
		Run("click List/1/OrderBtn");
		WaitFor(delegate { return Active("OrderWindows/Product/ProductPanel/Viewport/List/P1002"); }, 10);
		Assert.True(Active("List/P1001") && !Active("PlanPanel"));
	}

	[Fact]
	public void WebViewsLoadOnPlaneOrOverlayAndClose()
	{
		OpenPaving();
		string page = Data + "/page.html";
		File.WriteAllText(page, "<html></html>");
		Camera cam = Player.Find("Model/CameraOrbit/MainCamera").GetComponent<Camera>();
		bool ready = false;
		GameObject plane = WebViewController.LoadNetUrl(cam, "file://" + page, 512, 384, GUIAnchor.TopLeft, delegate { ready = true; });
		Run("wait 0.2");
		Assert.True(ready);
		Assert.Same(cam.transform, plane.transform.parent);
		Assert.Equal(-1f / 3, plane.transform.localPosition.x, 3);
		Assert.Equal(0.25f, plane.transform.localPosition.y, 3);
		plane.GetComponent<WebPlane>().PlaneAnchor = GUIAnchor.BottomRight;
		Run("wait 0.1");
		Assert.Equal(1f / 3, plane.transform.localPosition.x, 3);

		bool failed = false;
		GameObject view = WebViewController.LoadNetUrl("file://" + Data + "/none.html", 300, 200, GUIAnchor.MiddleCenter, null, delegate { failed = true; });
		Run("wait 0.2");
		Assert.True(failed);
		Assert.Equal(GUIAnchor.MiddleCenter, view.GetComponent<WebUIComponent>().Anchor);
		WebViewController.LoadNetUrl(view, "file://" + page);
		Assert.Equal(new Uri("file://" + page), view.GetComponent<WebUIComponent>().Source);
		WebViewController.Close(plane);
		WebViewController.Close(view);
		Run("wait 0.1");
		Assert.True(plane == null && view == null);
	}
}
