/*
 * On wake, looks up each material's shader on this object's renderer by its own name and assigns
 * the result back.
 */
using UnityEngine;

public class CombinationMode : MonoBehaviour {
	public int Width = 800;
	public int Height = 800;
	// Use this for initialization
	void Awake () {
		for (int i = 0; i < transform.GetComponent<MeshRenderer> ().materials.Length; i++) {
			transform.GetComponent<MeshRenderer>().materials[i].shader = Shader.Find( transform.GetComponent<MeshRenderer>().materials[i].shader.name);
		}
	}
}
