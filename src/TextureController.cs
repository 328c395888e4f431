using UnityEngine;

/// <summary>
/// How the selected product is laid on a surface.
/// </summary>
public enum PavingMethod
{
	Convention,
	Irregular,
	Pinhua,
	Combination
}

/// <summary>
/// The laying pattern; Long lays long strips, whose size the irregular panel sets.
/// </summary>
public enum Method
{
	Normal,
	Long
}

/// <summary>
/// Holds the product texture the user picked last, named after its product id.
/// </summary>
public class TextureController : MonoBehaviour
{
	public static TextureController UserTexture;

	[System.NonSerialized]
	public string SelectTextureName = string.Empty;
	[System.NonSerialized]
	public Texture2D SelectTexture;

	public PavingMethod PavingType;
	public Method PM;

	void Awake()
	{
		UserTexture = this;
	}

	/// <summary>
	/// Takes the texture as the selection; it is named by SelectTextureName, so callers set the
	/// name first and later compare SelectTexture.name with a product id.
	/// </summary>
	public void SetSelectTexture(Texture2D Tex, int Width, int Height)
	{
		Tex.name = SelectTextureName;
		SelectTexture = Tex;
	}
}
