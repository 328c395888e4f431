using System;
using Mono.Data.Sqlite;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The Manage scene's jobs, from sign-in and the main menu's Manage button.</summary>
public class ManageTests : AppTest
{
	readonly string version = LoginController.ApplicationVersion, url = LoginController.NetWorkUrl;
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	public ManageTests()
	{
		Time.timeScale = 3f;
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("STANDIN_SAVE_PATH", null);
		LoginController.ApplicationVersion = version;
		LoginController.NetWorkUrl = url;
		CultureInfo.CurrentCulture = culture;
		base.Dispose();
	}

	void OpenManage()
	{
		SignIn();
		UserDataHelper.ExpirationTime = DateTime.Now.AddDays(30);
		OpenFromMenu("Manage");
	}

	// The screen once it shows text (a reply may take some frames).
	string Shown(string text)
	{
		string s = string.Empty;
		for (int i = 0; i < 100 && !(s = Run("show")).Contains(text); i++)
			StandIn.RunFor(0.1f);
		Assert.Contains(text, s);
		return s;
	}

	void Box(string message, string button = "OkButton")
	{
		Shown("| " + message);
		Run("click " + button);
	}

	// Runs the commands; the box shows the message and is closed with Ok.
	void Answers(string message, params string[] commands)
	{
		Run(commands);
		Box(message);
	}

	// Four plans without files, then "Kitchen" (id 5, first of the list: its folder and DB row); the plan list.
	void OpenPlans()
	{
		OpenManage();
		string dir = GlobeClass.GetUser_FilePath() + "/Plan/Kitchen";
		Directory.CreateDirectory(dir);
		File.Copy(GlobeClass.GetProduct_Path() + "/P1001_b.jpg", dir + "/SceneImage.jpg");
		File.WriteAllText(dir + "/paving.xml", "<note><paving name=\"Floor\" productnames=\"P1001$P1002$\" zhuanfeng=\"0\" zhuanfengcolor=\"0\" />" +
			"<paving name=\"Wall\" productnames=\"P1002$\" zhuanfeng=\"1\" zhuanfengcolor=\"2\" /></note>");
		using (SqliteConnection c = new SqliteConnection("Data Source=" + GlobeClass.GetUser_FilePath() + "/user.db"))
		{
			c.Open();
			foreach (string name in new string[] { "Old1", "Old2", "Old3", "Old4", "Kitchen" })
			{
				SqliteCommand cmd = new SqliteCommand("INSERT INTO plans (plan_name, scene_number, plan_time) VALUES (@name, @number, @time)", c);
				cmd.Parameters.AddWithValue("@name", name);
				cmd.Parameters.AddWithValue("@number", name == "Kitchen" ? "S002" : "S1");
				cmd.Parameters.AddWithValue("@time", name == "Kitchen" ? "May 2" : "t");
				cmd.ExecuteNonQuery();
			}
		}
		Run("toggle Xilie1/Plan on");
		Shown("List/5/Image: image");
	}

	string OpenOrder()
	{
		Run("click List/5/OrderBtn");
		return Shown("List/P1002/ProductText: No.：Nero Marquina 800\nSize：800x800");
	}

	[Fact]
	public void MenuLevelsBackAndPermissions()
	{
		OpenManage();
		Assert.Contains("UserNmaeText: demo", Run("show"));
		Run("toggle Xilie1/FeedBack on");
		string s = Shown("ContentPanel/FeedBack/TitleInputField");
		Assert.Contains("FeedBack/Label: Feedback ▶", s);
		Assert.DoesNotContain("UserNmaeText", s);
		Assert.Contains("not interactable", Run("toggle Xilie1/FeedBack off"));
		Run("toggle Xilie1/Tools on");
		s = Shown("ContentPanel/JSQPanel");
		Assert.Contains("Xilie2/Parent: Tools ▶", s);
		Assert.DoesNotContain("Xilie1", s);
		UserDataHelper.Permissions = "010008";
		Answers("You do not have this function permission", "toggle DIYMode on");
		Assert.Contains(GlobeClass.UpdateUrl, StandIn.OpenedUrls);
		Assert.Contains("ContentPanel/JSQPanel", Run("show"));
		Run("click BackBtn");
		s = Run("show");
		Assert.Contains("Xilie1/FeedBack/Label: Feedback ◀", s);
		Assert.DoesNotContain("Xilie2", s);
		Run("toggle Xilie1/Plan on");
		Box("You do not have this function permission", "CanelButton");
		Assert.Single(StandIn.OpenedUrls);
		Assert.DoesNotContain("ContentPanel/Plan", Run("show"));
	}

