/*
 * Works out how many tiles are needed, and what they cost, for either a floor or the walls of a
 * room. Both panels share one component; a Toggle switches between them, clears the other panel
 * and sets type, which Combox reads to route size selections. Room sizes are limited to the range
 * 0 to 100. Tile sizes are limited to 0 to 1500 and are divided by 1000 before use. The count is
 * the area divided by one tile's area, rounded up, and the total is that count times an optional
 * price.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 计算器脚本
/// </summary>
public class JSQController : MonoBehaviour
{
    /// <summary>
    /// 墙壁计算面板
    /// </summary>
    public GameObject WallPanel;
    /// <summary>
    /// 地板计算面板
    /// </summary>
    public GameObject FloorPanel;
    /// <summary>
    /// Header only groups the following fields in the Inspector.
    /// </summary>
    [Header("地面计算所使用的数据")]
    /// <summary>
    /// 房屋长度（地板）输入框
    /// </summary>
    public InputField floorHeight;
    /// <summary>
    /// 房屋宽度（地板）输入框
    /// </summary>
    public InputField floorWidth;
    /// <summary>
    /// 转板长度（地板）格式化输入框
    /// </summary>
    public InputField floorzhuanHeight;
    /// <summary>
    /// 转板宽度（地板）格式化输入框
    /// </summary>
    public InputField floorzhuanWidth;
    /// <summary>
    /// 转板价格（地板）格式化输入框
    /// </summary>
    public InputField floorzhuanPrice;
    /// <summary>
    /// 下拉框文本（地板）
    /// </summary>
    public Text floorComboxText;
    /// <summary>
    /// 地板数量
    /// </summary>
    public Text floorSumText;
    /// <summary>
    /// 地板总价
    /// </summary>
    public Text floorTotal;

    [Header("墙壁计算所使用的数据")]
    /// <summary>
    /// 房屋长度（墙壁）输入框
    /// </summary>
    public InputField houseLong;
    /// <summary>
    /// 房屋宽度（墙壁）输入框
    /// </summary>
    public InputField houseWidth;
    /// <summary>
    /// 房屋高度（墙壁）输入框
    /// </summary>
    public InputField houseHeight;
    /// <summary>
    /// 门宽度(墙壁)格式化输入框
    /// </summary>
    public InputField doorWidth;
    /// <summary>
    /// 门高度（墙壁）格式化输入框
    /// </summary>
    public InputField doorHeight;
    /// <summary>
    /// 门个数（墙壁）格式化输入框
    /// </summary>
    public InputField doorSum;
    /// <summary>
    /// 窗户宽度（墙壁）格式化输入框
    /// </summary>
    public InputField windowWidth;
    /// <summary>
    /// 窗口高度（墙壁）格式化输入框
    /// </summary>
    public InputField windowHeight;
    /// <summary>
    /// 窗户个数（墙壁）格式化输入框
    /// </summary>
    public InputField windowSum;
    /// <summary>
    /// 转板高度会（墙壁）格式化输入框
    /// </summary>
    public InputField wallzhuanHeight;
    /// <summary>
    /// 转板宽度会（墙壁）格式化输入框
    /// </summary>
    public InputField wallzhuanWidth;
    /// <summary>
    /// 转板价格会（墙壁）格式化输入框
    /// </summary>
    public InputField wallzhuanPrice;
    /// <summary>
    /// 下拉框文本显示（墙壁）
    /// </summary>
    public Text wallComboxText;
    /// <summary>
    /// 墙壁数量（墙壁）
    /// </summary>
    public Text wallSumText;
    /// <summary>
    /// 墙壁总价（墙壁）
    /// </summary>
    public Text wallTotal;
   
    /// <summary>
    /// 所选择的计算类型，0墙壁，1地板
    /// </summary>
    public int type;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance; Combox calls through it.
    /// </summary>
    public static JSQController UserJSQ;
    private void Awake()
    {
        UserJSQ = this;
    }

    /// <summary>
    /// 计算类型选择框值被改变时
    /// </summary>
    /// <param name="Tog"></param>
    public void Type_ValueChange(Toggle Tog)
    {
        // The toggle that turns on becomes non-interactable so it cannot be switched off directly,
        // and it becomes interactable again when another toggle turns it off.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            // The panel is chosen by the toggle's GameObject name; any other name only changes
            // interactability.
            switch (Tog.name)
            {
                case "WallBtn":
                    // Switching to walls clears the floor panel, so its inputs and results start
                    // empty when shown again.
                    FloorRigest();
                    WallPanel.SetActive(true);
                    FloorPanel.SetActive(false);
                    type = 0;
                    break;
                case "FloorBtn":
                    WallRigest();
                    WallPanel.SetActive(false);
                    FloorPanel.SetActive(true);
                    type = 1;
                    break;
                default: break;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 地板计算
    /// </summary>
    public void FloorSumbit()
    {
        //为空检测
        if (floorHeight.text != string.Empty)
        {
            if (floorWidth.text != string.Empty)
            {
                if (floorzhuanHeight.text != string.Empty)
                {
                    if (floorzhuanWidth.text != string.Empty)
                    {
                        // Only emptiness is checked before parsing; float.Parse throws
                        // FormatException on text that is not a number.
                        float house_height = float.Parse(floorHeight.text);
                        float house_width = float.Parse(floorWidth.text);
                        float floor_height = float.Parse(floorzhuanHeight.text);
                        float floor_width = float.Parse(floorzhuanWidth.text);

                        // Room sizes must be greater than 0 and at most 100; tile sizes, below,
                        // must be greater than 0 and at most 1500.
                        if (house_height > 0 && house_height <= 100 && house_width > 0 && house_width <= 100)
                        {
                            if (floor_height > 0 && floor_height <= 1500 && floor_width > 0 && floor_width <= 1500)
                            {
                                //进行换算
                                //房子总面积 / 地板面积
                                float sum = (house_height * house_width) / (floor_height / 1000 * (floor_width / 1000)) ;
                                //地板的数量需要整数（向上舍入）
                                if (sum%1>0)
                                {
                                    // Any fractional part is rounded up once; 33.6 becomes 34,
                                    // which the "0" format prints as it is.
                                    sum = Mathf.CeilToInt(sum);
                                }

                                // The count is shown first and then read back below, so the total
                                // uses the rounded whole count.
                                floorSumText.text = sum.ToString("0");

                                // The price is optional; when it is empty, floorTotal keeps
                                // whatever it showed before.
                                if (floorzhuanPrice.text!=string.Empty)
                                {
                                    float Price = float.Parse(floorzhuanPrice.text);
                                    // For example, 56 tiles at a price of 12.5 gives 700, shown as
                                    // "700.0".
                                    float Total = (long.Parse(floorSumText.text)) * Price;
                                    floorTotal.text = Total.ToString("0.0");
                                }
                            }
                            else
                            {
                                // Room size problems are reported before tile size problems, so
                                // only the first failing check produces a message.
                                UguiMessageBox.Show("Message", "Product Length and width range between 0-1500", UguiMessageButtonStyle.Ok);
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("Message", "Room length and width range between 0-100", UguiMessageButtonStyle.Ok);
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("Message", "Please enter the product width", UguiMessageButtonStyle.Ok);
                    }
                }
                else
                {
                    UguiMessageBox.Show("Message", "Please enter the product length", UguiMessageButtonStyle.Ok);
                }
            }
            else
            {
                UguiMessageBox.Show("Message", "Please enter room width", UguiMessageButtonStyle.Ok);
            }
        }  
        else
        {
            UguiMessageBox.Show("Message", "Please enter room length", UguiMessageButtonStyle.Ok);
        }

    }

    /// <summary>
    /// 地板单内容点击回调
    /// </summary>
    public void FloorCombox_Click(string size)
    {
        // The size text is split at '*' into tile length and width, for example "600*300" gives
        // 600 and 300; empty text changes nothing.
        if (size!=string.Empty)
        {
            string[] strings = size.Split('*');
            floorzhuanHeight.text = strings[0];
            floorzhuanWidth.text = strings[1];
        }
    }

    /// <summary>
    /// 清空输入框和重置下拉框（地板）
    /// </summary>
    public void FloorRigest()
    {
        // Clears the floor inputs, the drop-down label and both result texts.
        floorWidth.text = string.Empty;
        floorHeight.text = string.Empty;
        floorzhuanHeight.text = string.Empty;
        floorzhuanWidth.text = string.Empty;
        floorzhuanPrice.text = string.Empty;
        floorComboxText.text = string.Empty;

        floorSumText.text = string.Empty;
        floorTotal.text = string.Empty;
    }

    /// <summary>
    /// 墙壁计算
    /// </summary>
    public void WallSumbit()
    {
        //进行空检
        if (houseLong.text!=string.Empty)
        {
            if (houseWidth.text != string.Empty)
            {
                if (houseHeight.text != string.Empty)
                {
                    if (wallzhuanHeight.text != string.Empty)
                    {
                        if (wallzhuanWidth.text != string.Empty)
                        {
                            float house_long = float.Parse(houseLong.text);
                            float house_width = float.Parse(houseWidth.text);
                            float house_height = float.Parse(houseHeight.text);
                            float wall_height = float.Parse(wallzhuanHeight.text);
                            float wall_width = float.Parse(wallzhuanWidth.text);
                            float door_window_total = 0f;
                            // All three room sizes must be greater than 0 and at most 100.
                            if (house_long > 0 && house_long <= 100 && house_width > 0 && house_width <= 100 && house_height > 0 && house_height <= 100)
                            {
                                if (wall_height > 0 && wall_height <= 1500 && wall_width > 0 && wall_width <= 1500)
                                {
                                    //如果门和窗户的格式化输入框都有数值时才计算面积，否则不计入计算
                                    if (doorHeight.text != string.Empty && doorWidth.text != string.Empty && doorSum.text != string.Empty)
                                    {
                                        float door_height = float.Parse(doorHeight.text);
                                        float door_width = float.Parse(doorWidth.text);
                                        float door_sum = float.Parse(doorSum.text);
                                        //计算门的总面积
                                        door_window_total = door_height * door_width * door_sum;
                                    }
                                    if (windowHeight.text != string.Empty && windowWidth.text != string.Empty && windowSum.text != string.Empty)
                                    {
                                        float window_height = float.Parse(windowHeight.text);
                                        float window_width = float.Parse(windowWidth.text);
                                        float window_sum = float.Parse(windowSum.text);
                                        //门和窗户的面积之和
                                        door_window_total += window_height * window_width * window_sum;
                                    }
                                    //总面积
                                    float house_wall_area = 2 * (house_long + house_width) * house_height;
                                    // Openings must be smaller than the wall area, which keeps the
                                    // tile count positive.
                                    if (door_window_total < house_wall_area)
                                    {
                                        //转板数量
                                        float sum = (house_wall_area - door_window_total) / (wall_height / 1000 * (wall_width / 1000));
                                        if (sum % 1 > 0)
                                        {
                                            sum = Mathf.CeilToInt(sum);
                                        }
                                        // As on the floor, the total below is computed from this
                                        // displayed whole count.
                                        wallSumText.text = sum.ToString("0");
                                        //计算价格
                                        if (wallzhuanPrice.text != string.Empty)
                                        {
                                            float price = float.Parse(wallzhuanPrice.text);
                                            // The price is optional; when it is empty, wallTotal
                                            // keeps its previous text.
                                            float Total = price * (long.Parse(wallSumText.text));
                                            wallTotal.text = Total.ToString("0.0");
                                        }
                                    }
                                    else
                                    {
                                        // Also shown when the openings exactly equal the wall
                                        // area.
                                        UguiMessageBox.Show("Message", "The total area of doors and windows is greater than the total area of the product", UguiMessageButtonStyle.Ok);
                                    }
                                }
                                else
                                {
                                    UguiMessageBox.Show("Message", "Product Length and width range between 0-1500", UguiMessageButtonStyle.Ok);
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("Message", "Room length, width, height, range between 0-100", UguiMessageButtonStyle.Ok);
                            }
                    }
                    else
                    {
                        UguiMessageBox.Show("Message", "Please enter the product width", UguiMessageButtonStyle.Ok);
                    }
                }
                else
                {
                    UguiMessageBox.Show("Message", "Please enter the product lenght", UguiMessageButtonStyle.Ok);
                }
            }
            else
            {
                UguiMessageBox.Show("Message", "Please enter room height", UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Please enter room width", UguiMessageButtonStyle.Ok);
        }
    }
        else
        {
        UguiMessageBox.Show("Message", "Please enter room length", UguiMessageButtonStyle.Ok);
    }

}
        /// <summary>
        /// 墙壁单项选择回调
        /// </summary>
        /// <param name="Size">尺寸</param>
    public void WallCombox_Click(string size)
    {
        // Splits the size at '*' into tile height and width, the same way FloorCombox_Click does.
        if (size != string.Empty)
        {
            string[] strings = size.Split('*');
            wallzhuanHeight.text = strings[0];
            wallzhuanWidth.text = strings[1];
        }
    }

    /// <summary>
    /// 清空墙壁数据
    /// </summary>
    public void WallRigest()
    {
        // Clears every wall input, the drop-down label and both result texts.
        houseLong.text = string.Empty;
        houseWidth.text = string.Empty;
        houseHeight.text = string.Empty;
        doorWidth.text = string.Empty;
        doorHeight.text = string.Empty;
        doorSum.text = string.Empty;
        windowWidth.text = string.Empty;
        windowHeight.text = string.Empty;
        windowSum.text = string.Empty;
        wallzhuanHeight.text = string.Empty;
        wallzhuanWidth.text = string.Empty;
        wallzhuanPrice.text = string.Empty;
        wallComboxText.text = string.Empty;
        wallSumText.text = string.Empty;
        wallTotal.text = string.Empty;
    }

}
