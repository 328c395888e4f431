using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The PeiZhuan scene (scene browser) and what runs beside every scene.</summary>
public class PeiZhuanTests : AppTest
{
	public PeiZhuanTests()
	{
		Time.timeScale = 4f;
	}

	// The scene numbers the ScenePage slots show, in slot order.
	string Listed()
	{
		List<string> found = new List<string>();
		foreach (Match m in Regex.Matches(Run("show"), @"ScenePage/List/\d+/Number: (\S+)"))
			found.Add(m.Groups[1].Value);
		return string.Join(",", found.ToArray());
	}

	// Asserts the list the page shows once its images have loaded.
	void Lists(string expected)
	{
		StandIn.RunUntil(delegate { return Listed() == expected; }, 3f);
		Assert.Equal(expected, Listed());
	}

	static int Clicks(string id)
	{
		foreach (DataRow row in DataHelper.GetSceneClick().Rows)
			if (row["id"].ToString() == id)
				return Convert.ToInt32(row["scene_clicksum"]);
		return -1;
	}

	string Bundle(string name)
	{
		return LoginController.FilePath + "/scene/" + name + ".unity3d";
	}

	[Fact]
	public void MainMenuLeadsToScenesKeepingBallAndController()
	{
		SignIn();
		ApplicationController app = ApplicationController.Init;
		Run("click MainMenu/Product", "wait 0.5");
		Assert.Equal("Product", StandIn.SceneName);
		Assert.True(app == ApplicationController.Init && app != null);
		Assert.Contains("FloatingBallCanvas/FloatingBall: image 75x75", Run("show"));
		UnityEngine.SceneManagement.SceneManager.LoadScene("PeiZhuan");
		StandIn.RunFrame();
		Run("click MainMenu/Manage", "wait 0.5");
		Assert.Equal("Manage", StandIn.SceneName);
	}

	[Fact]
	public void TypeTogglesFromXmlFilterTheList()
	{
		SignIn();
		string shown = Run("show");
		Assert.Contains("Types/FunctionList/102/Label: Kitchen", shown);
		Assert.Contains("Types/SpaceStyleList/201/Label: Modern", shown);
		Assert.Contains("Types/ProductCateList/302/Label: Wall", shown);
		Run("toggle FunctionList/101 on");
		Lists("S004,S001");
		Assert.Contains("is not interactable", Run("toggle FunctionList/101 off"));
		Run("toggle SpaceStyleList/202 on");
		Lists("S004");
		Run("toggle FunctionList/103 on", "toggle SpaceStyleList/201 on", "toggle ProductCateList/302 on");
		Lists("S003");
		Run("toggle FunctionList/102 on");
		Lists("");
		Assert.Equal("", Run("toggle FunctionList/101 on"));
	}

	[Fact]
	public void SceneListSortsPagesAndMarks()
	{
		SignIn();
		Lists("S004,S003,S002");
		string shown = Run("show");
		Assert.Contains("List/3/Tour: 720", shown);
		Assert.DoesNotContain("List/4/Tour", shown);
		Assert.Contains("List/4/Down: Not downloaded", shown);
		Run("click ScenePage/NextBtn");
		Lists("S001");
		Run("click ScenePage/NextBtn");
		Lists("S001");
		Run("click ScenePage/ProBtn");
		Lists("S004,S003,S002");
		Run("toggle Sort/Hot on");
		Lists("S001,S003,S002");
		Run("toggle Types/Is720 on");
		Lists("S001,S003");
		ColorAnim color = Player.Find("Types/Is720").GetComponent<ColorAnim>();
		Assert.Equal(Color.white, color.NormalColor);
		Run("toggle Types/Is720 off");
		Assert.Equal(Color.black, color.NormalColor);
		Run("toggle Sort/New on", "toggle LoadClass/DownLoad on");
		Lists("");
		Directory.CreateDirectory(Path.GetDirectoryName(Bundle("S002")));
		File.WriteAllText(Bundle("S002"), "Paving\n");
		Run("toggle LoadClass/AllScene on");
		Assert.DoesNotContain("List/2/Down", Run("show"));
		Run("toggle LoadClass/DownLoad on");
		Lists("S002");
	}

