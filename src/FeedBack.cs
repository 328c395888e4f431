/*
 * Sends a feedback message with a title for the logged-in user to the server API. The submit
 * handler starts the upload only when both fields are non-empty. The coroutine posts action
 * "feedback" with title, content and name, and shows a waiting box meanwhile. A reply of "1"
 * clears both fields after the success box is confirmed, "-1" asks for a retry, and any other text
 * shows nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 意见反馈类
/// </summary>
public class FeedBack : MonoBehaviour
{
    /// <summary>
    /// 标题输入框
    /// </summary>
    public InputField TitleInputField;
    /// <summary>
    /// 内容输入框
    /// </summary>
    public InputField ContentInputField;
    /// <summary>
    /// 提交按钮的单击回调
    /// </summary>
    public void Sumbit_Click()
    {
        // Only exactly empty text is rejected; whitespace alone passes the check.
        if (TitleInputField.text != string.Empty)
        {
            if (ContentInputField.text != string.Empty)
            {
                StartCoroutine(SumbitFeedBack(UserDataHelper.User_Name, TitleInputField.text, ContentInputField.text));
            }
            else
            {
                UguiMessageBox.Show("Message", "Please enter content", UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Please enter title", UguiMessageButtonStyle.Ok);
        }
    }

    /// <summary>
    /// 提交意见反馈
    /// </summary>
    /// <param name="UserID">用户ID</param>
    /// <param name="Title">标题</param>
    /// <param name="Content">内容</param>
    /// <returns></returns>
    IEnumerator SumbitFeedBack(string UserID, string Title,string Content)
    {
        UguiWaitingBox.Show("Submit...");
        WWWForm message = new WWWForm();
        message.AddField("a","feedback");
        message.AddField("title", Title);
        message.AddField("content", Content);
        message.AddField("name", UserID);

        WWW NetWorkObject = new WWW(LoginController.NetworkApi,message);
        yield return NetWorkObject;

        // The waiting box is closed before the result is examined, so it is gone for success,
        // failure and network error alike.
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetWorkObject.error))
        {
            Debug.Log(NetWorkObject.text);
            switch (NetWorkObject.text)
            {
                case "1":
                    //提交成功后释放输入框
                    UguiMessageBox.Show("Message", "Success", UguiMessageButtonStyle.Ok, (Ubtn) => { TitleInputField.text = ContentInputField.text = string.Empty; });
                    break;
                case "-1":
                    UguiMessageBox.Show("Message", "Submission failed, please try again");
                    break;
                // Other replies produce no message; they appear only in the log above.
                default: break;
            }
        }
        else
        {
            // A transport error is reported separately from a "-1" refusal by the server.
            UguiMessageBox.Show("Message", "Network connection error, please try again");
        }
    }

    /// <summary>
    /// 重置按钮的单击回调
    /// </summary>
    public void Reset_Click()
    {
        // Clears both fields locally without contacting the server.
        TitleInputField.text = ContentInputField.text = string.Empty;
    }
}
