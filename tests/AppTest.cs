using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh data folder, a fresh replacement server on a free port, the app's
/// static state cleared, and the example's placeholders with the Login scene open.
/// </summary>
public abstract class AppTest : IDisposable
{
	protected string Data;
	protected VendorServer.Server Server;
	protected int Port;

	protected AppTest()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server = new VendorServer.Server(Port);
		Server.Start();
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api.example=127.0.0.1:" + Port);
		Data = Path.Combine(Path.GetTempPath(), "tiles-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("STANDIN_DATA", Data);
		StandIn.Reset();
		StandIn.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		UguiMessageBox.IsShow = false;
		UguiWaitingBox.WaitingBox = null;
		UserDataHelper.Brand = "1";
		UserDataHelper.User_Name = null;
		LoginController.FilePath = Application.persistentDataPath + "/Files";
		GlobeClass.ProductNodes = null;
		GlobeClass.ProductMenuNodes = null;
		GlobeClass.SceneTypeNodes = null;
		GlobeClass.SceneClicks.Clear();
		Player.Settle = 0.3f;
		Player.Start(Path.Combine(Path.GetDirectoryName(typeof(AppTest).Assembly.Location), "scenes"));
	}

	/// <summary>Runs typed commands, one a line, as the example does; returns their output.</summary>
	protected string Run(params string[] lines)
	{
		string output = string.Empty;
		foreach (string line in lines)
			output += Player.Run(line);
		return output;
	}

	/// <summary>Runs frames until cond holds (at most maxSeconds of game time).</summary>
	protected void WaitFor(Func<bool> cond, float maxSeconds)
	{
		Assert.True(StandIn.RunUntil(cond, maxSeconds), "timed out; log:\n" + string.Join("\n", StandIn.Logs.ToArray()));
	}

	/// <summary>Signs the seed user in, waits until the resource sync lands in PeiZhuan and lets it start.</summary>
	protected void SignIn()
	{
		Run("type LoginWindows/UserNameInputField demo", "type LoginWindows/PassWordInputField demo123", "call LoginController.Login_Click");
		WaitFor(delegate { return StandIn.SceneName == "PeiZhuan"; }, 120f);
		Run("wait 0.5");
	}

	/// <summary>Clicks the main menu's button of scene and lets that scene start.</summary>
	protected void OpenFromMenu(string scene)
	{
		Run("click MainMenu/" + scene);
		WaitFor(delegate { return StandIn.SceneName == scene; }, 5f);
		Run("wait 0.5");
	}

	public virtual void Dispose()
	{
		StandIn.Reset();
		Server.Stop();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
