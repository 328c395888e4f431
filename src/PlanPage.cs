using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One saved plan; image_path is the plan folder (SceneImage.jpg, paving.xml).
/// </summary>
public struct PlanItem
{
	public string Id;
	public string Plan_Name;
	public string Scene_Number;
	public string Image_Path;
	public string Plan_Time;

	public PlanItem(string id, string plan_name, string scene_number, string image_path, string plan_time)
	{
		Id = id;
		Plan_Name = plan_name;
		Scene_Number = scene_number;
		Image_Path = image_path;
		Plan_Time = plan_time;
	}
}

/// <summary>
/// Paged list of the user's plans. A slot holds "Image" (RawImage), "PlanName", "SceneNumber",
/// "PlanTime" (Texts) and "OrderBtn" (Button: opens the plan's order).
/// </summary>
public class PlanPage : PageListBase
{
	void Awake()
	{
		for (int i = 0; i < GameObjectItems.Length; i++)
		{
			GameObject slot = GameObjectItems[i];
			slot.transform.Find("OrderBtn").GetComponent<Button>().onClick.AddListener(delegate()
			{
				Order_Click(slot);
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
			PlanItem planItem = (PlanItem)Items[i];
			GameObject slot = GameObjectItems[i];
			slot.name = planItem.Id;
			slot.transform.Find("PlanName").GetComponent<Text>().text = planItem.Plan_Name;
			slot.transform.Find("SceneNumber").GetComponent<Text>().text = planItem.Scene_Number;
			slot.transform.Find("PlanTime").GetComponent<Text>().text = planItem.Plan_Time;
			slot.SetActive(true);

			WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(planItem.Image_Path + "/SceneImage.jpg"));
			yield return LoadTexture;
			if (string.IsNullOrEmpty(LoadTexture.error))
			{
				slot.transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
			}
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Swaps the plan list for the order window of the plan.
	/// </summary>
	void Order_Click(GameObject slot)
	{
		PlanItem planItem = (PlanItem)Items[GetIndexInItems(slot)];
		ManageOrderController order = ManageOrderController.Init;
		order.PlanWindows.gameObject.SetActive(false);
		order.SetOrderInformation(planItem.Plan_Name, planItem.Scene_Number, planItem.Image_Path);
	}
}
