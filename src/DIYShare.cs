/*
 * Captures the scene for sharing in one of two ways: a single screenshot saved as a JPG and handed
 * to ShareController, or six panorama faces uploaded to the server. The screenshot path hides the
 * UI window and the location marker, waits for the frame to finish, reads the screen and then
 * restores both. The panorama path renders a temporary camera into a 1024 square RenderTexture
 * once per rotation and stores each face as JPG bytes in the six fields. It then chains into the
 * upload coroutine, which posts the faces with user, brand and paving data.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// DIY分享
/// </summary>
public class DIYShare : MonoBehaviour
{
    #region Instance Members
    /// <summary>
    /// Hidden while the screenshot is read so it is not captured, then shown again before sharing.
    /// </summary>
    public GameObject UIWindow;

    #endregion

    #region 全景图

    /// <summary>
    /// JPG bytes of one cube face, filled by GetPanoramicImages and read by IUpLoadFiles; they stay
    /// set after a network error so a retry can resend them, and ClearMemory nulls them once the
    /// server answers.
    /// </summary>
    private byte[] Front;
    private byte[] Back;
    private byte[] Up;
    private byte[] Down;
    private byte[] Left;
    private byte[] Right;

    public void Shader_Click()
    {
        // The panorama spans several frames because each face waits for end of frame, so it must
        // run as a coroutine.
        StartCoroutine("GetPanoramicImages");
    }

    public void Screenshot_Click()
    {
        StartCoroutine("GetImage");
    }

    IEnumerator GetImage()
    {
        UIWindow.SetActive(false);
        // Remembers the marker's visibility so it is re-shown only if it was visible before.
        bool LocationShow = false;
        if (ModeStaticClass.ModeClass.LocationObject != null)
        {
            LocationShow = ModeStaticClass.ModeClass.LocationObject.activeSelf;
        }

        if (LocationShow)
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(false);
        }

        // Reading the screen needs the frame to be fully rendered; waiting here also ensures the
        // hidden UI is already gone from it.
        yield return new WaitForEndOfFrame();

        int Texturewidth = Screen.width;
        int Textureheight = Screen.height;
        Texture2D Screenshot = new Texture2D(Texturewidth, Textureheight, TextureFormat.RGB24, false);
        // Reads the whole screen, starting at the bottom-left origin, into the texture.
        Screenshot.ReadPixels(new Rect(0f, 0f, Texturewidth, Textureheight), 0, 0, false);

        // Uses a fixed file name, so each screenshot overwrites the previous one.
        string ImagePath = GlobeClass.GetUser_FilePath() + "/SceneImage.jpg";
        System.IO.File.WriteAllBytes(ImagePath, Screenshot.EncodeToJPG(90));

        if (LocationShow)
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(true);
        }

        UIWindow.SetActive(true);

        // Sharing starts only after the UI has been restored.
        ShareController.CreatShare(ImagePath);
    }


    IEnumerator GetPanoramicImages()
    {
        // The waiting box stays up through the whole capture and is replaced by the upload box;
        // IUpLoadFiles closes it when the request returns.
        UguiWaitingBox.Show("In treatment...");

        GameObject PanoramicCamera = Instantiate(Resources.Load("Share/PanoramicCamera")) as GameObject;
        // Placed at the orbit camera's position so the panorama is taken from the viewer's point.
        PanoramicCamera.transform.position = ModeStaticClass.ModeClass.CameraOrbitController.transform.position;
        PanoramicCamera.transform.localScale = Vector3.one;

        // One square 1024 by 1024 target with a 16-bit depth buffer is reused for every face, so
        // all faces share that size.
        RenderTexture RT = new RenderTexture(1024, 1024, 16);

        PanoramicCamera.GetComponent<Camera>().targetTexture = RT;

        //Front
        PanoramicCamera.transform.localRotation = Quaternion.Euler(0, 180, 0);
        // Each rotation needs a rendered frame before its pixels are read, otherwise the texture
        // would still hold the previous direction.
        yield return new WaitForEndOfFrame();
        Front = EncodeRTPixels(RT);
        //Back
        PanoramicCamera.transform.localRotation = Quaternion.Euler(0, 0, 0);
        yield return new WaitForEndOfFrame();
        Back = EncodeRTPixels(RT);
        //Left
        PanoramicCamera.transform.localRotation = Quaternion.Euler(0, -90, 0);
        yield return new WaitForEndOfFrame();
        Left = EncodeRTPixels(RT);
        //Right
        PanoramicCamera.transform.localRotation = Quaternion.Euler(0, 90, 0);
        yield return new WaitForEndOfFrame();
        Right = EncodeRTPixels(RT);
        //Top
        PanoramicCamera.transform.localRotation = Quaternion.Euler(-90, 180, 0);
        yield return new WaitForEndOfFrame();
        Up = EncodeRTPixels(RT);
        //Down
        PanoramicCamera.transform.localRotation = Quaternion.Euler(90, 180, 0);
        yield return new WaitForEndOfFrame();
        Down = EncodeRTPixels(RT);


        // The camera and texture are destroyed only after all six faces have been encoded.
        Destroy(PanoramicCamera);
        Destroy(RT);

        // The capture coroutine waits until the upload finishes.
        yield return StartCoroutine("IUpLoadFiles");
    }


    IEnumerator IUpLoadFiles()
    {
        UguiWaitingBox.Show("Upload...");
        WWWForm message = new WWWForm();
        message.AddField("a", "uploadvr");
        message.AddField("userid",UserDataHelper.User_Name);
        message.AddBinaryData("up", Up);
        message.AddBinaryData("down", Down);
        message.AddBinaryData("left", Right);
        message.AddBinaryData("right", Left);
        message.AddBinaryData("front", Front);
        message.AddBinaryData("back", Back);
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("paving", PlanController.UserPlan.CreatPavingString());
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        // Yielding the request suspends until it has completed or failed.
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The reply is a code and a text separated by '*'; the second part is shown either as
            // a message or as the share payload.
            string[] Relust = NetworkObject.text.Split('*');


            // Codes other than "1" and "-1" do nothing and keep the face buffers.
            switch (Relust[0])
            {
                case "-1":
                    //原因及建议
                    ClearMemory();
                    UguiMessageBox.Show("Message", Relust[1]);

                    break;
                case "1":
                    ClearMemory();
                    //分享扫描界面
                    PCShare.Show(Relust[1]);

                    break;

            }

        }
        else
        {
            // A retry restarts this coroutine, which reposts the buffers still held, because
            // ClearMemory runs only on a server answer.
            UguiMessageBox.Show("Message", "Server connection failed. Do you want to retry?",UguiMessageButtonStyle.OkAndCanel ,delegate(UguiMessageButton Ubtn) {
                if (Ubtn == UguiMessageButton.OK)
                {
                    //重试
                    StartCoroutine("IUpLoadFiles");
                }

            });
        }


    }

    Texture2D GetRTPixels(RenderTexture rt)
    {
        // ReadPixels reads from the active render target, so rt is made active first; it is reset
        // to null so later reads, as in GetImage, come from the screen again.
        RenderTexture.active = rt;

        Texture2D temp = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        temp.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0, false);

        RenderTexture.active = null;

        temp.anisoLevel = 16;
        temp.filterMode = FilterMode.Trilinear;
        // Apply uploads the read pixels to the GPU copy of the texture.
        temp.Apply();

        return temp;
    }

    // Each face is encoded, then its texture is destroyed, so a share leaves no texture behind.
    byte[] EncodeRTPixels(RenderTexture rt)
    {
        Texture2D face = GetRTPixels(rt);
        byte[] jpg = face.EncodeToJPG();
        Destroy(face);
        return jpg;
    }

    /// <summary>
    /// Drops the references so the face arrays can be collected after the server has answered.
    /// </summary>
    void ClearMemory()
    {
        Front = null;
        Back = null;
        Up = null;
        Down = null;
        Left = null;
        Right = null;
    }

    #endregion



}
