using UnityEngine;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;

/// <summary>
/// The scenes that show the product open in the Product scene (Product.ProductId).
/// </summary>
public class ProductSceneController : MonoBehaviour
{
	public ScenePage SPage;

	/// <summary>
	/// A scene shows a product when its text, in the brand's zips.xml, names the product's id as
	/// a word ("Modern living room P1001 P1002").
	/// </summary>
	public void LoadSceneList()
	{
		Hashtable SceneIds = new Hashtable();
		string ZipsPath = GlobeClass.GetBrand_FilePath() + "/zips.xml";
		if (File.Exists(ZipsPath))
		{
			XmlDocument Doc = new XmlDocument();
			Doc.Load(ZipsPath);
			foreach (XmlNode node in Doc.SelectSingleNode("note").ChildNodes)
			{
				if (node.Name == "scene")
				{
					if (Array.IndexOf(node.Attributes["text"].Value.Split(' ', ','), Product.ProductId) > -1)
					{
						SceneIds[node.Attributes["id"].Value] = null;
					}
				}
			}
		}

		ArrayList SceneInformations = new ArrayList();
		DataTable dt = DataHelper.SelectSceneByTypeAndStyle("all", "all", "all", false, "New");
		for (int i = 0; i < dt.Rows.Count; i++)
		{
			if (SceneIds.ContainsKey(dt.Rows[i]["id"].ToString()))
			{
				SceneInformations.Add(new SceneInformation(dt.Rows[i]["id"].ToString(), dt.Rows[i]["scene_number"].ToString(), dt.Rows[i]["scene_image"].ToString(),
					dt.Rows[i]["scene_path"].ToString(), dt.Rows[i]["scene_istour"].ToString(), dt.Rows[i]["scene_area"].ToString()));
			}
		}
		SPage.Type = "AllScene";
		SPage.SetItems(SceneInformations);
		if (SceneInformations.Count == 0)
		{
			UguiMessageBox.Show("Message", "No scene");
		}
	}
}
