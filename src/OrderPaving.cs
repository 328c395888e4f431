using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml;

/// <summary>
/// Shows a plan's paving.xml: each paved object with the products laid on it.
/// </summary>
public class OrderPaving : MonoBehaviour
{
	public GameObject PavingWindow;
	public Text PavingText;

	public void LoadPaving(string PlanFolder)
	{
		string PavingPath = PlanFolder + "/paving.xml";
		if (!File.Exists(PavingPath))
		{
			UguiMessageBox.Show("Message", "No paving information");
			return;
		}
		XmlDocument Doc = new XmlDocument();
		Doc.Load(PavingPath);
		string Text = string.Empty;
		foreach (XmlNode node in Doc.SelectSingleNode("note").ChildNodes)
		{
			string Products = string.Empty;
			foreach (string id in node.Attributes["productnames"].Value.Split('$'))
			{
				if (id != string.Empty)
				{
					Products += (Products == string.Empty ? string.Empty : ", ") + GetTitle(id);
				}
			}
			Text += node.Attributes["name"].Value + "：" + Products + "\n";
		}
		PavingText.text = Text.TrimEnd('\n');
		PavingWindow.SetActive(true);
	}

	public void Close()
	{
		PavingWindow.SetActive(false);
	}

	/// <summary>
	/// The product's number, or the id itself when the catalogue lacks it.
	/// </summary>
	string GetTitle(string id)
	{
		foreach (XmlNode node in GlobeClass.ProductNodes)
		{
			if (node.Attributes["cid"].Value == id)
			{
				return node.Attributes["title"].Value;
			}
		}
		return id;
	}
}
