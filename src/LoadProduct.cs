/*
 * Builds a two-level series menu from GlobeClass's product menu XML nodes, fills a scrolling
 * product list for the chosen series, and passes the picked item's image to the texture and
 * editing controllers. Start calls GetXiLie1, which creates the top-level toggles plus a
 * Combination and a Corner line entry (and a Custom entry when the permission allows), then loads
 * products for the first entry's deepest first child. Series toggles either open a nested level in
 * XiLie2List or run GetProduct, while the Combination and Corner line entries list image files
 * from folders. XilieName holds the current series, and the folder, series and search fills check
 * it between frames and stop once it changes. A selected item's image is loaded through WWW,
 * stored in TextureController, then routed to the combination, cut or pinhua controller in that
 * priority.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Xml;
public class LoadProduct : MonoBehaviour
{
	/// <summary>
	/// Panel holding the top-level series list; CreatXiLie2 hides it and BackProXilie shows it
	/// again when the walk back reaches XiLie1Pid.
	/// </summary>
	public GameObject XiLie1;
	public RectTransform XiLie1List;
	public RectTransform ProductList;
	/// <summary>
	/// Panel for every deeper level; nested levels reuse XiLie2List, so opening a child replaces
	/// its parent's toggles rather than stacking panels.
	/// </summary>
	public GameObject XiLie2;
	public RectTransform XiLie2List;

    /// <summary>
    /// Menu nodes whose parentid equals this value form the top level. It is also the fallback
    /// GetXiliePid returns for an unknown id, which ends the walk back in BackProXilie.
    /// </summary>
    public string XiLie1Pid = "6";
    /// <summary>
    /// Id of the menu whose children XiLie2List currently shows; BackProXilie moves it one parent
    /// up per call.
    /// </summary>
    private string        XiLiePid    = string.Empty;
    /// <summary>
    /// The selected product's protype. The value "public" shows the BottomMiddle parent panel and
    /// lets combination and pinhua modes take the texture; any other value hides that panel and
    /// leaves those modes untouched.
    /// </summary>
    public string         ProductType = "public";
    /// <summary>
    /// Set in Awake, which runs before any Start, so the instance is already available to other
    /// components' Start methods.
    /// </summary>
    public static LoadProduct LoadProductObject;
    /// <summary>
    /// When not empty, the next GetProduct lists only the product whose cid equals it, whatever the
    /// series, and then clears it, so it applies to one fill only.
    /// </summary>
    public static string      ProductId   = string.Empty;
	/// <summary>
	/// Id of the series whose items ProductList should show, or "ZDYHP" or "ZJBDX" for the folder
	/// entries. Fills that yield between items compare against it and stop as soon as another
	/// selection changes it.
	/// </summary>
	[System.NonSerialized]
    public string       XilieName;

    void Awake () {
        LoadProductObject = this;
	}
	void Start () {
        CreatXiLie1();
	}
	
    /// <summary>
    /// Resets XiLiePid to the top level before building, so BackProXilie starts its walk from
    /// XiLie1Pid.
    /// </summary>
    private void CreatXiLie1()
    {
        XiLiePid = XiLie1Pid;
        StartCoroutine(GetXiLie1());
    }
    /// <summary>
    /// Descends through the first child at each level until it reaches a node with no children, and
    /// returns that node's tid. At each level the first node in ProductMenuNodes whose parentid
    /// matches is taken, so document order decides the path. Example: id "6" whose first child is
    /// "12", whose first child "30" has none, returns "30"; an id with no children returns itself.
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
        // Empty here means the loop found no child, so the id itself is the deepest level.
        if (childMenu == string.Empty)
        {
            childMenu = id;
        }
        return childMenu;
    }
    /// <summary>
    /// Returns the protype attribute of the menu node whose tid equals id, or an empty string when
    /// none matches.
    /// </summary>
    private string GetTypeByID(string id)
    {
        string protype = string.Empty;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                protype = node.Attributes["protype"].Value;
                break;
            }
        }
        return protype;
    }

    /// <summary>
    /// Builds the top-level toggles, then fills ProductList for the first entry. Each created
    /// toggle starts off and reports changes through ToggleValueChange to the handler wired to it.
    /// One frame is yielded per menu toggle, so a long menu spreads its instantiation over several
    /// frames.
    /// </summary>
    IEnumerator GetXiLie1()
    {
        GlobeClass.SetProductMenuAndContent();
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == XiLie1Pid)
            {
                // The toggle's name carries the menu tid; the click handlers, GetChildMenu and
                // GetProduct all read the id back from it.
                GameObject product = Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
                product.name = node.Attributes["tid"].Value;
                product.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
                product.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
                product.GetComponent<RectTransform>().SetParent(XiLie1List, false);
                product.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                product.GetComponent<Toggle>().isOn = false;
                product.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(XiLie1_Click);
                yield return null;
            }
        }
        //如果是VIP 那么添加自定义系列按钮
        if (UserDataHelper.Permissions.Substring(1,1) == "1")
        {
            // The permission flag is the second character of UserDataHelper.Permissions. The
            // Custom toggle is named with GlobeClass.UserProductPid, so XiLie1_Click handles it
            // like a series id, and GetProduct loads its products from the user product folder.
            GameObject User = Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
            User.name = GlobeClass.UserProductPid;
            User.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = "Custom";
            User.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
            User.GetComponent<RectTransform>().SetParent(XiLie1List, false);
            User.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            User.GetComponent<Toggle>().isOn = false;
            User.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(XiLie1_Click);
        }
        //添加组合铺贴系列
        {
            // The Combination entry is wired to CreatZDYHP instead of XiLie1_Click; its name
            // "ZDYHP" becomes XilieName while its folder images are listed.
            GameObject ZDYHP = Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
            ZDYHP.name = "ZDYHP";
            ZDYHP.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = "Combination";
            ZDYHP.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
            ZDYHP.GetComponent<RectTransform>().SetParent(XiLie1List, false);
            ZDYHP.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            ZDYHP.GetComponent<Toggle>().isOn = false;
            ZDYHP.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(CreatZDYHP);
        }
        //添加角线补短系列
        {
            // The Corner line entry is wired to CreatZJBDX; its name "ZJBDX" becomes XilieName
            // while its folder images are listed.
            GameObject zjbdx = Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
            zjbdx.name = "ZJBDX";
            zjbdx.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = "Corner line";
            zjbdx.GetComponent<Toggle>().group = XiLie1List.GetComponent<ToggleGroup>();
            zjbdx.GetComponent<RectTransform>().SetParent(XiLie1List, false);
            zjbdx.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            zjbdx.GetComponent<Toggle>().isOn = false;
            zjbdx.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(CreatZJBDX);
        }
        // The first child is the first menu toggle, or the Custom or Combination entry when no
        // menu node has parentid XiLie1Pid. GetChildMenu then takes it down to its deepest first
        // child, so the initial list shows a leaf series; no toggle is switched on for it.
        string id = XiLie1List.GetChild(0).name;
        XilieName = GetChildMenu(id);
        // Waiting on the nested coroutine keeps GetXiLie1 running until the first product list is
        // complete.
        yield return StartCoroutine(GetProduct(XilieName));
    }

    /// <summary>
    /// A toggle switched on either loads products, when its id has no child menu nodes, or opens
    /// the next level in XiLie2List and switches itself back off. A leaf toggle is made
    /// non-interactable while on, so clicking it again cannot turn it off and restart the fill. It
    /// becomes interactable again when the toggle group turns it off for another choice.
    /// </summary>
    private void XiLie1_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable = false;
                XilieName = Tog.name;
                StartCoroutine(GetProduct(XilieName));
            }
            else
            {
                XiLiePid = Tog.name;
                CreatXiLie2(XiLiePid);
                // Switched back off so no top-level entry stays selected while the deeper level is
                // shown.
                Tog.isOn = false;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// True when any menu node names id as its parentid, meaning id opens another level rather than
    /// a product list.
    /// </summary>
    private bool IsHaveMenuTwo(string id) {
        bool IsHave = false;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes) {
            if (node.Attributes["parentid"].Value == id) {
                IsHave = true;
                break;
            }
        }
        return IsHave;
    }

    /// <summary>
    /// Swaps the visible panel to XiLie2 and rebuilds its list with the children of id; the
    /// level-one toggles stay built and keep their state.
    /// </summary>
    private void CreatXiLie2(string id)
    {
        XiLie1.gameObject.SetActive(false);
        XiLie2.gameObject.SetActive(true);
        StartCoroutine(GetXiLie2(id));
    }
    /// <summary>
    /// Clears the level-two list, waits one frame, scrolls it back to the start, then creates one
    /// toggle per child of id, one per frame. These toggles follow the level-one pattern, with
    /// XiLie2_Click as their handler.
    /// </summary>
    IEnumerator GetXiLie2(string id)
    {
        ClearList(XiLie2List);
        // The frame pass lets the Destroy calls from ClearList complete before new toggles are
        // parented.
        yield return null;
        // A zero anchored position puts the list back at its start for the new level.
        XiLie2List.anchoredPosition = new Vector2(0, 0);
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                GameObject product = Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
                product.name = node.Attributes["tid"].Value;
                product.GetComponent<RectTransform>().FindChild("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
                product.GetComponent<Toggle>().group = XiLie2List.GetComponent<ToggleGroup>();
                product.GetComponent<RectTransform>().SetParent(XiLie2List, false);
                product.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                product.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(XiLie2_Click);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Same logic as XiLie1_Click for toggles in XiLie2List: a leaf loads its products, and a node
    /// with children rebuilds XiLie2List one level deeper while XiLiePid records that level for
    /// BackProXilie.
    /// </summary>
    private void XiLie2_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable = false;
                XilieName = Tog.name;
                StartCoroutine(GetProduct(XilieName));
            }
            else
            {
                XiLiePid = Tog.name;
                CreatXiLie2(XiLiePid);
                Tog.isOn = false;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// Returns the parentid of the menu node whose tid equals id. When no node matches, the result
    /// is XiLie1Pid, so an unknown id sends BackProXilie straight to the top level.
    /// </summary>
    private string GetXiliePid(string id)
    {
        string parentid = string.Empty;
        parentid = XiLie1Pid;
        foreach (XmlNode node in GlobeClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                parentid = node.Attributes["parentid"].Value;
                break;
            }
        }
        return parentid;
    }

    /// <summary>
    /// Moves the menu one level up from XiLiePid. Example with XiLie1Pid "6": from XiLiePid "30"
    /// whose parent is "12", the list is rebuilt with the children of "12"; from "12" whose parent
    /// is "6", XiLie2 is hidden and the top-level panel is shown again.
    /// </summary>
    public void BackProXilie()
    {
        string id = GetXiliePid(XiLiePid);
        // Stored before branching, so the next call goes one further level up.
        XiLiePid = id;
        if(id == XiLie1Pid)
        {
            XiLie2.SetActive(false);
            XiLie1.SetActive(true);
        }
        else {
            CreatXiLie2(id);
        }
        
    }

    /// <summary>
    /// Handler for the Combination entry. While it is on, it is non-interactable like a leaf
    /// series, and XilieName becomes "ZDYHP", which a running series fill sees and stops on.
    /// </summary>
    private void CreatZDYHP(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            XilieName = Tog.name;

            if (Directory.Exists(GlobeClass.GetZDYHP_Path()))
            {
                // Started by name because StopCoroutine with a string stops only coroutines
                // started with that same string, and RefreshZDYHP relies on this.
                StartCoroutine("GetZDYHP");
            }
            else
            {
                // When the folder does not exist, only a message is shown and ProductList keeps
                // whatever it held.
                UguiMessageBox.Show("Message", "No product in combination",UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Restarts the combination folder listing. XilieName is set first because GetZDYHP drops out
    /// as soon as it differs from "ZDYHP". Stopping first keeps two listings from adding items to
    /// ProductList at once.
    /// </summary>
    public void RefreshZDYHP()
    {
        XilieName = "ZDYHP";
        StopCoroutine("GetZDYHP");
        StartCoroutine("GetZDYHP");
    }

    IEnumerator GetZDYHP()
    {
        // Turns the grid helper off for the folder listing; in this class only GetProduct and
        // GetSelectProduct turn it back on.
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = false;
        yield return 0;
        DirectoryInfo dir = new DirectoryInfo(GlobeClass.GetZDYHP_Path());
        FileInfo[] images = dir.GetFiles();
        WWW LoadTexture = null;
        // An empty folder shows a message and empties the list. A folder holding only non-image
        // files clears the list and adds nothing, with no message.
        if (images.Length > 0)
        {
            ClearList(ProductList);
            foreach (FileInfo temp in images)
            {
                if (temp.Extension == ".jpg" || temp.Extension == ".png")
                {
                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(temp.FullName));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        // If another entry was chosen while the file loaded, the listing stops, so
                        // stale items are not added to the new list.
                        if (XilieName == "ZDYHP")
                        {
                            GameObject go = Instantiate(Resources.Load("Prefabs/ZDYHPProduct")) as GameObject;
                            // The item is named with the file name, which GetBigZDYHP and
                            // DeleteZDYHP_Click join to the folder path to find the file again.
                            go.name     = temp.Name;
                            Texture2D Tex = LoadTexture.texture;
                            go.GetComponent<RectTransform>().FindChild("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(Tex, 60, 60);
                            go.GetComponent<RectTransform>().SetParent(ProductList, false);
                            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                            go.GetComponent<Toggle>().isOn = false;
                            go.GetComponent<Toggle>().group = ProductList.GetComponent<ToggleGroup>();
                            go.GetComponent<ProductDrag>().ParentScrollRect = ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                            go.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ZDYHP_Click);
                            go.GetComponent<RectTransform>().FindChild("DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteZDYHP_Click);
                            Tex = null;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                yield return 0;
            }
            LoadTexture = null;
            // Unloads assets no longer referenced after the per-file WWW requests.
            Resources.UnloadUnusedAssets();
        }
        else {
            UguiMessageBox.Show("Message", "No product in combination", UguiMessageButtonStyle.Ok);
            ClearList(ProductList);
        }
    }

    /// <summary>
    /// Only the on transition acts; turning the toggle off is ignored.
    /// </summary>
    private void ZDYHP_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            StartCoroutine(GetBigZDYHP(Tog.name));
        }
    }
    /// <summary>
    /// Applies a combination image as the selected texture. It clears the UIController selection,
    /// marks the product as "public" and shows the BottomMiddle parent panel. A different image is
    /// loaded from the folder and set at twice its pixel size, so a 300 by 200 file is passed as
    /// 600 by 400; the same image reuses the current texture. Combination mode then shows a refusal
    /// message; otherwise cut mode, then pinhua mode, receives the texture.
    /// </summary>
    IEnumerator GetBigZDYHP(string name)
    {
        if (UIController.UIObject.IsSelect != null)
        {
            UIController.UIObject.IsSelect.isOn = false;
        }
        ProductType = "public";
        UIController.UIObject.BottomMiddle.transform.parent.gameObject.SetActive(true);
        // Combination textures are keyed by a fixed prefix, an @, and the file name, so
        // reselecting the same image skips reloading it.
        if (TextureController.UserTexture.SelectTextureName != "组合铺贴@" + name)
        {
            WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetZDYHP_Path()+"/"+name));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                int w = LoadTexture.texture.width;
                int h = LoadTexture.texture.height;
                TextureController.UserTexture.SelectTextureName = "组合铺贴@" + name;
                TextureController.UserTexture.SetSelectTexture(GlobeClass.ApplyTextureByTexture(LoadTexture.texture), w * 2, h * 2);
                CombinationClass.CmbObject.IsChangedTexture = true;
                if (CombinationClass.CmbObject.IsChangeTexture) {
                    UguiMessageBox.Show("Message", "Combination of products can not be used in combination", UguiMessageButtonStyle.Ok);
                }
                else if (CutController.UserCut.IsCut)
                {
                    CutController.UserCut.GetProduct(TextureController.UserTexture.SelectTexture);
                }
                else if (PinhuaController.UserController.IsChangeTexture) {
                    PinhuaController.UserController.ChangeTexture();
                }
            }
            // A failed load leaves SelectTextureName and the current texture unchanged, and no
            // controller is called.
            LoadTexture = null;
            Resources.UnloadUnusedAssets();
        }
        else
        {
            if (CombinationClass.CmbObject.IsChangeTexture) {
                UguiMessageBox.Show("Message", "Combination of products can not be used in combination", UguiMessageButtonStyle.Ok);
            }
            else if (CutController.UserCut.IsCut)
            {
                CutController.UserCut.GetProduct(TextureController.UserTexture.SelectTexture);
            }
            else if (PinhuaController.UserController.IsChangeTexture)
            {
                PinhuaController.UserController.ChangeTexture();
            }
        }
    }

    /// <summary>
    /// The delete button sits directly under the item, whose name is the file name, so its parent
    /// gives both the path to delete and the object to destroy. There is no confirmation step.
    /// </summary>
    private void DeleteZDYHP_Click(Button btn)
    {
        string path = GlobeClass.GetZDYHP_Path() + "/" + btn.transform.parent.name;
        File.Delete(path);
        Destroy(btn.transform.parent.gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Handler for the Corner line entry, matching CreatZDYHP but for the ZJBDX folder and the
    /// GetZJBDX listing.
    /// </summary>
    private void CreatZJBDX(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            XilieName = Tog.name;
            if (Directory.Exists(GlobeClass.GetZJBDX_Path()))
            {
                StartCoroutine("GetZJBDX");
            }
            else
            {
                UguiMessageBox.Show("Message", "No product in corner line", UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// Same listing as GetZDYHP for the corner line folder, except each thumbnail sprite covers the
    /// whole loaded texture with its pivot at the bottom-left corner. ZJBDX_Click later copies that
    /// sprite's texture, so the thumbnail holds the full-resolution image.
    /// </summary>
    IEnumerator GetZJBDX()
    {
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = false;
        yield return null;
        DirectoryInfo dir = new DirectoryInfo(GlobeClass.GetZJBDX_Path());
        FileInfo[] images = dir.GetFiles();
        WWW LoadTexture = null;
        if (images.Length > 0)
        {
            ClearList(ProductList);
            foreach (FileInfo temp in images)
            {
                if (temp.Extension == ".jpg" || temp.Extension == ".png")
                {
                    LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(temp.FullName));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        if (XilieName == "ZJBDX")
                        {
                            GameObject go = Instantiate(Resources.Load("Prefabs/ZJBDXProduct")) as GameObject;
                            go.name = temp.Name;
                            Texture2D Tex = LoadTexture.texture;
                            go.GetComponent<RectTransform>().FindChild("ProductImage").GetComponent<Image>().sprite = Sprite.Create(Tex, new Rect(0,0,Tex.width,Tex.height), new Vector2(0,0));
                            go.GetComponent<RectTransform>().SetParent(ProductList, false);
                            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                            go.GetComponent<Toggle>().isOn = false;
                            go.GetComponent<Toggle>().group = ProductList.GetComponent<ToggleGroup>();
                            go.GetComponent<ProductDrag>().ParentScrollRect = ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                            go.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ZJBDX_Click);
                            go.GetComponent<RectTransform>().FindChild("DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteZJBDX_Click);
                            Tex = null;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                yield return 0;
            }
            LoadTexture = null;
            Resources.UnloadUnusedAssets();
        }
        else
        {
            UguiMessageBox.Show("Message", "No product in corner line", UguiMessageButtonStyle.Ok);
            ClearList(ProductList);
        }
    }
    /// <summary>
    /// Uses the thumbnail's own texture instead of reloading the file. Its pixels are copied into a
    /// new mipmapped RGB24 texture with trilinear filtering, anisotropy 16 and a mip bias of -1.5,
    /// which sharpens distant sampling. RGB24 keeps no alpha, so transparency in a png is dropped.
    /// The copy is passed at its own size, not doubled as in GetBigZDYHP.
    /// </summary>
    private void ZJBDX_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (UIController.UIObject.IsSelect != null)
            {
                UIController.UIObject.IsSelect.isOn = false;
            }
            ProductType = "public";
            UIController.UIObject.BottomMiddle.transform.parent.gameObject.SetActive(true);
            if (UIController.UIObject.IsSelect != null)
            {
                UIController.UIObject.IsSelect.isOn = false;
            }
            Texture2D FloorTexture = Tog.GetComponent<RectTransform>().FindChild("ProductImage").GetComponent<Image>().sprite.texture;
            int w = FloorTexture.width;
            int h = FloorTexture.height;
            Texture2D SelectTextureTwo = new Texture2D(w, h, TextureFormat.RGB24, true);
            SelectTextureTwo.anisoLevel = 16;
            SelectTextureTwo.mipMapBias = -1.5f;
            SelectTextureTwo.filterMode = FilterMode.Trilinear;
            UnityEngine.Color[] ColorArr = FloorTexture.GetPixels(0, 0, w, h);
            SelectTextureTwo.SetPixels(ColorArr);
            SelectTextureTwo.Apply();
            // Clearing the name makes the next product or combination click reload its image, even
            // if that item was selected earlier.
            TextureController.UserTexture.SelectTextureName = string.Empty;
            TextureController.UserTexture.SetSelectTexture(SelectTextureTwo, w, h);
            // Same priority as the other selections: combination mode refuses, then cut mode, then
            // pinhua mode.
            if (CombinationClass.CmbObject.IsChangeTexture) {
                UguiMessageBox.Show("Message", "Combination of products can not be used in combination", UguiMessageButtonStyle.Ok);
            }
            else if (CutController.UserCut.IsCut)
            {
                CutController.UserCut.GetProduct(TextureController.UserTexture.SelectTexture);
            }
            else if (PinhuaController.UserController.IsChangeTexture)
            {
                PinhuaController.UserController.ChangeTexture();
            }
            FloorTexture = null;
            SelectTextureTwo = null;
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// Deletes the corner line file named by the item and destroys the item, as DeleteZDYHP_Click
    /// does for its folder.
    /// </summary>
    private void DeleteZJBDX_Click(Button btn)
    {
        string path = GlobeClass.GetZJBDX_Path() + "/" + btn.transform.parent.name;
        File.Delete(path);
        Destroy(btn.transform.parent.gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Restarts the corner line listing; XilieName is set before the restart so the new run passes
    /// its check.
    /// </summary>
    public void RefreshZJBDX() {
        XilieName = "ZJBDX";
        StopCoroutine("GetZJBDX");
        StartCoroutine("GetZJBDX");
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so DetachChildren removes the children
    /// from List at once. Callers then see childCount 0, which GetProduct's eighth-item check
    /// relies on. Because childCount does not drop during the loop, every child is destroyed.
    /// </summary>
    private void ClearList(RectTransform List) {
        for (int i = 0; i < List.childCount; i++) {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Fills ProductList for a series. When ProductId is set, it adds only the product with that
    /// cid, from the product folder, without yielding. Otherwise it adds every product whose
    /// parentid matches and whose puthumb is not empty, one per frame. Items under
    /// GlobeClass.UserProductPid load from the user product folder and get a long-press delete
    /// handler. ProductId is cleared at the end.
    /// </summary>
    IEnumerator GetProduct(string parentid)
    {
        ClearList(ProductList);
        // Disabling the grid, stopping scroll momentum and scrolling to the top make the new list
        // start at its first item.
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = false;
        ProductList.transform.parent.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
        ProductList.anchoredPosition = new Vector2(ProductList.anchoredPosition.x, 0);
        // Set when the fill is abandoned because XilieName changed; it keeps this stale run from
        // re-enabling the grid.
        bool IsBreak = false;
        foreach (XmlNode node in GlobeClass.ProductNodes) {
            if (ProductId != string.Empty)
            {
                if (node.Attributes["cid"].Value == ProductId)
                {
                    string ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value);

                    GameObject ProductObject = Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;
                    if (parentid == GlobeClass.UserProductPid)
                    {
                        ProductObject.GetComponent<ToggleValueChange>().LongPress += new ToggleValueChange.LongPressEventHandler(DeleteProduct);
                    }
                    ProductObject.name = node.Attributes["cid"].Value;
                    ProductObject.GetComponent<RectTransform>().FindChild("MainPanel/ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
                    ProductObject.GetComponent<ImageItem>().ImagePath = ImagePath;
                    ProductObject.GetComponent<RectTransform>().SetParent(ProductList, false);
                    ProductObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    ProductObject.GetComponent<Toggle>().isOn = false;
                    ProductObject.GetComponent<ProductDrag>().ParentScrollRect = ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                    ProductObject.GetComponent<Toggle>().group = ProductList.GetComponent<ToggleGroup>();
                    ProductObject.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(Product_Click);
                }
            }
            else {
                if (node.Attributes["parentid"].Value == parentid)
                {
                    if (!string.IsNullOrEmpty(node.Attributes["puthumb"].Value))
                    {
                        string ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value);
                        if (parentid == GlobeClass.UserProductPid)
                        {
                            ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value);
                        }
                        // parentid stays fixed for this run while XilieName follows the user, so a
                        // mismatch means another series was picked during a frame yield, and the
                        // fill stops.
                        if (parentid == XilieName)
                        {
                            GameObject ProductObject = Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;
                            if (parentid == GlobeClass.UserProductPid)
                            {
                                ProductObject.GetComponent<ToggleValueChange>().LongPress += new ToggleValueChange.LongPressEventHandler(DeleteProduct);
                            }
                            ProductObject.name = node.Attributes["cid"].Value;
                            ProductObject.GetComponent<RectTransform>().FindChild("MainPanel/ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
                            ProductObject.GetComponent<ImageItem>().ImagePath = ImagePath;
                            ProductObject.GetComponent<RectTransform>().SetParent(ProductList, false);
                            ProductObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                            ProductObject.GetComponent<Toggle>().isOn = false;
                            ProductObject.GetComponent<ProductDrag>().ParentScrollRect = ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                            ProductObject.GetComponent<Toggle>().group = ProductList.GetComponent<ToggleGroup>();
                            ProductObject.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(Product_Click);
                            // The grid component is turned on once the eighth item exists, instead
                            // of waiting for the whole list.
                            if (ProductList.childCount == 8)
                            {
                                ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = true;
                            }
                            yield return null;
                        }
                        else
                        {
                            IsBreak = true;
                            break;
                        }
                    }
                }
            }
        }
        // Shorter lists and the ProductId path turn the grid on here; an abandoned fill leaves
        // that to the run that replaced it.
        if (!ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled && !IsBreak)
        {
            ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = true;
        }
        ProductId = string.Empty;
    }
    /// <summary>
    /// Long-press handler for user products. It asks for confirmation using the item's displayed
    /// name, and only the Yes button starts the server delete for the item's cid.
    /// </summary>
    private void DeleteProduct(Toggle tog) {
        UguiMessageBox.Show("Message", "Are you sure you want to delete this product " + tog.transform.Find("MainPanel/ProductName").GetComponent<Text>().text + " ?", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton ubtn) =>
        {
            if (UguiMessageButton.Yes == ubtn)
            {
                StartCoroutine(DeleteUserProductByNetwork(tog.name, tog.gameObject));
            }
        });
    }
    /// <summary>
    /// Locks the item and shows its wait overlay, then posts a delproduct request with the id and
    /// user name. Success is judged by the absence of a transport error; the response text is not
    /// read. On success, the matching entry is removed from the user products XML, its image and
    /// thumbnail files are deleted, GlobeClass is reset and the item is destroyed. On error, the
    /// item is unlocked again.
    /// </summary>
    IEnumerator DeleteUserProductByNetwork(string id, GameObject go) {
        go.GetComponent<Toggle>().interactable = false;
        go.GetComponent<ProductDrag>().enabled = false;
        go.transform.FindChild("MainPanel/WaitDelete").gameObject.SetActive(true);
        // A frame passes so the overlay is drawn before the request starts.
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "delproduct");
        message.AddField("id", id);
        message.AddField("name", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            //1删除服务器上空间图片
            //2从XML文档当中删除该首饰节点
            //3销毁该首饰节点本体
            XmlDocument myXmlDoc = new XmlDocument();
            // A null XmlResolver stops the document from fetching external DTDs or entities while
            // loading.
            myXmlDoc.XmlResolver = null;
            myXmlDoc.Load(GlobeClass.GetUserProduct_Path() + "/products_content.xml");
            XmlNodeList nodes = myXmlDoc.SelectSingleNode("note").ChildNodes;
            foreach (XmlNode node in nodes) {
                if (node.Attributes["cid"].Value == id) {
                    File.Delete(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value);
                    File.Delete(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                    myXmlDoc.SelectSingleNode("note").RemoveChild(node);
                    myXmlDoc.Save(GlobeClass.GetUserProduct_Path() + "/products_content.xml");
                    GlobeClass.ResetProductContent();
                    Destroy(go);
                    // The loop must stop here because RemoveChild changed the live ChildNodes list
                    // being iterated.
                    break;
                }
            }
        }
        else {
            go.GetComponent<Toggle>().interactable = true;
            go.GetComponent<ProductDrag>().enabled = true;
            go.transform.FindChild("MainPanel/WaitDelete").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Rebuilds the list only when the user products series is on display; otherwise the new data
    /// appears the next time that series is chosen.
    /// </summary>
    public void RefreshUserProduct()
    {
        if (XilieName == GlobeClass.UserProductPid)
        {
            StartCoroutine(GetProduct(GlobeClass.UserProductPid));
        }
    }

    private void Product_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            StartCoroutine(GetBigProduct(Tog.name));
        }
    }

    /// <summary>
    /// Makes the clicked product the selected texture. A new id is looked up by cid, its puthumb
    /// image is loaded from the user or product folder, and ProductType is set: "public" for user
    /// products, the node's protype otherwise. A loaded image is set at its own size and then
    /// routed: combination and pinhua modes take it only when ProductType is "public", and cut mode
    /// always does. Clicking the already selected id skips loading and only reroutes the current
    /// texture.
    /// </summary>
    IEnumerator GetBigProduct(string id)
    {
        if (UIController.UIObject.IsSelect != null)
        {
            UIController.UIObject.IsSelect.isOn = false;
        }
        if (TextureController.UserTexture.SelectTextureName != id)
        {
            WWW LoadTexture = null;
            foreach (XmlNode node in GlobeClass.ProductNodes)
            {
                if (node.Attributes["cid"].Value == id)
                {
                    if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                    {
                        Debug.Log(GlobeClass.UserProductPid);
                        ProductType = "public";
                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["puthumb"].Value));
                    }
                    else
                    {
                        ProductType = node.Attributes["protype"].Value;
                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value));
                    }
                    // ProductType decides whether the BottomMiddle parent panel is shown, before
                    // the image finishes loading.
                    if (ProductType == "public")
                    {
                        UIController.UIObject.BottomMiddle.transform.parent.gameObject.SetActive(true);
                    }
                    else
                    {
                        UIController.UIObject.BottomMiddle.transform.parent.gameObject.SetActive(false);
                    }
                    // The name is set before the load finishes, so a quick second click on the
                    // same product takes the no-reload path; a failed load clears it again.
                    TextureController.UserTexture.SelectTextureName = id;
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        int w = LoadTexture.texture.width;
                        int h = LoadTexture.texture.height;
                        // Non-user products report the selection to the server unless the current
                        // texture's name already equals the id; with no current texture, the
                        // message is always sent.
                        if (node.Attributes["parentid"].Value != GlobeClass.UserProductPid)
                        {
                            if (TextureController.UserTexture.SelectTexture != null)
                            {
                                if (TextureController.UserTexture.SelectTexture.name != id)
                                {
                                    //发送消息给服务器
                                    SendMessageToServer.SendProductMessage(id);
                                }
                            }
                            else
                            {
                                //发送消息给服务器
                                SendMessageToServer.SendProductMessage(id);
                            }
                        }

                        TextureController.UserTexture.SetSelectTexture(GlobeClass.ApplyTextureByTexture(LoadTexture.texture), w, h);
                        if (CombinationClass.CmbObject.IsChangeTexture)
                        {
                            if (ProductType == "public")
                            {
                                CombinationClass.CmbObject.ChangeTexture();
                            }
                        }
                        else if (CutController.UserCut.IsCut)
                        {
                            CutController.UserCut.GetProduct(TextureController.UserTexture.SelectTexture);
                        }
                        else if (PinhuaController.UserController.IsChangeTexture)
                        {
                            if (ProductType == "public")
                            {
                                PinhuaController.UserController.ChangeTexture();
                            }
                        }
                    }
                    else
                    {
                        TextureController.UserTexture.SelectTextureName = string.Empty;
                    }
                    // Only the first node with this cid is used.
                    break;
                }
            }
            // If no node has this cid, nothing is loaded and the selection stays as it was.
            LoadTexture = null;
            Resources.UnloadUnusedAssets();
        }
        else
        {
            if (CombinationClass.CmbObject.IsChangeTexture)
            {
                if (ProductType == "public")
                {
                    CombinationClass.CmbObject.ChangeTexture();
                }
            }
            else if (CutController.UserCut.IsCut)
            {
                CutController.UserCut.GetProduct(TextureController.UserTexture.SelectTexture);
            }
            else if (PinhuaController.UserController.IsChangeTexture)
            {
                if (ProductType == "public")
                {
                    PinhuaController.UserController.ChangeTexture();
                }
            }
        }
    }
    /// <summary>
    /// Starts a search only for non-empty text; the current series stays selected.
    /// </summary>
    public void SelectProduct(InputField SelectText) {
        if (SelectText.text != string.Empty)
        {
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }
    /// <summary>
    /// Lists every product, from any series, whose title contains the search text ignoring case and
    /// whose puthumb is not empty. Example: the text "oak" becomes "OAK" and matches a title "Dark
    /// Oak 60" through "DARK OAK 60". The list is reset as in GetProduct, items are added one per
    /// frame, and the rules for the eighth item and for abandoned runs are the same.
    /// </summary>
    IEnumerator GetSelectProduct(string SelectText)
    {
        ClearList(ProductList);
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = false;
        ProductList.transform.parent.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
        ProductList.anchoredPosition = new Vector2(ProductList.anchoredPosition.x, 0);
        bool IsBreak = false;
        // XilieName is captured at the start, so choosing a series during the search ends it.
        string parentid = XilieName;
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (parentid == XilieName)
            {
                if (node.Attributes["title"].Value.ToUpper().Contains(SelectText.ToUpper()) && !(string.IsNullOrEmpty(node.Attributes["puthumb"].Value)))
                {
                    string ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value);
                    // User product images are loaded from the user product folder, whichever
                    // series is selected.
                    if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                    {
                        ImagePath = "file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path() + "/" + node.Attributes["src"].Value);
                    }
                    GameObject ProductObject = Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;
                    if (node.Attributes["parentid"].Value == GlobeClass.UserProductPid)
                    {
                        ProductObject.GetComponent<ToggleValueChange>().LongPress += new ToggleValueChange.LongPressEventHandler(DeleteProduct);
                    }
                    ProductObject.name = node.Attributes["cid"].Value;
                    ProductObject.GetComponent<RectTransform>().FindChild("MainPanel/ProductName").GetComponent<Text>().text = node.Attributes["title"].Value;
                    ProductObject.GetComponent<ImageItem>().ImagePath = ImagePath;
                    ProductObject.GetComponent<RectTransform>().SetParent(ProductList, false);
                    ProductObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    ProductObject.GetComponent<Toggle>().isOn = false;
                    ProductObject.GetComponent<ProductDrag>().ParentScrollRect = ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                    ProductObject.GetComponent<Toggle>().group = ProductList.GetComponent<ToggleGroup>();
                    ProductObject.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(Product_Click);
                    if (ProductList.childCount == 8)
                    {
                        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = true;
                    }
                    yield return null;
                }
            }
            else
            {
                IsBreak = true;
                break;
            }
        }
        if (!ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled && !IsBreak)
        {
            ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled = true;
        }
    }
}
