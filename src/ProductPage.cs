using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Paged product grid of the catalogue; a slot is a Button named after its product id, holding
/// "Image" (RawImage) and "Name" (Text).
/// </summary>
public class ProductPage : PageListBase
{
	public delegate void ItemClickEventHandler(Button Btn);
	public event ItemClickEventHandler Item_Click;

	void Awake()
	{
		for (int i = 0; i < GameObjectItems.Length; i++)
		{
			Button btn = GameObjectItems[i].GetComponent<Button>();
			btn.onClick.AddListener(delegate()
			{
				if (Item_Click != null)
				{
					Item_Click(btn);
				}
			});
		}
	}

	public override void SetPageOrItems(ArrayList Items)
	{
		StartCoroutine("ILoadItems", Items);
	}

	IEnumerator ILoadItems(ArrayList Items)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			ProductInformation productItem = (ProductInformation)Items[i];
			GameObject slot = GameObjectItems[i];
			slot.name = productItem.Product_ID;
			slot.transform.Find("Name").GetComponent<Text>().text = productItem.Product_Name;
			slot.SetActive(true);

			// Product_Path is already a "file://" URL.
			WWW LoadTexture = new WWW(productItem.Product_Path);
			yield return LoadTexture;
			if (string.IsNullOrEmpty(LoadTexture.error))
			{
				slot.transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
			}
		}
		Resources.UnloadUnusedAssets();
	}
}
