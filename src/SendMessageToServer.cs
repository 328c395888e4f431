/*
 * Reports scene opens and product clicks to the server API through one persistent object that is
 * created on demand. Scene reports post "openscenenum" with the user, scene and brand. A reply of
 * "1*id" stores the id in OpenSceneId, increases the scene's count in GlobeClass.SceneClicks and
 * records it through DataHelper. Product reports post "productclick" tagged with the last stored
 * OpenSceneId and do not read the reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 向服务器发送信息的帮助类
/// </summary>
public class SendMessageToServer : MonoBehaviour
{
    public static SendMessageToServer STS;
    /// <summary>
    /// 当前打开的场景ID
    /// </summary>
    public string OpenSceneId = string.Empty;

    /// <summary>
    /// 初始化，用来生成空物体加载此脚本
    /// </summary>
    public static void Init()
    {
        // Only the first call creates the host object; DontDestroyOnLoad keeps it across scenes.
        if (STS==null)
        {
            GameObject STSObject = new GameObject("STSObject");
            STSObject.AddComponent<SendMessageToServer>();
            DontDestroyOnLoad(STSObject);
            STS = STSObject.GetComponent<SendMessageToServer>();
        }
    }

    /// <summary>
    /// 场景点击调用记次
    /// </summary>
    public static void SendSceneMessage(string Scene_id)
    {
        // The static entry points create the host when needed, so callers do not have to call Init
        // first.
        if (STS==null)
        {
            Init();
        }
        STS.SceneClick(Scene_id);
    }

    /// <summary>
    /// 场景点击记次
    /// </summary>
    /// <param name="Scene_id">场景ID</param>
    public void SceneClick(string Scene_id)
    {
        StartCoroutine(Scene_Click(Scene_id));
    }

    /// <summary>
    /// 场景点击记次协程
    /// </summary>
    /// <param name="Scene_id"></param>
    /// <returns></returns>
    IEnumerator Scene_Click(string Scene_id)
    {
        WWWForm message = new WWWForm();
        message.AddField("a", "openscenenum");
        //用户ID
        message.AddField("username", UserDataHelper.User_Name);
        //场景ID
        message.AddField("sceneid", Scene_id);
        //品牌ID
        message.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            string[] Result = NetworkObject.text.Split('*');
            // The reply must split into exactly two parts with "1" first; for example "1*42"
            // stores "42", and any other reply changes nothing.
            if (Result.Length==2&&Result[0]=="1")
            {
                Debug.Log(NetworkObject.text);
                //记录本次点击的ID
                OpenSceneId = Result[1];
                // Counts are stored as strings, so the value is parsed, increased by one and
                // stored back, for example "7" becomes "8"; the scene id must already be present.
                GlobeClass.SceneClicks[Scene_id] = (int.Parse(GlobeClass.SceneClicks[Scene_id].ToString()) + 1).ToString();
                DataHelper.AddSceneClick(Scene_id);
            }
        }
    }

    /// <summary>
    /// 产品搜索记次
    /// </summary>
    public static void SendProductMessage(string Product_Id)
    {
        if (STS == null)
        {
            Init();
        }
        STS.ProductClick(Product_Id);
    }

    public void ProductClick(string Product_Id)
    {
        StartCoroutine(Product_Click(Product_Id));
    }

    IEnumerator Product_Click(string Product_Id)
    {
        WWWForm message = new WWWForm();
        message.AddField("a", "productclick");
        //用户ID
        message.AddField("username", UserDataHelper.User_Name);
        // This is empty until a scene report has succeeded, and it holds the most recently
        // reported scene's id.
        message.AddField("sceneid", OpenSceneId);
        message.AddField("productid", Product_Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        // The reply is awaited but not examined.
        yield return NetworkObject;
    }
}
