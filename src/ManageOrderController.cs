/*
 * Runs an order window for a saved plan folder: it shows the plan's scene image, builds one
 * product row per distinct product listed in paving.xml, totals each row's price times quantity
 * plus other expenses, takes a delivery address, and posts the order to a server.
 * SetOrderInformation starts CreatOrder, which opens the window only after the XML loads. The rows
 * under ProductList are shared state read by CalculateTotal, deletion, the add-product picker and
 * submission. Start must cache the controls before any other method runs, and a successful
 * submission resets everything through CloseOrderWindows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Net.Mail;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Mono.Data.Sqlite;

public class ManageOrderController : MonoBehaviour
{
    //---------------------------------------------------------------------
    public static ManageOrderController Init;
    //---------------------------------------------------------------------
    public RectTransform PlanWindows;
    public RectTransform OrderWindows;

    Image SceneImage;
    RectTransform ProductList;
    ScrollRect ProductScrollRect;
    Toggle DeleteProductSwitch;
    InputField OtherExpenses;
    Text Total;
    InputField NameInput;
    InputField PhoneInput;
    InputField AddressInput;
    InputField NoteInput;
    Text AddressText;
    GameObject AddressEdit;
    GameObject AddressInformation;

    /// <summary>
    /// Filled only once an address is confirmed by AddCustomer or SetAddress; EditAddress and
    /// CloseOrderWindows clear them, and SumbitNetWork sends them as the recipient.
    /// </summary>
    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;
    /// <summary>
    /// Last value worked out by CalculateTotal; Sumbit asks for confirmation when it is 0, and
    /// SumbitNetWork posts it as the order total.
    /// </summary>
    public float OrderTotal;

    /// <summary>
    /// Folder of the plan being ordered, set by SetOrderInformation; SceneImage.jpg and paving.xml
    /// are read from it for display, submission and SaveToFile.
    /// </summary>
    string PlanPath = string.Empty;
    string SceneNumber = string.Empty;
    /// <summary>
    /// Shipping choice sent with the order; ChangeWay replaces it with the name of the toggle that
    /// was turned on.
    /// </summary>
    public string Way = "0";
    //---------------------------------------------------------------------
    private void Awake()
    {
        // Only the first controller to wake becomes Init; later ones leave it unchanged.
        if (Init == null) Init = this;
    }
    //---------------------------------------------------------------------
    void Start()
    {
        // Caches the controls once; every other method uses these references, so none of them may
        // run before Start.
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
    //---------------------------------------------------------------------
    #region ========▷Click button -right0▷========
    //---------------------------------------------------------------------
    public void CloseOrderWindows()
    {
        // Resets every field so the next SetOrderInformation starts from a blank order; expenses
        // go back to "0" so that CalculateTotal can still parse them.
        SceneImage.sprite = null;
        ClearList(ProductList);

        DeleteProductSwitch.isOn = false;
        OtherExpenses.text = "0";
        Total.text = string.Empty;
        NameInput.text = string.Empty;
        PhoneInput.text = string.Empty;
        AddressInput.text = string.Empty;
        NoteInput.text = string.Empty;

        CustomerName = CustomerPhone = CustomerAddress = string.Empty;
        OrderTotal = 0;

        // Clears the customer fields again and swaps the address panel back to the editor, so the
        // next order needs a fresh address before Sumbit accepts it.
        EditAddress();

        OrderWindows.gameObject.SetActive(false);
        PlanWindows.gameObject.SetActive(true);
    }
    //---------------------------------------------------------------------
    private void ClearList(RectTransform List)
    {
        // Destroy only takes effect at the end of the frame, so childCount does not shrink inside
        // this loop and each index stays valid.
        for (int i = 0; i < List.childCount; i++) Destroy(List.GetChild(i).gameObject);
        // Detaching empties the list at once; without it CalculateTotal, submission and newly
        // added rows would still count the rows waiting to be destroyed.
        List.DetachChildren();
        // Frees sprites and textures of the removed rows that nothing references any more.
        Resources.UnloadUnusedAssets();
    }
    //---------------------------------------------------------------------
    public void OtherExpensesEndEdit()
    {
        // A field that holds no number (empty, "." or "-") would make float.Parse in CalculateTotal
        // throw, so it is reset to "0" before the total is worked out.
        float expenses;
        // A field that holds no number (empty, "." or "-") would make float.Parse in
        // CalculateTotal throw, so it is reset to "0" before the total is worked out.
        if (!float.TryParse(OtherExpenses.text, out expenses)) OtherExpenses.text = "0";
        CalculateTotal();
    }
    //---------------------------------------------------------------------
    public void OtherExpensesEdit()
    {
        // Keeps at most two digits after the point: for "12.345" the point is at index 2, below 6
        // - 2 = 4, so the text becomes Substring(0, 5) = "12.34".
        if (OtherExpenses.text.Contains(".") && OtherExpenses.text.IndexOf(".") < OtherExpenses.text.Length - 2) OtherExpenses.text = OtherExpenses.text.Substring(0, OtherExpenses.text.IndexOf(".") + 3);
        // Drops a leading zero unless a point follows it, so "05" becomes "5" while "0.5" is kept.
        if (OtherExpenses.text.Length > 1 && OtherExpenses.text.Substring(0, 1) == "0" && OtherExpenses.text.Substring(1, 1) != ".") OtherExpenses.text = OtherExpenses.text.Remove(0, 1);
    }
    //---------------------------------------------------------------------
    void ShowProduct(Button Btn)
    {
        // Rows are named by product id and the image sits directly in its row, so the clicked
        // image's parent name is the cid looked up here; the first match wins and an unknown id
        // shows nothing.
        foreach (XmlNode Node in GlobeClass.ProductNodes)
        {
            if (Node.Attributes["cid"].Value == Btn.transform.parent.name)
            {
                string Title = Node.Attributes["title"].Value;
                string Size = Node.Attributes["size"].Value;
                string Attribute = string.Empty;

                // Title and size each drop out of the caption when empty, so a product with
                // neither shows an empty caption.
                if (!string.IsNullOrEmpty(Title)) Attribute = "No.：" + Title + "        ";
                if (!string.IsNullOrEmpty(Size)) Attribute += "Size：" + Size;

                // The preview uses the product's puthumb image, while the list rows load its src
                // image.
                string URI = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + Node.Attributes["puthumb"].Value);
                uguiShowProduct.Show(URI, Attribute);
                break;
            }
        }
    }
    //---------------------------------------------------------------------
    public void ShowSceneImage()
    {
        // Relies on PlanPath and SceneNumber stored by the last SetOrderInformation call.
        uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(PlanPath + "/SceneImage.jpg"), "No.：" + SceneNumber);
    }
    //---------------------------------------------------------------------
    public void SetOrderInformation(string _PlanName, string _SceneNumber, string _PlanPath)
    {
        // Stored before the coroutine starts because ShowSceneImage, SumbitNetWork and SaveToFile
        // later read the same folder and number.
        PlanPath = _PlanPath;
        SceneNumber = _SceneNumber;
        StartCoroutine(CreatOrder(_PlanName, _PlanPath));
    }
    //---------------------------------------------------------------------
    IEnumerator CreatOrder(string planName, string planPath)
    {
        // Yielding one frame lets the waiting box draw before the file loads begin.
        UguiWaitingBox.Show("Loading...");
        yield return null;

        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(planPath + "/SceneImage.jpg"));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            // Scales the image to 200 pixels wide keeping its aspect: a 1600 x 900 texture gives
            // FloorToInt(900 * 200 / 1600) = 112. On a load error the sprite stays as it was.
            int Height = Mathf.FloorToInt(LoadTexture.texture.height * 200f / LoadTexture.texture.width);
            SceneImage.sprite = GlobeClass.CreatSprite(LoadTexture.texture, 200, Height);
        }

        // Removes rows from any earlier order before the new ones are added.
        ClearList(ProductList);
        string xmlpath = planPath + "/paving.xml";
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(xmlpath));
        yield return LoadXml;
        if (string.IsNullOrEmpty(LoadXml.error))
        {

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(LoadXml.text);

            // Each child of the root note element lists its product ids in the productnames
            // attribute, joined by '$'.
            XmlNodeList pavnodes = xmldoc.SelectSingleNode("note").ChildNodes;
            ArrayList Products = new ArrayList();
            foreach (XmlNode node in pavnodes)
            {
                // Empty pieces from doubled or trailing separators are skipped and repeats are
                // ignored, so "a$$b$a" yields a and b in first-seen order.
                string[] TempProducts = node.Attributes["productnames"].Value.Split('$');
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


            // Each id is matched by cid against the loaded product nodes, skipping nodes whose
            // parentid equals UserProductPid; the break keeps only the first match, and an id with
            // no match gets no row.
            for (int i = 0; i < Products.Count; i++)
            {
                string ProductId = Products[i].ToString();
                foreach (XmlNode node in GlobeClass.ProductNodes)
                {
                    if (node.Attributes["cid"].Value == ProductId && node.Attributes["parentid"].Value != GlobeClass.UserProductPid)
                    {
                        GameObject go = Instantiate(Resources.Load("Order/OrderProductBase")) as GameObject;
                        // The row's name carries the product id; ShowProduct, ShowAddProduct and
                        // SumbitNetWork all read it back from here.
                        go.name = ProductId;
                        go.transform.SetParent(ProductList, false);

                        Text text = go.transform.FindChild("ProductText").GetComponent<Text>();
                        text.text = "No.：" + node.Attributes["title"].Value + "\nSize：" + node.Attributes["size"].Value;

                        LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                        // Images load one after another, each on its own yield, so the waiting box
                        // stays up until the last row has its picture.
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            Image image = go.transform.Find("ProductImage").GetComponent<Image>();
                            image.sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                        }

                        // A price or quantity change on the row recomputes the total, the image
                        // opens the preview, and the delete button asks before removing the row.
                        go.GetComponent<OrderProduct>().PriceChange += new OrderProduct.PriceChangeEventHandler(CalculateTotal);
                        go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(ShowProduct);
                        go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteProduct);
                        break;
                    }
                }
            }
            UguiWaitingBox.Close();
            // The order window is shown only when paving.xml loaded.
            OrderWindows.gameObject.SetActive(true);
        }
        else
        {
            UguiWaitingBox.Close();
            // On an XML load error the error text is shown and closing the box makes the plan
            // window visible again.
            UguiMessageBox.Show("Message", LoadXml.error, UguiMessageButtonStyle.Ok, delegate(UguiMessageButton MessageButton)
            {
                PlanWindows.gameObject.SetActive(true);
            });
        }
    }
    //---------------------------------------------------------------------
    public void CalculateTotal()
    {
        // Sums price times quantity over the rows still in ProductList, then adds other expenses:
        // rows at 10.5 x 2 and 3 x 1 with expenses "5" give 21 + 3 + 5 = 29.
        float TotalPrice = 0;
        for (int i = 0; i < ProductList.childCount; i++)
        {
            float SingleProductPrice = ProductList.GetChild(i).GetComponent<OrderProduct>().Price;
            int SingleProductSum = ProductList.GetChild(i).GetComponent<OrderProduct>().Sum;
            TotalPrice += SingleProductPrice * SingleProductSum;
        }
        // float.Parse throws on text that is not a number; OtherExpensesEndEdit and
        // CloseOrderWindows keep this field parseable.
        TotalPrice += float.Parse(OtherExpenses.text);
        Total.text = TotalPrice.ToString();
        // Kept as a number for Sumbit's zero check and for the order post.
        OrderTotal = TotalPrice;
    }
    //---------------------------------------------------------------------
    public void ChangeWay(Toggle Tog)
    {
        // A toggle that is on becomes non-interactable so clicking it again cannot switch it off;
        // it turns clickable once it goes off, and only a toggle turning on sets Way.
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
    //---------------------------------------------------------------------
    public void SwitchDeleteProduct(Toggle Tog)
    {
        // Shows or hides the delete panel on every row present now and recolours the switch to
        // match.
        if (Tog.isOn)
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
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
    //---------------------------------------------------------------------
    void DeleteProduct(Button Btn)
    {
        UguiMessageBox.Show("Message", "Are you sure you want to remove the product from the list?", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
        {
            if (Ubtn == UguiMessageButton.Ok)
            {
                // The delete button sits under DeletePanel inside the row, so parent.parent is the
                // row. Detaching it drops it from ProductList at once, so CalculateTotal below no
                // longer counts it even though Destroy waits for the end of the frame.
                Btn.transform.parent.parent.parent = null;
                Destroy(Btn.transform.parent.parent.gameObject);
                CalculateTotal();
            }
        });
    }
    //---------------------------------------------------------------------
    public void AddCustomer()
    {
        // Checks name, phone and address in that order and reports the first one that is empty.
        if (NameInput.text != string.Empty)
        {
            if (PhoneInput.text != string.Empty)
            {
                if (AddressInput.text != string.Empty)
                {
                    UguiMessageBox.Show("Message", "Do you want to add information to the customer list?", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
                    {
                        // The entered address is accepted and shown whichever button closes the
                        // box; only Ok also saves the customer on the server.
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
    //---------------------------------------------------------------------
    IEnumerator AddCustomer(string cName, string cPhone, string cAddress)
    {
        // Yields one frame so the waiting box appears before the request goes out.
        UguiWaitingBox.Show("Add...");
        yield return null;

        // The server gets the action name in field a, the logged-in user name and the three
        // customer fields.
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
            // The reply is '*'-separated: "1" means saved, "-1*text" shows the server's text,
            // anything else is reported as a failure.
            string[] Relust = NetworkObject.text.Split('*');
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
            // On a transport error Ok restarts this coroutine with the same values; cancel drops
            // the request but keeps the address already confirmed.
            UguiMessageBox.Show("Message", "Add failed, do you want to try again?", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
            {
                if (Ubtn == UguiMessageButton.Ok) StartCoroutine(AddCustomer(cName, cPhone, cAddress));
            });
        }

    }
    //---------------------------------------------------------------------
    public void EditAddress()
    {
        // Clearing the customer fields and hiding the information panel sends the user back to the
        // editor; Sumbit refuses to post until an address is confirmed again.
        CustomerName = string.Empty;
        CustomerPhone = string.Empty;
        CustomerAddress = string.Empty;
        AddressInformation.SetActive(false);
        AddressEdit.SetActive(true);
    }
    //---------------------------------------------------------------------
    public void SetAddress(string cName, string cPhone, string cAddress)
    {
        // Reaches the same confirmed state as AddCustomer, but with values supplied by the caller
        // and without saving anything to the server.
        CustomerName = cName;
        CustomerPhone = cPhone;
        CustomerAddress = cAddress;
        AddressText.text = "Name：" + cName + "    Tel：" + cPhone + "\nAddress：" + cAddress;
        AddressEdit.SetActive(false);
        AddressInformation.SetActive(true);
    }
    //---------------------------------------------------------------------
    public void Sumbit()
    {
        // Checks in order: a confirmed address, at least one row, and an explicit confirmation
        // when the total is 0; cancel on that box leaves the order unsent.
        if (AddressInformation.activeSelf)
        {
            if (ProductList.childCount != 0)
            {
                if (OrderTotal == 0)
                {
                    UguiMessageBox.Show("Message", "The total is 0. Are you sure you want to submit it?", UguiMessageButtonStyle.OkAndCanel, delegate(UguiMessageButton Ubtn)
                    {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            // Started by name; it is the same coroutine as in the direct call
                            // below.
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
    //---------------------------------------------------------------------
    IEnumerator SumbitNetWork()
    {
        UguiWaitingBox.Show("Submit...");
        yield return null;

        // Builds one id*price*quantity*note entry per row, joined by '$', e.g.
        // "12*10.5*2*red$15*3*1*" for two rows where the second has no note.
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

        // Both plan files are read from disk at submit time; the paving file is posted with a file
        // name, the scene image without one.
        byte[] ImageByte = File.ReadAllBytes(PlanPath + "/SceneImage.jpg");
        byte[] pavingByte = File.ReadAllBytes(PlanPath + "/paving.xml");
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
        // OrderTotal is the value from the last CalculateTotal run, not recomputed here.
        message.AddField("total", OrderTotal.ToString());
        message.AddField("username", UserDataHelper.User_Name);

        Debug.Log("post:" + ImageByte.Length.ToString() + "\npro:" + ProductText + "\nshipping:" + Way + "\nother:" + OtherExpenses.text + "\nremaks:" + NoteInput.text +
       "\nsname:" + CustomerName + "\nsaddress:" + CustomerAddress + "\nstel:" + CustomerPhone + "\ntotal:" + OrderTotal.ToString() +
       "\nusername:" + UserDataHelper.User_Name);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;

        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // "1*number" is success: the order number is shown and the window closes and resets;
            // "-1*text" shows the server's text and keeps the order open for another try.
            string[] Relust = NetworkObject.text.Split('*');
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
            // The order stays open after a network error, so Sumbit can be pressed again.
            UguiMessageBox.Show("Message", "Network connection error, please try again");
        }

    }
    //---------------------------------------------------------------------
    public void ShowAddProduct()
    {
        // Turns delete mode off, then hands the ids already listed, as Hashtable keys with null
        // values, to the add-product picker.
        DeleteProductSwitch.isOn = false;
        Hashtable existenceId = new Hashtable();
        for (int i = 0; i < ProductList.childCount; i++)
        {
            existenceId.Add(ProductList.GetChild(i).name, null);
        }
        ManageAddProductController.Init.Show(existenceId);
    }
    //---------------------------------------------------------------------
    public void AddProductInList(ArrayList SelectProducts)
    {
        
        // Rows for the picked products are built by CreatProduct and appended after the existing
        // ones.
        StartCoroutine(CreatProduct(SelectProducts));
    }
    //---------------------------------------------------------------------
    IEnumerator CreatProduct(ArrayList SelectProducts)
    {
        UguiWaitingBox.Show("Add...");
        yield return null;
        // Builds each row exactly as CreatOrder does, with the same cid and parentid filter and
        // the same first-match rule.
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

                    Text text = go.transform.FindChild("ProductText").GetComponent<Text>();
                    text.text = "No.：" + node.Attributes["title"].Value + "\nSize：" + node.Attributes["size"].Value;

                    WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + node.Attributes["src"].Value));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        Image image = go.transform.Find("ProductImage").GetComponent<Image>();
                        image.sprite = GlobeClass.CreatSprite(LoadTexture.texture, 60, 60);
                    }

                    go.GetComponent<OrderProduct>().PriceChange += new OrderProduct.PriceChangeEventHandler(CalculateTotal);
                    go.transform.FindChild("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(ShowProduct);
                    go.transform.FindChild("DeletePanel/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteProduct);
                    break;
                }
            }
        }

        UguiWaitingBox.Close();
        // 0 is the bottom of a vertical ScrollRect, so the list scrolls to the newly appended
        // rows.
        ProductScrollRect.verticalNormalizedPosition = 0;
    }
    #endregion
    //---------------------------------------------------------------------
    #region ========▷Click button -right▷========
    public void SaveToPicture()
    {
        // Saves the plan's scene image through the same dialog as SaveToFile.
        SaveToFile();
    }
    //---------------------------------------------------------------------
    public void SaveToFile()
    {
        // Fills the Win32 save-dialog structure: the filter pairs a label and a pattern separated
        // by \0 and ends with a double \0, and file and fileTitle are preallocated buffers of 256
        // and 64 chars whose lengths go into maxFile and maxFileTitle.
        OpenFileName ofn = new OpenFileName();
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "Images(jpeg)\0*jpg\0\0";
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        ofn.initialDir = UnityEngine.Application.dataPath;  //默认路径  
        ofn.title = "Save Files";
        ofn.defExt = "jpg";
        ofn.flags = 0x00000008;//OFN_NOCHANGEDIR  
        // Returns false when the user cancels the dialog, and then nothing is written.
        if (WindowsApi.SaveFileName(ofn))
        {
            //把图片拷贝到本地文件夹中  
            string FilePath = ofn.file;

            // The extension test is case-sensitive, so "plan" becomes "plan.jpg" and "plan.JPG"
            // becomes "plan.JPG.jpg".
            if (FilePath.Substring(FilePath.Length - 4, 4) != ".jpg") FilePath += ".jpg";

            // An existing file is never overwritten; the user is told to choose another name
            // instead.
            if (!File.Exists(FilePath))
            {
                File.Copy(PlanPath + "/SceneImage.jpg", FilePath);
                UguiMessageBox.Show("Message", "Success");
            }
            else
            {
                UguiMessageBox.Show("Message", "File already exists, please modify file name");
            }
        }
    }
    #endregion
    //---------------------------------------------------------------------
}
