using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class SquarePage : PageListBase
{
	/// <summary>
	/// Set by ModeManagement before SetItems, so the slots get the matching button.
	/// </summary>
	public bool IsAll = true;

	public override void ClearItem(GameObject Item)
	{
		// Resets a slot to a hidden, blank state with both buttons off, so a reused slot keeps no
		// old button or texture.
		Item.SetActive(false);
		Item.name = "object";
		Item.transform.Find("AddBtn").gameObject.SetActive(false);
		Item.transform.Find("DeleteBtn").gameObject.SetActive(false);
		Item.transform.Find("Image").GetComponent<RawImage>().texture = null;
	}

	public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
	{
		// Moves List to an absolute local x of -820 rather than by a relative amount; Complete
		// runs when the tween ends.
		List.GetComponent<RectTransform>().DOLocalMoveX(-820f, AnimSpeed).OnComplete(() => Complete());
	}

	public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
	{
		List.GetComponent<RectTransform>().DOLocalMoveX(820f, AnimSpeed).OnComplete(() => Complete());
	}

	public override void SetPageOrItems(ArrayList Items)
	{
        // Slot filling runs as a coroutine because each texture load is awaited.
        StartCoroutine("ILoadItems", Items);
	}

	IEnumerator ILoadItems(ArrayList Items)
	{
		WWW LoadTexture = null;
		// Fills one slot per item, so Items.Count must not exceed the number of slots; images
		// appear in order, and a failed load leaves the slot's texture as it was.
		for (int i = 0; i < Items.Count; i++)
		{
			ModeItem modeItem = (ModeItem)Items[i];

			GameObjectItems[i].name = modeItem.Mode_Name;
			if (IsAll)
			{
				GameObjectItems[i].transform.Find("AddBtn").gameObject.SetActive(true);
			}
			else
			{
				GameObjectItems[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
			}
			GameObjectItems[i].SetActive(true);

			LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(modeItem.Mode_Ipath));
			yield return LoadTexture;
			if (string.IsNullOrEmpty(LoadTexture.error))
			{
				GameObjectItems[i].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
			}

		}
		LoadTexture = null;
        // Once slots point at new textures, textures no longer referenced can be freed.
        Resources.UnloadUnusedAssets();
	}

	public void Add_Click(GameObject Item)
	{
		// The type comes from Items[0], because one list holds a single mode_type; the check is "<
		// 50", so 49 stored allows one more and 50 refuses.
		if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) < 50)//每种类型下的模型，最大数量不能超过50张
		{
			int index = GetIndexInItems(Item);
			ModeItem modeItem = (ModeItem)Items[index];
			if (UserDataHelper.InsertMode(modeItem.Mode_Name, modeItem.Mode_Type))
			{
				// Only after a successful insert does the model leave this list, because it is now
				// stored and no longer "addable".
				DeleteItem(Item);
			}
			else
			{
				UguiMessageBox.Show("Message", "Add failed, please try again");
			}
            Resources.UnloadUnusedAssets();
        }
		else
		{
			UguiMessageBox.Show("Message", "You can add up to 50 models for each type, and delete unnecessary additions");
		}
	}

	/// <summary>
	/// 每种类型下的模型，最小数量不能少于10张
	/// </summary>
	/// <param name="Item"></param>
	public void Delete_Click(GameObject Item)
	{
		// The check is "> 10", so 11 stored allows a delete down to 10 and 10 refuses; the slot is
		// removed only if ExistsModeByName confirms the row is gone.
		if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) > 10)
		{
			UguiMessageBox.Show("Message", "Are you sure you want to delete this model", UguiMessageButtonStyle.OkAndCanel, MessageButton =>
			{
				if (MessageButton == UguiMessageButton.Btn_Left)
				{
					int index = GetIndexInItems(Item);
					ModeItem modeItem = (ModeItem)Items[index];
					UserDataHelper.DeleteModeByName(modeItem.Mode_Name);
					if (!UserDataHelper.ExistsModeByName(modeItem.Mode_Name))
					{
						DeleteItem(Item);
					}
					else
					{
						UguiMessageBox.Show("Message", "Delete failed, please try again");
					}
				}
			});
		}
		else
		{
			UguiMessageBox.Show("Message", "Each type should not be less than 10");
		}
	}

	public override void DeleteFirstItem(GameObject Item)
	{
		ClearItem(Item);
	}

	public override void DeleteUpdateItems(int index, int ItemsIndex)
	{
		// From the removed slot onward, each slot copies the name and texture of the next one, and
		// ItemsIndex moves with i so that it names the item each position should now hold. The
		// last slot loads Items[ItemsIndex] fresh. When ItemsIndex passes Items.Count, that slot
		// is cleared and the shift stops.
		for (int i = index; i < pageItems; i++)
		{
			if (ItemsIndex < Items.Count)
			{
				if (i < pageItems - 1)
				{
					GameObjectItems[i].transform.Find("Image").GetComponent<RawImage>().texture = GameObjectItems[i + 1].transform.Find("Image").GetComponent<RawImage>().texture;
					GameObjectItems[i].name = GameObjectItems[i + 1].name;
					if (IsAll)
					{
						GameObjectItems[i].transform.Find("AddBtn").gameObject.SetActive(true);
					}
					else
					{
						GameObjectItems[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
					}
					GameObjectItems[i].SetActive(true);
				}
				else
				{ 
					StartCoroutine(IDeleteUpdateItems(ItemsIndex));
				}
			}
			else
			{
				ClearItem(GameObjectItems[i]);
				return;
			}
			ItemsIndex++;
		}
	}

	IEnumerator IDeleteUpdateItems(int ItemIndex)
	{
		// Only the last slot needs a fresh load, because every earlier slot took its texture from
		// its neighbour.
		ModeItem modeItem = (ModeItem)Items[ItemIndex];
		GameObjectItems[pageItems - 1].name = modeItem.Mode_Name;
		if (IsAll)
		{
			GameObjectItems[pageItems - 1].transform.Find("AddBtn").gameObject.SetActive(true);
		}
		else
		{
			GameObjectItems[pageItems - 1].transform.Find("DeleteBtn").gameObject.SetActive(true);
		}
		GameObjectItems[pageItems - 1].SetActive(true);
		WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(modeItem.Mode_Ipath));
		yield return LoadTexture;
		if (string.IsNullOrEmpty(LoadTexture.error))
		{
			GameObjectItems[pageItems - 1].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
		}
	}
}
