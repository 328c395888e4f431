/*
 * Drives the materials of a separate Zhuan object. On wake each material's shader is looked up by
 * its own name and reassigned; afterwards callers swap the texture of Unlit/Texture materials or
 * the color of Unlit/Color materials.
 */
using UnityEngine;

public class ConventionMode : MonoBehaviour {
	/// <summary>
	/// 缩放比例
	/// </summary>
	public float WidthScale;
	public float HeightScale;
	/// <summary>
	/// 转封盖
	/// </summary>
	public GameObject Zhuan;

	public bool NoZhuanFeng;
	// Use this for initialization
	void Awake () {
		for (int i = 0; i < Zhuan.GetComponent<MeshRenderer> ().materials.Length; i++) {
			Zhuan.GetComponent<MeshRenderer>().materials[i].shader = Shader.Find( Zhuan.GetComponent<MeshRenderer>().materials[i].shader.name);
		}
	}

	public void SetTexture(Texture Tex){
		for (int i = 0; i < Zhuan.GetComponent<MeshRenderer> ().materials.Length; i++)
		{
			// Matching is by exact shader name, so every material with that shader gets the
			// texture and all others are left unchanged.
			if (Zhuan.GetComponent<MeshRenderer> ().materials [i].shader.name == "Unlit/Texture") {
				Zhuan.GetComponent<MeshRenderer> ().materials [i].mainTexture = Tex;				
			}			
		}
	}

	public void SetZhuanfengcolor(Color clr){
		// When NoZhuanFeng is set, color requests are ignored entirely.
		if (!NoZhuanFeng) {
			for (int i = 0; i < Zhuan.GetComponent<MeshRenderer> ().materials.Length; i++)
			{
				if (Zhuan.GetComponent<MeshRenderer> ().materials [i].shader.name == "Unlit/Color") {
					Zhuan.GetComponent<MeshRenderer> ().materials [i].color = clr;
				}			
			}
		}
	}
}
