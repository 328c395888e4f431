/*
 * Shows the user's favourites as a grid of product tiles built from the product XML.
 * ShowProductConllection creates the canvas and passes it a list of ProductConllectionItem values.
 * LoadItems fills the shared ProductList cache from GlobeClass.ProductNodes on first use, then
 * adds one tile per frame. Each tile is named "Id*PId", so the click handlers can recover both
 * keys by splitting on '*'. Deleting posts to the server and, when the reply starts with "1",
 * removes the tile and its PId entry from ConllectionList. Tapping a tile opens the product's
 * large image.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml;

/// <summary>
/// Id is the favourite record id sent when deleting; PId is the product id that keys ProductList.
/// </summary>
public struct ProductConllectionItem
{
	public string Id;
	public string PId;

	public ProductConllectionItem(string id,string pid)
	{
		Id = id;
		PId = pid;
	}
}

/// <summary>
/// Number is shown as the caption; Src and Big are thumbnail and large image file names relative to
/// the product path.
/// </summary>
public struct ProductItem
{
	public string Id;
	public string Number;
	public string Src;
	public string Big;

	public ProductItem(string id,string number,string src,string big)
	{
		Id = id;
		Number = number;
		Src = src;
		Big = big;
	}
}

public class ProductConllection : MonoBehaviour {

	public RectTransform List;
	public ScrollViewGrid SVG;

	/// <summary>
	/// Static, so it is shared by every canvas and survives it; it is keyed by the XML cid
	/// attribute.
	/// </summary>
	public static Hashtable ProductList = new Hashtable ();
	/// <summary>
	/// Keyed by product id; only removal happens in this code.
	/// </summary>
	public static Hashtable ConllectionList = new Hashtable ();

	//创建
	public static void ShowProductConllection(ArrayList Items)
	{
		GameObject PC = Instantiate (Resources.Load ("CollectionCanvas")) as GameObject;
		PC.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

		PC.GetComponent<ProductConllection> ().SetItems (Items);
	}

	//创建Items
	void SetItems(ArrayList Items)
	{
		StartCoroutine (LoadItems (Items));
	}

	IEnumerator LoadItems(ArrayList Items)
	{
		// Waits one frame so layout has sized the view before its height is read.
		yield return null;
		
		float ViewHeight = SVG.GetComponent<RectTransform> ().rect.height;
		Vector2 CS = List.GetComponent<GridLayoutGroup> ().cellSize;
		// sum is the rows that fit times the column count; a 600-high view with 150-high cells and
		// 3 columns gives 12. A non-whole result never equals i, and the check after the loop
		// covers that case.
		float sum = (ViewHeight/CS.y) * List.GetComponent<GridLayoutGroup> ().constraintCount;

		// The cache is filled only once; a repeated cid would make Hashtable.Add throw.
		if (ProductList.Count == 0)
		{
			foreach (XmlNode node in GlobeClass.ProductNodes) 
			{
				ProductList.Add(node.Attributes["cid"].Value,new ProductItem(node.Attributes["cid"].Value,node.Attributes["title"].Value,node.Attributes["src"].Value,node.Attributes["bigthumb"].Value));
			}
		}

		for (int i = 0; i < Items.Count; i++) 
		{
			ProductConllectionItem Item = (ProductConllectionItem)Items[i];

			// A favourite whose product is not in the loaded product XML is skipped.
			if (!ProductList.ContainsKey(Item.PId))
				continue;

			ProductItem PItem = (ProductItem)ProductList[Item.PId];

			GameObject go = Instantiate(Resources.Load("ProductBase")) as GameObject;
			go.transform.SetParent(List,false);

			go.GetComponent<ImageItem>().ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + PItem.Src);
			go.transform.FindChild("MainPanel/ProductName").GetComponent<Text>().text = PItem.Number;
			go.transform.FindChild("MainPanel/Delete").GetComponent<ButtonClick>().ButtonOnClick += DeleteConllection;
			go.GetComponent<ButtonClick>().ButtonOnClick += ShowImage;

			// Delete and ShowImage both split this name on '*'.
			go.name = Item.Id + "*" + Item.PId;

			if(i == sum)
			{
				SVG.enabled = true;
			}

			// One tile is added per frame.
			yield return null;
		}

		if (SVG.enabled == false)
		{
			SVG.enabled = true;
		}
	}

	//关闭
	public void Close()
	{
		Destroy (gameObject);
	}

	//删除一个收藏
	void DeleteConllection(Button Btn)
	{
		UguiMessageBox.Show ("Message", "Are you sure you want to delete this product from your favorites?", UguiMessageButtonStyle.OkAndCanel,
		                     delegate(UguiMessageButton Ubtn) 
		                     {
								if(Ubtn == UguiMessageButton.Ok)
								{
									// The button sits at MainPanel/Delete, so its parent's parent
									// is the tile.
									StartCoroutine(Delete(Btn.transform.parent.parent.gameObject));
								}
		                     });
	}

	IEnumerator Delete(GameObject ProductBase)
	{
		string id = ProductBase.name.Split ('*') [0];
		string pid = ProductBase.name.Split ('*') [1];

		UguiWaitingBox.Show ("Delete...");

		WWWForm Message = new WWWForm ();

		Message.AddField ("a", "Del_Userfavorite");
		Message.AddField ("id", id);

		WWW NetworkObject = new WWW (LoginController.NetworkApi, Message);

		yield return NetworkObject;

		UguiWaitingBox.Close ();

		if (string.IsNullOrEmpty (NetworkObject.error)) 
		{
			// The reply is split on '*'. "1" means success and "-1" means failure; any other first
			// field does nothing.
			string[] Result = NetworkObject.text.Split('*');
			
			switch (Result [0])
			{
			case "1":

				Destroy(ProductBase);

				if (ConllectionList.ContainsKey(pid))
				{
					ConllectionList.Remove(pid);
				}

				break;

			case "-1":

				UguiMessageBox.Show("Message","Failed");

				break;
			}
		}
		else
		{
			UguiMessageBox.Show("Message","Failed");
		}
	}

	//查看一个图像
	void ShowImage(Button Btn)
	{
		// The second '*' field of the name is the product id; the handler is attached to the tile,
		// whose name is "Id*PId".
		ProductItem pitem = (ProductItem)ProductList [Btn.name.Split ('*') [1]];
		string ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + pitem.Big);

		uguiShowProduct.Show (ImagePath, "No.：" + pitem.Number);
	}
}
