using UnityEngine;

/// <summary>
/// Pattern (pinhua) paving: while IsChangeTexture is on, a picked product goes to the held pieces'
/// texture slot TextureIndex.
/// </summary>
public class PinhuaController : MonoBehaviour
{
	public static PinhuaController UserController;

	public bool IsChangeTexture;
	public IrregularMode[] Tiles;
	public int TextureIndex;

	void Awake()
	{
		UserController = this;
	}

	public void ChangeTexture()
	{
		for (int i = 0; i < Tiles.Length; i++)
		{
			Tiles[i].SetTexture(TextureController.UserTexture.SelectTexture, TextureIndex);
			Tiles[i].SetZhuanFengColor(IrregularController.UserIrregular.ZhuanFengColor);
		}
	}
}
