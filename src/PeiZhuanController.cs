using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Data;
using System;
/// <summary>
/// One row of scene data as read from the scene table, with every column kept as a string.
/// </summary>
public struct SceneInformation
{
    public string Scene_Number;
    public string Scene_Image;
    public string Scene_Path;
    public string Scene_ID;
    public string Istour;
    public string Area;
    /// <summary>
    /// The id argument comes first, ahead of number, which differs from the field order.
    /// </summary>
    public SceneInformation(string id, string number, string image, string path, string istour, string area)
    {
        Scene_ID = id;
        Scene_Number = number;
        Scene_Image = image;
        Scene_Path = path;
        Istour = istour;
        Area = area;
    }
}
public class PeiZhuanController : MonoBehaviour
{
    /// <summary>
    /// The SP age.
    /// </summary>
    public ScenePage SPage;
    /// <summary>
    /// The function list.
    /// </summary>
    public RectTransform FunctionList;
    /// <summary>
    /// The space style list.
    /// </summary>
    public RectTransform SpaceStyleList;
    /// <summary>
    /// The product cate list.
    /// </summary>
    public RectTransform ProductCateList;
    /// <summary>
    /// The select text box.
    /// </summary>
    public InputField SelectTextBox;
    /// <summary>
    /// The scene temp.
    /// </summary>
    public static AssetBundle SceneTemp = null;
    /// <summary>
    /// "all" means no restriction on that filter until a type toggle is chosen.
    /// </summary>
    private string FunctionSpace = "all";
    private string SpaceStyle = "all";
    private string ProductCate = "all";
    /// <summary>
    /// Is720.
    /// </summary>
    private bool Is720 = false;
    /// <summary>
    /// The sort.
    /// </summary>
    private string Sort = "New";
    /// <summary>
    /// The load class.
    /// </summary>
    private string LoadClass = "AllScene";
    /// <summary>
    /// The select text.
    /// </summary>
    private string SelectText = string.Empty;
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        FloatingController.CreatFloatingBall();
        ApplicationController.CreatApplicationController();
        LoadSceneType();
        // Frees assets and memory left over from the previous scene before browsing starts.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    /// <summary>
    /// Loads the type of the scene.
    /// </summary>
    void LoadSceneType()
    {
        // Scene type nodes are loaded once and kept on GlobeClass; later visits reuse them.
        if (GlobeClass.SceneTypeNodes == null)
        {
            GlobeClass.GetSceneType();
        }

        foreach (System.Xml.XmlNode xn in GlobeClass.SceneTypeNodes)
        {
            GameObject go = Instantiate(Resources.Load("Peizhuan/TypeBase")) as GameObject;
            // The node id becomes the object name; the filter handlers read Tog.name back as the
            // filter value, so the two must stay in step.
            go.name = xn.Attributes["id"].Value;
            go.transform.FindChild("Label").GetComponent<Text>().text = xn.Attributes["name"].Value;
            // No type toggle starts checked, so each filter stays "all" until the user picks one.
            go.GetComponent<Toggle>().isOn = false;

            // parentid "0", "1" and "2" pick the function, style and product category lists. A
            // node with any other parentid is still instantiated but gets no group, handler or
            // parent.
            switch (xn.Attributes["parentid"].Value)
            {
                case "0":
                    go.GetComponent<Toggle>().group = FunctionList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += FunctionSpaceChange;
                    go.transform.SetParent(FunctionList, false);
                    break;
                case "1":
                    go.GetComponent<Toggle>().group = SpaceStyleList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += SpaceStyleChange;
                    go.transform.SetParent(SpaceStyleList, false);
                    break;
                case "2":
                    go.GetComponent<Toggle>().group = ProductCateList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += ProductCateChange;
                    go.transform.SetParent(ProductCateList, false);
                    break;
            }
        }

        // The list is loaded only after all type toggles exist.
        LoadSceneList();
    }
    /// <summary>
    /// Selects the scene.
    /// </summary>
    /// <param name="InputText">Input text.</param>
    public void SelectScene(InputField InputText)
    {
        // Nothing reloads when the text is unchanged, so repeated submits of the same query do no
        // work.
        if (InputText.text != SelectText)
        {
            SelectText = InputText.text;
            // An empty query falls back to the filtered list instead of searching for an empty
            // string.
            if (InputText.text == string.Empty)
            {
                LoadSceneList();
            }
            else
            {
                SelectSceneList(InputText.text);
            }
        }

    }
    /// <summary>
    /// Selects the scene list.
    /// </summary>
    /// <param name="text">Text.</param>
    private void SelectSceneList(string text)
    {
        System.Collections.ArrayList SceneInformations = new System.Collections.ArrayList();
        // The text search takes only the search text and Sort; function, style, product category
        // and the 720 flag are ignored here.
        DataTable dt = DataHelper.SelectSceneByText(text, Sort);
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string scene_id = dt.Rows[i]["id"].ToString();
                    string scene_number = dt.Rows[i]["scene_number"].ToString();
                    string scene_image = dt.Rows[i]["scene_image"].ToString();
                    string scene_path = dt.Rows[i]["scene_path"].ToString();
                    string scene_istour = dt.Rows[i]["scene_istour"].ToString();
                    string scene_area = dt.Rows[i]["scene_area"].ToString();
                    SceneInformations.Add(new SceneInformation(scene_id, scene_number, scene_image, scene_path, scene_istour, scene_area));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // In "DownLoad" mode a row is kept only if its scene_path file exists under
                    // the app file path, joined with "/". A LoadClass other than "AllScene" or
                    // "DownLoad" hands an empty list to SPage.
                    if (System.IO.File.Exists(GlobeClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string scene_id = dt.Rows[i]["id"].ToString();
                        string scene_number = dt.Rows[i]["scene_number"].ToString();
                        string scene_image = dt.Rows[i]["scene_image"].ToString();
                        string scene_path = dt.Rows[i]["scene_path"].ToString();
                        string scene_istour = dt.Rows[i]["scene_istour"].ToString();
                        string scene_area = dt.Rows[i]["scene_area"].ToString();
                        SceneInformations.Add(new SceneInformation(scene_id, scene_number, scene_image, scene_path, scene_istour, scene_area));
                    }
                }
                break;
        }


