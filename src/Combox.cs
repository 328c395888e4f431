/*
 * Drives a drop-down list. Clicking the header grows ItemList from zero height to ListSize with a
 * DOTween animation. Any later left click that lands outside an object named "ComBoBoxList"
 * shrinks the list back and hides it. A clicked item's name becomes the displayed text and is
 * passed to JSQController.UserJSQ, either to the floor handler or to the wall handler depending on
 * its type.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 下拉框脚本
/// </summary>
public class Combox : MonoBehaviour
{
    /// <summary>
    /// 选项列表
    /// </summary>
    public RectTransform ItemList;
    /// <summary>
    /// 列表大小
    /// </summary>
    public Vector2 ListSize;
    //动画速度
    public float AnimationSpeed = 0.2f;
    /// <summary>
    /// 下拉框文本
    /// </summary>
    public Text ComboxText;
    /// <summary>
    /// UI摄像机
    /// </summary>
    Camera UICamera;

    private void Start()
    {
        ItemList.sizeDelta = new Vector2(ListSize.x, 0);
        ItemList.gameObject.SetActive(false);
        // UICamera is used only by the 3D raycast branch in Update.
        UICamera = FindInParents<Canvas>(this.gameObject).worldCamera;
    }

    // Update is called once per frame
    void Update()
    {
        // Clicks are examined only while the list is open.
        if (Input.GetMouseButtonDown(0) && ItemList.gameObject.activeSelf)
        {
            // With a BoxCollider on the list, a 3D ray is cast from the UI camera through the
            // mouse, reaching 10 units; otherwise a 2D point test is made.
            if (ItemList.GetComponent<BoxCollider>() != null)
            {

                //首先将鼠标屏幕坐标信息转换为射线信息
                Ray ray = UICamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                Physics.Raycast(ray, out hit, 10f);
                // When nothing is hit, hit.collider is null, so the list hides.
                if (hit.collider != null && hit.collider.gameObject.name == "ComBoBoxList")
                {
                    return;
                }
                else
                {
                    Hide();
                }
            }
            else
            {
                // A zero direction makes the 2D raycast test only the single point under the given
                // position.
                RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
                if (hit.collider != null && hit.collider.gameObject.name == "ComBoBoxList")
                {
                    return;
                }
                else
                {
                    Hide();
                }
            }

           
                
        }
    }

    /// <summary>
    /// 向上查找组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    T FindInParents<T>(GameObject go) where T : Component
    {
        // The object itself is checked first, then each parent upward; the first match is
        // returned, or null when none has a T.
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }


    /// <summary>
    /// 点击下拉框的按钮
    /// </summary>
    public void Combox_Click()
    {
        // Ignored while the list is open, so repeated header clicks do not restart the grow
        // animation.
        if (!ItemList.gameObject.activeSelf)
        {
            ItemList.gameObject.SetActive(true);
            // The true argument makes DOTween snap the animated size to whole values.
            ItemList.DOSizeDelta(ListSize, AnimationSpeed, true);
        }
    }



    /// <summary>
    /// 将下拉列表收起
    /// </summary>

    void Hide()
    {
        // Deactivation waits for the shrink to finish so the collapse stays visible.
        ItemList.DOSizeDelta(new Vector2(ListSize.x, 0), AnimationSpeed, true).OnComplete(() =>
        {
            ItemList.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 选项被点击后
    /// </summary>
    /// <param name="Btn"></param>
    public void Item_Click(Button Btn)
    {
        // The button's name is both the shown label and the size text that JSQController splits at
        // '*', such as "600*300".
        ComboxText.text = Btn.name;
        Hide();
        // A type of 1 means floor; any other value goes to the wall handler.
        if (JSQController.UserJSQ.type==1)
        {
            JSQController.UserJSQ.FloorCombox_Click(Btn.name);
        }
        else
        {
            JSQController.UserJSQ.WallCombox_Click(Btn.name);
        }

    }
}
