/*
 * Builds and submits an order from a saved plan folder. SetOrderInformation stores the folder and
 * starts CreatOrder, which loads the folder's SceneImage.jpg and paving.xml, makes one product row
 * per distinct product id, and only then shows the window. Each row's price event and buttons call
 * back into CalculateTotal, ShowProduct and DeleteProduct, so the shown total and OrderTotal are
 * recomputed from the rows plus the other-expenses field. Sumbit posts everything to
 * LoginController.NetworkApi once a customer address is confirmed through AddCustomer or
 * SetAddress. Start must run first because it resolves every private control reference by child
 * path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.Collections;

public class OrderController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only while still null, so the first instance to wake keeps it and any later
    /// instance leaves it unchanged.
    /// </summary>
    public static OrderController Init;

    /// <summary>
    /// Shown again when the order window closes or when loading paving.xml fails.
    /// </summary>
    public RectTransform UIWindows;
    /// <summary>
    /// Root for all child-path lookups in Start; shown together with OrderUI only after CreatOrder
    /// has built every row.
    /// </summary>
    public RectTransform OrderWindows;
    public RectTransform OrderUI;

    public OrderPaving PavingInit;

    private Image SceneImage;

    /// <summary>
    /// Each child is one product row whose GameObject name is its product id; that name is the id
    /// used for submission, for ShowAddProduct and, through the image button's parent, for
    /// ShowProduct.
    /// </summary>
    private RectTransform ProductList;
    private ScrollRect ProductScrollRect;

    private Toggle DeleteProductSwitch;

    private InputField OtherExpenses;
    private Text Total;

    private InputField NameInput;
    private InputField PhoneInput;
    private InputField AddressInput;
    private InputField NoteInput;
    private Text AddressText;
    private GameObject AddressEdit;
    private GameObject AddressInformation;

    /// <summary>
    /// Folder set by SetOrderInformation; ShowSceneImage, SumbitNetWork, ShowPaving and SaveToFile
    /// all read SceneImage.jpg or paving.xml from it.
    /// </summary>
    private string PlanPath = string.Empty;
    private string SceneNumber = string.Empty;

    /// <summary>
    /// Name of the delivery toggle last turned on in ChangeWay, sent as the "shipping" field.
    /// </summary>
    public string Way = "0";

    /// <summary>
    /// The three customer fields are filled by the AddCustomer confirmation or SetAddress and
    /// emptied by EditAddress; they are what SumbitNetWork posts.
    /// </summary>
    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;
    /// <summary>
    /// Last value computed by CalculateTotal; Sumbit asks for confirmation when it is 0 and
    /// SumbitNetWork posts it.
    /// </summary>
    public float OrderTotal;

    void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }

    void Start()
    {
        // Start resolves every control from fixed paths under OrderWindows, so renaming or moving
        // a child in the hierarchy makes the matching lookup return null and GetComponent throw.
        SceneImage = OrderWindows.FindChild("Product/SceneImage").GetComponent<Image>();

        ProductList = OrderWindows.FindChild("Product/ProductPanel/Viewport/List").GetComponent<RectTransform>();
        ProductScrollRect = OrderWindows.FindChild("Product/ProductPanel").GetComponent<ScrollRect>();

        DeleteProductSwitch = OrderWindows.FindChild("Product/ProductEditor/DeleteProductBtn").GetComponent<Toggle>();

        OtherExpenses = OrderWindows.FindChild("Other/Expenses/ExpensesInputField").GetComponent<InputField>();
        Total = OrderWindows.FindChild("Other/Total/TotalText").GetComponent<Text>();

        NameInput = OrderWindows.FindChild("Other/Address/AddressEditor/NameInputField").GetComponent<InputField>();
        PhoneInput = OrderWindows.FindChild("Other/Address/AddressEditor/PhoneInputField").GetComponent<InputField>();
        AddressInput = OrderWindows.FindChild("Other/Address/AddressEditor/AddressInputField").GetComponent<InputField>();
        NoteInput = OrderWindows.FindChild("Other/NoteInputField").GetComponent<InputField>();

        AddressText = OrderWindows.FindChild("Other/Address/AddressInformation/AddressText").GetComponent<Text>();

        AddressEdit = OrderWindows.FindChild("Other/Address/AddressEditor").gameObject;
        AddressInformation = OrderWindows.FindChild("Other/Address/AddressInformation").gameObject;
    }

    /// <summary>
    /// 关闭订单窗口
    /// </summary>
    public void CloseOrderWindows()
    {
        SceneImage.sprite = null;
        ClearList(ProductList);

        DeleteProductSwitch.isOn = false;

        // Reset to "0" rather than empty so that float.Parse in CalculateTotal has a number on the
        // next order.
        OtherExpenses.text = "0";
        Total.text = string.Empty;

        NameInput.text = string.Empty;
        PhoneInput.text = string.Empty;
        AddressInput.text = string.Empty;
        NoteInput.text = string.Empty;
        CustomerName = CustomerPhone = CustomerAddress = string.Empty; OrderTotal = 0;
        // EditAddress also switches the address area back to the editor panel, so the next order
        // starts with no confirmed customer.
        EditAddress();

        OrderWindows.gameObject.SetActive(false);
        OrderUI.gameObject.SetActive(false);
        UIWindows.gameObject.SetActive(true);
    }

    /// <summary>
    /// 清空物体内的子物体
    /// </summary>
    /// <param name="List"></param>
    private void ClearList(RectTransform List)
    {
        // Destroy only takes effect at the end of the frame, so childCount does not shrink inside
        // this loop and every index is visited.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // Detaching makes childCount 0 at once; without it, rows added right after in CreatOrder
        // or counted by CalculateTotal would include the rows still waiting to be destroyed.
        List.DetachChildren();
        // Frees textures and sprites that the destroyed rows no longer reference.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 其它费用结束编辑事件
    /// 如果为空赋值0
    /// 计算总价
    /// </summary>
    public void OtherExpensesEndEdit()
    {
        // A field that holds no number (empty, "." or "-") is set to "0" before totalling so the
        // parse in CalculateTotal has a number to read.
        float expenses;
        if (!float.TryParse(OtherExpenses.text, out expenses))
        {
            OtherExpenses.text = "0";
        }
        CalculateTotal();
    }

    /// <summary>
    /// 其它费用编辑时事件
    /// 小数位限制
    /// </summary>
    public void OtherExpensesEdit()
    {
        // Keeps at most two digits after the point: for "12.345" the point is at 2 and 2 < 4, so
        // the text becomes Substring(0, 5) = "12.34"; "12.3" is left alone because 2 < 2 is false.
        if (OtherExpenses.text.Contains(".") && OtherExpenses.text.IndexOf(".") < OtherExpenses.text.Length - 2)
        {
            OtherExpenses.text = OtherExpenses.text.Substring(0, OtherExpenses.text.IndexOf(".") + 3);
        }
        // Drops one leading zero unless a point follows: "05" becomes "5", "0.5" stays, and "007"
        // becomes "07" and then "7" over two edits.
        if (OtherExpenses.text.Length > 1 && OtherExpenses.text.Substring(0, 1) == "0" && OtherExpenses.text.Substring(1, 1) != ".")
        {
            OtherExpenses.text = OtherExpenses.text.Remove(0, 1);
        }
    }

    /// <summary>
    /// 显示产品信息
    /// </summary>
    /// <param name="Btn"></param>
    private void ShowProduct(Button Btn)
    {
        // The clicked button is the row's ProductImage, so its parent's name is the product id;
        // the first node in GlobeClass.ProductNodes with that cid is shown.
        foreach (XmlNode node in GlobeClass.ProductNodes)
        {
            if (node.Attributes["cid"].Value == Btn.transform.parent.name)
            {
                string No = node.Attributes["title"].Value;
                string Size = node.Attributes["size"].Value;
                string Description = string.Empty;
                // Empty parts are left out: title "A1" with empty size gives "No.：A1        ", and
                // both empty gives an empty description.
                if (!string.IsNullOrEmpty(No))
                {
                    Description = "No.：" + No + "        ";
                }
                if (!string.IsNullOrEmpty(Size))
                {
                    Description += "Size：" + Size;
                }
                // The preview uses the node's "puthumb" image, while the row icon in CreatOrder
                // and CreatProduct uses "src".
                string PlatformSrc = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["puthumb"].Value);
                uguiShowProduct.Show(PlatformSrc, Description);
                break;
            }
        }
    }

    /// <summary>
    /// 显示场景图片
    /// </summary>
    public void ShowSceneImage()
    {
        // Relies on PlanPath and SceneNumber stored by SetOrderInformation; before that both are
        // empty.
        uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(PlanPath + "/SceneImage.jpg"), "No.：" + SceneNumber);
    }

    /// <summary>
    /// 设置订单信息
    /// 产品信息和场景信息
    /// </summary>
    /// <param name="_PlanName"></param>
    /// <param name="_SceneNumber"></param>
    /// <param name="_PlanPath"></param>
    public void SetOrderInformation(string _PlanName, string _SceneNumber, string _PlanPath)
    {
        // Stored before the coroutine starts because later actions such as submit, preview and
        // save read these fields rather than the coroutine's arguments.
        PlanPath = _PlanPath;
        SceneNumber = _SceneNumber;
        StartCoroutine(CreatOrder(_PlanName, _PlanPath));
    }

    /// <summary>
    /// 创建订单
    /// </summary>
    /// <param name="planName"></param>
    /// <param name="planPath"></param>
    /// <returns></returns>
    private IEnumerator CreatOrder(string planName, string planPath)
    {
        UguiWaitingBox.Show("Loading...");
        // Waiting one frame lets the waiting box draw before the loading work starts.
        yield return null;
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(planPath + "/SceneImage.jpg"));
        yield return LoadTexture;
        // On a load error the previous sprite is kept and loading continues with the product list.
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            // Scales the preview to a width of 200 while keeping the aspect ratio: an 800×600
            // image gives FloorToInt(600 × 200 / 800) = 150.
            int height = Mathf.FloorToInt(LoadTexture.texture.height * 200f / LoadTexture.texture.width);
            SceneImage.sprite = GlobeClass.CreatSprite(LoadTexture.texture, 200, height);
        }

        ClearList(ProductList);
        string xmlpath = planPath + "/paving.xml";
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(xmlpath));
        yield return LoadXml;
        if (string.IsNullOrEmpty(LoadXml.error))
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(LoadXml.text);
            // Expects a root element "note" whose children each carry a "productnames" attribute
            // listing product ids.
            XmlNodeList pavnodes = xmldoc.SelectSingleNode("note").ChildNodes;

            ArrayList Products = new ArrayList();
            foreach (XmlNode node in pavnodes)
            {
                // Ids are separated by '$': "12$15$$12" splits into "12", "15", "", "12"; the
                // empty entry is skipped and the repeated 12 is not added again, giving [12, 15]
                // in first-seen order.
                string[] TempProducts = node.Attributes["productnames"].Value.Split(new char[] { '$' });
                for (int i = 0; i < TempProducts.Length; i++)
                {
                    if (TempProducts[i] != string.Empty)
                    {
                        string ProductId = TempProducts[i];
                        if (!Products.Contains(ProductId))
                        {
                            Products.Add(ProductId);
                        }
                    }
                }
            }

            for (int i = 0; i < Products.Count; i++)
            {
                string ProductId = Products[i].ToString();
                foreach (XmlNode node in GlobeClass.ProductNodes)
                {
                    // Ids with no node in GlobeClass.ProductNodes, or whose node's parentid equals
                    // GlobeClass.UserProductPid, get no row.
                    if (node.Attributes["cid"].Value == ProductId && node.Attributes["parentid"].Value != GlobeClass.UserProductPid)
                    {
                        GameObject go = Instantiate(Resources.Load("Order/OrderProductBase")) as GameObject;
                        // Naming the row with the id is what later code reads back as the product
                        // id.
                        go.name = ProductId;
                        go.transform.SetParent(ProductList, false);
                        go.transform.FindChild("ProductText").GetComponent<Text>().text = "No.：" + node.Attributes["title"].Value + "\nSize：" + node.Attributes["size"].Value;
                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                        // Each image is awaited before the next row is built, so the rows appear
                        // one at a time.
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            // Icons are always made 60×60, whatever the image's aspect ratio.
                            go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                        }
                        // The row's price event triggers a recalculation, and its image and delete
                        // buttons route to ShowProduct and DeleteProduct, which find the row
                        // through the button's parents.
                        go.GetComponent<OrderProduct>().PriceChange += CalculateTotal;
                        go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                        go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += DeleteProduct;
                        // Stops at the first matching node, so one id yields at most one row.
                        break;
                    }
                }
            }

            UguiWaitingBox.Close();
            OrderUI.gameObject.SetActive(true);
            OrderWindows.gameObject.SetActive(true);
        }
        else
        {
            // On failure the order window stays hidden and UIWindows returns once the message is
            // dismissed.
            UguiWaitingBox.Close();
            UguiMessageBox.Show("Message", LoadXml.error, UguiMessageButtonStyle.Ok, (UguiMessageButton MessageButton) =>
            {
                UIWindows.gameObject.SetActive(true);
            });
        }
    }

    /// <summary>
    /// 计算总价
    /// </summary>
    public void CalculateTotal()
    {
        // This local shadows the Text field, so the label is written through this.Total below.
        float Total = 0;
        for (int i = 0; i < ProductList.childCount; i++)
        {
            float Price = ProductList.GetChild(i).GetComponent<OrderProduct>().Price;
            int Sum = ProductList.GetChild(i).GetComponent<OrderProduct>().Sum;
            // For example, rows at 2.5 × 4 and 10 × 1 with expenses "3" give 10 + 10 + 3 = 23.
            Total += Price * Sum;
        }
        // float.Parse throws on text that is not a number; OtherExpensesEndEdit and
        // CloseOrderWindows keep the field numeric before this is called.
        Total += float.Parse(OtherExpenses.text);
        this.Total.text = Total.ToString();

        OrderTotal = Total;
    }

    /// <summary>
    /// 运送方式改变
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeWay(Toggle Tog)
    {
        // A toggle that is on becomes unclickable and turns clickable again once it is off, so Way
        // keeps the name of the last toggle turned on.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            Way = Tog.name;
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 编辑所选产品
    /// </summary>
    /// <param name="Tog"></param>
    public void SwitchDeleteProduct(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
            // Shows or hides every current row's DeletePanel and swaps the toggle's normal colour
            // between white and black.
            for (int i = 0; i < ProductList.childCount; i++)
            {
                ProductList.GetChild(i).FindChild("DeletePanel").gameObject.SetActive(true);
            }
        }
        else
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.black;
            for (int i = 0; i < ProductList.childCount; i++)
            {
                ProductList.GetChild(i).FindChild("DeletePanel").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 删除所选产品
    /// </summary>
    /// <param name="Btn"></param>
    private void DeleteProduct(Button Btn)
    {
        UguiMessageBox.Show("Message", "Are you sure you want to remove the product from the list?", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
        {
            if (Ubtn == UguiMessageButton.Ok)
            {
                // DeleteBtn sits in DeletePanel inside the row, so parent.parent is the row;
                // unparenting it first drops it from childCount at once, so CalculateTotal below
                // no longer counts the row whose Destroy is still pending.
                Btn.transform.parent.parent.parent = null;
                Destroy(Btn.transform.parent.parent.gameObject);
                CalculateTotal();
            }
        });
    }

    /// <summary>
    /// 添加客户数据
    /// </summary>
    public void AddCustomer()
    {
        // Checks name, then phone, then address, and reports only the first empty one.
        if (NameInput.text != string.Empty)
        {
            if (PhoneInput.text != string.Empty)
            {
                if (AddressInput.text != string.Empty)
                {
                    // The callback runs for both buttons: the typed details are adopted and the
                    // information panel shown either way, and only Ok also saves the customer on
                    // the server.
                    UguiMessageBox.Show("Message", "Do you want to add information to the customer list?", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                    {
                        CustomerName = NameInput.text;
                        CustomerPhone = PhoneInput.text;
                        CustomerAddress = AddressInput.text;
                        AddressText.text = "Name：" + NameInput.text + "    Tel：" + PhoneInput.text + "\nAddress：" + AddressInput.text;
                        AddressEdit.SetActive(false);
                        AddressInformation.SetActive(true);

                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            StartCoroutine(AddCustomer(CustomerName, CustomerPhone, CustomerAddress));
                        }
                    });
                }
                else
                {
                    UguiMessageBox.Show("Message", "Please enter the address");
                }
            }
            else
            {
                UguiMessageBox.Show("Message", "Please enter a telphone number");
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Please enter name");
        }
    }

    /// <summary>
    /// 添加客户数据
    /// </summary>
    /// <param name="cName"></param>
    /// <param name="cPhone"></param>
    /// <param name="cAddress"></param>
    /// <returns></returns>
    private IEnumerator AddCustomer(string cName, string cPhone, string cAddress)
    {
        UguiWaitingBox.Show("Add...");
        yield return null;
        // Posts action "addcustomer" with the signed-in user name and the three customer values.
        WWWForm message = new WWWForm();
        message.AddField("a", "addcustomer");
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("customername", cName);
        message.AddField("customerphone", cPhone);
        message.AddField("customeraddress", cAddress);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The reply is split on '*': "1" is success, "-1*text" shows text, and anything else
            // is reported as a failure.
            string[] Relust = NetworkObject.text.Split(new char[] { '*' });
            switch (Relust[0])
            {
                case "1":
                    UguiMessageBox.Show("Message", "Customer add success");
                    break;
                case "-1":
                    UguiMessageBox.Show("Message", Relust[1]);
                    break;
                default:
                    UguiMessageBox.Show("Message", "system failure");
                    break;
            }
        }
        else
        {
            // A network error offers a retry that starts a fresh coroutine with the same values,
            // as often as the user chooses Ok.
            UguiMessageBox.Show("Message", "Add failed, do you want to try again?", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
            {
                if (Ubtn == UguiMessageButton.Ok)
                {
                    StartCoroutine(AddCustomer(cName, cPhone, cAddress));
                }
            });
        }
    }

    /// <summary>
    /// 编辑地址
    /// </summary>
    public void EditAddress()
    {
        // Clearing the customer and hiding the information panel makes Sumbit refuse until an
        // address is confirmed again; the input fields keep their text.
        CustomerName = string.Empty;
        CustomerPhone = string.Empty;
        CustomerAddress = string.Empty;
        AddressInformation.SetActive(false);
        AddressEdit.SetActive(true);
    }

    /// <summary>
    /// 设置地址
    /// </summary>
    /// <param name="cName"></param>
    /// <param name="cPhone"></param>
    /// <param name="cAddress"></param>
    public void SetAddress(string cName, string cPhone, string cAddress)
    {
        // Puts the panel in the same state the AddCustomer confirmation does, without any server
        // call.
        CustomerName = cName;
        CustomerPhone = cPhone;
        CustomerAddress = cAddress;
        AddressText.text = "Name：" + cName + "    Tel：" + cPhone + "\nAddress：" + cAddress;
        AddressEdit.SetActive(false);
        AddressInformation.SetActive(true);
    }

    /// <summary>
    /// 确认提交数据
    /// </summary>
    public void Sumbit()
    {
        // Checks in order: a confirmed address panel, at least one row, then a confirmation only
        // when OrderTotal is exactly 0.
        if (AddressInformation.activeSelf)
        {
            if (ProductList.childCount != 0)
            {
                if (OrderTotal == 0)
                {
                    UguiMessageBox.Show("Message", "The total is 0. Are you sure you want to submit it?", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                    {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            StartCoroutine("SumbitNetWork");
                        }
                    });
                }
                else
                {
                    StartCoroutine("SumbitNetWork");
                }
            }
            else
            {
                UguiMessageBox.Show("Message", "Please select at least one product");
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Please confirm receipt information");
        }
    }

    /// <summary>
    /// 访问网络提交信息
    /// </summary>
    /// <returns></returns>
    private IEnumerator SumbitNetWork()
    {
        UguiWaitingBox.Show("Submit...");
        yield return null;
        // Each row becomes id*price*sum*note and rows are joined by '$' with no trailing
        // separator, e.g. "12*2.5*4*red$15*10*1*".
        string ProductText = string.Empty;
        for (int i = 0; i < ProductList.childCount; i++)
        {
            OrderProduct OP = ProductList.GetChild(i).GetComponent<OrderProduct>();
            string Price = OP.Price.ToString();
            string Sum = OP.Sum.ToString();
            string Note = OP.Note;
            string ProductId = ProductList.GetChild(i).name;
            ProductText += ProductId + "*" + Price + "*" + Sum + "*" + Note;
            if (i != ProductList.childCount - 1)
            {
                ProductText += "$";
            }
        }
        // Both plan files are read from disk at submit time and sent as binary form parts next to
        // the text fields.
        byte[] ImageByte = System.IO.File.ReadAllBytes(PlanPath + "/SceneImage.jpg");
        byte[] pavingByte = System.IO.File.ReadAllBytes(PlanPath + "/paving.xml");
        WWWForm message = new WWWForm();
        message.AddField("a", "orderadd");
        message.AddBinaryData("post", ImageByte);
        message.AddBinaryData("paving", pavingByte, "paving.xml");
        message.AddField("pro", ProductText);
        message.AddField("shipping", Way);
        message.AddField("other", OtherExpenses.text);
        message.AddField("remaks", NoteInput.text);
        message.AddField("sname", CustomerName);
        message.AddField("saddress", CustomerAddress);
        message.AddField("stel", CustomerPhone);
        // Posts OrderTotal as last computed, not a value recomputed from the rows here.
        message.AddField("total", OrderTotal.ToString());
        message.AddField("username", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // A reply "1*number" shows the order number and then resets and closes the window
            // through CloseOrderWindows; "-1*text" shows text.
            string[] Relust = NetworkObject.text.Split(new char[] { '*' });
            switch (Relust[0])
            {
                case "1":
                    UguiMessageBox.Show("Message", "Order submission success\nNo.：" + Relust[1]);
                    CloseOrderWindows();
                    break;
                case "-1":
                    UguiMessageBox.Show("Message", Relust[1]);
                    break;
                default:
                    UguiMessageBox.Show("Message", "System failure");
                    break;
            }
        }
        else
        {
            // Unlike AddCustomer, a network error here offers no retry; the user has to submit
            // again.
            UguiMessageBox.Show("Message", "Network connection error, please try again");
        }
    }

    /// <summary>
    /// 显示添加产品窗口
    /// 传入现有产品种类进行对比并隐藏
    /// </summary>
    public void ShowAddProduct()
    {
        // Row names are used as keys only; Hashtable.Add throws on a duplicate key, so two rows
        // with the same id would stop the window from opening.
        Hashtable ProductTable = new Hashtable();
        for (int i = 0; i < ProductList.childCount; i++)
        {
            ProductTable.Add(ProductList.GetChild(i).name, null);
        }
        AddProductController.Init.Show(ProductTable);
    }

    /// <summary>
    /// 添加产品事件
    /// </summary>
    /// <param name="SelectProducts"></param>
    public void AddProductInList(ArrayList SelectProducts)
    {
        // Rows for the given ids are built asynchronously by CreatProduct.
        StartCoroutine(CreatProduct(SelectProducts));
    }


    /// <summary>
    /// 创建产品种类预制体
    /// </summary>
    /// <param name="SelectProducts"></param>
    /// <returns></returns>
    private IEnumerator CreatProduct(ArrayList SelectProducts)
    {
        UguiWaitingBox.Show("Add...");
        yield return null;
        // Builds rows the same way as CreatOrder but does not skip ids that already have a row or
        // repeat in the list.
        for (int i = 0; i < SelectProducts.Count; i++)
        {
            string ProductId = SelectProducts[i].ToString();
            foreach (XmlNode node in GlobeClass.ProductNodes)
            {
                if (node.Attributes["cid"].Value == ProductId && node.Attributes["parentid"].Value != GlobeClass.UserProductPid)
                {
                    GameObject go = Instantiate(Resources.Load("Order/OrderProductBase")) as GameObject;
                    go.name = ProductId;
                    go.transform.SetParent(ProductList, false);
                    go.transform.FindChild("ProductText").GetComponent<Text>().text = "No.：" + node.Attributes["title"].Value + "\nSize：" + node.Attributes["size"].Value;
                    WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                    }
                    go.GetComponent<OrderProduct>().PriceChange += CalculateTotal;
                    go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                    go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += DeleteProduct;
                    break;
                }
            }
        }
        UguiWaitingBox.Close();
        // A value of 0 scrolls to the bottom, where the newly appended rows are.
        ProductScrollRect.verticalNormalizedPosition = 0;
    }

    public void ShowPaving()
    {
        // Hands the plan folder to PavingInit, which does the loading.
        PavingInit.LoadPaving(PlanPath);
    }

    public void SaveToPicture()
    {
        SaveToFile();
    }

    public void SaveToFile()
    {
        var ofn = new OpenFileName();
        ofn.structSize = System.Runtime.InteropServices.Marshal.SizeOf(ofn);
        // Win32-style filter string: display name and pattern, each ending in a null, with an
        // extra null closing the list.
        ofn.filter = "Image(jpeg)" + '\0' + "*jpg" + '\0' + '\0';
        // The dialog writes the chosen path into this 256-character buffer, and maxFile gives it
        // that length.
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = UnityEngine.Application.dataPath;//默认路径
        ofn.title = "Save";
        ofn.defExt = "jpg";//显示文件的类型
        //注意 一下项目不一定要全选 但是0x00000008项不要缺少
        ofn.flags = 0x00000008;
        if (WindowsApi.SaveFileName(ofn))
        {
            string FilePath = ofn.file;
            // Adds the extension when the path does not end in ".jpg": "C:\plans\a" becomes
            // "C:\plans\a.jpg".
            if (FilePath.Substring(FilePath.Length - 4, 4) != ".jpg")
            {
                FilePath += ".jpg";
            }
            // An existing file is never overwritten; the user is asked to pick another name
            // instead.
            if (!System.IO.File.Exists(FilePath))
            {
                // Saves a copy of the plan's SceneImage.jpg at the chosen path.
                System.IO.File.Copy(PlanPath + "/SceneImage.jpg", FilePath);
                UguiMessageBox.Show("Message", "Success");
            }
            else
            {
                UguiMessageBox.Show("Message", "File already exists, please modify file name");
            }
        }
    }
}
