using UnityEngine;

/// <summary>
/// Rewrites the attached Text so each character sits on its own line.
/// </summary>
public class TextVertical : MonoBehaviour
{
    void Start()
    {
        SetVerticalText(this.GetComponent<UnityEngine.UI.Text>().text);
    }

    /// <summary>
    /// 设置竖排文字
    /// </summary>
    /// <param name="text">待改变的文字</param>
    public void SetVerticalText(string text)
    {
        string VerticalText = string.Empty;
        // Lays out the text argument and shows it in the component.
        for (int i = 0; i < text.Length; i++)
        {
            // No newline after the last character; "ab" becomes "a\nb". Empty text stays empty.
            if (i != text.Length - 1)
                VerticalText += text.Substring(i, 1) + "\n";
            else
                VerticalText += text.Substring(i, 1);
        }

        this.GetComponent<UnityEngine.UI.Text>().text = VerticalText;
    }

}
