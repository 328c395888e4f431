/*
 * Switches between the normal view and a VR view built from the "VRCanvas" and "VRCamera" prefabs
 * in Resources. ShowVR spawns both, places the VR camera at the main camera's position, and hides
 * the main camera and UI. CloseVR restores the main camera and UI and destroys the spawned
 * objects. While the VR UI exists, a left click shows its close button, which hides again after
 * two seconds without further clicks.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// VR显示控制脚本
/// </summary>
public class VRShowController : MonoBehaviour
{
    //主相机
    public GameObject MainCamera;
    //VR相机
    GameObject VRCamera;
    //UI界面
    public GameObject UI;
    //VRUI界面
    GameObject VRUI;
    //关闭VR按钮
    GameObject CloseVRBtn;
    //UI显示时间
    float UIShowTime;
    /// <summary>
    /// 进入VR体验按钮
    /// </summary>
    /// <param name="Btn">被点击的按钮</param>
    public void ShowVR(Button Btn)
    {
        VRUI = Instantiate(Resources.Load("VRCanvas")) as GameObject;
        VRUI.transform.localScale = new Vector3(1, 1, 1);
        CloseVRBtn = VRUI.transform.FindChild("UIWindow/CloseVRBtn").gameObject;
        // ButtonClick's event passes the clicked Button, matching CloseVR's signature.
        CloseVRBtn.GetComponent<ButtonClick>().ButtonOnClick += CloseVR;

        VRCamera = Instantiate(Resources.Load("VRCamera")) as GameObject;
        VRCamera.transform.localScale = new Vector3(1, 1, 1);
        VRCamera.transform.position = MainCamera.transform.position;
        MainCamera.SetActive(false);
        UI.SetActive(false);
        VRCamera.SetActive(true);
        VRUI.SetActive(true);
    }

    /// <summary>
    /// 关闭VR体验按钮
    /// </summary>
    /// <param name="Btn">被点击的按钮</param>
    public void CloseVR(Button Btn)
    {
        MainCamera.SetActive(true);
        UI.SetActive(true);
        Destroy(VRCamera);
        Destroy(VRUI);
    }

    private void Update()
    {
        //摄像机没有被加载时，退出Update
        if (VRUI==null)
        {
            // After CloseVR destroys VRUI, Unity's null check makes this return early, so the
            // timer logic stops.
            return;
        }
        //当VRUI活动时且出现了鼠标点击
        if (VRUI.activeSelf && Input.GetMouseButtonDown(0))
        {
            CloseVRBtn.SetActive(true);
            // Each click resets the timer, so the button stays visible for two seconds after the
            // last click.
            UIShowTime = 0;
        }
        //当VRUI中的关闭VR按钮显示出来时，如果两秒后还没有任何操作，就自动隐藏
        if (CloseVRBtn.activeSelf)
        {
            UIShowTime += Time.deltaTime;
            // The timer advances only while the button is visible, and it starts again from zero
            // on the next click.
            if (UIShowTime > 2)
            {
                CloseVRBtn.SetActive(false);
            }
        }
    }
}
