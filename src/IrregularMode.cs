/*
 * Sizes an irregular product from its Zhuan child and pushes that size to
 * IrregularController.UserIrregular. On wake it reassigns each Zhuan material's shader and, if
 * IsGetProductSize is set, derives width and height from the first material's texture. It then
 * writes Width and Height and calls UpdateRenderTexture. SetTexture repeats the size derivation
 * when slot 0 changes, and SetZhuanFengColor recolors one material.
 */
using UnityEngine;

public class IrregularMode : MonoBehaviour 
{

	/// <summary>
	/// The width.
	/// </summary>
	public int width;
	/// <summary>
	/// The height.
	/// </summary>
	public int height;
	public bool IsGetProductSize;
	public Vector2 Scale = new Vector2(1,1);
	// Use this for initialization
	void Awake () 
	{
		for (int i = 0; i < transform	.FindChild("Zhuan").GetComponent<MeshRenderer> ().materials.Length; i++) 
		{
			transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].shader = Shader.Find( transform.FindChild("Zhuan").GetComponent<MeshRenderer>().materials[i].shader.name);
		}
		if (IsGetProductSize) {
			// Width is floor(texture width × Scale.x ÷ IrregularScale()): a 1001-pixel texture
			// with Scale.x 1 and a scale of 2 gives floor(500.5) = 500.
			width = (Mathf.FloorToInt ((transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().materials [0].mainTexture.width * Scale.x) /
			                           GlobeClass.IrregularScale ()));
			height = (Mathf.FloorToInt ((transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().materials [0].mainTexture.height * Scale.y) /
			                            GlobeClass.IrregularScale ()));
			IrregularController.UserIrregular.SizeScaleValue =  GlobeClass.IrregularScale ();
		}

		// This runs whether or not IsGetProductSize is set; without it, the inspector width and
		// height are pushed unchanged.
		IrregularController.UserIrregular.Width = width;
		IrregularController.UserIrregular.Height = height;
		IrregularController.UserIrregular.UpdateRenderTexture ();
	}

	public void SetTexture(Texture tex,int index){
		transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().materials [index].mainTexture = tex;
		if (IsGetProductSize) {
			// Only slot 0 drives the size, matching how Awake measures materials[0].
			if (index == 0) {
				width = (Mathf.FloorToInt ((tex.width* Scale.x) /
				                           GlobeClass.IrregularScale ()));
				height = (Mathf.FloorToInt ((tex.height * Scale.y) /
				                            GlobeClass.IrregularScale ()));

				IrregularController.UserIrregular.Width = width;
				IrregularController.UserIrregular.Height = height;
				IrregularController.UserIrregular.SizeScaleValue =  GlobeClass.IrregularScale ();
				IrregularController.UserIrregular.UpdateRenderTexture ();
			}
		}
	}

	public void SetZhuanFengColor(Color clr)
	{
		for (int i = 0; i < transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().materials.Length; i++) 
		{
			if (transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().materials [i].shader.name == "Unlit/Color") 
			{
				transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().materials [i].color = clr;
				// Stops at the first Unlit/Color material, so any later ones keep their color.
				break;
			}					
		}
	}
}