	[Fact]
	public void SearchMatchesTextAndEmptyBoxFallsBack()
	{
		SignIn();
		Run("toggle Types/Is720 on", "type SelectTextBox P1004", "click Search/SelectBtn");
		Lists("S003,S002");
		Run("type SelectTextBox", "click Search/SelectBtn");
		Lists("S003,S001");
		Run("type SelectTextBox P1004", "click Search/SelectBtn");
		Lists("S003,S002");
		// A filter change clears the box; the same text searched again lists anew.
		Directory.CreateDirectory(Path.GetDirectoryName(Bundle("S002")));
		File.WriteAllText(Bundle("S002"), "Paving\n");
		Run("toggle LoadClass/DownLoad on");
		Lists("");
		Run("type SelectTextBox P1004", "click Search/SelectBtn");
		Lists("S002");
	}

	[Fact]
	public void DownloadListFetchesMissingScenes()
	{
		SignIn();
		Run("click List/3");
		Assert.Contains("not downloaded yet", Run("show"));
		string shown = Run("click OkButton", "show");
		Assert.Contains("DownList/1/Label: S001", shown);
		Assert.Contains("DownList/4/Label: S004", shown);
		Server.Stop();
		Run("click DownList/3/DownBtn");
		WaitFor(delegate { return Run("show").Contains("DownList/3/State: Failed"); }, 10f);
		Server.Start();
		Run("click DownList/3/DownBtn");
		WaitFor(delegate { return File.Exists(Bundle("S003")); }, 10f);
		Run("wait 0.5");
		Assert.DoesNotContain("DownList/3/", Run("show"));
		Assert.Equal("Paving", File.ReadAllLines(Bundle("S003"))[0]);
		Run("click DownWindow/CloseBtn", "toggle LoadClass/DownLoad on");
		Lists("S003");
		foreach (string id in new string[] { "1", "2", "4" })
			File.WriteAllText(Bundle("S00" + id), "Paving\n");
		Assert.Contains("All scenes have been downloaded", Run("click DownListBtn", "show"));
	}

	[Fact]
	public void OpeningSceneReportsItAndLoadsItsBundle()
	{
		SignIn();
		Directory.CreateDirectory(Path.GetDirectoryName(Bundle("S002")));
		File.WriteAllText(Bundle("S002"), string.Empty);
		Run("click List/2");
		Assert.Contains("damaged", Run("show"));
		Run("click OkButton");
		Assert.Empty(Server.Rows("open"));
		Run("call PeiZhuanController.ShowDownList");
		Assert.Contains("DownList/2/Label: S002", Run("show"));
		Run("click DownList/2/DownBtn");
		WaitFor(delegate { return File.Exists(Bundle("S002")); }, 10f);
		Run("click DownWindow/CloseBtn", "click List/2");
		WaitFor(delegate { return Server.Rows("open").Count == 1; }, 10f);
		Assert.Equal("Assets/Scenes/Paving.unity", PeiZhuanController.SceneTemp.GetAllScenePaths()[0]);
		WaitFor(delegate { return GlobeClass.SceneClicks["2"].ToString() == "6"; }, 10f);
		Assert.Equal(6, Clicks("2"));
		Assert.Equal("demo", Server.Rows("open")[0]["username"]);
		Assert.Equal("2", Server.Rows("open")[0]["sceneid"]);
		WaitFor(delegate { return StandIn.SceneName == "Paving"; }, 5f);
	}

