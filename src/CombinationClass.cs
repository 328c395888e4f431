using UnityEngine;

/// <summary>
/// Combination paving: while IsChangeTexture is on, a picked product goes to the held tiles.
/// </summary>
public class CombinationClass : MonoBehaviour
{
	public static CombinationClass CmbObject;

	public bool IsChangeTexture;
	/// <summary>
	/// Raised when a combination image becomes the selected texture.
	/// </summary>
	[System.NonSerialized]
	public bool IsChangedTexture;
	public ConventionMode[] Tiles;

	void Awake()
	{
		CmbObject = this;
	}

	public void ChangeTexture()
	{
		for (int i = 0; i < Tiles.Length; i++)
		{
			Tiles[i].SetTexture(TextureController.UserTexture.SelectTexture);
			Tiles[i].SetZhuanfengcolor(ConventionController.UserConvention.ZhuanFengColor);
		}
	}
}
