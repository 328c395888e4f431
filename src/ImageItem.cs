using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Loads the image at ImagePath (a "file://" URL) into its tile.
/// </summary>
public class ImageItem : MonoBehaviour
{
	public string ImagePath = string.Empty;
	public RawImage ItemImage;

	void Start()
	{
		if (!string.IsNullOrEmpty(ImagePath))
		{
			StartCoroutine(LoadImage());
		}
	}

	IEnumerator LoadImage()
	{
		WWW LoadTexture = new WWW(ImagePath);
		yield return LoadTexture;
		// A failed load leaves the tile empty.
		if (string.IsNullOrEmpty(LoadTexture.error))
		{
			ItemImage.texture = LoadTexture.texture;
		}
	}
}