	[Fact]
	public void ProductPickIsSentWithLastOpenedScene()
	{
		SignIn();
		SendMessageToServer.SendProductMessage("P1001");
		WaitFor(delegate { return Server.Rows("click").Count == 1; }, 10f);
		Assert.Equal("", Server.Rows("click")[0]["sceneid"]);
		SendMessageToServer.SendSceneMessage("3");
		WaitFor(delegate { return SendMessageToServer.STS.OpenSceneId != ""; }, 10f);
		SendMessageToServer.SendProductMessage("P1005");
		WaitFor(delegate { return Server.Rows("click").Count == 2; }, 10f);
		Dictionary<string, string> click = Server.Rows("click")[1];
		Assert.Equal(Server.Rows("open")[0]["id"], click["sceneid"]);
		Assert.Equal("P1005", click["productid"]);
		Assert.Equal("demo", click["username"]);
	}

	[Fact]
	public void FloatingBallOpensHomePageUntilPageClosesIt()
	{
		SignIn();
		Run("click FloatingBall", "wait 0.5");
		Assert.Contains("/Files/1/home.html?videoPath=", Run("show"));
		Awesomium.Unity.WebUIComponent web = Player.Find("FloatingBallCanvas/UICamera/WebView").GetComponent<Awesomium.Unity.WebUIComponent>();
		Assert.True(web.InvokeJavascript("Unity", "LoadScene", "Product"));
		Assert.Contains("home.html", Run("wait 0.5", "show"));
		Assert.True(web.InvokeJavascript("Unity", "LoadScene", "Close"));
		Assert.DoesNotContain("home.html", Run("wait 0.5", "show"));
		FloatingController.Hide();
		Assert.DoesNotContain("FloatingBall", Run("show"));
		Run("click MainMenu/PeiZhuan", "wait 0.5");
		Assert.Contains("FloatingBallCanvas/FloatingBall: image 75x75", Run("show"));
	}

	[Fact]
	public void HelpOpensPeizhuanHelpPageAndCloses()
	{
		SignIn();
		Run("click HelpBtn", "wait 0.5");
		Assert.Contains("/Files/help/PeizhuanHelp.html", Run("show"));
		Run("click HelpCanvas/Window/CloseBtn", "wait 0.5");
		Assert.DoesNotContain("PeizhuanHelp", Run("show"));
		Assert.Null(Player.FindOrNull("HelpCanvas"));
		File.Delete(LoginController.FilePath + "/help/PeizhuanHelp.html");
		Run("click HelpBtn", "wait 0.5");
		Assert.Null(Player.FindOrNull("HelpCanvas"));
	}

	[Fact]
	public void ExpiryCheckSendsExpiredUserBackToLogin()
	{
		SignIn();
		UserDataHelper.ExpirationTime = DateTime.Now.AddDays(30);
		Time.timeScale = 30f;
		StandIn.RunFor(65f);
		Assert.Equal("PeiZhuan", StandIn.SceneName);
		UserDataHelper.ExpirationTime = DateTime.Now.AddDays(-1);
		WaitFor(delegate { return StandIn.SceneName == "Login"; }, 65f);
		StandIn.RunFrame();
		Assert.True(ApplicationController.Init == null);
	}

	[Fact]
	public void ClickSyncWritesChangedCountsAndSkipsFailedRound()
	{
		SignIn();
		UserDataHelper.ExpirationTime = DateTime.Now.AddDays(30);
		GlobeClass.SceneClicks["1"] = "3";
		DataHelper.AddSceneClick("1");
		DataHelper.AddSceneClick("2");
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api.example=127.0.0.1:1");
		Time.timeScale = 30f;
		StandIn.RunFor(70f);
		Assert.Equal(13, Clicks("1"));
		Assert.Equal("3", GlobeClass.SceneClicks["1"]);
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api.example=127.0.0.1:" + Port);
		WaitFor(delegate { return GlobeClass.SceneClicks["1"].ToString() == "12"; }, 70f);
		System.Threading.Thread.Sleep(500);
		Assert.Equal(12, Clicks("1"));
		Assert.Equal(6, Clicks("2"));
		Assert.Equal("PeiZhuan", StandIn.SceneName);
	}
}
