/*
 * Keeps one controller alive across scene loads and runs two coroutines that each repeat every 60
 * seconds. One sends the user to the Login scene once UserDataHelper.ExpirationTime has passed.
 * The other posts a "sceneuse" request, reads per-scene use counts from the XML reply, and hands
 * the counts that differ from GlobeClass.SceneClicks to a background thread that writes them
 * through DataHelper. After a successful reply, GlobeClass.SceneClicks is replaced with the
 * server's counts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 程序初始化时加载此类，挂载该类。
/// 用来检测用户有效期，过期后返回登录界面，并定时同步场景点击次数。
/// </summary>
public class ApplicationController : MonoBehaviour
{
    public static ApplicationController Init;
    /// <summary>
    /// 线程
    /// </summary>
    System.Threading.Thread UpdateClick;

    /// <summary>
    /// 创建控制器
    /// </summary>
    public static void CreatApplicationController()
    {
        // Only the first call builds the object; later calls see Init set and do nothing.
        if (Init==null)
        {
            GameObject init = new GameObject();
            init.AddComponent<ApplicationController>();
            //设置实例名
            init.name = "ApplicationController";
            Init = init.GetComponent<ApplicationController>();
            // DontDestroyOnLoad lets both timers keep running through later scene changes.
            DontDestroyOnLoad(init);
        }
    }

    private void Start()
    {
        StartCoroutine("GetUserExpirationTime");
        StartCoroutine("GetSceneClickCount");
    }

    /// <summary>
    /// 60秒调用一次，用来检测用户数据的有效期
    /// </summary>
    /// <returns></returns>
    IEnumerator GetUserExpirationTime()
    {
        yield return new WaitForSeconds(60);
        // Expiry is checked only after each 60 second wait, so it is noticed up to about a minute
        // late.
        if (UserDataHelper.ExpirationTime<System.DateTime.Now)
        {
            SceneManager.LoadScene("Login");
            // Destroying the object ends both coroutines and runs OnDestroy; Unity's null check
            // then treats Init as null, so CreatApplicationController can build a new controller.
            Destroy(gameObject);
        }
        else
        {
            // Starting a new copy of itself and waiting on it continues the check every 60 seconds
            // until expiry.
            yield return StartCoroutine("GetUserExpirationTime");
        }
        
    }
    /// <summary>
    /// 获取点击次数
    /// </summary>
    /// <returns></returns>
    IEnumerator GetSceneClickCount()
    {
        yield return new WaitForSeconds(60);

        WWWForm message = new WWWForm();
        message.AddField("a", "sceneuse");
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument XDT = new XmlDocument();
            XDT.LoadXml(NetworkObject.text);
            // The reply must have a root "note" whose child elements carry "id" and "usenum"
            // attributes.
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            Hashtable SceneCountList = new Hashtable();
            Hashtable UpdateList = new Hashtable();
            foreach (XmlNode node in nodes)
            {
                SceneCountList.Add(node.Attributes["id"].Value, node.Attributes["usenum"].Value);
                // Only ids whose server count text differs from the local value are queued for
                // writing; Hashtable.Add requires each id to appear once.
                if (node.Attributes["usenum"].Value!=GlobeClass.SceneClicks[node.Attributes["id"].Value].ToString())
                {
                    UpdateList.Add(node.Attributes["id"].Value,node.Attributes["usenum"].Value);
                }
            }
            // The database writes run on their own thread and receive the UpdateList table built
            // in this round.
            UpdateClick = new Thread(UpdateSceneClick);
            UpdateClick.Start(UpdateList);
            // Replaced after the comparison, so the next round compares against these server
            // values.
            GlobeClass.SceneClicks = SceneCountList;
        }
        // Reached whether or not the request failed, so polling continues after network errors.
        yield return StartCoroutine("GetSceneClickCount");
    }

    /// <summary>
    /// 更新点击
    /// </summary>
    /// <param name="List"></param>
    void UpdateSceneClick(object List)
    {
        // Each thread run uses its own DataHelper and closes its SqlConn after all queued entries
        // are written.
        DataHelper helper = new DataHelper();
        Hashtable List_ = (Hashtable)List;
        foreach (DictionaryEntry value in List_)
        {
            helper.UpdateSceneClick(value.Key.ToString(), value.Value.ToString());
        }
        helper.SqlConn.Close();
    }

    private void OnDestroy()
    {
        if (UpdateClick!=null)
        {
            // Stops an update thread that is still writing when the controller is destroyed.
            UpdateClick.Abort();
        }
    }

}
