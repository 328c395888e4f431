using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Xml;

/// <summary>
/// The plan of the design scene: its paving as the text a plan's paving.xml holds.
/// </summary>
public class PlanController : MonoBehaviour
{
	/// <summary>
	/// Set while a saved plan is being opened, so its grout entries are kept.
	/// </summary>
	public static bool IsLoadPlan = false;
	public static PlanController UserPlan;
	/// <summary>
	/// The number of the scene opened from PeiZhuan.
	/// </summary>
	public static string SceneNumber = string.Empty;

	void Awake()
	{
		UserPlan = this;
	}

	/// <summary>
	/// &lt;note&gt; with one &lt;paving name productnames zhuanfeng zhuanfengcolor/&gt; per paved
	/// object: productnames joins with '$' the product ids its materials show (textures are named
	/// after their product), zhuanfeng and zhuanfengcolor are its grout indexes.
	/// </summary>
	public string CreatPavingString()
	{
		XmlDocument Doc = new XmlDocument();
		XmlElement Note = Doc.CreateElement("note");
		Doc.AppendChild(Note);
		foreach (GameObject go in ModeStaticClass.ModeClass.PavingObjects)
		{
			string ProductNames = string.Empty;
			foreach (Material Mat in go.GetComponent<MeshRenderer>().materials)
			{
				if (Mat.mainTexture != null && IsProduct(Mat.mainTexture.name))
				{
					ProductNames += Mat.mainTexture.name + "$";
				}
			}
			// Objects that show no product are not part of the paving.
			if (ProductNames == string.Empty)
			{
				continue;
			}
			ZhuanFeng ZF = (ZhuanFeng)ModeStaticClass.ModeClass.HaveZhuanFeng[go.name];
			XmlElement Paving = Doc.CreateElement("paving");
			Paving.SetAttribute("name", go.name);
			Paving.SetAttribute("productnames", ProductNames);
			Paving.SetAttribute("zhuanfeng", ZF.SizeIndex.ToString());
			Paving.SetAttribute("zhuanfengcolor", ZF.ColorIndex.ToString());
			Note.AppendChild(Paving);
		}
		return Doc.OuterXml;
	}

	/// <summary>
	/// Saves the design as a plan (User/&lt;user&gt;/Plan/&lt;time&gt;: SceneImage.jpg, paving.xml and a
	/// plans row) and opens the order window on it.
	/// </summary>
	public void SavePlan_Click()
	{
		StartCoroutine(SavePlan());
	}

	IEnumerator SavePlan()
	{
		// The screen is read once the frame is rendered, as DIYShare's screenshot does.
		yield return new WaitForEndOfFrame();
		Texture2D Screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, false);

		DateTime now = DateTime.Now;
		string PlanName = now.ToString("yyyyMMddHHmmss");
		string PlanPath = GlobeClass.GetUser_FilePath() + "/Plan/" + PlanName;
		Directory.CreateDirectory(PlanPath);
		File.WriteAllBytes(PlanPath + "/SceneImage.jpg", Screenshot.EncodeToJPG(90));
		File.WriteAllText(PlanPath + "/paving.xml", CreatPavingString());
		UserDataHelper.InsertPlan(PlanName, SceneNumber, now.ToString("yyyy-MM-dd HH:mm"));
		OrderController.Init.SetOrderInformation(PlanName, SceneNumber, PlanPath);
	}

	bool IsProduct(string id)
	{
		foreach (XmlNode node in GlobeClass.ProductNodes)
		{
			if (node.Attributes["cid"].Value == id)
			{
				return true;
			}
		}
		return false;
	}
}
