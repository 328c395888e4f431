/*
 * Drives a product browser built from menu and product XML nodes held in GlobeClass. Start fills a
 * first-level strip with toggles for the children of XiLie1Pid and loads products for the first
 * entry's deepest first descendant into PPage. A toggle with children opens a second-level strip
 * instead, which can nest further; XiLiePid tracks whose children are shown so BackProXilie can
 * climb one level. A product click opens a detail panel whose toggles switch between the main,
 * "xiaoguo" and "peijian" images of the node kept in ContentNode. Title search and a web-fetched
 * favourites list feed the same views.
 */
using DG.Tweening;
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public struct ProductInformation
{
    public string Product_ID;
    public string Product_Name;
    public string Product_Path;
    public ProductInformation(string id, string name, string path) { Product_ID = id; Product_Name = name; Product_Path = path; }
}
public class Product : MonoBehaviour
{

    public GameObject XiLie1;
    public RectTransform XiLie1List;
    public GameObject XiLie1More;
    public GameObject ProductPanelObjcet;
    public ProductPage PPage;
    public GameObject Xilie1Back;
    public GameObject XiLie2;
    public GameObject XiLie2More;
    public RectTransform XiLie2List;
    public GameObject ProductContent;
    public RectTransform ContentBtnList;
    /// <summary>
    /// XML node of the product open in the detail panel; ChangeImage reads its attributes and Back
    /// sets it to null.
    /// </summary>
    private XmlNode ContentNode;
    /// <summary>
    /// Parent id whose children form the top strip; BackProXilie stops climbing when it reaches
    /// this id, and GetXiliePid falls back to it.
    /// </summary>
    public static string XiLie1Pid = "6";
    /// <summary>
    /// Series label shown in the detail panel, set when a leaf toggle is chosen; first-level labels
    /// have their arrow glyphs stripped first.
    /// </summary>
    private string XilieName = string.Empty;
    /// <summary>
    /// Id of the menu node whose children the visible strip lists; equals XiLie1Pid while the top
    /// strip is shown.
    /// </summary>
    private string XiLiePid = string.Empty;
    /// <summary>
    /// Static cid of the product last opened in the detail panel, set by CreatProductContent.
    /// </summary>
    public static string ProductId;
    // Use this for initialization
    void Start()
    {
        //删除内存中所有未被使用的游戏资源（如贴图，音频等）
        Resources.UnloadUnusedAssets();
        // Subscribed before any list is built, so every product button PPage raises reaches
        // Product_Click.
        PPage.Item_Click += new ProductPage.ItemClickEventHandler(Product_Click);
        ProductContent.SetActive(false);
     
        XiLie1More.SetActive(false);
        CreatXiLie1();
       
    }
    /// <summary>
    /// Descends through the first child at each level and returns the tid of the leaf reached. If
    /// node 10's first child is 12 and 12 has no children, GetChildMenu("10") returns "12". An id
    /// with no children is returned unchanged.
    /// </summary>
    public string GetChildMenu(string id)
    {
        string childMenu = string.Empty;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                childMenu = GetChildMenu(node.Attributes["tid"].Value);
                break;
            }
        }
        if (childMenu == string.Empty)
        {
            childMenu = id;

        }
        return childMenu;
    }
    public void Help_Click()
    {
        HelpController.HelpShow("ProductHelp");
    }

    #region 系列
    /// <summary>
    /// Marks the top strip as the current level before its toggles are built.
    /// </summary>
    private void CreatXiLie1()
    {
        XiLiePid = XiLie1Pid;
        StartCoroutine(GetXiLie1());
    }

    IEnumerator GetXiLie1()
    {
       // The ScrollView's width starts at 0 and is tweened to 980 below, so the strip appears to slide open.
       XiLie1.transform.Find("ScrollView").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
        // Runs before the loop below reads GlobeClass.ProductMenuNodes.
        GlobeClass.SetProductMenuAndContent();
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == XiLie1Pid)
            {
                // Each child menu node becomes a toggle named by its tid, and the click handlers
                // use Tog.name as that node id. The "  ◀" suffix is swapped for "▶" while the
                // toggle is selected.
                GameObject product = Instantiate(Resources.Load("Prefabs/ProductXiLie1Base")) as GameObject;
                product.name = node.Attributes["tid"].Value;
                product.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value+"  ◀";
                product.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
                product.GetComponent<RectTransform>().SetParent(XiLie1List, false);
                product.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                product.GetComponent<Toggle>().isOn = false;
                product.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(XiLie1_Click);

            }
        }
        // Waits a frame before XiLie1List.sizeDelta is read, so a layout pass can size the list to
        // the toggles just added.
        yield return null;
        if (XiLie1List.childCount>0)
        {
            // The paging button is shown only when the list is wider than the 980-unit visible
            // strip.
            if (XiLie1List.sizeDelta.x>980)
            {
                XiLie1More.SetActive(true);
            }
            else
            {
                XiLie1More.SetActive(false);
            }
            XiLie1.transform.Find("ScrollView").GetComponent<RectTransform>().DOSizeDelta(new Vector2(980, 49), 0.5f);
      // Shows products for the first toggle's deepest first descendant without selecting that
      // toggle.
      yield return StartCoroutine(GetProduct(GetChildMenu(XiLie1List.GetChild(0).name)));
        }

        else
        {
            UguiMessageBox.Show("Message","No product");
        }
    }

    /// <summary>
    /// A selected leaf toggle is made non-interactable so it stays on, gets the ▶ arrow, hides the
    /// second-level strip and loads its products. A selected toggle with children opens a
    /// second-level strip for its id and is switched off again. Deselection restores interactivity
    /// and the ◀ arrow.
    /// </summary>
    void XiLie1_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable = false;
                Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("◀","▶");
                XiLie2.gameObject.SetActive(false);
                XilieName= Tog.transform.FindChild("Label").GetComponent<Text>().text.Replace("◀", string.Empty).Replace("▶", string.Empty);
                StartCoroutine(GetProduct(Tog.name));
            }
            else
            {
                XiLiePid = Tog.name;
                CreatXiLie2(Tog.name,Tog.transform.FindChild("Label").GetComponent<Text>().text);
                Tog.isOn = false;
            }
        }
        else
        {
            Tog.interactable = true;
            Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("▶", "◀");
        }
    }
    /// <summary>
    /// True when any menu node has this id as its parentid, meaning the node has children; the scan
    /// stops at the first match.
    /// </summary>
    bool IsHaveMenuTwo(string id)
    {
        bool IsMenu2 = false;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                IsMenu2 = true;
                break;

            }
        }
        return IsMenu2;
    }

    //1系列左移
    public void XiLie1More_Click()
    {
        // Pages left one 980-unit screen at a time, clamped so the last page ends flush with the
        // list's right edge. With width 3000: from x 0, 980 < 2020 moves to -980; from -980, 1960
        // < 2020 moves to -1960; from -1960, 2940 is not below 2020, so it clamps to -2020.
        if (Mathf.Abs(XiLie1List.anchoredPosition.x) + 980 < XiLie1List.sizeDelta.x - 980)
        {
            XiLie1List.DOAnchorPosX(XiLie1List.anchoredPosition.x - 980, 0.3f);
        }
        else
        {
            XiLie1List.DOAnchorPosX(-(XiLie1List.sizeDelta.x - 980), 0.3f);
        }
    }

    //二级系列左移
    public void XiLie2More_Click()
    {
        // Same paging as the first level with a 740-unit view. With width 1600: from x 0, 740 <
        // 860 moves to -740; from -740, 1480 is not below 860, so it clamps to -860.
        if (Mathf.Abs(XiLie2List.anchoredPosition.x) + 740 < XiLie2List.sizeDelta.x - 740)
        {
            XiLie2List.DOAnchorPosX(XiLie2List.anchoredPosition.x - 740, 0.3f);
        }
        else
        {
            XiLie2List.DOAnchorPosX(-(XiLie2List.sizeDelta.x - 740), 0.3f);
        }
    }

    /// <summary>
    /// 清除一级系列和二级系列列表
    /// </summary>
    /// <param name="List"></param>
    void ClearList(RectTransform List)
    {
        //删除所有子对象
        for (int i = 0; i < List.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed while this
            // loop indexes the children.
            Destroy(List.GetChild(i).gameObject);
        }
        // Detaching empties the list at once, so toggles added in the same frame are not counted
        // with the ones being destroyed.
        List.DetachChildren();
        //删除内存中所有未被使用的游戏资源（如贴图，音频等）
        Resources.UnloadUnusedAssets();
    }
    #endregion

    #region 二级系列
    /// <summary>
    /// 创建二级产品目录
    /// </summary>
    /// <param name="id">父节点Id</param>
    /// <param name="text">标题</param>
    private void CreatXiLie2(string id,string text)
    {
        XiLie1.SetActive(false);
        XiLie2.gameObject.SetActive(true);
        Xilie1Back.SetActive(true);
        if (text.Contains("◀"))
        {
            XiLie2.transform.Find("Parent").GetComponent<Text>().text = text.Replace("◀","▶");
        }
        else
        {
            XiLie2.transform.Find("Parent").GetComponent<Text>().text =text+"  ▶";
        }
        StartCoroutine(GetXiLie2(id));
    }

    IEnumerator GetXiLie2(string id)
    {
        // Collapses the scroll view to zero width and removes the previous level's toggles before
        // rebuilding.
        XiLie2.transform.Find("ScrollView").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
        ClearList(XiLie2List);
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                GameObject product = Instantiate(Resources.Load("Prefabs/ProductXiLie2Base")) as GameObject;
                product.name = node.Attributes["tid"].Value;
                product.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
                product.GetComponent<Toggle>().group = XiLie2List.GetComponent<ToggleGroup>();
                product.GetComponent<RectTransform>().SetParent(XiLie2List, false);
                product.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                product.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(XiLie2_Click);
                product.GetComponent<Toggle>().isOn = false;

            }
        }
        yield return null;
        if (XiLie2List.childCount>0)
        {
            if (XiLie2List.sizeDelta.x>740)
            {
                XiLie2More.SetActive(true);
            }
            else
            {
                XiLie2More.SetActive(false);
            }
        }
        // The widening tween runs even when no entries were added, and no message is shown in that
        // case.
        XiLie2.transform.Find("ScrollView").GetComponent<RectTransform>().DOSizeDelta(new Vector2(740, 49), 0.5f);
    }
    /// <summary>
    /// Works like XiLie1_Click, but these labels carry no arrows and are stored as they are. A
    /// toggle with children replaces this strip with a new second-level strip of its own children.
    /// </summary>
    void XiLie2_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable = false;
                XilieName = Tog.transform.FindChild("Label").GetComponent<Text>().text;
                StartCoroutine(GetProduct(Tog.name));

            }
            else
            {
                XiLiePid = Tog.name;
                CreatXiLie2(Tog.name, Tog.transform.FindChild("Label").GetComponent<Text>().text);
                Tog.isOn = false;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 从产品目录Id获得二级系列产品Pid
    /// </summary>
    /// <param name="id">产品目录Id</param>
    /// <returns>产品Pid</returns>
    string[] GetXiliePid(string id)
    {
        string[] XiliePid = new string[2];
        XiliePid[0] = XiLie1Pid;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                XiliePid[0] = node.Attributes["parentid"].Value;
                break;
            }
        }
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == XiliePid[0])
            {
                XiliePid[1] = node.Attributes["title"].Value;
                break;
            }
        }
        return XiliePid;
    }
    /// <summary>
    /// Climbs one level from XiLiePid. If the parent is the top-level id, the existing first-level
    /// toggles are reshown without rebuilding. Otherwise the second-level strip is rebuilt with the
    /// parent's siblings, titled by the grandparent.
    /// </summary>
    public void BackProXilie()
    {
        string[] tempxiliepid = GetXiliePid(XiLiePid);
        XiLiePid = tempxiliepid[0];
        if (XiLiePid == XiLie1Pid)
        {
            XiLie1.transform.Find("ScrollView").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
            // Resets the width to zero and tweens it back to 980, repeating the slide-open effect
            // of GetXiLie1.
            XiLie1.transform.Find("ScrollView").GetComponent<RectTransform>().DOSizeDelta(new Vector2(980, 49), 0.5f);
            XiLie1.SetActive(true);
            XiLie2.SetActive(false);
        }
        else
        {
            CreatXiLie2(tempxiliepid[0], tempxiliepid[1]);
        }

    }
    #endregion

    #region 产品列表
    //获取二级产品列表
    IEnumerator GetProduct(string parentid)
    {
        ArrayList products = new ArrayList();
        
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["parentid"].Value == parentid)
            {
                ProductInformation temp = new ProductInformation(node.Attributes["cid"].Value, node.Attributes["title"].Value, "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                products.Add(temp);
            }
        }
        PPage.SetItems(products);
        yield return null;
        if (products.Count==0)
        {
            UguiMessageBox.Show("Message","No product");
        }
    }
    #endregion

    #region 产品内容
    //点击产品列表
    void Product_Click(Button Btn)
    {
        ProductPanelObjcet.gameObject.SetActive(false);
        ProductContent.SetActive(true);
        StartCoroutine(CreatProductContent(Btn.name));

    }
    #endregion

    #region 搜索
    //搜索商品
    public void SelectProduct(InputField SelectText)
    {
        // Empty input is ignored and the current list stays.
        if (SelectText.text!=string.Empty)
        {
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }
    IEnumerator GetSelectProduct(string SelectText)
    {
        yield return null;
        ArrayList products = new ArrayList();
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            // Case-insensitive substring match on the title, because both sides are upper-cased:
            // "ab" matches "CAB 1". When nothing matches, PPage keeps its previous items, unlike
            // GetProduct.
            if (node.Attributes["title"].Value.ToUpper().Contains(SelectText.ToUpper()))
            {
                ProductInformation temp = new ProductInformation(node.Attributes["cid"].Value, node.Attributes["title"].Value, "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                products.Add(temp);
            }
        }
        if (products.Count == 0)
        {
            UguiMessageBox.Show("Message", "No search for products", UguiMessageButtonStyle.Ok);
        }
        else
        {
            PPage.SetItems(products);
        }
        Resources.UnloadUnusedAssets();

    }
    #endregion

    #region 产品详情
    /// <summary>
    /// Fills the detail panel for the product whose cid matches id. After ClearList, it waits a
    /// frame and then fills the texts and the QR code. It then adds a "product" button followed by
    /// effect and part buttons, and selects the product button. Nothing is filled when no cid
    /// matches.
    /// </summary>
    IEnumerator CreatProductContent(string id)
    {
        ProductId = id;
        RectTransform Content = ProductContent.GetComponent<RectTransform>();
        ClearList(ContentBtnList);
        // Scrolling is disabled and the button row is rewound to the start until the new button
        // count is known.
        Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = false;
        ContentBtnList.anchoredPosition = new Vector2(0,0);
        yield return null;
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["cid"].Value == id)
            {
                ContentNode = node;
                // The image stays hidden until ChangeImage assigns a sprite.
                Content.FindChild("Image").gameObject.SetActive(false);
                Content.FindChild("ProductText/XilieName").GetComponent<Text>().text = this.XilieName;
                Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text = node.Attributes["title"].Value;
                Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text = node.Attributes["size"].Value;
                // The QR code encodes a web URL built from the network base address, this product
                // id and the user's brand.
                Content.Find("QrCodeImage").GetComponent<RawImage>().texture=GlobeClass.CreatQRForString(LoginController.NetWorkUrl+"/front/?a=product&id="+id+"&brandid="+UserDataHelper.Brand,256,256,0);


                GameObject productBtn = Instantiate(Resources.Load("Prefabs/ProductContentBtn")) as GameObject;
                productBtn.name = "product";
                productBtn.transform.Find("Label").GetComponent<Text>().text = "Product";
                productBtn.transform.SetParent(ContentBtnList, false);
                productBtn.transform.localScale = new Vector3(1, 1, 1);
                productBtn.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                productBtn.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ChangeImage);

                // Adds a button for xiaoguo1, xiaoguo2 and onward while each attribute exists and
                // is non-empty. The first gap ends the run: if only xiaoguo1 and xiaoguo3 exist,
                // only Effect1 appears.
                int i = 1;
                while (i > 0)
                {
                    if (node.Attributes["xiaoguo"+i.ToString()]!=null&&node.Attributes["xiaoguo" + i.ToString()].Value!=string.Empty)
                    {
                        GameObject XiaoGuoBtn = Instantiate(Resources.Load("Prefabs/ProductContentBtn")) as GameObject;
                        XiaoGuoBtn.name ="xiaoguo" + i.ToString();
                        XiaoGuoBtn.transform.Find("Label").GetComponent<Text>().text = "Effect"+i.ToString();
                        XiaoGuoBtn.transform.SetParent(ContentBtnList, false);
                        XiaoGuoBtn.transform.localScale = new Vector3(1, 1, 1);
                        XiaoGuoBtn.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                        XiaoGuoBtn.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ChangeImage);

                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
                // Same consecutive scan for peijian1, peijian2 and so on, producing Parts buttons.
                i = 1;
                while (i > 0)
                {
                    if (node.Attributes["peijian" + i.ToString()] != null && node.Attributes["peijian" + i.ToString()].Value != string.Empty)
                    {
                        GameObject Peijian = Instantiate(Resources.Load("Prefabs/ProductContentBtn")) as GameObject;
                        Peijian.name = "peijian" + i.ToString();
                        Peijian.transform.Find("Label").GetComponent<Text>().text = "Parts"+i.ToString();
                        Peijian.transform.SetParent(ContentBtnList, false);
                        Peijian.transform.localScale = new Vector3(1, 1, 1);
                        Peijian.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                        Peijian.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ChangeImage);

                        i++;
                    }
                    else
                    {
                        break;
                    }
                }

                // Horizontal scrolling is turned on only when more than three buttons exist,
                // counting the product button.
                if (ContentBtnList.childCount>3)
                {
                    Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = true;
                }
                // Selects the product button last, once all buttons share the toggle group;
                // ChangeImage is the handler subscribed to its changes.
                productBtn.GetComponent<Toggle>().isOn = true;
                break;
            }
        }
    }
    //返回大列表
    public void Back()
    {
        // Acts only while the detail panel is open. It drops the sprite, QR texture and node
        // references before UnloadUnusedAssets runs, so this panel no longer holds them.
        if (ProductContent.gameObject.activeSelf)
        {
            ProductContent.transform.FindChild("Image").GetComponent<Image>().sprite = null;
            ContentNode=null;
            ProductContent.transform.FindChild("ProductText/XilieName").GetComponent<Text>().text=string.Empty;
            ProductContent.transform.FindChild("ProductText/ProducnName").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.FindChild("ProductText/ProductSize").GetComponent<Text>().text = string.Empty;
            ProductContent.transform.Find("QrCodeImage").GetComponent<RawImage>().texture=null;
            ProductPanelObjcet.gameObject.SetActive(true);
            ProductContent.SetActive(false);
            Resources.UnloadUnusedAssets();
        }
    }
    //点击产品详情下方的按钮：产品效果 产品配件
    public void ChangeImage(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "product":
                    ProductContent.transform.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["title"].Value;
                    ProductContent.transform.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["size"].Value;
                    // GetBigImage returns null when loading fails, and the image is still shown
                    // with no sprite.
                    ProductContent.transform.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes["bigthumb"].Value);
                    ProductContent.transform.FindChild("Image").gameObject.SetActive(true);
                    break;
                default:
                    string i = string.Empty;
                    if (Tog.name.Contains("xiaoguo"))
                    {
                        i = Tog.name.Replace("xiaoguo",string.Empty);
                        ProductContent.transform.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["title"].Value;
                        ProductContent.transform.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["size"].Value;
                        ProductContent.transform.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes[Tog.name].Value);
                        ProductContent.transform.FindChild("Image").gameObject.SetActive(true);
                        break;
                    }
                    else if (Tog.name.Contains("peijian"))
                    {
                        i = Tog.name.Replace("peijian", string.Empty);
                        ProductContent.transform.FindChild("ProductText/ProducnName").GetComponent<Text>().text = ContentNode.Attributes["pn"+i].Value;
                        ProductContent.transform.FindChild("ProductText/ProductSize").GetComponent<Text>().text = ContentNode.Attributes["ps"+i].Value;
                        ProductContent.transform.FindChild("Image").GetComponent<Image>().sprite = GetBigImage(ContentNode.Attributes[Tog.name].Value);
                        ProductContent.transform.FindChild("Image").gameObject.SetActive(true);
                        break;
                    }
                    break;
        
            }
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Hides the detail panel, shows the given scene panel and has the ProductSceneController on
    /// this same GameObject load its list; CloseScenePanel reverses the panel swap.
    /// </summary>
    public void SceneBtn_Click(GameObject ScenePanel)
    {
        ProductContent.SetActive(false);
        ScenePanel.SetActive(true);
        GetComponent<ProductSceneController>().LoadSceneList();
    }
    public void CloseScenePanel(GameObject ScenePanel)
    {
        ScenePanel.SetActive(false);
        ProductContent.SetActive(true);
    }
    /// <summary>
    /// Builds a caption from the name and size currently on screen, including each part only when
    /// it is non-empty: name "A1" with an empty size gives "NO.：A1" followed by spaces. The given
    /// Image's sprite is shown with it.
    /// </summary>
    public void XiaoGuoShow_Click(Image XG)
    {
        RectTransform Content = ProductContent.GetComponent<RectTransform>();

        string ProductPN = Content.FindChild("ProductText/ProducnName").GetComponent<Text>().text;
        string ProductSize = Content.FindChild("ProductText/ProductSize").GetComponent<Text>().text;
        string tempstring = string.Empty;
        if (!string.IsNullOrEmpty(ProductPN))
        {
            tempstring = "NO.：" + ProductPN + "        ";
        }
        if (!string.IsNullOrEmpty(ProductSize))
        {
            tempstring += "Size：" + ProductSize;
        }

        uguiShowProduct.Show(XG.sprite, tempstring);
    }


    /// <summary>
    /// 加载产品大图
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    Sprite GetBigImage(string fileName)
    {
        try
        {
            Texture2D bigTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            bigTex.LoadImage(File.ReadAllBytes(GlobeClass.GetProduct_Path() + "/" + fileName));
            return Sprite.Create(bigTex, new Rect(0.0f, 0.0f, bigTex.width, bigTex.height), new Vector2(0.0f, 0.0f));
        }
        catch
        {
            return null;
        }
    }
    #endregion


    #region 收藏功能

    /// <summary>
    /// 点击收藏按钮，获取当前用户收藏列表
    /// </summary>
    public void Conllection_Click()
    {
        // Favourites are fetched only when Loginway is "1"; any other value shows the offline
        // message.
        if (UserDataHelper.Loginway=="1")
        {
            // Started by method name rather than by a direct IEnumerator call.
            StartCoroutine("GetConllection");
        }
        else
        {
            UguiMessageBox.Show("Message","The current status is offline. Please open the network and log in again");
        }
    }
    /// <summary>
    /// 获得当前用户收藏列表
    /// </summary>
    /// <returns></returns>
    IEnumerator GetConllection()
    {
        UguiWaitingBox.Show("Get data...");
        WWWForm message = new WWWForm();
        message.AddField("a", "Get_Userfavorite");
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("brandid", UserDataHelper.Brand);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument XDT = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities that the reply
            // refers to.
            XDT.XmlResolver = null;
            XDT.LoadXml(NetworkObject.text);
            // The reply's root element is "note", and each child carries an id and a proid
            // attribute.
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            ArrayList Items = new ArrayList();
            // The shared list is cleared first, so it reflects only this reply.
            ProductConllection.ConllectionList.Clear();
            foreach (XmlNode node in nodes)
            {
                Items.Add(new ProductConllectionItem(node.Attributes["id"].Value, node.Attributes["proid"].Value));
                // Keyed by proid with the favourite id as the value.
                ProductConllection.ConllectionList.Add(node.Attributes["proid"].Value,node.Attributes["id"].Value);
            }
            
            ProductConllection.ShowProductConllection(Items);
        }
        else
        {
            UguiMessageBox.Show("Message","Failed to get data, please try again");
        }
    }
    #endregion
}
