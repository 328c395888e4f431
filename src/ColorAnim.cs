using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours its Graphic with NormalColor.
/// </summary>
public class ColorAnim : MonoBehaviour
{
	public Color NormalColor = Color.black;
	/// <summary>
	/// The Graphic to colour; the first one on this object or below it when left empty.
	/// </summary>
	public Graphic Target;

	void Awake()
	{
		if (Target == null)
		{
			Target = GetComponentInChildren<Graphic>();
		}
	}

	void Update()
	{
		Target.color = NormalColor;
	}
}
