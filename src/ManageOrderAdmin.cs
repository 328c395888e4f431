using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;

/// <summary>
/// The user's orders in one state, from the server, one row each.
/// </summary>
public class ManageOrderAdmin : MonoBehaviour
{
	public RectTransform OrderList;
	/// <summary>
	/// The shown name of each order state "0".."8".
	/// </summary>
	public string[] StateNames;

	/// <summary>
	/// State is "all" or "0".."8".
	/// </summary>
	public void GetOrder(string State)
	{
		StartCoroutine(LoadOrder(State));
	}

	IEnumerator LoadOrder(string State)
	{
		UguiWaitingBox.Show("Get data...");
		WWWForm message = new WWWForm();
		message.AddField("a", "orderlist");
		message.AddField("username", UserDataHelper.User_Name);
		message.AddField("state", State);
		WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
		yield return NetworkObject;
		UguiWaitingBox.Close();
		if (!string.IsNullOrEmpty(NetworkObject.error))
		{
			UguiMessageBox.Show("Message", "Failed to get data, do you want to try again?", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
			{
				if (Ubtn == UguiMessageButton.Ok)
				{
					GetOrder(State);
				}
			});
			yield break;
		}
		XmlDocument XDT = new XmlDocument();
		XDT.XmlResolver = null;
		XDT.LoadXml(NetworkObject.text);
		XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
		foreach (XmlNode node in nodes)
		{
			GameObject go = Instantiate(Resources.Load("Manage/OrderItem")) as GameObject;
			go.name = node.Attributes["id"].Value;
			string OrderState = StateNames[int.Parse(node.Attributes["state"].Value)];
			go.transform.FindChild("Number").GetComponent<Text>().text = node.Attributes["number"].Value;
			go.transform.FindChild("State").GetComponent<Text>().text = OrderState;
			go.transform.FindChild("Time").GetComponent<Text>().text = node.Attributes["time"].Value;
			go.transform.FindChild("Customer").GetComponent<Text>().text = node.Attributes["customer"].Value;
			go.transform.FindChild("Total").GetComponent<Text>().text = node.Attributes["total"].Value;
			go.transform.SetParent(OrderList, false);
			go.transform.localScale = new Vector3(1, 1, 1);
		}
		if (nodes.Count == 0)
		{
			UguiMessageBox.Show("Message", "No order");
		}
	}
}
