using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cut mode: while IsCut is on, a picked product is shown in the cut panel to be cut.
/// </summary>
public class CutController : MonoBehaviour
{
	public static CutController UserCut;

	public bool IsCut;
	public RawImage CutImage;

	void Awake()
	{
		UserCut = this;
	}

	public void GetProduct(Texture2D Tex)
	{
		CutImage.texture = Tex;
		// Keeps the panel's width and gives it the texture's aspect.
		RectTransform Rect = CutImage.GetComponent<RectTransform>();
		Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, Rect.sizeDelta.x * Tex.height / Tex.width);
	}
}