        // Type is set before SetItems so the page knows which mode the items belong to when it
        // builds them.
        SPage.Type = LoadClass;
        SPage.SetItems(SceneInformations);
    }
    /// <summary>
    /// Change the 720.
    /// </summary>
    /// <param name="Tog">Tog.</param>
    public void Change720(Toggle Tog)
    {
        if (Tog.isOn)
        {

            // The normal color shows whether the 720 filter is on: white when on, black when off.
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
            
        }
        else
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.black;
        }
        // The 720 toggle can be turned off freely, unlike the grouped toggles.
        Is720 = Tog.isOn;
        LoadSceneList();

    }
    /// <summary>
    /// Sorts the change.
    /// </summary>
    /// <param name="Tog">Tog.</param>
    public void SortChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // A checked toggle is locked so it cannot be unticked, which would leave its group
            // with nothing selected. It unlocks when another toggle in the group takes over. The
            // toggle's name is the sort key.
            Tog.interactable = false;
            Sort = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Helps the on click.
    /// </summary>
    public void Help_Click()
    {
        HelpController.HelpShow("PeizhuanHelp");
    }
    /// <summary>
    /// Functions the space change.
    /// </summary>
    /// <param name="Tog">Tog.</param>
    public void FunctionSpaceChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Same lock rule as SortChange; the toggle name is the function id.
            Tog.interactable = false;
            FunctionSpace = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Spaces the style change.
    /// </summary>
    /// <param name="Tog">Tog.</param>
    public void SpaceStyleChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Same lock rule; the toggle name is the style id.
            Tog.interactable = false;
            SpaceStyle = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Products the cate change.
    /// </summary>
    /// <param name="Tog">Tog.</param>
    public void ProductCateChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Same lock rule; the toggle name is the product category id.
            Tog.interactable = false;
            ProductCate = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Loads the class change.
    /// </summary>
    /// <param name="Tog">Tog.</param>
    public void LoadClassChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Same lock rule; the toggle name must be "AllScene" or "DownLoad" to list anything.
            Tog.interactable = false;
            LoadClass = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Loads the scene list.
    /// </summary>
    private void LoadSceneList()
    {
        // Clearing the search box means the filtered list never mixes with a search; the text
        // search and the filter list replace each other.
        SelectTextBox.text = string.Empty;
        SelectText = string.Empty;
        System.Collections.ArrayList SceneInformations = new System.Collections.ArrayList();
        DataTable dt = DataHelper.SelectSceneByTypeAndStyle(FunctionSpace, SpaceStyle, ProductCate, Is720, Sort);
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string scene_id = dt.Rows[i]["id"].ToString();
                    string scene_number = dt.Rows[i]["scene_number"].ToString();
                    string scene_image = dt.Rows[i]["scene_image"].ToString();
                    string scene_path = dt.Rows[i]["scene_path"].ToString();
                    string scene_istour = dt.Rows[i]["scene_istour"].ToString();
                    string scene_area = dt.Rows[i]["scene_area"].ToString();
                    SceneInformations.Add(new SceneInformation(scene_id, scene_number, scene_image, scene_path, scene_istour, scene_area));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Same local-file check as the text search: only scenes whose scene_path file
                    // is present are listed.
                    if (System.IO.File.Exists(GlobeClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string scene_id = dt.Rows[i]["id"].ToString();
                        string scene_number = dt.Rows[i]["scene_number"].ToString();
                        string scene_image = dt.Rows[i]["scene_image"].ToString();
                        string scene_path = dt.Rows[i]["scene_path"].ToString();
                        string scene_istour = dt.Rows[i]["scene_istour"].ToString();
                        string scene_area = dt.Rows[i]["scene_area"].ToString();
                        SceneInformations.Add(new SceneInformation(scene_id, scene_number, scene_image, scene_path, scene_istour, scene_area));
                    }
                }
                break;
        }
        SPage.Type = LoadClass;
        SPage.SetItems(SceneInformations);
    }
    /// <summary>
    /// Shows the down list.
    /// </summary>
    public void ShowDownList()
    {
        // The download list is opened through the shared DownSceneController instance.
        DownSceneController.Init.ShowDownSceneList();
    }
}
