/*
 * Drives the login scene. It shows one of the login, registration, user agreement, password change
 * and download windows, posts forms to NetworkApi, and on success loads the PeiZhuan scene. An
 * online login fills UserDataHelper and stores a hash in PlayerPrefs; SumbitLogin later checks
 * that hash for an offline login, together with a stored expiry date and a capped offline count.
 * After an online login a resource sync may run: DownZipFile saves the server manifest into the
 * brand's temp folder, DownFile starts a worker thread that fetches missing or changed files and
 * rebuilds the scene table, and Update polls the counters that thread writes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Xml;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System.Net;
using System;
using System.Text;
using UnityEngine.SceneManagement;
using System.Threading;

/// <summary>
/// Needs the five window objects and the progress slider assigned in the inspector. Children are
/// found by fixed names such as "RememberPwd", "UserNameInputField" and "Content/ByPhone/UserName",
/// so renaming those objects breaks the lookups.
/// </summary>
public class LoginController : MonoBehaviour {

	/// <summary>
	/// 应用类型
	/// </summary>
	public AppTypeEnum App_Type;

	/// <summary>
	/// Selects the platform string that DownZipFile sends as the manifest type: ipad or ipadRetina,
	/// iphone, androidphone, androidpad and pc. Start copies the chosen value into
	/// GlobeClass.App_Type.
	/// </summary>
	public enum AppTypeEnum
	{
		IpadAppStore,
		IphoneAppStore,
		AndroidPhone,
		AndroidPad,
		Windows
	}

	/// <summary>
	/// 服务器地址
	/// </summary>
	public static string NetWorkUrl = "https://api.example";

	/// <summary>
	/// 用户选择角色参数
	/// </summary>
	private string SelectRole = "4";

	/// <summary>
	/// 服务器接口地址
	/// </summary>
	public static string NetworkApi = NetWorkUrl+ "/front/?m=interface&language=en";

	/// <summary>
	/// 登录窗口
	/// </summary>
	public GameObject LoginWindows;

	/// <summary>
	/// 注册窗口
	/// </summary>
	public GameObject RegistWindows;

	/// <summary>
	/// 下载资源窗口
	/// </summary>
	public GameObject DownLoadWindows;

	/// <summary>
	/// 修改密码窗口
	/// </summary>
	public GameObject ChangePasswordWindows;

	/// <summary>
	/// 下载资源的进度
	/// </summary>
	public ImageSlider DownLoadProgress;

	/// <summary>
	/// 网络交互组件
	/// </summary>
	private WWW NetworkObject;

	/// <summary>
	/// 验证码倒数计时
	/// </summary>
	private int WaitVerificationCodeTime;

	/// <summary>
	/// 验证码ID
	/// </summary>
	private string VerificationCodeID = string.Empty;

	/// <summary>
	/// 应用版本
	/// </summary>
	public static string ApplicationVersion = "4.0";

	/// <summary>
	/// 文件存放目录
	/// </summary>
	public static string FilePath = string.Empty;

	/// <summary>
	/// 设备标识
	/// </summary>
	public static string DeviceId = string.Empty;

	/// <summary>
	/// 下载资源是否执行
	/// </summary>
	private bool IsDownStart = false;

	/// <summary>
	/// 需要文件的总量
	/// </summary>
	private int DownMaxProgress = 0;

	/// <summary>
	///  已下载的量
	/// </summary>
	private int DownProgress = 0;

	/// <summary>
	/// 有文件下载失败
	/// </summary>
	private bool DownFailed = false;

	/// <summary>
	/// 下载线程
	/// </summary>
	private Thread DownThread = null;

	/// <summary>
	/// 协议界面
	/// </summary>
	public GameObject UserAgreementWindows;

	/// <summary>
	/// 系统开启关闭触摸
	/// </summary>
	public bool EnableTouch = false;

	/// <summary>
	/// Runs before Start and forces App_Type to Windows whatever the inspector holds, so the
	/// manifest request in DownZipFile asks for the "pc" type.
	/// </summary>
	private void Awake()
	{
		// Copies the inspector switch into the shared GlobeClass flag before other scene code
		// reads it.
		GlobeClass.IsTouch = EnableTouch;
		App_Type = AppTypeEnum.Windows;
		FloatingController.Hide();
		// DeviceId is static, so it survives scene reloads and is read from the device only the
		// first time; SumbitLogin sends its MD5 as the advid field.
		if (DeviceId == string.Empty)
			DeviceId = SystemInfo.deviceUniqueIdentifier;
		// Re-applies the current size in full-screen mode; in windowed mode the resolution is left
		// alone.
		if (Screen.fullScreen)
			Screen.SetResolution(Screen.width, Screen.height, true);
	}

	// Use this for initialization
	void Start () {
		// Clears product data left from an earlier visit to the later scenes, so returning to
		// login starts from an empty catalogue.
		GlobeClass.ProductMenuNodes = null;
		GlobeClass.ProductNodes = null;
		ProductConllection.ProductList.Clear();
		// Empties the temporary cache folder before any window is shown.
		CleanCache();
		GlobeClass.App_Type = App_Type;
		// A missing key means the user never touched the toggle, so remembering is on by default;
		// a stored value other than 0 or 1 leaves the toggle as the scene built it.
		if(PlayerPrefs.HasKey("RememberPwd"))
		{
			switch(PlayerPrefs.GetInt("RememberPwd"))
			{
			case 1:
				LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = true;
				break;
			case 0:
				LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = false;
				break;
			}
		}
		else
		{
			LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = true;
		}
		// Only the login window starts visible; the click handlers below open the others.
		LoginWindows.SetActive(true);
		RegistWindows.SetActive(false);
		DownLoadWindows.SetActive(false);
		ChangePasswordWindows.SetActive(false);
		UserAgreementWindows.SetActive(false);
		// Runs after the windows are set up, since it fills the login fields from PlayerPrefs.
		SetRecordUser();
	}

	/// <summary>
	/// Toggle callback that stores the choice as 1 or 0 under "RememberPwd", which Start reads back
	/// on the next launch.
	/// </summary>
	public void SetRememberPwd(Toggle Tog)
	{
		if(Tog.isOn)
		{
			PlayerPrefs.SetInt("RememberPwd",1);
		}
		else
		{
			PlayerPrefs.SetInt("RememberPwd",0);
		}
	}

	/// <summary>
	/// 关闭应用程序
	/// </summary>
	public void Close_Application()
	{
		Application.Quit();
	}

	/// <summary>
	/// 设置记住登录用户
	/// </summary>
	private void SetRecordUser()
	{
		// SumbitLogin writes and deletes both keys together, so requiring both keeps the fields
		// from being half filled.
		if(PlayerPrefs.HasKey("OldUserName")&&PlayerPrefs.HasKey("OldPassword"))
		{
			LoginWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text = PlayerPrefs.GetString("OldUserName");
			LoginWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text = PlayerPrefs.GetString("OldPassword");
		}
	}

	/// <summary>
	/// 注册按钮点击
	/// </summary>
	public void Regist_Click()
	{
		// Registration starts with the agreement; the register window opens only from
		// ShowRegistWindows, after the agreement panel slides away.
		LoginWindows.SetActive(false);
		UserAgreementWindows.SetActive(true);
		StartCoroutine(GetUserAgreement());
	}

    /// <summary>
    /// Posts action "xieyi" with the current brand and puts the returned text into the agreement's
    /// scroll view, then tweens the panel's local y to 0 over 0.3 seconds to slide it into view. On
    /// a network error, the message box's button returns the user to the login window.
    /// </summary>
    IEnumerator GetUserAgreement()
    {
        UguiWaitingBox.Show("Get user agreement...");
        WWWForm message = new WWWForm();
        message.AddField("a", "xieyi");
        message.AddField("brandid", UserDataHelper.Brand);
        // This local shadows the NetworkObject field, so this request does not replace the one
        // used by login or registration.
        WWW NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))//联网成功
        {
            UserAgreementWindows.transform.Find("Panel/Content/Viewport/Text").GetComponent<Text>().text = NetworkObject.text;
            UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(0, 0.3f);
        }
        else
        {
			UguiMessageBox.Show("Message","Failed to get user agreement",UguiMessageButtonStyle.Ok,Ubtn=>{
				LoginWindows.SetActive(true);
				UserAgreementWindows.SetActive(false);
			});
        }
    }

    /// <summary>
    /// Slides the panel up to local y 700 and swaps the windows only in OnComplete, so the panel
    /// stays visible for the whole 0.3 second tween.
    /// </summary>
    public void UserAgreementBack()
    {
		UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(700, 0.3f).OnComplete(() =>
		{
			LoginWindows.SetActive(true);
			UserAgreementWindows.SetActive(false);
		});
    }

	/// <summary>
	/// 显示注册窗口
	/// </summary>
	public void ShowRegistWindows()
	{
		// Same slide-out as UserAgreementBack, but the register window opens instead of the login
		// window.
		UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(700, 0.3f).OnComplete(()=>
		{
			UserAgreementWindows.SetActive(false);
			RegistWindows.SetActive(true);
		});
	}

	/// <summary>
	/// 取消注册
	/// </summary>
	public void RegistCanel_Click()
	{
		// Clears every registration field before going back, so a later visit starts empty;
		// SumbitRegistInfromation also calls this after a successful registration.
		RegistWindows.transform.FindChild("UserNameInputField").GetComponent<InputField>().text = string.Empty;
		RegistWindows.transform.FindChild("PassWordInputField").GetComponent<InputField>().text = string.Empty;
		RegistWindows.transform.FindChild("SecondPassWordInputField").GetComponent<InputField>().text = string.Empty;
		RegistWindows.transform.FindChild("PhoneNumInputField").GetComponent<InputField>().text = string.Empty;
		RegistWindows.transform.FindChild("VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
		RegistWindows.transform.FindChild("InviteCodeInputField").GetComponent<InputField>().text = string.Empty;
		LoginWindows.SetActive(true);
		RegistWindows.SetActive(false);
	}

	/// <summary>
	/// 官网按钮
	/// </summary>
	public void RalbenixUrl_Click()
	{
		// Opens the vendor site in the system browser.
		Application.OpenURL("http://www.vendor.example");
	}

	/// <summary>
	/// 获取离线登录次数上限
	/// </summary>
	/// <returns></returns>
	public int GetOfflineLoginSum(string UserName)
	{
		// Reads the offline login cap from the permission string stored locally for this user.
		string Permissions = DataHelper.GetPermissions(UserName);
		if(Permissions != string.Empty)
		{
			// Uses characters 4 and 5 of the string: for a value such as "abcd07xy",
			// Substring(4,2) gives "07" and the cap is 7. A string shorter than six characters, or
			// one with non-digits there, makes Substring or Parse throw.
			return System.Int32.Parse( Permissions.Substring(4,2) );
		}
		else
		{
			// Cap used when the local store has no permissions for this user.
			return 3;
		}
	}

	/// <summary>
	/// 登录按钮点击
	/// </summary>
	public void Login_Click()
	{
		// User names are lower-cased here and in every other form, so PlayerPrefs keys and server
		// lookups ignore case.
		string UName = LoginWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text.ToLower();
		string UPassWord = LoginWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text;
		// The name is checked first, then the password, and only one message is shown; the
		// coroutine starts only when both are non-empty.
		if(UName != string.Empty)
		{
			if(UPassWord != string.Empty)
			{
				StartCoroutine(SumbitLogin(UName,UPassWord));
			}
			else
			{
				UguiMessageBox.Show("Message","Please input a password");
			}
		}
		else
		{
			UguiMessageBox.Show("Message","Please input a user name");
		}
	}

	/// <summary>
	/// 执行登录操作
	/// </summary>
	/// <param name="UserName"></param>
	/// <param name="Password"></param>
	/// <returns></returns>
	IEnumerator SumbitLogin(string UserName,string Password)
	{
		// Posts action "m_login" with the lower-cased MD5 of the password and the MD5 of the
		// device id; the reply is a '*'-separated string. When the request itself fails, the code
		// falls back to the offline check further down.
		UguiWaitingBox.Show("Login...");
		yield return 0;//解决黑屏
		WWWForm message = new WWWForm();
		message.AddField("a","m_login");
		message.AddField("name",UserName);
		message.AddField("password",GlobeClass.MD5Encrypt(Password).ToLower());
		message.AddField("advid",GlobeClass.MD5Encrypt(DeviceId));
		message.AddField("brandid", UserDataHelper.Brand);
		NetworkObject = new WWW(LoginController.NetworkApi,message);
		yield return NetworkObject; 
		if (string.IsNullOrEmpty(NetworkObject.error)) 
		{ 
			Debug.Log(NetworkObject.text);
			// The first field is either an error code (-1, -2, -3, -5) or, on success, the brand
			// id that is stored into UserDataHelper.Brand below.
			string[] Results = NetworkObject.text.Split('*');
			switch(Results[0])
			{
			case "-1":
				UguiMessageBox.Show("Message","Password error");
				break;
			case "-2":
				UguiMessageBox.Show("Message","The user does not exist");
				break;
			case "-3":
				// For -3 the server's own text in the second field is shown.
				UguiMessageBox.Show("Message",Results[1]);
				break;
			case "-5":
				UguiMessageBox.Show("Message","The user is bound to other devices, please replace the user");
				break;
			default :
				// A successful reply must have exactly eight fields. Any other count goes to the
				// server-exception message, including an unknown single code such as "-4", whose
				// Results.Length is 1.
				if(Results.Length == 8)
				{
					// Scene click counts are loaded into GlobeClass first. The coroutine is
					// started by name, and this yield waits for it to finish.
					yield return StartCoroutine("GetSceneClickCount");
					// The try covers parsing the expiry date in field 5 and all local database
					// writes; any exception there shows the reinstall message instead of going on.
					try
					{
						// A successful online login resets the offline counter, so the offline cap
						// counts logins since the last online one.
						PlayerPrefs.SetInt("OfflineLoginSum",0);
						// Credentials are stored for SetRecordUser only while the toggle is on;
						// turning it off deletes any stored pair.
						if(LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn)
						{
							PlayerPrefs.SetString("OldUserName",UserName);
							PlayerPrefs.SetString("OldPassword",Password);
						}
						else
						{
							if(PlayerPrefs.HasKey("OldUserName")&&PlayerPrefs.HasKey("OldPassword"))
							{
								PlayerPrefs.DeleteKey("OldUserName");
								PlayerPrefs.DeleteKey("OldPassword");
							}
						}
						// Stores MD5(name + password) under the user name itself. The offline
						// branch compares against this value, so after a password change elsewhere
						// the new password fails offline until the next online login.
						PlayerPrefs.SetString(UserName,GlobeClass.MD5Encrypt(UserName+Password));
						// Field map used below: 0 brand, 1 person name, 2 phone, 3 sex, 5 expiry
						// date, 6 permissions, 7 role.
						UserDataHelper.ExpirationTime = DateTime.Parse(Results[5]);
						UserDataHelper.User_Name = UserName;
						UserDataHelper.Brand = Results[0];
						UserDataHelper.PeopleName = Results[1];
						UserDataHelper.PhoneNumber = Results[2];
						UserDataHelper.Sex = Results[3];
						// Loginway "1" marks an online login; the offline path sets "0".
						UserDataHelper.Loginway = "1";
						UserDataHelper.Permissions = Results[6];
						UserDataHelper.Role = Results[7];
						// The login window is hidden before any sync prompt, so the message boxes
						// and the download window appear on their own.
						LoginWindows.SetActive(false);
						// Creates the scene and user databases before DataHelper is asked for the
						// stored brand.
						InitializDatabase();
						// Three cases follow: no stored brand (first login on this device), a
						// brand different from the server's, or the same brand. In the first two
						// the local record is rewritten and a sync starts without asking, except
						// that on a carrier network the user may decline and go straight to
						// PeiZhuan.
						if(DataHelper.GetBrand(UserName) == string.Empty)
						{
							DataHelper.SetBrandAndIsInvitecode(UserName,Results[0],Results[6],Results[5],Results[7]);
							// A LAN or Wi-Fi connection downloads at once.
							if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
							{
								StartDownFile();
							}
							else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
							{
								UguiMessageBox.Show("Message","You are currently using a mobile network that may consume your traffic, confirm the download file?",UguiMessageButtonStyle.OkAndCanel,Ubtn=>{
									switch(Ubtn)
									{
									case UguiMessageButton.Ok:
										StartDownFile();
										break;
									case UguiMessageButton.Canel:
										SceneManager.LoadScene("PeiZhuan");
										break;
									}
								});
							}
						}
						else if(DataHelper.GetBrand(UserName) != Results[0])
						{
							DataHelper.SetBrandAndIsInvitecode(UserName,Results[0],Results[6],Results[5],Results[7]);
							if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
							{
								StartDownFile();
							}
							else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
							{
								UguiMessageBox.Show("Message","You are currently using a mobile network that may consume your traffic, confirm the download file?",UguiMessageButtonStyle.OkAndCanel,Ubtn=>{
									switch(Ubtn)
									{
										case UguiMessageButton.Ok:
											StartDownFile();
											break;
										case UguiMessageButton.Canel:
											SceneManager.LoadScene("PeiZhuan");
											break;
									}
								});
							}
						}
						else
						{
							// Same brand: the record is refreshed and a sync is optional, unless
							// the previous one did not finish.
							DataHelper.SetBrandAndIsInvitecode(UserName,Results[0],Results[6],Results[5],Results[7]);
							// DownFile writes -1 before downloading, and Update writes 1 only
							// after a sync with no failed file. So -1 here means the last sync was
							// interrupted or incomplete, and a sync is required.
							if(PlayerPrefs.GetInt("IsDown") == -1)
							{
								UguiMessageBox.Show("Message","Failed to detect the last synchronization, so you need to perform synchronization",UguiMessageButtonStyle.Ok,Ubt=>{
									if(Ubt == UguiMessageButton.Ok)
										StartDownFile();
								});
							}
							else
							{
								// Declining here, or choosing Cancel on the carrier-network
								// prompt, loads PeiZhuan with the files already on disk.
								UguiMessageBox.Show("Message","Do you need to synchronize server data?",UguiMessageButtonStyle.OkAndCanel,btn=>{
									if(btn == UguiMessageButton.Ok)
									{
										if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
										{
											StartDownFile();
										}
										else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
										{
											UguiMessageBox.Show("Message","You are currently using a mobile network that may consume your traffic, confirm the download file?",UguiMessageButtonStyle.OkAndCanel,Ubtn=>{
												switch(Ubtn)
												{
													case UguiMessageButton.Ok:
														StartDownFile();
														break;
													case UguiMessageButton.Canel:
														SceneManager.LoadScene("PeiZhuan");
														break;
												}
											});
										}
									}
									else
									{
										SceneManager.LoadScene("PeiZhuan");
									}
								});
							}
						}
					}
					catch
					{
						UguiMessageBox.Show("Message","Data structure is abnormal, please uninstall the software and reinstall");
					}
				}
				else
				{
					// Reached for any reply that is not a listed error code and does not have
					// eight fields.
					UguiMessageBox.Show("Message","Server exception, please try again");
				}
				break;
			}
		}
		else
		{
			//本地判断
			if(PlayerPrefs.HasKey(UserName))
			{
				// The offline path requires all of these: an earlier online login on this device,
				// a matching hash of name plus password, a stored brand and expiry date, today
				// before that date, and the offline counter under the cap.
				if(PlayerPrefs.GetString(UserName) == GlobeClass.MD5Encrypt(UserName+Password))
				{
					string Brand = DataHelper.GetBrand(UserName);
					if(Brand != string.Empty)
					{ 
						string tempTime = DataHelper.GetExptime(UserName);
						if(tempTime != string.Empty)
						{
							//判断当前时间是否超过有效期
							DateTime expTime = DateTime.Parse(tempTime);
							// The comparison uses today's date at midnight. For an expiry of 00:00
							// on the 10th, logins work through the 9th, and on the 10th the two
							// values are equal, so the login is refused.
							if(DateTime.Now.Date < expTime)
							{
								// Same remember-password handling as the online path.
								if(LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn)
								{
									PlayerPrefs.SetString("OldUserName",UserName);
									PlayerPrefs.SetString("OldPassword",Password);
								}
								else
								{
									if(PlayerPrefs.HasKey("OldUserName")&&PlayerPrefs.HasKey("OldPassword"))
									{
										PlayerPrefs.DeleteKey("OldUserName");
										PlayerPrefs.DeleteKey("OldPassword");
									}
								}
								//初始化统计离线登录数
								if(!PlayerPrefs.HasKey("OfflineLoginSum"))
								{
									// With no counter yet, this is the first counted offline login
									// and the counter starts at 1. The user data then comes from
									// the local store instead of a server reply.
									yield return StartCoroutine("GetSceneClickCount");
									PlayerPrefs.SetInt("OfflineLoginSum",1);
									UserDataHelper.ExpirationTime = expTime;
									UserDataHelper.User_Name = UserName;
									UserDataHelper.Brand = Brand;
									UserDataHelper.Permissions = DataHelper.GetPermissions(UserName);
									UserDataHelper.Role = DataHelper.GetRole(UserName);
									UserDataHelper.Loginway = "0";
									SceneManager.LoadScene("PeiZhuan");
								}
								else if(PlayerPrefs.GetInt("OfflineLoginSum") >= GetOfflineLoginSum(UserName))
								{
									// With a cap of 3: after an online login the counter is 0,
									// offline logins raise it to 1, 2 and 3, and the next attempt
									// sees 3 >= 3 and is refused.
									UguiMessageBox.Show("Message","Your offline login number is too much, please connect to the Internet login");
								}
								else
								{
									// Raises the counter by one and sets the same user data as the
									// first-offline branch before loading PeiZhuan.
									yield return StartCoroutine("GetSceneClickCount");
									PlayerPrefs.SetInt("OfflineLoginSum",PlayerPrefs.GetInt("OfflineLoginSum")+1);
									UserDataHelper.ExpirationTime = expTime;
									UserDataHelper.User_Name = UserName;
									UserDataHelper.Brand = Brand;
									UserDataHelper.Permissions = DataHelper.GetPermissions(UserName);
									UserDataHelper.Role = DataHelper.GetRole(UserName);
									UserDataHelper.Loginway = "0";
									SceneManager.LoadScene("PeiZhuan");
								}
							}
							else
							{
								UguiMessageBox.Show("Message","This user name is expired, please replace the user");
							}
						}
						else
						{
							// Reached when the local record has a brand but no expiry date.
							UguiMessageBox.Show("Message","Local record expired, please connect to the Internet login");
						}
					}
					else
					{
						UguiMessageBox.Show("Message","Local record error, please connect to the Internet login");
					}
				}
				else
				{
					UguiMessageBox.Show("Message","Password error, If you have changed your password, please connect to the Internet login");
				}

			}
			else
			{
				UguiMessageBox.Show("Message","User name has never landed, can not offline login, please connect to the Internet login");
			}
		}
	}

	/// <summary>
	/// 获取场景点击数
	/// </summary>
	/// <returns></returns>
	IEnumerator GetSceneClickCount()
	{
		// Posts action "sceneuse" and builds a table from scene id to use count, read from the id
		// and usenum attributes of each child of the root "note" element. If the request fails, it
		// builds the same table from the local id and scene_clicksum columns. If that table is
		// null too, GlobeClass.SceneClicks keeps its old value.
		UguiWaitingBox.Show("Get data...");
		WWWForm message = new WWWForm();
		message.AddField("a","sceneuse");
		WWW NetworkObject = new WWW(NetworkApi,message);
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if(String.IsNullOrEmpty(NetworkObject.error))
		{
			XmlDocument XDT = new XmlDocument();
			XDT.LoadXml(NetworkObject.text);
			XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
			Hashtable SceneCountList = new Hashtable();
			foreach(XmlNode node in nodes)
			{
				// Values are kept as strings; a repeated id makes Hashtable.Add throw.
				SceneCountList.Add(node.Attributes["id"].Value,node.Attributes["usenum"].Value);
			}
			GlobeClass.SceneClicks = SceneCountList;
		}
		else
		{
			DataTable table = DataHelper.GetSceneClick();
			if(table != null)
			{
				Hashtable SceneCountList = new Hashtable();
				for(int i = 0;i<table.Rows.Count;i++)
				{
					SceneCountList.Add(table.Rows[i]["id"].ToString(),table.Rows[i]["scene_clicksum"].ToString());
				}
				GlobeClass.SceneClicks = SceneCountList;
			}
		}
	}

	/// <summary>
    /// 选择国家注册码
    /// </summary>
	public void SelectCoutryCode()
	{
        // Hands the country code label to the picker, which writes the chosen code into it;
        // RegistSumbit_Click and GetVerificationCode_Click later read the part after '+'.
        CoutryCodeController.OpenCoutryCode(RegistWindows.transform.FindChild("CoutryCode/Text").GetComponent<Text>(), true);
	}

	/// <summary>
	/// 注册提交按钮
	/// </summary>
	public void RegistSumbit_Click()
	{
		string UName = RegistWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text.ToLower();
		string UPassWord = RegistWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text;
		string PasswordS = RegistWindows.transform.Find("SecondPassWordInputField").GetComponent<InputField>().text;
        // The label is expected to look like "+44": Split('+') gives "" and "44", and index 1 is
        // sent. A label without '+' throws IndexOutOfRangeException here.
        string Coutrycode = RegistWindows.transform.FindChild("CoutryCode/Text").GetComponent<Text>().text.Split('+')[1];
		string PhoneNumber = RegistWindows.transform.Find("PhoneNumInputField").GetComponent<InputField>().text;
		// The invite code is the only field not checked, so it may be sent empty.
		string invitecode = RegistWindows.transform.Find("InviteCodeInputField").GetComponent<InputField>().text;
		string verificationcode = RegistWindows.transform.Find("VerificationCodeInputField").GetComponent<InputField>().text;
		// Checks run in order: name, password, confirmation, match, phone, code, then whether a
		// code was requested. The first failure shows its message and stops.
		if(UName != string.Empty)
		{
			if(UPassWord != string.Empty)
			{
				if(PasswordS != string.Empty)
				{
					if(UPassWord == PasswordS)
					{
						if(PhoneNumber != string.Empty)
						{
								if(verificationcode != string.Empty)
								{
									// VerificationCodeID is set only by a successful code request,
									// so this blocks submitting a code typed in without requesting
									// one.
									if(VerificationCodeID != string.Empty)
									{
										// SelectRole is sent as the type field; it holds "4", and
										// nothing shown changes it.
										StartCoroutine(SumbitRegistInfromation(UName,SelectRole,UPassWord,Coutrycode,PhoneNumber,invitecode,verificationcode));
									}
									else
									{
										UguiMessageBox.Show("Message","Please get the verification code");
									}
								}
								else
								{
									UguiMessageBox.Show("Message","Please enter the verification code");
								}
						}
						else
						{
							UguiMessageBox.Show("Message","Please enter your phone number");
						}
					}
					else
					{
						UguiMessageBox.Show("Message","Password and confirm password input inconsistent");
					}
				}
				else
				{
					UguiMessageBox.Show("Message","Please enter the confirm password");
				}
			}
			else
			{
				UguiMessageBox.Show("Message","Please enter the password");
			}
		}
		else
		{
			UguiMessageBox.Show("Message","Please enter the user name");
		}
	}

	/// <summary>
	/// 提交注册信息
	/// </summary>
    private IEnumerator SumbitRegistInfromation(string UserName, string Type, string Password, string CoutryCode, string PhoneNumber,string invitecode,string verificationcode)
    {
        // Posts action "m_reg" with the form values and the stored verification id, then maps the
        // plain-text reply: "1" is success, the listed negative codes get their own messages, and
        // anything else is a system error.
        UguiWaitingBox.Show("Submit...");
        yield return null;//解决黑屏
        WWWForm message = new WWWForm();
        message.AddField("a", "m_reg");
        message.AddField("name", UserName);
        message.AddField("coutrycode",CoutryCode);
        message.AddField("tel", PhoneNumber);
        message.AddField("password", Password);
        message.AddField("type", Type);
        message.AddField("InviteCode",invitecode);
        message.AddField("VerificationCode",verificationcode);
        message.AddField("VerificationId",VerificationCodeID);
        NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))//联网成功
        {
            string Results = NetworkObject.text;
            Debug.Log(Results);
            switch (Results)
            {
                case "1":
                    // On success the form is cleared and the login window returns only after the
                    // user presses Ok.
                    UguiMessageBox.Show("Message", "User registration success", UguiMessageButtonStyle.Ok, Ubtn =>
                    {
                        RegistCanel_Click();
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("Message","User name already exists, please change user name");
                    break;
                case "-2":
                    UguiMessageBox.Show("Message","Phone number has been registered");
                    break;
                case "-3":
                    UguiMessageBox.Show("Message", "Currently does not allow registered users, please contact the software administrator");
                    break;
                case "-5":
                    UguiMessageBox.Show("Message","Verify code error, please try again");
                    break;
                case "-6":
                    UguiMessageBox.Show("Message","Invitation code error, please try again");
                    break;
                default:
                    UguiMessageBox.Show("Message","System error, please contact the software administrator");
                    break;
            }
        }
        else
        {
			UguiMessageBox.Show("Message","Registration failed, network exception");
		}
	}

	/// <summary>
	/// 获取验证码按钮中转
	/// </summary>
	/// <param name="Btn"></param>
	public void GetVerificationCode_Click(Button Btn)
	{
		// The button's grandparent name decides the flow, so one handler serves both the register
		// window and the phone tab of the password window. Moving the button in the hierarchy
		// changes which branch runs.
		if(Btn.transform.parent.parent.name == "RegistWindows")
		{
            string Coutrycode = RegistWindows.transform.FindChild("CoutryCode/Text").GetComponent<Text>().text.Split('+')[1];
			string PhoneNumber = RegistWindows.transform.Find("PhoneNumInputField").GetComponent<InputField>().text;
			// The code is empty when the label is just "+", since Split then gives two empty
			// strings.
			if(Coutrycode != string.Empty)
			{
				if(PhoneNumber != string.Empty)
				{
					// The button is disabled before the request and re-enabled only when the
					// coroutine ends, so repeated clicks cannot start overlapping countdowns.
					Btn.interactable = false;
                    StartCoroutine(GetRegistVerificationCode(Btn, Coutrycode, PhoneNumber));
				}
				else
				{
					UguiMessageBox.Show("Message","Please enter your phone number");
				}
			}
			else
			{
				UguiMessageBox.Show("Message","Please select country code");
			}
		}
		else if(ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text != string.Empty)
		{
			Btn.interactable = false;
			// For a password change, the request carries the lower-cased user name instead of a
			// country code and phone number.
			StartCoroutine(GetChangePasswordVerificationCode(Btn, ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text.ToLower()));
		}
		else
		{
			UguiMessageBox.Show("Message", "Please enter the user name");
		}
	}

	/// <summary>
	/// 获取手机验证码请求
	/// </summary>
	/// <param name="PhoneNumber"></param>
	/// <returns></returns>
	IEnumerator GetRegistVerificationCode(Button Btn,string CoutryCode,string PhoneNumber)
    {
        // Posts action "message" with country code, phone and brand. Any reply other than "-1" is
        // kept as the verification id, and the button then counts down once per second before its
        // label is reset.
        UguiWaitingBox.Show("Get verification code...");
        yield return null;//解决黑屏
        // Cleared first, so a failed request leaves no older id that a submit could reuse.
        VerificationCodeID = string.Empty;
        WWWForm message = new WWWForm();
        message.AddField("a", "message");
        message.AddField("coutrycode", CoutryCode);
        message.AddField("tel", PhoneNumber);
        message.AddField("brandid",UserDataHelper.Brand);
        NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "-1":
                    UguiMessageBox.Show("Message", "Verification code failed, please try again");
                    break;
                default:
                    VerificationCodeID = NetworkObject.text;
                    Debug.Log(VerificationCodeID);
                    // The label reads "60S", then "59S" a second later; after the "1S" step the
                    // loop ends and the label returns to "Get verification code", so about 60
                    // seconds pass before the button can be used again.
                    WaitVerificationCodeTime = 60;
                    string LastText = "S";
                    while (WaitVerificationCodeTime > 0)
                    {
                        Btn.transform.Find("Text").GetComponent<Text>().text = WaitVerificationCodeTime.ToString() + LastText;
                        yield return new WaitForSeconds(1);
                        --WaitVerificationCodeTime;
                    }
                    Btn.transform.Find("Text").GetComponent<Text>().text = "Get verification code";
                    break;
            }
            // Re-enabled both after a "-1" reply and after the countdown.
            Btn.interactable = true;
        }
		else
		{
			Btn.interactable = true;
			UguiMessageBox.Show("Message","Network error, please try again");
		}
	}

	/// <summary>
	/// 获取手机验证码请求
	/// </summary>
	/// <param name="Username"></param>
	/// <returns></returns>
	IEnumerator GetChangePasswordVerificationCode(Button Btn,string Username)
	{
		// Same countdown flow as GetRegistVerificationCode, but the request names the user instead
		// of a phone, and "-2" means the user does not exist. It writes the same
		// VerificationCodeID field as the registration request.
		UguiWaitingBox.Show("Get verification code...");
		yield return 0;
		VerificationCodeID = string.Empty;
		WWWForm message = new WWWForm();
		message.AddField("a","message");
		message.AddField("name",Username);
		message.AddField("brandid",UserDataHelper.Brand);
		NetworkObject = new WWW(NetworkApi,message);
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if(string.IsNullOrEmpty(NetworkObject.error))
		{
			switch(NetworkObject.text)
			{
			case "-1":
				UguiMessageBox.Show("Message","Verification code failed, please try again");
				break;
			case "-2":
				UguiMessageBox.Show("Message","User name does not exist");
				break;
			default:
				VerificationCodeID = NetworkObject.text;
				WaitVerificationCodeTime = 60;
				string LastText = "S";
				while(WaitVerificationCodeTime > 0)
				{
					Btn.transform.Find("Text").GetComponent<Text>().text = WaitVerificationCodeTime.ToString()+LastText;
					yield return new WaitForSeconds(1);
					--WaitVerificationCodeTime;
				}
				Btn.transform.Find("Text").GetComponent<Text>().text = "Get verification code";
				break;
			}
			Btn.interactable = true;
		}
		else
		{
			Btn.interactable = true;
			Debug.Log(NetworkObject.error);
			UguiMessageBox.Show("Message","Network error, please try again");
		}
	}

	/// <summary>
	/// 修改密码按钮
	/// </summary>
	public void ChangePassword_Click()
	{
		// Setting the ByPassWord toggle on fires ChangeType, which shows and clears that tab; if
		// the toggle was already on, no change event fires and the tab keeps its state.
		LoginWindows.SetActive(false);
		ChangePasswordWindows.SetActive(true);
		ChangePasswordWindows.transform.Find("Type/ByPassWord").GetComponent<Toggle>().isOn = true;
	}

	/// <summary>
	/// 修改密码的方式切换
	/// </summary>
	/// <param name="Tog"></param>
	public void ChangeType(Toggle Tog)
	{
		// The toggle that turns on becomes non-interactable, so the visible tab cannot be clicked
		// off; the toggle that turns off becomes clickable again. The fields of the tab being
		// shown are cleared each time.
		if(Tog.isOn)
		{
			Tog.interactable = false;
			// The toggle object's name must be exactly ByPassWord or ByPhone.
			switch(Tog.name)
			{
			case "ByPassWord":
				ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.SetActive(true);
				ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.SetActive(false);
				ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text = string.Empty;
				ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text = string.Empty;
				ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text = string.Empty;
				ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text = string.Empty;
				break;
			case "ByPhone":
				ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.SetActive(false);
				ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.SetActive(true);
				ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text = string.Empty;
				ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
				ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text = string.Empty;
				ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text = string.Empty;
				break;
			}
		}
		else
		{
			Tog.interactable = true;
		}
	}

	/// <summary>
	/// 取消修改密码
	/// </summary>
	public void ChangePasswordCanel_Click()
	{
		LoginWindows.SetActive(true);
		ChangePasswordWindows.SetActive(false);
		// activeSelf ignores the parent, so it still reports the visible tab after the window was
		// deactivated just above. Only that tab is cleared; the other is cleared by ChangeType
		// when it is next shown.
		if(ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.activeSelf)
		{
			ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text = string.Empty;
			ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text = string.Empty;
			ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text = string.Empty;
			ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text = string.Empty;
		}
		else if(ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.activeSelf)
		{
			ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text = string.Empty;
			ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
			ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text = string.Empty;
			ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text = string.Empty;
		}
	}
	
	/// <summary>
	/// 修改密码提交
	/// </summary>
	public void ChangePasswordSumbit_Click()
	{
		// Reads whichever tab is visible and validates it in order; the phone tab also needs a
		// requested verification id. Nothing happens if neither tab is active.
		if(ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.activeSelf)
		{
			string user_name = ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text.ToLower();
			string old_password = ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text;
			string new_password = ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text;
			string snew_password = ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text;
			if(user_name != string.Empty)
			{
				if(old_password != string.Empty)
				{
					if(new_password != string.Empty)
					{
						if(snew_password != string.Empty)
						{
							if(new_password == snew_password)
							{
								StartCoroutine(ChangePassWordByOldPasswordNetWork(user_name,old_password,new_password));
							}
							else
							{
								UguiMessageBox.Show("Message","The new password is inconsistent with the two input");
							}
						}
						else
						{
							UguiMessageBox.Show("Message","Please enter a confirm new password");
						}
					}
					else
					{
						UguiMessageBox.Show("Message","Please enter a new password");
					}
				}
				else
				{
					UguiMessageBox.Show("Message","Please enter the original password");
				}
			}
			else
			{
				UguiMessageBox.Show("Message","Please enter the user name");
			}
		}
		else if(ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.activeSelf)
		{
			string user_name = ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text.ToLower();
			string verificationcode = ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text;
			string new_password = ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text;
			string snew_password = ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text;
			if(user_name != string.Empty)
			{
				if(verificationcode != string.Empty)
				{
					if(new_password != string.Empty)
					{
						if(snew_password != string.Empty)
						{
							if(new_password == snew_password)
							{
								if(VerificationCodeID != string.Empty)
								{
									StartCoroutine(ChangePassWordByPhoneNetWork(user_name, verificationcode, VerificationCodeID, new_password));
								}
								else
								{
									UguiMessageBox.Show("Message","Please get the verification code");
								}
							}
							else
							{
								UguiMessageBox.Show("Message","The new password is inconsistent with the two input");
							}
						}
						else
						{
							UguiMessageBox.Show("Message","Please enter a confirm new password");
						}
					}
					else
					{
						UguiMessageBox.Show("Message","Please enter a new password");
					}
				}
				else
				{
					UguiMessageBox.Show("Message","Please enter the verification code");
				}
			}
			else
			{
				UguiMessageBox.Show("Message","Please enter the user name");
			}
		}
	}

	/// <summary>
	/// 提交网络修改旧密码
	/// </summary>
	/// <param name="new_password"></param>
	/// <returns></returns>
	IEnumerator ChangePassWordByOldPasswordNetWork(string user_name,string old_password,string new_password)
	{
		// Posts action "modify" with the old and new passwords. "1" closes the window after Ok,
		// "-1" and "-2" report their errors, and any other reply shows nothing.
		WWWForm message = new WWWForm();
		message.AddField("a","modify");
		message.AddField("name",user_name);
		message.AddField("oldpassword",old_password);
		message.AddField("newpassword",new_password);
		NetworkObject = new WWW(NetworkApi,message);
		UguiWaitingBox.Show("Changing password...");
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if(string.IsNullOrEmpty(NetworkObject.error))
		{
			switch(NetworkObject.text)
			{
			case "1":
				UguiMessageBox.Show("Message","Password modification success",UguiMessageButtonStyle.Ok,Mbtn=>{
					ChangePasswordCanel_Click();
				});
				break;
			case "-1":
				UguiMessageBox.Show("Message","Original password error");
				break;
			case "-2":
				UguiMessageBox.Show("Message","User name does not exist");
				break;
			}
		}
		else
		{
			UguiMessageBox.Show("Message","Network error, please try again");
		}
	}

	/// <summary>
	/// 手机验证修改密码提交
	/// </summary>
	/// <param name="user_name"></param>
	/// <param name="verification_code"></param>
	/// <param name="verification_codeid"></param>
	/// <param name="new_password"></param>
	/// <returns></returns>
	IEnumerator ChangePassWordByPhoneNetWork(string user_name,string verification_code,string verification_codeid,string new_password)
	{
		// Posts action "modifypassword" with the typed code, the id from the last code request and
		// the new password. Replies map as in the old-password change, with "-1" meaning a wrong
		// code.
		WWWForm message = new WWWForm();
		message.AddField("a","modifypassword");
		message.AddField("name",user_name);
		message.AddField("VerificationCode",verification_code);
		message.AddField("VerificationId",verification_codeid);
		message.AddField("newpassword",new_password);
		NetworkObject = new WWW(NetworkApi,message);
		UguiWaitingBox.Show("Changing password...");
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if(string.IsNullOrEmpty(NetworkObject.error))
		{
			switch(NetworkObject.text)
			{
			case "1":
				UguiMessageBox.Show("Message","Password modification success",UguiMessageButtonStyle.Ok,Mbtn=>{
					ChangePasswordCanel_Click();
				});
				break;
			case "-1":
				UguiMessageBox.Show("Message","Verification code error");
				break;
			case "-2":
				UguiMessageBox.Show("Message","User name does not exist");
				break;
			}
		}
		else
		{
			UguiMessageBox.Show("Message","Network error, please try again");
		}
	}

	/// <summary>
	/// 初始化数据库
	/// </summary>
	private void InitializDatabase()
	{
		// Called only after a successful online login, before the stored brand is looked up.
		DataHelper.CreateAllSceneDataBase();
		UserDataHelper.CreatUserSceneDataBase();
	}

	/// <summary>
	/// 开始下载修改过的资源
	/// </summary>
	private void StartDownFile()
	{
		// Sets FilePath under persistentDataPath each time; DownZipFile, the worker thread and the
		// path checks all build paths from it. The retry in DownZipFile comes back here.
		FilePath = Application.persistentDataPath + "/Files";
		if(!Directory.Exists(FilePath))
		{
			Directory.CreateDirectory(FilePath);
		}
		StartCoroutine("DownZipFile");
	}

	/// <summary>
	/// 下载资源请求
	/// </summary>
	/// <returns></returns>
	IEnumerator DownZipFile()
	{
		// Requests the resource manifest (action "rlistxml") for the brand, user, platform type
		// and app version. It saves the reply as brand/temp/zips.xml, empties the scene table and
		// hands over to DownFile. On failure the user may retry, which restarts from
		// StartDownFile, or skip to PeiZhuan.
		UguiWaitingBox.Show("Get config file...");
		yield return 0;
		string Type = string.Empty;
		switch(App_Type)
		{
		case AppTypeEnum.IpadAppStore:
			Type = "ipad";
			// A width of 2048 gives "ipadRetina", while 1024 gives "ipad".
			if(Screen.width >= 2048)
				Type = Type + "Retina";
			break;
		case AppTypeEnum.IphoneAppStore:
			Type = "iphone";
			break;
		case AppTypeEnum.AndroidPhone:
			Type = "androidphone";
			break;
		case AppTypeEnum.AndroidPad:
			Type = "androidpad";
			break;
		case AppTypeEnum.Windows:
			Type = "pc";
			break;	
		}
		WWWForm message = new WWWForm();
		message.AddField("a","rlistxml");
		message.AddField("brandid",UserDataHelper.Brand);
		message.AddField("username",UserDataHelper.User_Name);
		message.AddField("type",Type);
		message.AddField("panoramic","true");
		message.AddField("appversion",ApplicationVersion);
		NetworkObject = new WWW(NetworkApi,message);
		yield return NetworkObject; 
		if (string.IsNullOrEmpty(NetworkObject.error)) 
		{
			// Only the temp manifest is replaced here; the committed brand/zips.xml stays as it is
			// until the worker thread finishes with no failed file.
			if(File.Exists(FilePath+"/"+UserDataHelper.Brand+"/temp/zips.xml"))
			{
				File.Delete(FilePath+"/"+UserDataHelper.Brand+"/temp/zips.xml");
			}
			if(!Directory.Exists(FilePath+"/"+UserDataHelper.Brand+"/temp"))
			{
				Directory.CreateDirectory(FilePath+"/"+UserDataHelper.Brand+"/temp");
			}
			FileStream fs = File.Create (FilePath+"/"+UserDataHelper.Brand+"/temp/zips.xml");
			fs.Write(NetworkObject.bytes,0,NetworkObject.bytes.Length);
			fs.Close();
			SetNoBackupFlag(FilePath+"/"+UserDataHelper.Brand+"/temp/zips.xml");
			// All scene rows are deleted because the worker thread reinserts each scene node of
			// the new manifest.
			DataHelper.DeleteAllScene();
			UguiWaitingBox.Close();
			// With no committed manifest, the thread checks only which files exist; with one, it
			// also compares versions against it.
			if(!File.Exists(LoginController.FilePath+"/"+UserDataHelper.Brand+"/zips.xml"))
			{
				DownFile(false);
			}
			else
			{
				DownFile(true);
			}
		}
		else
		{
			UguiWaitingBox.Close();
			UguiMessageBox.Show("Message","Failed to get the config file, do you want to retry?",UguiMessageButtonStyle.OkAndCanel,Ubtn=>{
				switch(Ubtn)
				{
				case UguiMessageButton.Ok:
					StartDownFile();
					break;
				case UguiMessageButton.Canel:
					SceneManager.LoadScene("PeiZhuan");
					break;
				}
			});
		}
	}

	/// <summary>
	/// 开始执行下载应用资源
	/// </summary>
	/// <param name="IsConfig"></param>
	private void DownFile(bool IsConfig)
	{
		// Marks the sync as unfinished before it starts; Update changes this to 1 only when every
		// step completes with no failed download.
		PlayerPrefs.SetInt("IsDown",-1);
		// Keeps the screen awake and the app running in the background during the download; Update
		// restores both when progress completes.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		SetNoBackupFlag(Application.persistentDataPath);
		Application.runInBackground = true;
		DownLoadWindows.SetActive(true);
		// The worker writes IsDownStart, DownProgress, DownMaxProgress and DownFailed, and Update
		// reads them on the main thread each frame; the thread is kept so OnDestroy can abort it.
		DownThread = new Thread(new ParameterizedThreadStart(DownFileThread));
		DownThread.Start(IsConfig);
	}

	/// <summary>
	/// Builds the table of local files, then walks each child of the new manifest's "note" root:
	/// "xml" nodes are files to fetch, and "scene" nodes become rows in the scene table. Local
	/// files not named by any "xml" node are deleted afterwards. The progress maximum is the node
	/// count plus one. For example, 10 nodes give a maximum of 11: the loop adds ten, and the
	/// increment at the end adds the eleventh.
	/// </summary>
	private void DownFileThread(object IsConfig)
	{
		IsDownStart = true;
		Hashtable LoaclFilesHash = GetLoaclFiles();
		XmlDocument ZipsXml = new XmlDocument();
		// This thread uses its own DataHelper instance, whose connection is closed once the scenes
		// are inserted.
		DataHelper DH = new DataHelper();
		// IsConfig false means no committed manifest exists, so a file is downloaded only when its
		// title is missing locally.
		if(!(bool)IsConfig)
		{
			ZipsXml.Load(LoginController.FilePath+"/"+UserDataHelper.Brand+"/temp/zips.xml");
			XmlNodeList ZipNodeList = ZipsXml.SelectSingleNode("note").ChildNodes;
			DownMaxProgress = ZipNodeList.Count + 1;
			foreach (XmlNode node1 in ZipNodeList)
			{
				if(node1.Name == "xml")
				{
					// Titles are matched against keys from GetLoaclFiles, which are paths relative
					// to FilePath with forward slashes. A title must be written the same way, such
					// as brand/img/a.png.
					if(!LoaclFilesHash.Contains(node1.Attributes["title"].Value))
					{
						string FileName = node1.Attributes["title"].Value;
						string SaveFile = LoginController.FilePath+"/"+FileName;
						DownBigFile(node1.Attributes["url"].Value,SaveFile);
					}
					else
					{
						// Removing the matched key keeps the file out of the cleanup pass after
						// the loop.
						LoaclFilesHash.Remove(node1.Attributes["title"].Value);
					}
				}
				else if(node1.Name == "scene")
				{
					// A scene node missing any of these thirteen attributes throws on .Value, as
					// does a failing InsertScene; the empty catch skips that row.
					try
					{
						string ID = node1.Attributes["id"].Value;
						string Name = node1.Attributes["name"].Value;
						string Src = node1.Attributes["src"].Value;
						string Version = node1.Attributes["version"].Value;
						string Text = node1.Attributes["text"].Value;
						string FunctionSpace = node1.Attributes["FunctionSpace"].Value;
						string SpaceStyle = node1.Attributes["SpaceStyle"].Value;
						string ProductCate = node1.Attributes["ProductCate"].Value;
						string URL = node1.Attributes["url"].Value;
						string Title = node1.Attributes["title"].Value;
						string IsTour = node1.Attributes["istour"].Value;
						string UseNum = node1.Attributes["usenum"].Value;
						string Area = node1.Attributes["area"].Value;
						DH.InsertScene(ID,Name,Src,Version,Text,FunctionSpace,SpaceStyle,ProductCate,URL,Title,IsTour,UseNum,Area);
					}
					catch
					{
					}
				}
				// Counted for every node, including names other than xml and scene.
				DownProgress++;
			}
		}
		else
		{
			ZipsXml.Load(LoginController.FilePath+"/"+UserDataHelper.Brand+"/temp/zips.xml");
			// Versions come from the committed brand/zips.xml, which at this point is still the
			// previous sync's manifest.
			Hashtable LoaclFilesVersionHash = GetLoaclFilesVersion();
			XmlNodeList ZipNodeList = ZipsXml.SelectSingleNode("note").ChildNodes;
			DownMaxProgress = ZipNodeList.Count + 1;
			foreach (XmlNode node1 in ZipNodeList)
			{
				if(node1.Name == "xml")
				{
					if(!LoaclFilesHash.Contains(node1.Attributes["title"].Value))
					{
						string FileName = node1.Attributes["title"].Value;
						string SaveFile = LoginController.FilePath+"/"+FileName;
						DownBigFile(node1.Attributes["url"].Value,SaveFile);
					}
					else
					{
						// A file on disk is fetched again only when the old manifest lists a
						// version for it and that version differs. An old "3" against a new "4"
						// downloads again, while a file missing from the old manifest is kept as
						// it is.
						if(LoaclFilesVersionHash[node1.Attributes["title"].Value] != null)
						{
							if(LoaclFilesVersionHash[node1.Attributes["title"].Value].ToString()!=node1.Attributes["version"].Value)
							{
								string FileName = node1.Attributes["title"].Value;
								string SaveFile = LoginController.FilePath+"/"+FileName;
								DownBigFile(node1.Attributes["url"].Value,SaveFile);
							}
						}
						LoaclFilesHash.Remove(node1.Attributes["title"].Value);
					}
				}
				else if(node1.Name == "scene")
				{
					try
					{
						string ID = node1.Attributes["id"].Value;
						string Name = node1.Attributes["name"].Value;
						string Src = node1.Attributes["src"].Value;
						string Version = node1.Attributes["version"].Value;
						string Text = node1.Attributes["text"].Value;
						string FunctionSpace = node1.Attributes["FunctionSpace"].Value;
						string SpaceStyle = node1.Attributes["SpaceStyle"].Value;
						string ProductCate = node1.Attributes["ProductCate"].Value;
						string URL = node1.Attributes["url"].Value;
						string Title = node1.Attributes["title"].Value;
						string IsTour = node1.Attributes["istour"].Value;
						string UseNum = node1.Attributes["usenum"].Value;
						string Area = node1.Attributes["area"].Value;
						DH.InsertScene(ID,Name,Src,Version,Text,FunctionSpace,SpaceStyle,ProductCate,URL,Title,IsTour,UseNum,Area);
					}
					catch
					{
					}
				}
				DownProgress++;
			}
		}
		DH.SqlConn.Close();
		// The entries left are on disk but not in the new manifest; each is deleted by its full
		// path.
		if(LoaclFilesHash.Count > 0)
		{
			foreach(DictionaryEntry Clean in LoaclFilesHash)
			{
				if(File.Exists(Clean.Value.ToString()))
				{
					File.Delete(Clean.Value.ToString());
				}
			}
			LoaclFilesHash.Clear();
		}
		//有文件下载失败时保留旧的索引，下次同步重新下载
		if(!DownFailed)
		{
			if(File.Exists(FilePath+"/"+UserDataHelper.Brand+"/zips.xml"))
			{
				File.Delete(FilePath+"/"+UserDataHelper.Brand+"/zips.xml");
			}
			// Moving the temp manifest commits it, so the next sync compares versions against this
			// one.
			File.Move(FilePath+"/"+UserDataHelper.Brand+"/temp/zips.xml",FilePath+"/"+UserDataHelper.Brand+"/zips.xml");
		}
		// This last increment lets Update see progress equal to the maximum, and it happens only
		// after the manifest step.
		DownProgress++;
	}

	/// <summary>
	/// 检测下载情况
	/// </summary>
	private void Update()
	{
		// Polls the worker's counters each frame while a download runs. The zero check keeps the
		// scene from loading before the thread has set DownMaxProgress.
		if(IsDownStart)
		{
			if(DownLoadProgress.MaxValue != DownMaxProgress)
			{
				DownLoadProgress.MaxValue = DownMaxProgress;
			}
			DownLoadProgress.SliderValue = DownProgress;
			if(DownLoadProgress.MaxValue == DownLoadProgress.SliderValue && DownLoadProgress.MaxValue != 0.0f)
			{
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				Application.runInBackground = false;
				// Stores 1 for a complete sync or -1 when any file failed; SumbitLogin checks this
				// on the next same-brand login.
				PlayerPrefs.SetInt("IsDown",DownFailed ? -1 : 1);
				SceneManager.LoadScene("PeiZhuan");
			}
		}
	}
	
	/// <summary>
	/// 下载统一方法4
	/// </summary>
	/// <param name="uri"></param>
	/// <param name="saveFile"></param>
	private void DownBigFile(string uri,string saveFile)
	{
		// Downloads uri into saveFile on the worker thread in 512 KiB reads (1024*512 = 524288
		// bytes). Data goes to saveFile plus ".tmp" first and replaces the target only after the
		// stream ends, so an interrupted read leaves any existing file in place. Any exception
		// sets DownFailed, which keeps the old manifest and marks the sync as unfinished.
		try
		{
			// A target outside FilePath is skipped and logged, without setting DownFailed.
			if(!IsUnderFilePath(saveFile))
			{
				Debug.Log("Invalid file path:"+saveFile);
				return;
			}
			string tempFile = saveFile + ".tmp";
			int Length = 1024*512;
			byte[] filedata = new byte[Length];
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
			// Asks for the range that starts at byte 0, so the whole file.
			req.AddRange(0);
			//读确保目录存在
			string filePath = GetDirectoryPath(saveFile);
			// GetDirectoryPath gives the folder part of saveFile; CreateDirectory also makes any
			// missing parents.
			if(!Directory.Exists(filePath))
			{
				Directory.CreateDirectory(filePath);
			}
			//读取数据
			using(Stream responseStream = req.GetResponse().GetResponseStream())
			{
				int readSize = responseStream.Read(filedata,0,Length);
				using(FileStream filestream = new FileStream(tempFile,FileMode.Create))
				{
					while(readSize > 0)
					{
						filestream.Write(filedata,0,readSize);
						readSize = responseStream.Read(filedata,0,Length);
					}
				}
			}
			if(File.Exists(tempFile))
			{
				if(File.Exists(saveFile))
					File.Delete(saveFile);
				File.Move(tempFile,saveFile);
			}
		}
		catch(Exception ex)
		{
			DownFailed = true;
			Debug.Log(ex.Message+":"+uri);
		}
	}

	/// <summary>
	/// Both paths are made absolute, which resolves ".." parts, and the base gets exactly one
	/// trailing separator. With FilePath /d/Files, /d/Files/a/b.png passes, /d/Files/../x.png
	/// becomes /d/x.png and fails, and /d/FilesX/y fails because the separator must match. The
	/// ordinal comparison is case-sensitive.
	/// </summary>
	private bool IsUnderFilePath(string path)
	{
		string basePath = Path.GetFullPath(FilePath).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(path);
		return fullPath.StartsWith(basePath, StringComparison.Ordinal);
	}

	private void OnDestroy()
	{
		// Stops the worker when this object is destroyed, such as on a scene change.
		if(DownThread != null)
		{
			DownThread.Abort();	
		}
	}

	/// <summary>
	/// 设置不备份标记
	/// </summary>
	/// <param name="filePath"></param>
	private void SetNoBackupFlag(string filePath)
    {
    }

	/// <summary>
	/// 获取目录
	/// </summary>
	/// <param name="filepath"></param>
	/// <returns></returns>
	private string GetDirectoryPath(string filepath)
	{
		// Removes "/" plus the last segment: "a/b/c.xml" has last segment "c.xml" and gives "a/b".
		// Only forward slashes count as separators.
		string[] datas = filepath.Split('/');
		string dataname = datas[datas.Length-1];
		return filepath.Replace("/"+dataname,string.Empty);
	}

	/// <summary>
	/// Maps each "xml" node title in the committed brand/zips.xml to its version; a node missing
	/// those attributes, or a repeated title, is skipped by the empty catch.
	/// </summary>
	private Hashtable GetLoaclFilesVersion()
	{
		Hashtable LoaclFilesHash = new Hashtable();
		XmlDocument XDT = new XmlDocument();
		XDT.Load(LoginController.FilePath+"/"+UserDataHelper.Brand+"/zips.xml");
		XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
		foreach(XmlNode node in nodes)
		{
			if(node.Name == "xml")
			{
				try
				{
					LoaclFilesHash.Add(node.Attributes["title"].Value,node.Attributes["version"].Value);
				}
				catch{}
			}
		}
		return LoaclFilesHash;
	}

	
	/// <summary>
	/// Maps each local file to its full path, keyed by its path relative to FilePath with forward
	/// slashes. It scans FilePath/brand recursively, the top level of FilePath/scene and the top
	/// level of FilePath/help. With FilePath /d/Files, the file /d/Files/scene/x.jpg gets the key
	/// scene/x.jpg.
	/// </summary>
	private Hashtable GetLoaclFiles()
	{
		Hashtable LoaclFilesHash = new Hashtable();
		if(Directory.Exists(LoginController.FilePath+"/"+UserDataHelper.Brand))
		{
			FileInfo[] LoaclFiles = new DirectoryInfo(LoginController.FilePath+"/"+UserDataHelper.Brand).GetFiles("*",SearchOption.AllDirectories);
			foreach (FileInfo LoaclFile in LoaclFiles)
			{
				// Leaving out every file named zips.xml also covers temp/zips.xml, so neither
				// manifest is deleted as a stale file.
				if(LoaclFile.Name != "zips.xml")
				{
					// Backslashes become slashes before the FilePath prefix is removed, so keys
					// built from Windows paths take the same form.
					string Key = LoaclFile.FullName.Replace("\\","/").Replace(LoginController.FilePath+"/",string.Empty);
					LoaclFilesHash.Add(Key,LoaclFile.FullName);
				}
			}
		}
		if(Directory.Exists(LoginController.FilePath+@"/scene"))
		{
			FileInfo[] SceneFiles = new DirectoryInfo(LoginController.FilePath+@"/scene").GetFiles();
			foreach (FileInfo LoaclFile in SceneFiles)
			{
				// Files ending in .unity3d are left out of the table, so the cleanup pass never
				// deletes them.
				if(LoaclFile.Extension != ".unity3d")
				{
					string Key = LoaclFile.FullName.Replace("\\","/").Replace(LoginController.FilePath+"/",string.Empty);
					LoaclFilesHash.Add(Key,LoaclFile.FullName);
				}
			}
		}
		if(Directory.Exists(LoginController.FilePath+@"/help"))
		{
			FileInfo[] HelpFiles = new DirectoryInfo(LoginController.FilePath+@"/help").GetFiles();
			foreach (FileInfo LoaclFile in HelpFiles)
			{
				string Key = LoaclFile.FullName.Replace("\\","/").Replace(LoginController.FilePath+"/",string.Empty);
				LoaclFilesHash.Add(Key,LoaclFile.FullName);
			}
		}
		return LoaclFilesHash;
	}

	/// <summary>
	/// Deletes every file under temporaryCachePath, including subfolders, but leaves the folders; a
	/// file that cannot be deleted is skipped.
	/// </summary>
	public void CleanCache()
	{
		FileInfo[] Files = new DirectoryInfo(Application.temporaryCachePath ).GetFiles("*",SearchOption.AllDirectories);
		foreach(FileInfo CacheFile in Files)
		{
			try
			{
				System.IO.File.Delete(CacheFile.FullName );
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// 删除空文件夹
	/// </summary>
	/// <param name="path"></param>
	private void DeleteEmptyDirectory(string path)
	{
		// Recurses into subfolders first, so a folder left empty after its children are removed is
		// removed too. Directory.Delete without the recursive flag throws on a non-empty folder,
		// and the empty catch leaves such folders in place.
		string[] filepaths = System.IO.Directory.GetDirectories(path);
		for(int index = 0;index < filepaths.Length;index++)
		{
			DeleteEmptyDirectory(filepaths[index]);
		}
		try
		{
			System.IO.Directory.Delete(path);
		}
		catch
		{
		}
	}

	/// <summary>
	/// 帮助事件
	/// </summary>
	public void Help_Click(Button Btn)
	{
		// Passes the clicked button's name to the help viewer, so the button name selects which
		// help is shown.
		HelpController.HelpShowLocal(Btn.name);
	}
}
