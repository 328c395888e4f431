/*
 * Runs a settings panel for Zhuanfeng textures and colors and for floor and wall reflection and
 * shadow, all acting on objects held by ModeStaticClass.ModeClass. InitializeReject loads the
 * scene's current values into the controls, enables only the controls whose targets exist and
 * records those values as committed. The value-change handlers apply edits to the scene live;
 * RejectApply commits the current control values, and RejectCanel writes the committed values
 * back, with both sliding the panel out to x -900. Zhuanfeng selections are indices parsed from
 * toggle names, and SetAllZhuanFeng writes the chosen texture and color into every material listed
 * in HaveZhuanFeng.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class RejectController : MonoBehaviour
{
    #region Zhuanfeng
    /// <summary>
    /// Index into ZhuanfengColor set by ZhuanfengColor_Change; NonSerialized, so the Inspector
    /// neither shows nor saves it.
    /// </summary>
    [System.NonSerialized]
    public int ZhuanfengColorIndex;
    /// <summary>
    /// Starts at 1, so ZhuanfengList needs at least two entries when RestZhuanFeng runs at Start.
    /// </summary>
    [System.NonSerialized]
    public int ZhuanfengIndex = 1;
    public Texture2D[] ZhuanfengList;
    public Color[] ZhuanfengColor;
    #endregion

    #region Relfection and Shadow
    public Scrollbar FloorReflectionScrollbar;
    public Scrollbar WallReflectionScrollbar;
    /// <summary>
    /// Committed depths that RejectApply sets and RejectCanel restores.
    /// </summary>
    [System.NonSerialized]
    public float FloorReflectionDepth;
    [System.NonSerialized]
    public float WallReflectionDepth;

    public Toggle ShadowToggle;
    [System.NonSerialized]
    public bool IsEnableShadow;
    #endregion

    public RectTransform RejectWindows;
    public RectTransform RejectBtn;

    /// <summary>
    /// The first instance to wake keeps the static reference; later instances do not replace it.
    /// </summary>
    public static RejectController Init;

    #region Unity Event
    void Awake()
    {
        if (Init == null)
            Init = this;
    }

    // Use this for initialization
    void Start()
    {
        RestZhuanFeng();
    }
    #endregion

    #region Zhuan feng
    public Texture2D GetSelectZhuanFeng()
    {
        // Unlike GetZhuanFengByIndex this does not check the range; an index outside the array
        // throws.
        return ZhuanfengList[ZhuanfengIndex];
    }

    public Texture2D GetZhuanFengByIndex(int index)
    {
        // For example, -1 or ZhuanfengList.Length returns null.
        if (index > -1 && index < ZhuanfengList.Length)
            return ZhuanfengList[index];

        return null;
    }

    public Color GetSelectZhuanFengColor()
    {
        return ZhuanfengColor[ZhuanfengColorIndex];
    }

    public Color GetZhuanFengColorByIndex(int index)
    {
        if (index > -1 && index < ZhuanfengColor.Length)
            return ZhuanfengColor[index];

        // Color.clear marks an out-of-range index.
        return Color.clear;
    }

    #endregion

    #region Enable & Shadow

    /// <summary>
    /// Sets only the controls; the committed depth and shadow fields are left unchanged.
    /// </summary>
    public void SetReflectionAndShadow(float floorReflection, float wallReflection, bool isEnableShadow)
    {
        FloorReflectionScrollbar.value = floorReflection;
        WallReflectionScrollbar.value = wallReflection;
        ShadowToggle.isOn = isEnableShadow;
    }
    #endregion

    public void InitializeReject()
    {
        // Either the Reflection object or the GameObject variant enables the bar; if neither
        // exists, its interactable state is left as it was.
        if (ModeStaticClass.ModeClass.Reflection != null || ModeStaticClass.ModeClass.FloorReflectionGO != null)
        {
            FloorReflectionScrollbar.interactable = true;
        }
        if (ModeStaticClass.ModeClass.WallReflection != null || ModeStaticClass.ModeClass.WallReflectionGO != null)
        {
            WallReflectionScrollbar.interactable = true;
        }
        FloorReflectionScrollbar.value = ModeStaticClass.ModeClass.ReflectionDepth;
        WallReflectionScrollbar.value = ModeStaticClass.ModeClass.WallReflectionDepth;
        // Calls the handlers directly so the scene alpha matches the loaded values.
        FloorReflectionScrollbar_ValueChange();
        WallReflectionScrollbar_ValueChange();
        // Recorded as the committed state that cancel returns to.
        FloorReflectionDepth = ModeStaticClass.ModeClass.ReflectionDepth;
        WallReflectionDepth = ModeStaticClass.ModeClass.WallReflectionDepth;

        // The shadow state is read only when a shadow object exists.
        if (ModeStaticClass.ModeClass.Shadow != null || ModeStaticClass.ModeClass.ShadowGO != null)
        {
            ShadowToggle.interactable = true;
            IsEnableShadow = ModeStaticClass.ModeClass.IsEnableShadow;
            ShadowToggle.isOn = IsEnableShadow;
        }

    }

    public RectTransform ShowWindow()
    {
        this.RejectWindows.gameObject.SetActive(true);
        this.RejectWindows.DOAnchorPos(new Vector2(0, -20), GlobeClass.AnimSpeed);
        return this.RejectWindows;
    }

    public void RejectCanel()
    {
        RejectWindows.gameObject.SetActive(true);

        RejectWindows.DOAnchorPos(new Vector2(-900, -20), UIController.UIObject.AnimSpeed);
        // Only interactable controls are restored, since the others could not have been changed.
        if (FloorReflectionScrollbar.interactable)
        {
            FloorReflectionScrollbar.value = FloorReflectionDepth;
        }

        if (WallReflectionScrollbar.interactable)
        {
            WallReflectionScrollbar.value = WallReflectionDepth;
        }

        if (ShadowToggle.interactable)
        {
            ShadowToggle.isOn = IsEnableShadow;

        }

        // Unticks the toggle that opens the panel.
        RejectBtn.GetComponent<Toggle>().isOn = false;
    }

    public void ShadowToggle_ValueChange()
    {
        // Both shadow forms follow the toggle when present.
        if (ModeStaticClass.ModeClass.Shadow != null)
        {
            ModeStaticClass.ModeClass.Shadow.gameObject.SetActive(ShadowToggle.isOn);
        }

        if (ModeStaticClass.ModeClass.ShadowGO != null)
        {
            ModeStaticClass.ModeClass.ShadowGO.SetActive(ShadowToggle.isOn);
        }
    }

    public void RejectApply()
    {
        if (FloorReflectionScrollbar.interactable)
        {
            FloorReflectionDepth = FloorReflectionScrollbar.value;

        }

        if (WallReflectionScrollbar.interactable)
        {
            WallReflectionDepth = WallReflectionScrollbar.value;

        }

        if (ShadowToggle.interactable)
        {
            IsEnableShadow = ShadowToggle.isOn;

        }
        // The panel is deactivated only after the slide completes.
        RejectWindows.DOAnchorPos(new Vector2(-900, -20), UIController.UIObject.AnimSpeed).OnComplete(delegate ()
        {
            RejectWindows.gameObject.SetActive(false);
        });

        RejectBtn.GetComponent<Toggle>().isOn = false;

    }

    #region Slider
    public void FloorReflectionScrollbar_ValueChange()
    {
        if (ModeStaticClass.ModeClass.Reflection != null)
        {
            Color OColor = ModeStaticClass.ModeClass.Reflection.color;
            // Only alpha changes and RGB is kept; a scrollbar value of 0.3 gives alpha 0.3.
            ModeStaticClass.ModeClass.Reflection.color = new Color(OColor.r, OColor.g, OColor.b, FloorReflectionScrollbar.value);
        }


        if (ModeStaticClass.ModeClass.FloorReflectionGO != null)
        {
            // Reading .material gives this renderer its own material instance, which is then
            // edited.
            Color OColor = ModeStaticClass.ModeClass.FloorReflectionGO.GetComponent<MeshRenderer>().material.color;
            ModeStaticClass.ModeClass.FloorReflectionGO.GetComponent<MeshRenderer>().material.color = new Color(OColor.r, OColor.g, OColor.b, FloorReflectionScrollbar.value);
        }
    }

    public void WallReflectionScrollbar_ValueChange()
    {
        if (ModeStaticClass.ModeClass.WallReflection != null)
        {
            Color OColor = ModeStaticClass.ModeClass.WallReflection.color;
            ModeStaticClass.ModeClass.WallReflection.color = new Color(OColor.r, OColor.g, OColor.b, WallReflectionScrollbar.value);

        }


        if (ModeStaticClass.ModeClass.WallReflectionGO != null)
        {
            Color OColor = ModeStaticClass.ModeClass.WallReflectionGO.GetComponent<MeshRenderer>().material.color;
            ModeStaticClass.ModeClass.WallReflectionGO.GetComponent<MeshRenderer>().material.color = new Color(OColor.r, OColor.g, OColor.b, WallReflectionScrollbar.value);
        }

    }
    #endregion

    /// <summary>
    /// 重置型
    /// </summary>
    void RestZhuanFeng()
    {
        for (int i = 0; i < ZhuanfengList.Length; i++)
        {
            // A negative mip bias makes the GPU sample sharper mip levels.
            ZhuanfengList[i].mipMapBias = -1;
        }

        // Skipped when PlanController.IsLoadPlan is set.
        if (!PlanController.IsLoadPlan)
        {
            // A new table is built because adding to a Hashtable while enumerating its Keys would
            // throw.
            Hashtable Have = new Hashtable();
            foreach (string item in ModeStaticClass.ModeClass.HaveZhuanFeng.Keys)
            {
                Material ZF = ModeStaticClass.ModeClass.GetGameObject(item).GetComponent<MeshRenderer>().material;
                ZF.SetTexture("_ZhuanFeng", ZhuanfengList[ZhuanfengIndex]);
                ZF.SetColor("_ZFColor", ZhuanfengColor[ZhuanfengColorIndex]);
                // Each object name maps to the texture and color indices just applied.
                Have.Add(item, new ZhuanFeng(ZhuanfengIndex, ZhuanfengColorIndex));
            }

            ModeStaticClass.ModeClass.HaveZhuanFeng.Clear();
            ModeStaticClass.ModeClass.HaveZhuanFeng = Have;
        }

    }

    void OnDestroy()
    {
        for (int i = 0; i < ZhuanfengList.Length; i++)
        {
            // Only the array slots are nulled; the textures themselves are not destroyed.
            ZhuanfengList[i] = null;
        }
    }

    #region ZhuanFeng

    /// <summary>
    /// 转缝大小设置改变
    /// </summary>
    /// <param name="Tog">the Toggle.</param>
    public void ZhuanfengSize_Change(Toggle Tog)
    {
        // Toggles in a group also fire when switched off, so only the one turned on counts.
        if (Tog.isOn)
        {
            // The toggle's name must be an integer, or int.Parse throws; a toggle named "2"
            // selects ZhuanfengList[2].
            ZhuanfengIndex = int.Parse(Tog.name);
           
        }
    }

    /// <summary>
    /// 转缝颜色设置改变
    /// </summary>
    /// <param name="Tog">the Toggle.</param>
    public void ZhuanfengColor_Change(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // The chosen color is also pushed to the convention and irregular controllers.
            ConventionController.UserConvention.ZhuanFengColor = this.ZhuanfengColor[int.Parse(Tog.name)];
            IrregularController.UserIrregular.ZhuanFengColor = this.ZhuanfengColor[int.Parse(Tog.name)];
            ZhuanfengColorIndex = int.Parse(Tog.name);
        }
    }


    public void SetAllZhuanFeng()
    {
        // Same pass as RestZhuanFeng but always applied, whatever IsLoadPlan holds.
        Hashtable Have = new Hashtable();
        foreach (string item in ModeStaticClass.ModeClass.HaveZhuanFeng.Keys)
        {
            Material ZF = ModeStaticClass.ModeClass.GetGameObject(item).GetComponent<MeshRenderer>().material;
            ZF.SetTexture("_ZhuanFeng", ZhuanfengList[ZhuanfengIndex]);
            ZF.SetColor("_ZFColor", ZhuanfengColor[ZhuanfengColorIndex]);
            Have.Add(item, new ZhuanFeng(ZhuanfengIndex, ZhuanfengColorIndex));
        }

        ModeStaticClass.ModeClass.HaveZhuanFeng.Clear();
        ModeStaticClass.ModeClass.HaveZhuanFeng = Have;
    }
    #endregion

}
