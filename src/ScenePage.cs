using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;

/// <summary>
/// Paged scene list of PeiZhuan; clicking a slot (its Button) opens the scene.
/// A slot holds "Image" (RawImage), "Number" (Text), "Tour" (720 mark) and "Down" (not downloaded mark).
/// </summary>
public class ScenePage : PageListBase
{
	/// <summary>
	/// "AllScene" or "DownLoad" (downloaded scenes only).
	/// </summary>
	[System.NonSerialized]
	public string Type = "AllScene";

	void Awake()
	{
		for (int i = 0; i < GameObjectItems.Length; i++)
		{
			GameObject slot = GameObjectItems[i];
			slot.GetComponent<Button>().onClick.AddListener(delegate()
			{
				Scene_Click(slot);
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
			SceneInformation sceneItem = (SceneInformation)Items[i];
			GameObject slot = GameObjectItems[i];
			slot.name = sceneItem.Scene_ID;
			slot.transform.Find("Number").GetComponent<Text>().text = sceneItem.Scene_Number;
			slot.transform.Find("Tour").gameObject.SetActive(sceneItem.Istour == "1");
			slot.transform.Find("Down").gameObject.SetActive(Type == "AllScene" && !File.Exists(GlobeClass.GetApp_FilePath() + "/" + sceneItem.Scene_Path));
			slot.SetActive(true);

			// scene_image is a path under the app's file folder, like scene_path.
			WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetApp_FilePath() + "/" + sceneItem.Scene_Image));
			yield return LoadTexture;
			if (string.IsNullOrEmpty(LoadTexture.error))
			{
				slot.transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
			}
		}
		Resources.UnloadUnusedAssets();
	}

	void Scene_Click(GameObject slot)
	{
		SceneInformation sceneItem = (SceneInformation)Items[GetIndexInItems(slot)];
		string path = GlobeClass.GetApp_FilePath() + "/" + sceneItem.Scene_Path;
		if (!File.Exists(path))
		{
			UguiMessageBox.Show("Message", "This scene is not downloaded yet, download it now?", UguiMessageButtonStyle.OkAndCanel, Ubtn =>
			{
				if (Ubtn == UguiMessageButton.Ok)
				{
					DownSceneController.Init.ShowDownSceneList();
				}
			});
			return;
		}
		// Only one scene bundle is kept loaded.
		if (PeiZhuanController.SceneTemp != null)
		{
			PeiZhuanController.SceneTemp.Unload(false);
		}
		PeiZhuanController.SceneTemp = AssetBundle.LoadFromFile(path);
		if (PeiZhuanController.SceneTemp == null)
		{
			// Removed, so the download list offers the scene again.
			File.Delete(path);
			UguiMessageBox.Show("Message", "The scene file is damaged, please download it again");
			return;
		}
		SendMessageToServer.SendSceneMessage(sceneItem.Scene_ID);
		PlanController.SceneNumber = sceneItem.Scene_Number;
		SceneManager.LoadScene(Path.GetFileNameWithoutExtension(PeiZhuanController.SceneTemp.GetAllScenePaths()[0]));
	}
}
