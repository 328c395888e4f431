using UnityEngine;

/// <summary>
/// Irregular paving: one tile is rendered by RenderCamera into a texture of the tile's size,
/// which RenderMaterial lays over the surface.
/// </summary>
public class IrregularController : MonoBehaviour
{
	public static IrregularController UserIrregular;

	[System.NonSerialized]
	public int Width;
	[System.NonSerialized]
	public int Height;
	/// <summary>
	/// The divisor applied to texture pixels to get Width and Height.
	/// </summary>
	[System.NonSerialized]
	public float SizeScaleValue = 1;
	public Color ZhuanFengColor = Color.white;

	public Camera RenderCamera;
	public Material RenderMaterial;

	RenderTexture TileTexture;

	void Awake()
	{
		UserIrregular = this;
	}

	public void UpdateRenderTexture()
	{
		if (TileTexture != null)
		{
			RenderCamera.targetTexture = null;
			Destroy(TileTexture);
		}
		TileTexture = new RenderTexture(Mathf.Max(Width, 1), Mathf.Max(Height, 1), 16);
		RenderCamera.targetTexture = TileTexture;
		RenderMaterial.mainTexture = TileTexture;
	}
}
