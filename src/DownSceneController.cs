using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Xml;

/// <summary>
/// Lists the synced scenes whose bundle is not on disk yet, each downloadable from its url.
/// </summary>
public class DownSceneController : MonoBehaviour
{
	public static DownSceneController Init;

	public GameObject DownWindow;
	public RectTransform DownList;

	void Awake()
	{
		if (Init == null)
		{
			Init = this;
		}
	}

	/// <summary>
	/// The scenes come from the brand's zips.xml, the list the last sync filled the scene table
	/// from: a scene node's title is its bundle's path under GetApp_FilePath(), url its download.
	/// </summary>
	public void ShowDownSceneList()
	{
		for (int i = 0; i < DownList.childCount; i++)
		{
			Destroy(DownList.GetChild(i).gameObject);
		}
		DownList.DetachChildren();

		string ZipsPath = GlobeClass.GetBrand_FilePath() + "/zips.xml";
		if (File.Exists(ZipsPath))
		{
			XmlDocument Doc = new XmlDocument();
			Doc.Load(ZipsPath);
			foreach (XmlNode node in Doc.SelectSingleNode("note").ChildNodes)
			{
				if (node.Name != "scene")
				{
					continue;
				}
				string SavePath = GlobeClass.GetApp_FilePath() + "/" + node.Attributes["title"].Value;
				// Scenes already on disk are not offered.
				if (File.Exists(SavePath))
				{
					continue;
				}
				GameObject go = Instantiate(Resources.Load("Peizhuan/DownSceneBase")) as GameObject;
				go.name = node.Attributes["id"].Value;
				go.transform.FindChild("Label").GetComponent<Text>().text = node.Attributes["name"].Value;
				go.transform.FindChild("State").GetComponent<Text>().text = string.Empty;
				go.transform.SetParent(DownList, false);
				go.transform.localScale = new Vector3(1, 1, 1);
				string Url = node.Attributes["url"].Value;
				go.transform.FindChild("DownBtn").GetComponent<ButtonClick>().ButtonOnClick += delegate(Button Btn)
				{
					StartCoroutine(DownScene(go, Url, SavePath));
				};
			}
		}
		if (DownList.childCount == 0)
		{
			UguiMessageBox.Show("Message", "All scenes have been downloaded");
		}
		else
		{
			DownWindow.SetActive(true);
		}
	}

	IEnumerator DownScene(GameObject Item, string Url, string SavePath)
	{
		Button DownBtn = Item.transform.FindChild("DownBtn").GetComponent<Button>();
		Text State = Item.transform.FindChild("State").GetComponent<Text>();
		DownBtn.interactable = false;
		State.text = "Download...";
		WWW Down = new WWW(Url);
		yield return Down;
		if (string.IsNullOrEmpty(Down.error))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
			File.WriteAllBytes(SavePath, Down.bytes);
			// A downloaded scene leaves the list; it now shows under "DownLoad".
			Destroy(Item);
		}
		else
		{
			State.text = "Failed";
			DownBtn.interactable = true;
		}
		Down.Dispose();
	}

	public void Close()
	{
		DownWindow.SetActive(false);
	}
}
