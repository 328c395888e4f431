using UnityEngine;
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
