/*
 * Runs a management screen that has a two-level menu and one content area. Start shows the user
 * name and then, depending on Loginway, either hides the OrderManage entry or loads the
 * "UserInformation" content. First-level toggles (Xilie1Object) either load content directly or
 * open a matching group under Xilie2Object. Second-level toggles go through ChildMenuChange into
 * GetManageItem, which destroys the current ShowContentObject and instantiates a prefab from
 * Resources under "Manage/" into ContentPanel. Characters of UserDataHelper.Permissions gate some
 * entries, and the screen also handles leaving to the Login scene, clearing the temp folder and
 * checking an update XML.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System.Xml;

public class ManageMenu : MonoBehaviour
{
	/// <summary>
	/// Parent for every loaded content prefab; zeroing offsets makes each instance match the rect
	/// its anchors give inside this panel.
	/// </summary>
	public RectTransform ContentPanel;
	/// <summary>
	/// Holds the single content instance on screen; each loading branch destroys it before creating
	/// the next, so panels never stack.
	/// </summary>
	GameObject ShowContentObject;
	public Text UserName;

	/// <summary>
	/// First-level menu whose children are toggles; BackXilie1 needs a Toggle on every child.
	/// </summary>
	public RectTransform Xilie1Object;
	public RectTransform Xilie2Object;
	/// <summary>
	/// Last second-level toggle turned on through ChildMenuChange; turning off a first-level toggle
	/// also turns this one off.
	/// </summary>
	public Toggle SelectXilie2;

	void Start()
	{
		UserName.text = UserDataHelper.User_Name;
		if (UserDataHelper.Loginway == "0")
		{
			Xilie1Object.Find("OrderManage").gameObject.SetActive(false);
		}
		else
		{
			StartCoroutine(GetManageItem("UserInformation"));
		}

		GlobeClass.SetProductMenuAndContent();
	}

	public void Help_Click()
	{
		HelpController.HelpShow("ManageHelp");
	}

	/// <summary>
	/// 显示左相关内容
	/// </summary>
	/// <param name="List"></param>
	public void OrderMore_Click(RectTransform List)
	{
		// Scrolls one 730-unit page left, clamping at the end: width 2000 at x 0 gives 730 < 1270,
		// so x becomes -730; the next click gives 1460, not below 1270, so x becomes -1270, which
		// aligns the last page with the edge.
		if (Mathf.Abs(List.anchoredPosition.x) + 730f < List.sizeDelta.x - 730f)
		{
			List.DOAnchorPosX(List.anchoredPosition.x - 730f, 0.3f, true);
		}
		else
		{
			List.DOAnchorPosX(-(List.sizeDelta.x - 730f), 0.3f, true);
		}
	}

	public void MenuChange(Toggle Tog)
	{
		if (Tog.isOn)
		{
			// A toggle with no group of the same name under Xilie2Object is a leaf and loads its
			// own content, with its arrow flipped to mark it as selected.
			if (Xilie2Object.Find(Tog.name) == null)
			{
				// Making the selected toggle non-interactive stops a second click from turning it
				// off; the off branch makes it clickable again.
				Tog.interactable = false;
				ChildMenuChange(Tog);
				Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("◀", "▶");
			}
			else
			{
				Xilie1Object.gameObject.SetActive(false);
				Xilie2Object.gameObject.SetActive(true);
				// The group's "Parent" header copies this toggle's label with its arrow flipped.
				Xilie2Object.Find("Parent").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("◀", "▶");
				Xilie2Object.Find(Tog.name).gameObject.SetActive(true);

				Transform List = Xilie2Object.Find(Tog.name + "/List");
				if (List != null)
				{
					// Turning on the first toggle in the group's List gives the group a default
					// selection.
					List.GetChild(0).GetComponent<Toggle>().isOn = true;
				}
			}
		}
		else
		{
			Tog.interactable = true;
			if (Tog.transform.Find("Label").GetComponent<Text>().text.Contains("▶"))
			{
				Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("▶", "◀");
			}

			if (Xilie2Object.Find(Tog.name) != null)
			{
				Xilie2Object.Find(Tog.name).gameObject.SetActive(false);
			}

			// Turning off the remembered second-level toggle means no stale selection stays on
			// when another first-level entry is picked.
			if (SelectXilie2 != null)
			{
				SelectXilie2.isOn = false;
			}
		}
	}

	public void BackXilie1()
	{
		// Clears every first-level selection before the first-level panel is shown again, so the
		// same entry can be picked once more.
		for (int i = 0; i < Xilie1Object.transform.childCount; i++)
		{
			if (Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn)
			{
				Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
			}
		}
		Xilie2Object.gameObject.SetActive(false);
		Xilie1Object.gameObject.SetActive(true);
	}

	/// <summary>
	/// 二级菜单功能切换
	/// </summary>
	/// <param name="Tog"></param>
	public void ChildMenuChange(Toggle Tog)
	{
		if (Tog.isOn)
		{
			SelectXilie2 = Tog;
			Tog.interactable = false;
			// Cancels any pending load, so only the latest selection fills the content area; this
			// also stops an update check that is still running.
			StopAllCoroutines();
			StartCoroutine(GetManageItem(Tog.name));
		}
		else
		{
			Tog.interactable = true;
		}
	}

	IEnumerator GetManageItem(string name)
	{
		// The load starts on the next frame, so a later StopAllCoroutines in the same frame
		// cancels it before any prefab is created.
		yield return null;
		switch (name)
		{
			case "Plan":
				// Character 0 of Permissions gates "Plan", and "0" means no access; Permissions
				// needs at least one character here and three for the DIYMode check.
				if (UserDataHelper.Permissions.Substring(0, 1) == "0")
				{
					UguiMessageBox.Show("Message", "You do not have this function permission, do you want to get permission?", UguiMessageButtonStyle.OkAndCanel, (MessageButton) =>
					{
						// The left button is the confirming one, and it opens
						// GlobeClass.UpdateUrl.
						if (MessageButton == UguiMessageButton.Btn_Left)
						{
						    Application.OpenURL(GlobeClass.UpdateUrl);
						}
					});
				}
				else
				{
					Destroy(ShowContentObject);
					if (Resources.Load("Manage/Plan") != null)
					{
						GameObject go = Instantiate(Resources.Load("Manage/Plan")) as GameObject;
						go.name = "Plan";
						go.transform.SetParent(ContentPanel, false);
						ShowContentObject = go;
						go.transform.localScale = new Vector3(1, 1, 1);
						go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
						go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

						// Needs ShowContentObject to be set first, because the plan list is filled
						// into the new instance.
						GetLocalPlan();
					}
					else
					{
						UguiMessageBox.Show("Message", "Function is under development...");
					}
				}
				break;
			case "JSQManage":
				Destroy(ShowContentObject);
				if (Resources.Load("Manage/JSQPanel") != null)
				{
					GameObject go = Instantiate(Resources.Load("Manage/JSQPanel")) as GameObject;
					go.name = "JSQPanel";
					go.transform.SetParent(ContentPanel, false);
					ShowContentObject = go;
					go.transform.localScale = new Vector3(1, 1, 1);
					go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
					go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
				    go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
				}
				else
				{
					UguiMessageBox.Show("Message", "Function is under development...");
				}
				break;
			// All order entries share one prefab; the status goes to GetOrder with "Order"
			// removed, so "allOrder" passes "all" and "3Order" passes "3".
			case "allOrder":
			case "0Order":
			case "1Order":
			case "2Order":
			case "3Order":
			case "4Order":
			case "5Order":
			case "6Order":
			case "7Order":
			case "8Order":
				Destroy(ShowContentObject);
				if (Resources.Load("Manage/OrderManage") != null)
				{
					GameObject go = Instantiate(Resources.Load("Manage/OrderManage")) as GameObject;
					go.name = "OrderManage";
					go.transform.SetParent(ContentPanel, false);
					ShowContentObject = go;
					go.transform.localScale = new Vector3(1, 1, 1);
					go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
					go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
					go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
					go.GetComponent<ManageOrderAdmin>().GetOrder(name.Replace("Order",string.Empty));
				}
				else
				{
					UguiMessageBox.Show("Message", "Function is under development...");
				}
				break;
			default:
				// Any other name maps directly to "Manage/" plus the name, so "UserInformation"
				// loads "Manage/UserInformation"; character 2 of Permissions gates only "DIYMode".
				if (name == "DIYMode" && UserDataHelper.Permissions.Substring(2, 1) == "0")
				{
					UguiMessageBox.Show("Message", "You do not have this function permission, do you want to get permission?", UguiMessageButtonStyle.OkAndCanel, (MessageButton) =>
					{
						if (MessageButton == UguiMessageButton.Btn_Left)
						{
							Application.OpenURL(GlobeClass.UpdateUrl);
						}
					});
				}
				else
				{
					Destroy(ShowContentObject);
					if (Resources.Load("Manage/" + name) != null)
					{
						GameObject go = Instantiate(Resources.Load("Manage/" + name)) as GameObject;
						go.name = name;
						go.transform.SetParent(ContentPanel, false);
						ShowContentObject = go;
						go.transform.localScale = new Vector3(1, 1, 1);
						go.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
						go.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
						go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
					}
					else
					{
						UguiMessageBox.Show("Message", "Function is under development...");
					}
				}
				break;
		}
	}

	public void CloseApplication()
	{
		// Confirming loads the "Login" scene rather than quitting the process.
		UguiMessageBox.Show("Message", "Are you sure you want to quit?", UguiMessageButtonStyle.OkAndCanel, (MessageButton) =>
		{
			if (MessageButton == UguiMessageButton.Btn_Left)
			{
				SceneManager.LoadScene("Login");
			}
		});
	}

	public void CleraCache()
	{
		try
		{
			// Deletes the temp folder recursively; any exception is caught with no message, so the
			// success box appears only after the delete completes.
			Directory.Delete(GlobeClass.GetApp_Temp(), true);
			UguiMessageBox.Show("Message", "Cleanup success");
		}
		catch
		{
		}
	}

	public void UpdateVersion()
	{
		StartCoroutine("UpdateValidation");
	}

	IEnumerator UpdateValidation()
	{
		WWWForm form = new WWWForm();
		// Passing a form makes the request a POST; the response is expected to be XML with Edition
		// elements under EditionInformation.
		using (WWW w = new WWW(GlobeClass.GetUpdateXML_Path(), form))
		{
			yield return w;
			if (!string.IsNullOrEmpty(w.error))
			{
				UguiMessageBox.Show("Message", "Network error, please try again");
				yield break;
			}

			XmlDocument doc = new XmlDocument();
			// With no resolver, external resources named in the XML are not fetched while it is
			// parsed.
			doc.XmlResolver = null;
			doc.LoadXml(w.text);
			XmlNodeList Nodes = doc.SelectNodes("EditionInformation/Edition");
			IEnumerator list = Nodes.GetEnumerator();
			while (list.MoveNext())
			{
				XmlNode edition = (XmlNode)list.Current;
				// Only Editions whose name attribute equals the platform enum's name are checked;
				// with no match no message appears, and each match shows its own box.
				if (edition.Attributes["name"].Value == Application.platform.ToString())
				{
					// Versions compare part by part, whatever the locale, so "1.10" counts as higher than "1.9".
					if (new Version(edition.Attributes["version"].Value) > new Version(LoginController.ApplicationVersion))
					{
						UguiMessageBox.Show("Message", "New version found, update?", UguiMessageButtonStyle.OkAndCanel, (MessageButton) =>
						{
							if (MessageButton == UguiMessageButton.Btn_Left)
							{
								// Opens the Edition's link and then quits, so the update happens
								// outside the app.
								Application.OpenURL(edition.Attributes["link"].Value);
								Application.Quit();
							}
						});
					}
					else
					{
						UguiMessageBox.Show("Message", "You are already using the latest version without updating");
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds one PlanItem per row of UserDataHelper.GetPlan; the image path is the persistent data
	/// path plus "/User/&lt;user&gt;/Plan/&lt;plan_name&gt;", so user "a" with plan "p1" gives
	/// ".../User/a/Plan/p1" with no extension.
	/// </summary>
	void GetLocalPlan()
	{
		ArrayList items = new ArrayList();
		System.Data.DataTable dt = UserDataHelper.GetPlan();
		for (int i = 0; i < dt.Rows.Count; i++)
		{
			string id = dt.Rows[i]["id"].ToString();
			string plan_name = dt.Rows[i]["plan_name"].ToString();
			string scene_number = dt.Rows[i]["scene_number"].ToString();
			string plan_time = dt.Rows[i]["plan_time"].ToString();
			string image_path = Application.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan/" + plan_name;

			items.Add(new PlanItem(id, plan_name, scene_number, image_path, plan_time));
		}

		// The Plan prefab must contain "PlanPanel/Mask" with a PlanPage component.
		ShowContentObject.transform.FindChild("PlanPanel/Mask").GetComponent<PlanPage>().SetItems(items);
	}
}
