/*
 * Slides a highlight to the clicked menu button and then loads the scene named after that button.
 * The highlight first overshoots the button's x by 25 units in the direction of travel, then
 * settles back over 0.15 seconds. The scene load runs only when the second tween completes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// 主菜单选择
/// </summary>
public class MainMenuController : MonoBehaviour
{ 
    /// <summary>
    /// 选择框
    /// </summary>
    public RectTransform SelectBackGroud;
    /// <summary>
    /// 动画速度
    /// </summary>
    float AminSpeed = 0.25f;

    public void Menu_Click(Button Btn)
    {
        float SelectBackGround_x = SelectBackGroud.anchoredPosition.x;
        float Btn_x = Btn.GetComponent<RectTransform>().anchoredPosition.x;
        float SelectBackGround_y = SelectBackGroud.anchoredPosition.y;
        float x_offset = 25f;

        // When moving left the overshoot is negative; for example, going from 300 to a button at
        // 100 passes through 75 before settling at 100.
        if (SelectBackGround_x > Btn_x)
        {
            x_offset = -x_offset;
        }

        // The try covers only starting the tweens; the later scene load runs in a callback outside
        // it.
        try
        {
            SelectBackGroud.DOAnchorPos(new Vector2(Btn_x + x_offset, SelectBackGround_y), AminSpeed, true).OnComplete(() =>
            {
                SelectBackGroud.DOAnchorPos(new Vector2(Btn_x, SelectBackGround_y), AminSpeed - 0.1f, true).OnComplete(
                    () =>
                    {
                        SceneManager.LoadScene(Btn.name);
                    });
            });
           
        }
        catch (UnityException e)
        {
            UguiMessageBox.Show("Message", e.Message, UguiMessageButtonStyle.Ok);
            
        }
    }
}
