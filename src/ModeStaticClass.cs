using UnityEngine;
using System.Collections;

/// <summary>
/// Grout of one object: indexes into RejectController's grout textures and colours.
/// </summary>
public struct ZhuanFeng
{
	public int SizeIndex;
	public int ColorIndex;

	public ZhuanFeng(int sizeIndex, int colorIndex)
	{
		SizeIndex = sizeIndex;
		ColorIndex = colorIndex;
	}
}

/// <summary>
/// The design scene's model: its paved objects, camera, location marker, reflections and shadow.
/// </summary>
public class ModeStaticClass : MonoBehaviour
{
	public static ModeStaticClass ModeClass;

	/// <summary>
	/// The objects products are laid on; each has a MeshRenderer whose material takes the grout.
	/// </summary>
	public GameObject[] PavingObjects;

	public GameObject LocationObject;
	public GameObject CameraOrbitController;

	public Material Reflection;
	public Material WallReflection;
	public GameObject FloorReflectionGO;
	public GameObject WallReflectionGO;
	public float ReflectionDepth;
	public float WallReflectionDepth;

	public MeshRenderer Shadow;
	public GameObject ShadowGO;
	public bool IsEnableShadow;

	/// <summary>
	/// Object name -> ZhuanFeng, for every paved object.
	/// </summary>
	[System.NonSerialized]
	public Hashtable HaveZhuanFeng = new Hashtable();

	void Awake()
	{
		ModeClass = this;
		// RejectController's first grout size and colour (1, 0) until it applies its own.
		for (int i = 0; i < PavingObjects.Length; i++)
		{
			HaveZhuanFeng[PavingObjects[i].name] = new ZhuanFeng(1, 0);
		}
	}

	void Start()
	{
		// Hands the stored reflection depths and shadow to the grout panel once, when the model is ready.
		RejectController.Init.InitializeReject();
	}

	public GameObject GetGameObject(string name)
	{
		for (int i = 0; i < PavingObjects.Length; i++)
		{
			if (PavingObjects[i].name == name)
			{
				return PavingObjects[i];
			}
		}
		return null;
	}
}
