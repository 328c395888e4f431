using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs of LoginController in the example's Login scene.</summary>
public class LoginTests : AppTest
{
	const string DemoTel = "13800000000";
	HttpListener fake;
	string fakeAction, fakeReply;
	int fakePort;

	// Game time runs 5 times faster than real time, so each command's settling is short.
	public LoginTests()
	{
		Time.timeScale = 5;
	}

	string Files { get { return Application.persistentDataPath + "/Files/"; } }

	static bool PeiZhuan()
	{
		return StandIn.SceneName == "PeiZhuan" || StandIn.Logs.Exists(delegate(string l) { return l.Contains("'PeiZhuan'"); });
	}

	// Runs the lines, waits for a message box (or PeiZhuan) and returns what "show" prints.
	string Ask(params string[] lines)
	{
		Run(lines);
		WaitFor(delegate { return UguiMessageBox.IsShow || PeiZhuan(); }, 15f);
		return Run("wait 0.3", "show");
	}

	string Login(string name, string password)
	{
		return Ask("type LoginWindows/UserNameInputField " + name, "type LoginWindows/PassWordInputField " + password, "click LoginBtn");
	}

	// Signs in at the server directly, as another device does.
	string ServerLogin(string name, string password)
	{
		return new WebClient().UploadString("http://127.0.0.1:" + Port + "/front/", "a=m_login&name=" + name + "&password=" + GlobeClass.MD5Encrypt(password).ToLower() + "&advid=other");
	}

	// Each pair: a command, then the message the submit button shows.
	void Steps(string submit, params string[] steps)
	{
		for (int i = 0; i < steps.Length; i += 2)
			Assert.Contains("| " + steps[i + 1], Run("click OkButton") + Ask(steps[i], "click " + submit));
	}

	void Restart()
	{
		UguiMessageBox.IsShow = false;
		StandIn.Logs.Clear();
		SceneManager.LoadScene("Login");
		StandIn.RunFrame();
	}

	void SignedInBefore(string brand, string permissions, string expiry)
	{
		DataHelper.SetBrandAndIsInvitecode("demo", brand, permissions, expiry, "4");
	}

	void Hosts(int port)
	{
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api.example=127.0.0.1:" + port);
	}

	// From now on the app reaches a server that answers action with reply and all else with "<note/>".
	void Fake(string action, string reply)
	{
		fakeAction = "a=" + action + "&";
		fakeReply = reply;
		if (fake == null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			fakePort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			fake = new HttpListener();
			fake.Prefixes.Add("http://127.0.0.1:" + fakePort + "/");
			fake.Start();
			fake.BeginGetContext(Answer, null);
		}
		Hosts(fakePort);
	}

	void Answer(IAsyncResult r)
	{
		HttpListenerContext c;
		try
		{
			c = fake.EndGetContext(r);
			fake.BeginGetContext(Answer, null);
		}
		catch (Exception)
		{
			return;
		}
		byte[] b = Encoding.UTF8.GetBytes(new StreamReader(c.Request.InputStream).ReadToEnd().StartsWith(fakeAction) ? fakeReply : "<note/>");
		c.Response.OutputStream.Write(b, 0, b.Length);
		c.Response.Close();
	}

	string WaitCode(string tel)
	{
		string code = null;
		WaitFor(delegate
		{
			foreach (Dictionary<string, string> r in Server.Rows("code"))
				if (r["tel"] == tel)
					code = r["code"];
			return code != null;
		}, 10f);
		return code;
	}

	// Waits out the code button's 60-second countdown at raised game speed.
	void Countdown()
	{
		Button b = Player.Find("GetCodeBtn").GetComponent<Button>();
		Text text = b.transform.Find("Text").GetComponent<Text>();
		Assert.True(!b.interactable && text.text.EndsWith("S"));
		Time.timeScale = 60;
		WaitFor(delegate { return b.interactable; }, 200f);
		Time.timeScale = 5;
		Assert.Equal("Get verification code", text.text);
	}

	public override void Dispose()
	{
		if (fake != null)
			fake.Close();
		base.Dispose();
	}

