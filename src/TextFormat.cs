using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 代替原InputField文字显示脚本
/// </summary>
public class TextFormat : MonoBehaviour
{
    //占位符，用来控制显示格式脚本的显示与隐藏
    public Text Placeholder;
    //格式化显示
    private Text FormatText;
    // Use this for initialization
    void Start()
    {
        // FormatText is the Text on this same object and only mirrors the placeholder's
        // visibility, so the formatted label shows only while the field is empty.
        FormatText = GetComponent<Text>();
        FormatText.enabled = Placeholder.enabled;
    }
	
	// Update is called once per frame
	void Update()
    {
        //占位符显示时显示格式化文字，否则隐藏。
        bool IsFormat = Placeholder.enabled;
        // Polled every frame because the InputField toggles its placeholder without raising an
        // event here.
        FormatText.enabled = IsFormat;
        if (IsFormat)
        {
            FormatText.enabled = Placeholder.enabled;
        }
       
	}
}