	[Fact]
	public void OrdersListedByStateWithPaging()
	{
		OpenManage();
		Run("toggle Xilie1/OrderManage on");
		string s = Shown("OrderList/3/Number: 20190612093000-3");
		Assert.Contains("OrderList/3/State: Paid", s);
		RectTransform list = Player.Find("OrderManage/List").GetComponent<RectTransform>();
		foreach (float x in new float[] { -730f, -1460f })
		{
			Run("click MoreBtn");
			Assert.Equal(x, list.anchoredPosition.x);
		}
		Run("toggle 2Order on");
		Shown("OrderList/3/Total: 1280");
		Answers("No order", "toggle 0Order on");
		Assert.DoesNotContain("OrderList/3", Run("show"));
	}

	[Fact]
	public void CloseReturnsToLoginAndOfflineSignInHidesOrders()
	{
		OpenManage();
		Run("click ManageCanvas/CloseBtn");
		Box("Are you sure you want to quit?", "CanelButton");
		Assert.Equal("Manage", StandIn.SceneName);
		Answers("Are you sure you want to quit?", "click ManageCanvas/CloseBtn");
		Assert.Equal("Login", StandIn.SceneName);
		DataHelper.SetBrandAndIsInvitecode("demo", "1", "111008", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"), "4");
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api.example=127.0.0.1:1");
		OpenManage();
		Assert.Equal("0", UserDataHelper.Loginway);
		string s = Run("show");
		Assert.DoesNotContain("Xilie1/OrderManage", s);
		Assert.DoesNotContain("ContentPanel/UserInformation", s);
	}

	[Fact]
	public void UserInformationNicknameSexAndPhone()
	{
		OpenManage();
		Run("click ModifyBtn");
		Assert.Contains("ModifyInformation/PeopleName/InputField: Demo Dealer", Run("show"));
		Answers("Information modification failed", "type PeopleName/InputField Bad*Name", "click ModifyInformation/SumbitBtn");
		Answers("Information modification success", "type PeopleName/InputField Lin Tao", "toggle Sex/0 on", "click ModifyInformation/SumbitBtn");
		string s = Run("show");
		Assert.Contains("PeopleNameText: Lin Tao", s);
		Assert.Contains("SexText: Woman", s);
		Assert.DoesNotContain("ModifyInformation", s);
		Answers("Please enter your new phone number", "click ModifyPhoneBtn", "click ModifyPhoneNumber/SumbitBtn");
		Answers("Please enter your phone number", "click GetCodeBtn");
		Answers("Please enter the verification code", "type PhoneNumber/InputField 13900000001", "click ModifyPhoneNumber/SumbitBtn");
		Answers("Please get the verification code", "type Verification/InputField 000000", "click ModifyPhoneNumber/SumbitBtn");
		Run("click CoutryCode/Button", "click CoutryCodeCanvas/Panel/Viewport/List/44");
		Assert.Contains("CoutryCode/Button/Text: United Kingdom +44", Run("show"));
		TextWriter console = Console.Out;
		StringWriter sms = new StringWriter();
		Console.SetOut(sms);
		Run("click GetCodeBtn");
		Console.SetOut(console);
		Shown("GetCodeBtn/Text: 60S");
		Run("wait 2");
		Assert.Matches("GetCodeBtn/Text: 5[789]S", Run("show"));
		Assert.Contains("not interactable", Run("click GetCodeBtn"));
		Match code = Regex.Match(sms.ToString(), @"\+44 13900000001: verification code (\d+)");
		Assert.True(code.Success, sms.ToString());
		Answers("Phone number modification failed", "click ModifyPhoneNumber/SumbitBtn");
		Answers("Phone number changed successfully", "type Verification/InputField " + code.Groups[1].Value, "click ModifyPhoneNumber/SumbitBtn");
		s = Run("show");
		Assert.Contains("PhoneNumberText: 13900000001", s);
		Assert.DoesNotContain("ModifyPhoneNumber", s);
	}

	[Fact]
	public void PlanOrderPricesExpensesDeleteAndAdd()
	{
		OpenPlans();
		Run("click NextBtn");
		Assert.DoesNotContain("Kitchen", Shown("List/1/PlanName: Old1"));
		Run("click List/1/OrderBtn");
		Box("Couldn't open file");
		Assert.DoesNotContain("OrderWindows", Shown("List/1/PlanName: Old1"));
		Run("click ProBtn");
		Assert.Contains("List/5/SceneNumber: S002", Shown("List/2/PlanName: Old2"));
		string s = OpenOrder();
		Assert.Contains("List/P1001/ProductText: No.：Carrara White 600", s);
		Assert.Contains("SceneImage: image 200x", s);
		Run("type P1001/PriceInputField 12.5", "type P1001/SumInputField 3", "type P1002/PriceInputField 10");
		Assert.Contains("TotalText: 47.5", Run("show"));
		Run("type ExpensesInputField 05");
		Assert.Contains("TotalText: 52.5", Shown("ExpensesInputField: 5\n"));
		Run("type ExpensesInputField 2.255");
		Assert.Contains("TotalText: 49.75", Shown("ExpensesInputField: 2.25\n"));
		Run("type ExpensesInputField", "type P1001/SumInputField");
		s = Run("show");
		Assert.Contains("ExpensesInputField: 0\n", s);
		Assert.Contains("TotalText: 22.5", s);
		Run("toggle DeleteProductBtn on", "click P1002/DeletePanel/DeleteBtn");
		Box("Are you sure you want to remove the product", "CanelButton");
		Answers("Are you sure you want to remove the product", "click P1002/DeletePanel/DeleteBtn");
		s = Run("show");
		Assert.DoesNotContain("List/P1002", s);
		Assert.Contains("TotalText: 12.5", s);
		Run("click AddProductBtn");
		s = Run("show");
		Assert.Contains("ProductList/P1002/Label", s);
		Assert.DoesNotContain("ProductList/P1001", s);
		Answers("Please select at least one product", "click SureBtn");
		Run("toggle ProductList/P1003 on", "click SureBtn");
		Assert.DoesNotContain("AddWindow", Shown("List/P1003/ProductText: No.：Oak Plank 200"));
	}

	[Fact]
	public void PlanOrderCustomerAndSubmitChecksThenClose()
	{
		OpenPlans();
		OpenOrder();
		Answers("Please confirm receipt information", "click SumbitBtn");
		Answers("Please enter name", "click AddBtn");
		Answers("Please enter a telphone number", "type NameInputField Wang Fang", "click AddBtn");
		Answers("Please enter the address", "type PhoneInputField 13700000000", "click AddBtn");
		Run("type AddressInputField 8 Harbour Road", "click AddBtn");
		Box("Do you want to add information", "CanelButton");
		string s = Run("show");
		Assert.Contains("AddressText: Name：Wang Fang    Tel：13700000000\nAddress：8 Harbour Road", s);
		Assert.DoesNotContain("NameInputField", s);
		Answers("Do you want to add information", "click EditBtn", "click AddBtn");
		Box("Customer add success");
		Answers("Do you want to add information", "click EditBtn", "click AddBtn");
		Box("The customer already exists");
		Answers("Please select at least one product", "toggle DeleteProductBtn on", "click P1001/DeletePanel/DeleteBtn", "click OkButton",
			"click P1002/DeletePanel/DeleteBtn", "click OkButton", "click SumbitBtn");
		Run("click OrderWindows/CloseBtn");
		Assert.Contains("List/5/PlanName: Kitchen", Run("show"));
	}

	[Fact]
	public void PlanOrderSaveAndSubmitReplies()
	{
		OpenPlans();
		OpenOrder();
		ManageOrderController.Init.SetAddress("Wang Fang", "13700000000", "8 Harbour Road");
		Run("click SumbitBtn");
		Box("The total is 0. Are you sure you want to submit it?", "CanelButton");
		string save = Path.Combine(Data, "picture");
		Environment.SetEnvironmentVariable("STANDIN_SAVE_PATH", save);
		Answers("Success", "click SaveBtn");
		Assert.Equal(File.ReadAllBytes(GlobeClass.GetUser_FilePath() + "/Plan/Kitchen/SceneImage.jpg"), File.ReadAllBytes(save + ".jpg"));
		Answers("File already exists, please modify file name", "click SaveBtn");
		Run("type P1001/PriceInputField 20", "toggle Shipping/1 on", "type NoteInputField Deliver in May");
		Assert.Equal("1", ManageOrderController.Init.Way);
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api.example=127.0.0.1:1");
		Answers("Network connection error, please try again", "click SumbitBtn");
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api.example=127.0.0.1:" + Port);
		Run("click SumbitBtn");
		string s = Shown("Order submission success\nNo.：");
		Assert.Contains("List/5/PlanName: Kitchen", s);
		Assert.DoesNotContain("OrderWindows", s);
		Run("click OkButton", "toggle Xilie1/OrderManage on", "toggle 0Order on");
		s = Shown("State: Submitted");
		Assert.DoesNotContain("OrderList/3/", s);
		Assert.Contains("Customer: Wang Fang", s);
		Assert.Contains("Total: 20", s);
	}

	[Fact]
	public void CalculatorWallAndFloorCountsChecksAndSizes()
	{
		OpenManage();
		Run("toggle Xilie1/Tools on");
		Answers("Please enter room length", "click WallPanel/SumbitBtn");
		string[] wall = { "HouseLong 4", "Please enter room width", "HouseWidth 3", "Please enter room height", "HouseHeight 2.5", "Please enter the product lenght",
			"ZhuanHeight 300", "Please enter the product width", "ZhuanWidth 1600", "Product Length and width range between 0-1500" };
		for (int i = 0; i < wall.Length; i += 2)
			Answers(wall[i + 1], "type WallPanel/" + wall[i], "click WallPanel/SumbitBtn");
		Run("click WallPanel/Combox/OpenBtn", "click ComBoBoxList/300*600", "click WallPanel/SumbitBtn");
		string s = Run("show");
		Assert.Contains("WallPanel/Combox/Text: 300*600", s);
		Assert.Contains("WallPanel/SumText: 195", s);
		Run("type DoorWidth 0.9", "type DoorHeight 2", "type DoorSum 1", "type WindowWidth 1.5", "type WindowHeight 1.2", "type WindowSum 2",
			"type WallPanel/ZhuanPrice 10", "click WallPanel/SumbitBtn");
		s = Run("show");
		Assert.Contains("WallPanel/SumText: 165\n", s);
		Assert.Contains("WallPanel/TotalText: 1650.0", s);
		s = Run("type WallPanel/HouseHeight 2.8", "click WallPanel/SumbitBtn", "show");
		Assert.Contains("WallPanel/SumText: 188\n", s);
		Answers("The total area of doors and windows is greater", "type DoorSum 20", "click WallPanel/SumbitBtn");
		Answers("Please enter room length", "toggle FloorBtn on", "click FloorPanel/SumbitBtn");
		JSQController jsq = JSQController.UserJSQ;
		Assert.Equal(string.Empty, jsq.houseLong.text + jsq.wallSumText.text + jsq.wallComboxText.text);
		Answers("Please enter the product length", "type FloorHeight 3.36", "type FloorWidth 3.6", "click FloorPanel/SumbitBtn");
		Answers("Room length and width range between 0-100", "click FloorPanel/Combox/OpenBtn", "click ComBoBoxList/600*600", "type FloorWidth 0", "click FloorPanel/SumbitBtn");
		Run("type FloorWidth 3.6", "type FloorPanel/ZhuanPrice 25.5", "click FloorPanel/SumbitBtn");
		s = Run("show");
		Assert.Contains("FloorPanel/SumText: 34\n", s);
		Assert.Contains("FloorPanel/TotalText: 867.0", s);
		Run("toggle WallBtn on");
		Assert.Equal(string.Empty, jsq.floorHeight.text + jsq.floorSumText.text);
		Assert.Contains("WallPanel/HouseLong", Run("show"));
	}

	[Fact]
	public void ModelSetsAddDeleteLimitsAndTypes()
	{
		OpenManage();
		Run("toggle Xilie1/Tools on", "toggle DIYMode on");
		Shown("Square/List/convention");
		GameObject[] slots = Player.Find("DIYMode/Square").GetComponent<SquarePage>().GameObjectItems;
		string first = slots[0].name;
		Run("click Square/List/" + first + "/AddBtn");
		Assert.True(UserDataHelper.ExistsModeByName(first));
		Assert.DoesNotContain("List/" + first + "/", Run("show"));
		Run("click Square/NextBtn", "wait 0.5");
		Assert.Equal(2, Regex.Matches(Run("show"), @"Square/List/convention\d+/Image").Count);
		for (int i = 1; i <= 11; i++)
			UserDataHelper.InsertMode("convention" + i.ToString("00"), "Convention");
		for (int i = 0; i < 39; i++)
			UserDataHelper.InsertMode("gone" + i, "Convention");
		Run("click Square/ProBtn");
		Answers("You can add up to 50 models for each type", "click Square/List/" + slots[0].name + "/AddBtn");
		Run("toggle IsSelect on");
		Assert.Equal(11, UserDataHelper.GetModeSumByType("Convention"));
		Run("click Square/List/convention03/DeleteBtn");
		Box("Are you sure you want to delete this model", "CanelButton");
		Assert.True(UserDataHelper.ExistsModeByName("convention03"));
		Answers("Are you sure you want to delete this model", "click Square/List/convention03/DeleteBtn");
		Assert.False(UserDataHelper.ExistsModeByName("convention03"));
		Assert.DoesNotContain("convention03", Run("show"));
		Answers("Each type should not be less than 10", "click Square/List/convention04/DeleteBtn");
		Run("toggle All on", "toggle Combination on");
		Shown("Square/List/huapian");
		Assert.NotNull(Player.FindOrNull("CombinationMenu/zjbdx"));
		Run("toggle zjbdx on");
		Assert.DoesNotContain("Square/List", Shown("Rectangle/List/zjbdx"));
	}

	[Fact]
	public void FeedBackChecksSubmitAndReset()
	{
		OpenManage();
		Answers("Please enter title", "toggle Xilie1/FeedBack on", "click FeedBack/SumbitBtn");
		Answers("Please enter content", "type TitleInputField Colours", "click FeedBack/SumbitBtn");
		Answers("Success", "type ContentInputField More grey tiles please", "click FeedBack/SumbitBtn");
		Assert.Contains("TitleInputField: \n", Run("show"));
		Run("type TitleInputField A", "type ContentInputField B", "click ResetBtn");
		Assert.Contains("TitleInputField: \nManageCanvas/ContentPanel/FeedBack/ContentInputField: \n", Run("show"));
	}

	[Fact]
	public void ClearCacheUpdateVersionAndHelp()
	{
		OpenManage();
		File.WriteAllText(Application.temporaryCachePath + "/old.tmp", "x");
		Answers("Cleanup success", "click CleraCacheBtn");
		Assert.False(Directory.Exists(Path.Combine(Data, "cache")));
		Answers("You are already using the latest version", "click UpdateBtn");
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Answers("You are already using the latest version", "click UpdateBtn");
		CultureInfo.CurrentCulture = culture;
		LoginController.ApplicationVersion = "3.9";
		Answers("New version found, update?", "click UpdateBtn");
		Assert.Contains("http://www.vendor.example/download/pc", StandIn.OpenedUrls);
		Assert.True(StandIn.QuitRequested);
		Run("click HelpBtn");
		Shown("/help/ManageHelp.html");
		File.WriteAllText(Data + "/update.xml", "<EditionInformation><Edition name=\"WindowsPlayer\" version=\"3.10\" link=\"x\" /></EditionInformation>");
		LoginController.NetWorkUrl = "file://" + Data;
		Answers("New version found, update?", "click UpdateBtn");
	}
}