	[Fact]
	public void FirstSignInStoresUserAndSyncsResources()
	{
		Directory.CreateDirectory(Files + "1/xml");
		File.WriteAllText(Files + "1/xml/stale.xml", "<note/>");
		string progress = null;
		Action watch = delegate
		{
			GameObject t = Player.FindOrNull("DownLoadProgress/Text");
			if (t != null)
				progress = t.GetComponent<Text>().text;
		};
		StandIn.Tick += watch;
		Login("Demo", "demo123");
		WaitFor(PeiZhuan, 60f);
		StandIn.Tick -= watch;
		Assert.Equal("100.0%", progress);
		Assert.Equal("demo 1 Demo Dealer 13800000000 Man 1 111008 4 2020-01-01", string.Join(" ", UserDataHelper.User_Name, UserDataHelper.Brand, UserDataHelper.PeopleName,
			UserDataHelper.PhoneNumber, UserDataHelper.Sex, UserDataHelper.Loginway, UserDataHelper.Permissions, UserDataHelper.Role, UserDataHelper.ExpirationTime.ToString("yyyy-MM-dd")));
		Assert.Equal("1 111008 2020-01-01 4", string.Join(" ", DataHelper.GetBrand("demo"), DataHelper.GetPermissions("demo"), DataHelper.GetExptime("demo"), DataHelper.GetRole("demo")));
		Assert.True(File.Exists(Application.persistentDataPath + "/User/demo/user.db") && File.Exists(Files + "1/zips.xml") && !File.Exists(Files + "1/temp/zips.xml"));
		Assert.True(File.Exists(Files + "1/xml/products_menu.xml") && File.Exists(Files + "help/ManageHelp.html") && File.Exists(Files + "scene/S001.jpg"));
		Assert.False(File.Exists(Files + "1/xml/stale.xml"));
		Assert.Equal(4, DataHelper.SelectSceneByText("", "New").Rows.Count);
	}

	[Fact]
	public void SignInErrorReplies()
	{
		Assert.StartsWith("https://", LoginController.NetworkApi);
		Assert.Contains("| The user does not exist", Login("nobody", "x"));
		Assert.Contains("| Password error", Run("click OkButton") + Login("demo", "wrong"));
		ServerLogin("demo", "demo123");
		Assert.Contains("| The user is bound to other devices", Run("click OkButton") + Login("demo", "demo123"));
		Fake("m_login", "-3*Account suspended");
		Assert.Contains("| Account suspended", Run("click OkButton") + Login("demo", "demo123"));
		Fake("m_login", "1*Demo*13800000000");
		Assert.Contains("| Server exception, please try again", Run("click OkButton") + Login("demo", "demo123"));
		Fake("m_login", "1*Demo*13800000000*Man*86*no date*111008*4");
		Assert.Contains("| Data structure is abnormal", Run("click OkButton") + Login("demo", "demo123"));
		Assert.Null(UserDataHelper.User_Name);
	}

	[Fact]
	public void SyncPromptsAndMobileNetwork()
	{
		StandIn.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Assert.Contains("| You are currently using a mobile network", Login("demo", "demo123"));
		Run("click CanelButton");
		Assert.True(PeiZhuan() && !File.Exists(Files + "1/zips.xml"));
		Restart();
		StandIn.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.Contains("| Do you need to synchronize server data?", Login("demo", "demo123"));
		Run("click CanelButton");
		Assert.True(PeiZhuan() && !File.Exists(Files + "1/zips.xml"));
		Restart();
		StandIn.Reachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Login("demo", "demo123");
		Assert.Contains("| You are currently using a mobile network", Ask("click OkButton"));
		Run("click OkButton");
		WaitFor(delegate { return PeiZhuan() && File.Exists(Files + "1/zips.xml"); }, 60f);
		// A sync broke off; the local home page is older than the listed one.
		Restart();
		PlayerPrefs.SetInt("IsDown", -1);
		File.WriteAllText(Files + "1/home.html", "old");
		XmlDocument zips = new XmlDocument();
		zips.Load(Files + "1/zips.xml");
		((XmlElement)zips.SelectSingleNode("note/xml[@title='1/home.html']")).SetAttribute("version", "old");
		zips.Save(Files + "1/zips.xml");
		Assert.Contains("| Failed to detect the last synchronization", Login("demo", "demo123"));
		Run("click OkButton");
		WaitFor(delegate { return PeiZhuan() && PlayerPrefs.GetInt("IsDown") == 1; }, 60f);
		Assert.NotEqual("old", File.ReadAllText(Files + "1/home.html"));
	}

	[Fact]
	public void FailedConfigFetchOffersRetryAndFilesStayUnderFiles()
	{
		SignedInBefore("1", "111008", "2020-01-01");
		Assert.Contains("| Do you need to synchronize", Login("demo", "demo123"));
		Hosts(1);
		Assert.Contains("| Failed to get the config file, do you want to retry?", Ask("click OkButton"));
		string url = "http://127.0.0.1:" + Port + "/files/1/home.html";
		Fake("rlistxml", "<note><xml title=\"1/home.html\" url=\"" + url + "\" version=\"1\"/><xml title=\"../escaped.html\" url=\"" + url + "\" version=\"1\"/></note>");
		Run("click OkButton");
		WaitFor(PeiZhuan, 60f);
		Assert.True(File.Exists(Files + "1/home.html"));
		Assert.False(File.Exists(Application.persistentDataPath + "/escaped.html"));
		// A changed file that fails to download keeps the old index, so the next sync asks again.
		Restart();
		Hosts(Port);
		Login("demo", "demo123");
		Fake("rlistxml", "<note><xml title=\"1/home.html\" url=\"" + url + ".gone\" version=\"2\"/></note>");
		Run("click OkButton");
		WaitFor(PeiZhuan, 60f);
		Assert.Contains("version=\"1\"", File.ReadAllText(Files + "1/zips.xml"));
		Assert.Equal(-1, PlayerPrefs.GetInt("IsDown"));
	}

