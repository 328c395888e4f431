using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Country code picker (prefab "CoutryCodeCanvas"); the list is the text resource "CountryCodes",
/// one "name,code" a line (src/Resources/CountryCodes.txt).
/// </summary>
public class CoutryCodeController : MonoBehaviour
{
	/// <summary>
	/// The list the items go into.
	/// </summary>
	public RectTransform List;
	/// <summary>
	/// Inactive template item: a Button with a child "Text".
	/// </summary>
	public GameObject ItemBase;

	Text Target;
	bool IsShowName;

	/// <summary>
	/// Opens the list; the pick is written to target as "name +code" (IsShowName) or "+code".
	/// </summary>
	public static void OpenCoutryCode(Text target, bool IsShowName)
	{
		GameObject go = Instantiate(Resources.Load("CoutryCodeCanvas")) as GameObject;
		go.name = "CoutryCodeCanvas";
		CoutryCodeController controller = go.GetComponent<CoutryCodeController>();
		controller.Target = target;
		controller.IsShowName = IsShowName;
		controller.LoadList();
	}

	void LoadList()
	{
		TextAsset codes = Resources.Load("CountryCodes") as TextAsset;
		foreach (string line in codes.text.Split('\n'))
		{
			string[] parts = line.Trim().Split(',');
			if (parts.Length == 2)
			{
				string text = IsShowName ? parts[0] + " +" + parts[1] : "+" + parts[1];
				GameObject item = Instantiate(ItemBase);
				item.name = parts[1];
				item.transform.Find("Text").GetComponent<Text>().text = parts[0] + " +" + parts[1];
				item.transform.SetParent(List, false);
				item.SetActive(true);
				item.GetComponent<Button>().onClick.AddListener(delegate()
				{
					Select(text);
				});
			}
		}
	}

	void Select(string text)
	{
		Target.text = text;
		Close();
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
