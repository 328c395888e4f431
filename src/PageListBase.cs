using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows Items a page at a time in the fixed slots GameObjectItems; the page buttons call
/// NextPage_Click / ProPage_Click.
/// </summary>
public abstract class PageListBase : MonoBehaviour
{
	public delegate void ChangePageAmimationOnCompleteEvent();

	/// <summary>
	/// The panel holding the slots; the page animations move it.
	/// </summary>
	public RectTransform List;
	public float AnimSpeed = 0.3f;
	public GameObject[] GameObjectItems;

	[NonSerialized]
	public ArrayList Items = new ArrayList();
	/// <summary>
	/// Slots a page (the length of GameObjectItems).
	/// </summary>
	[NonSerialized]
	public int pageItems;

	protected int PageIndex = 0;
	bool IsChanging = false;

	/// <summary>
	/// Empties a slot: hidden, unnamed and without its "Image" (RawImage) picture.
	/// </summary>
	public virtual void ClearItem(GameObject Item)
	{
		Item.SetActive(false);
		Item.name = "object";
		Item.transform.Find("Image").GetComponent<RawImage>().texture = null;
	}

	/// <summary>
	/// Fills the first slots with the items of the page shown.
	/// </summary>
	public abstract void SetPageOrItems(ArrayList Items);

	public virtual void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
	{
		List.DOLocalMoveX(-List.rect.width, AnimSpeed).OnComplete(() => Complete());
	}

	public virtual void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
	{
		List.DOLocalMoveX(List.rect.width, AnimSpeed).OnComplete(() => Complete());
	}

	/// <summary>
	/// Called when the deleted item was the only one on its page.
	/// </summary>
	public virtual void DeleteFirstItem(GameObject Item)
	{
		ClearItem(Item);
	}

	/// <summary>
	/// Called after Items lost the item of slot index (ItemsIndex in Items): shows the page again.
	/// </summary>
	public virtual void DeleteUpdateItems(int index, int ItemsIndex)
	{
		ShowPage();
	}

	public void SetItems(ArrayList items)
	{
		pageItems = GameObjectItems.Length;
		Items = items;
		PageIndex = 0;
		ShowPage();
	}

	void ShowPage()
	{
		StopAllCoroutines();
		Vector3 position = List.localPosition;
		List.localPosition = new Vector3(0f, position.y, position.z);
		for (int i = 0; i < GameObjectItems.Length; i++)
		{
			ClearItem(GameObjectItems[i]);
		}
		int first = PageIndex * pageItems;
		SetPageOrItems(new ArrayList(Items.GetRange(first, Math.Min(pageItems, Items.Count - first))));
		IsChanging = false;
	}

	public void NextPage_Click()
	{
		if (!IsChanging && (PageIndex + 1) * pageItems < Items.Count)
		{
			IsChanging = true;
			StopAllCoroutines();
			NextPageAnimation(List, delegate()
			{
				// A SetItems during the slide has already shown a new list.
				if (IsChanging)
				{
					PageIndex++;
					ShowPage();
				}
			});
		}
	}

	public void ProPage_Click()
	{
		if (!IsChanging && PageIndex > 0)
		{
			IsChanging = true;
			StopAllCoroutines();
			ProPageAnimation(List, delegate()
			{
				if (IsChanging)
				{
					PageIndex--;
					ShowPage();
				}
			});
		}
	}

	/// <summary>
	/// The index in Items of the item a slot shows.
	/// </summary>
	public int GetIndexInItems(GameObject Item)
	{
		return PageIndex * pageItems + Array.IndexOf(GameObjectItems, Item);
	}

	/// <summary>
	/// Removes a slot's item from Items and closes the gap.
	/// </summary>
	public void DeleteItem(GameObject Item)
	{
		int index = Array.IndexOf(GameObjectItems, Item);
		int ItemsIndex = GetIndexInItems(Item);
		Items.RemoveAt(ItemsIndex);
		if (index == 0 && ItemsIndex >= Items.Count)
		{
			DeleteFirstItem(Item);
			if (PageIndex > 0)
			{
				PageIndex--;
				ShowPage();
			}
		}
		else
		{
			DeleteUpdateItems(index, ItemsIndex);
		}
	}
}
