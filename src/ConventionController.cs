using UnityEngine;

/// <summary>
/// Conventional paving settings; the grout colour new tiles take.
/// </summary>
public class ConventionController : MonoBehaviour
{
	public static ConventionController UserConvention;

	public Color ZhuanFengColor = Color.white;

	void Awake()
	{
		UserConvention = this;
	}
}
