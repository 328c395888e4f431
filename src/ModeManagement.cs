/*
 * Builds the list of model images for one category and hands it to a SquarePage. Three toggle
 * handlers set type, IsAll and IsZjbdx, and each one rebuilds the list through GetModeList.
 * GetModeList chooses an image folder, a mode_type string and whether the square or the rectangle
 * page is visible. It then lists either the folder's jpgs that the user's store lacks (IsAll) or
 * the stored models whose jpg exists, deleting stored entries that have no image. The chosen page
 * receives the list and its IsAll flag.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// One entry per model: its name, the full path of its jpg and the type string used in
/// UserDataHelper queries.
/// </summary>
public struct ModeItem
{
    public string Mode_Name;
    public string Mode_Ipath;
    public string Mode_Type;

    public ModeItem(string mode_name, string mode_ipath, string mode_type)
    {
        this.Mode_Name = mode_name;
        this.Mode_Ipath = mode_ipath;
        this.Mode_Type = mode_type;
    }
}

public class ModeManagement : MonoBehaviour
{
    public GameObject BottomObject;
    public GameObject SquareObject;
    public GameObject RectangleObject;
    public GameObject CombinationMenuObject;
    /// <summary>
    /// Takes toggle names as its values; a value outside the four cases in GetModeList leaves
    /// image_path empty, and DirectoryInfo throws on an empty path.
    /// </summary>
    private string type = "Convention";
    //是否是全部模型（存放于本地无图、存放于本地有图、未存储他人分享的模型）
    private bool IsAll = true;

    /// <summary>
    /// Counts only when type is "Combination": true picks the rectangle page with zjbdx images,
    /// false picks the square page with huapian images.
    /// </summary>
    private bool IsZjbdx;

    void Start()
    {
        GetModeList();
    }

    public void ChangeModeType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // A toggle that is on is made non-interactive, so clicking it again cannot turn it
            // off; when the group turns it off, it becomes clickable again.
            Tog.interactable = false;
            type = Tog.name;
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void ChangeSet(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                // Names other than "All" and "IsSelect" leave IsAll as it was but still rebuild
                // the list.
                case "All":
                    IsAll = true;
                    break;
                case "IsSelect":
                    IsAll = false;
                    break;
            }
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void CombinationType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "huapian":
                    IsZjbdx = false;
                    break;
                case "zjbdx":
                    IsZjbdx = true;
                    break;
            }
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void GetModeList()
    {
        string image_path = string.Empty; ;
        string mode_type = string.Empty;
        switch (type)
        {
            case "Combination":
                // The combination sub-menu is shown only for "Combination"; every other type hides
                // it and shows the square page.
                CombinationMenuObject.SetActive(true);
                if (IsZjbdx)
                {
                    SquareObject.SetActive(false);
                    RectangleObject.SetActive(true);
                    image_path = GlobeClass.GetZjbdxImage_Path();
                    mode_type = "Combination-zjbdx";
                }
                else
                {
                    SquareObject.SetActive(true);
                    RectangleObject.SetActive(false);
                    image_path = GlobeClass.GetHuapianImage_Path();
                    mode_type = "Combination-huapian";
                }
                break;
            case "Convention":
                image_path = GlobeClass.GetConventionImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                mode_type = "Convention";
                break;
            case "Irregular":
                image_path = GlobeClass.GetIrregularImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                mode_type = "Irregular";
                break;
            case "Pinhua":
                image_path = GlobeClass.GetPinhuaImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                mode_type = "Pinhua";
                break;
        }

        if (IsAll)
        {
            FileInfo[] infoArr = new DirectoryInfo(image_path).GetFiles("*.jpg");
            ArrayList items = new ArrayList();
            foreach (FileInfo info in infoArr)
            {
                //全部的模型是需要与当前的进行对比去掉本地有数据库没有图片或数据库里有图片，本地没有的模型
                string name = info.Name.Replace(info.Extension, string.Empty);
                if (!UserDataHelper.ExistsModeByName(name))
                {
                    items.Add(new ModeItem(name, info.FullName, mode_type));
                }
            }
            // The page that gets the items must be the one made visible in the switch above.
            if (type == "Combination" && IsZjbdx)
            {
                RectangleObject.GetComponent<SquarePage>().IsAll = true;
                RectangleObject.GetComponent<SquarePage>().SetItems(items);
            }
            else
            {
                SquareObject.GetComponent<SquarePage>().IsAll = true;
                SquareObject.GetComponent<SquarePage>().SetItems(items);
            }
        }
        else
        {
            //自己数据已有模型，确保图片是存在的
            System.Data.DataTable dt = UserDataHelper.SelectModeByType(mode_type);
            ArrayList items = new ArrayList();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string mode_name = dt.Rows[i]["mode_name"].ToString();
                if (File.Exists(image_path + "/" + mode_name + ".jpg"))
                {
                    items.Add(new ModeItem(mode_name, image_path + "/" + mode_name + ".jpg", mode_type));
                }
                else
                {
                    //删除无图模型
                    UserDataHelper.DeleteModeByName(mode_name);
                }
            }
            if (type == "Combination" && IsZjbdx)
            {
                RectangleObject.GetComponent<SquarePage>().IsAll = false;
                RectangleObject.GetComponent<SquarePage>().SetItems(items);
            }
            else
            {
                SquareObject.GetComponent<SquarePage>().IsAll = false;
                SquareObject.GetComponent<SquarePage>().SetItems(items);
            }
        }
    }
}