	[Fact]
	public void RememberPasswordFillsTheNextStart()
	{
		Assert.True(Player.Find("RememberPwd").GetComponent<Toggle>().isOn);
		SignedInBefore("1", "111008", "2020-01-01");
		Login("demo", "demo123");
		Run("click CanelButton");
		Restart();
		Assert.Contains("UserNameInputField: demo\nLoginCanvas/LoginWindows/PassWordInputField: demo123\n", Run("show"));
		Run("toggle RememberPwd off");
		Assert.Equal(0, PlayerPrefs.GetInt("RememberPwd"));
		Login("demo", "demo123");
		Run("click CanelButton");
		Restart();
		Assert.False(Player.Find("RememberPwd").GetComponent<Toggle>().isOn);
		Assert.Contains("UserNameInputField: \n", Run("show"));
	}

	[Fact]
	public void OfflineSignInChecksTheLocalRecord()
	{
		SignedInBefore("1", "111008", "2020-01-01");
		Login("demo", "demo123");
		Run("click CanelButton");
		Assert.NotEqual("demo123", PlayerPrefs.GetString("demo"));
		Restart();
		Hosts(1);
		Assert.Contains("| User name has never landed", Login("nobody", "x"));
		Assert.Contains("| Password error, If you have changed", Run("click OkButton") + Login("demo", "wrong"));
		Assert.Contains("| This user name is expired", Run("click OkButton") + Login("demo", "demo123"));
		Run("click OkButton");
		SignedInBefore("1", "111001", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"));
		Login("demo", "demo123");
		Assert.True(PeiZhuan());
		Assert.Equal("demo 0 1", string.Join(" ", UserDataHelper.User_Name, UserDataHelper.Loginway, PlayerPrefs.GetInt("OfflineLoginSum")));
		Restart();
		Assert.Contains("| Your offline login number is too much", Login("demo", "demo123"));
		Run("click OkButton");
		PlayerPrefs.DeleteKey("OfflineLoginSum");
		Login("demo", "demo123");
		Assert.True(PeiZhuan() && PlayerPrefs.GetInt("OfflineLoginSum") == 1);
		Restart();
		PlayerPrefs.SetString("olduser", GlobeClass.MD5Encrypt("olduserpw"));
		Assert.Contains("| Local record error", Login("olduser", "pw"));
		DataHelper.SetBrandAndIsInvitecode("olduser", "1", "111008", "", "4");
		Assert.Contains("| Local record expired", Run("click OkButton") + Login("olduser", "pw"));
	}

	[Fact]
	public void RegistrationWithAgreementCountryCodeAndCode()
	{
		Assert.Contains("Viewport/Text: User agreement", Run("click RegistBtn", "wait 1", "show"));
		Assert.Contains("LoginWindows/UserNameInputField", Run("click BackBtn", "wait 0.5", "show"));
		Run("click RegistBtn", "wait 1", "click AgreeBtn", "wait 0.5", "click CoutryCode", "click CoutryCodeCanvas/Panel/Viewport/List/44");
		Run("type UserNameInputField NewDealer", "type PassWordInputField pw1", "type SecondPassWordInputField pw1", "type PhoneNumInputField 7700900123", "click GetCodeBtn");
		Run("type VerificationCodeInputField " + WaitCode("7700900123"));
		Assert.Contains("CoutryCode/Text: United Kingdom +44", Run("show"));
		Countdown();
		Assert.Contains("| User registration success", Ask("click SumbitBtn"));
		Assert.Contains("LoginWindows/UserNameInputField", Run("click OkButton", "show"));
		Assert.StartsWith("1*newdealer*7700900123**44*", ServerLogin("newdealer", "pw1"));
	}

	[Fact]
	public void RegistrationChecksAndReplies()
	{
		Run("click RegistBtn", "wait 1", "click AgreeBtn", "wait 0.5");
		Steps("SumbitBtn", "", "Please enter the user name", "type UserNameInputField demo", "Please enter the password",
			"type PassWordInputField pw", "Please enter the confirm password", "type SecondPassWordInputField px", "Password and confirm password input inconsistent",
			"type SecondPassWordInputField pw", "Please enter your phone number", "type PhoneNumInputField " + DemoTel, "Please enter the verification code",
			"type VerificationCodeInputField 1", "Please get the verification code");
		Run("click OkButton", "type PhoneNumInputField 12ab");
		Assert.Contains("| Verification code failed", Ask("click GetCodeBtn"));
		Run("click OkButton", "type PhoneNumInputField " + DemoTel, "click GetCodeBtn");
		Steps("SumbitBtn", "type VerificationCodeInputField 000000", "Verify code error", "type VerificationCodeInputField " + WaitCode(DemoTel), "User name already exists",
			"type UserNameInputField fresh", "Phone number has been registered");
		Run("click OkButton", "type PhoneNumInputField 7700900999", "type InviteCodeInputField nobody");
		Countdown();
		Run("click GetCodeBtn");
		Steps("SumbitBtn", "type VerificationCodeInputField " + WaitCode("7700900999"), "Invitation code error");
		Fake("m_reg", "-3");
		Steps("SumbitBtn", "", "Currently does not allow registered users");
		Fake("m_reg", "0");
		Steps("SumbitBtn", "", "System error");
		Hosts(1);
		Steps("SumbitBtn", "", "Registration failed, network exception");
		Hosts(Port);
		Run("click OkButton", "click RegistWindows/CanelBtn", "click RegistBtn", "wait 1", "click AgreeBtn", "wait 0.5");
		Assert.Contains("RegistWindows/UserNameInputField: \nLoginCanvas/RegistWindows/PassWordInputField: \n", Run("show"));
	}

	[Fact]
	public void ChangePasswordByOldPasswordAndByPhone()
	{
		Run("click ChangePasswordBtn", "type ByPassWord/UserName Demo", "type OldPassWord demo123", "type ByPassWord/NewPassWord pw2", "type ByPassWord/SNewPassWord pw2");
		Assert.Contains("| Password modification success", Ask("click SumbitBtn"));
		Assert.Contains("| Password error", Run("click OkButton") + Login("demo", "demo123"));
		Run("click OkButton", "click ChangePasswordBtn", "toggle Type/ByPhone on", "type ByPhone/UserName demo", "click GetCodeBtn");
		Run("type VerificationCodeInputField " + WaitCode(DemoTel), "type ByPhone/NewPassWord pw3", "type ByPhone/SNewPassWord pw3");
		Assert.Contains("| Password modification success", Ask("click SumbitBtn"));
		Assert.Contains("| Password error", Run("click OkButton") + Login("demo", "pw2"));
	}

	[Fact]
	public void ChangePasswordChecksAndReplies()
	{
		string p = "type ByPassWord/", f = "type ByPhone/";
		Run("click ChangePasswordBtn", p + "UserName demo", "click ChangePasswordWindows/CanelBtn", "click ChangePasswordBtn");
		Assert.Contains("ByPassWord/UserName: \n", Run("show"));
		Steps("SumbitBtn", "", "Please enter the user name", p + "UserName nobody", "Please enter the original password",
			"type OldPassWord x", "Please enter a new password", p + "NewPassWord a", "Please enter a confirm new password",
			p + "SNewPassWord b", "The new password is inconsistent", p + "SNewPassWord a", "User name does not exist",
			p + "UserName demo", "Original password error", "toggle Type/ByPhone on", "Please enter the user name",
			f + "UserName nobody", "Please enter the verification code", "type VerificationCodeInputField 1", "Please enter a new password",
			f + "NewPassWord a", "Please enter a confirm new password", f + "SNewPassWord b", "The new password is inconsistent",
			f + "SNewPassWord a", "Please get the verification code");
		Steps("GetCodeBtn", "", "User name does not exist");
		Run("click OkButton", f + "UserName demo", "click GetCodeBtn");
		WaitCode(DemoTel);
		Steps("SumbitBtn", "", "Verification code error", f + "UserName nobody", "User name does not exist");
		Hosts(1);
		Steps("SumbitBtn", "", "Network error, please try again");
		string shown = Run("click OkButton", "toggle Type/ByPassWord on", "show");
		Assert.Contains("ByPassWord/UserName: \n", shown);
		Assert.DoesNotContain("ByPhone", shown);
	}

	[Fact]
	public void HelpWebsiteAndClose()
	{
		Assert.Contains("Viewport/Text: Sign in with your user name", Run("click Help_Login", "wait 0.5", "show"));
		Assert.DoesNotContain("HelpCanvas", Run("click HelpCanvas/Window/CloseBtn", "wait 0.5", "show"));
		Run("click WebsiteBtn", "click LoginWindows/CloseBtn");
		Assert.Contains("http://www.vendor.example", StandIn.OpenedUrls);
		Assert.True(StandIn.QuitRequested);
	}
}
