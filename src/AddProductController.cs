using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;

/// <summary>
/// Lists the catalogue products an order does not hold yet; the ticked ones go to the order.
/// </summary>
public class AddProductController : MonoBehaviour
{
	public static AddProductController Init;

	public GameObject AddWindow;
	public RectTransform ProductList;

	protected virtual void Awake()
	{
		Init = this;
	}

	/// <summary>
	/// IdsInList holds the ids of the products already listed (as keys).
	/// </summary>
	public void Show(Hashtable IdsInList)
	{
		ClearList();
		foreach (XmlNode node in GlobeClass.ProductNodes)
		{
			// The user's own products are never ordered.
			if (IdsInList.ContainsKey(node.Attributes["cid"].Value) || node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
			{
				continue;
			}
			GameObject go = Instantiate(Resources.Load("Order/AddProductBase")) as GameObject;
			go.name = node.Attributes["cid"].Value;
			go.transform.FindChild("Label").GetComponent<Text>().text = "No.：" + node.Attributes["title"].Value + "\nSize：" + node.Attributes["size"].Value;
			go.GetComponent<ImageItem>().ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value);
			go.GetComponent<Toggle>().isOn = false;
			go.transform.SetParent(ProductList, false);
			go.transform.localScale = new Vector3(1, 1, 1);
		}
		if (ProductList.childCount == 0)
		{
			UguiMessageBox.Show("Message", "No product");
		}
		else
		{
			AddWindow.SetActive(true);
		}
	}

	public void Sure_Click()
	{
		ArrayList SelectProducts = new ArrayList();
		for (int i = 0; i < ProductList.childCount; i++)
		{
			if (ProductList.GetChild(i).GetComponent<Toggle>().isOn)
			{
				SelectProducts.Add(ProductList.GetChild(i).name);
			}
		}
		if (SelectProducts.Count == 0)
		{
			UguiMessageBox.Show("Message", "Please select at least one product");
			return;
		}
		Close();
		AddProducts(SelectProducts);
	}

	public void Close()
	{
		AddWindow.SetActive(false);
		ClearList();
	}

	/// <summary>
	/// Hands the picked ids to the order window of this scene.
	/// </summary>
	protected virtual void AddProducts(ArrayList SelectProducts)
	{
		OrderController.Init.AddProductInList(SelectProducts);
	}

	void ClearList()
	{
		// Destroy is deferred; detaching empties the list at once.
		for (int i = 0; i < ProductList.childCount; i++)
		{
			Destroy(ProductList.GetChild(i).gameObject);
		}
		ProductList.DetachChildren();
	}
}
