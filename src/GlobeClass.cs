using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using ZXing;
using ZXing.QrCode;

/// <summary>
/// Shared state, file paths and helpers used by every screen.
/// </summary>
public static class GlobeClass
{
	public static XmlNodeList ProductNodes = null;
	public static XmlNodeList ProductMenuNodes = null;
	public static XmlNodeList SceneTypeNodes = null;

	/// <summary>
	/// Scene id -> use count (string).
	/// </summary>
	public static Hashtable SceneClicks = new Hashtable();

	public static bool IsTouch = false;
	public static LoginController.AppTypeEnum App_Type = LoginController.AppTypeEnum.Windows;

	/// <summary>
	/// parentid of the user's own products.
	/// </summary>
	public static string UserProductPid = "user";

	public static float AnimSpeed = 0.3f;

	/// <summary>
	/// Where a user gets more permissions.
	/// </summary>
	public static string UpdateUrl = LoginController.NetWorkUrl + "/permissions.html";

	#region Paths
	public static string GetApp_FilePath()
	{
		return Application.persistentDataPath + "/Files";
	}

	public static string GetBrand_FilePath()
	{
		return GetApp_FilePath() + "/" + UserDataHelper.Brand;
	}

	public static string GetXml_Path()
	{
		return GetBrand_FilePath() + "/xml";
	}

	public static string GetProduct_Path()
	{
		return GetBrand_FilePath() + "/product";
	}

	public static string GetConventionImage_Path()
	{
		return GetBrand_FilePath() + "/mode/convention";
	}

	public static string GetIrregularImage_Path()
	{
		return GetBrand_FilePath() + "/mode/irregular";
	}

	public static string GetPinhuaImage_Path()
	{
		return GetBrand_FilePath() + "/mode/pinhua";
	}

	public static string GetHuapianImage_Path()
	{
		return GetBrand_FilePath() + "/mode/huapian";
	}

	public static string GetZjbdxImage_Path()
	{
		return GetBrand_FilePath() + "/mode/zjbdx";
	}

	public static string GetHelp_Path()
	{
		return GetApp_FilePath() + "/help";
	}

	public static string GetUser_FilePath()
	{
		return Application.persistentDataPath + "/User/" + UserDataHelper.User_Name;
	}

	public static string GetUserProduct_Path()
	{
		return GetUser_FilePath() + "/UserProduct";
	}

	public static string GetZDYHP_Path()
	{
		return GetUser_FilePath() + "/ZDYHP";
	}

	public static string GetZJBDX_Path()
	{
		return GetUser_FilePath() + "/ZJBDX";
	}

	public static string GetApp_Temp()
	{
		return Application.temporaryCachePath;
	}

	public static string GetUpdateXML_Path()
	{
		return LoginController.NetWorkUrl + "/update.xml";
	}
	#endregion

	#region XML
	/// <summary>
	/// The items under root "note"; an empty list when the file is missing.
	/// </summary>
	static XmlDocument LoadNote(string path)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		if (File.Exists(path))
		{
			doc.Load(path);
		}
		else
		{
			doc.LoadXml("<note/>");
		}
		return doc;
	}

	public static void SetProductMenuAndContent()
	{
		if (ProductMenuNodes == null)
		{
			ProductMenuNodes = LoadNote(GetXml_Path() + "/products_menu.xml").SelectSingleNode("note").ChildNodes;
		}
		if (ProductNodes == null)
		{
			XmlDocument doc = LoadNote(GetXml_Path() + "/products_content.xml");
			XmlNode root = doc.SelectSingleNode("note");
			// The user's own products join the catalogue under UserProductPid.
			XmlDocument user = LoadNote(GetUserProduct_Path() + "/products_content.xml");
			foreach (XmlNode node in user.SelectSingleNode("note").ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					XmlNode copy = doc.ImportNode(node, true);
					((XmlElement)copy).SetAttribute("parentid", UserProductPid);
					root.AppendChild(copy);
				}
			}
			ProductNodes = root.ChildNodes;
		}
	}

	public static void ResetProductContent()
	{
		ProductMenuNodes = null;
		ProductNodes = null;
		SetProductMenuAndContent();
	}

	public static void GetSceneType()
	{
		SceneTypeNodes = LoadNote(GetXml_Path() + "/scene_type.xml").SelectSingleNode("note").ChildNodes;
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Upper-case hex MD5 of the UTF-8 text.
	/// </summary>
	public static string MD5Encrypt(string text)
	{
		MD5 md5 = MD5.Create();
		byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("X2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Escapes each part of a file path, for "file://" + path.
	/// </summary>
	public static string EscapeURL(string path)
	{
		string[] parts = path.Replace("\\", "/").Split('/');
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i] = Uri.EscapeDataString(parts[i]);
		}
		return string.Join("/", parts);
	}

	public static string GetUrlParameter(string url, string name)
	{
		int start = url.IndexOf('?');
		if (start < 0)
		{
			return string.Empty;
		}
		foreach (string pair in url.Substring(start + 1).Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0 && pair.Substring(0, eq) == name)
			{
				return Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// A w x h sprite of the texture (scaled to that size).
	/// </summary>
	public static Sprite CreatSprite(Texture2D tex, int w, int h)
	{
		Color[] src = tex.GetPixels();
		Color[] dst = new Color[w * h];
		for (int y = 0; y < h; y++)
		{
			int sy = y * tex.height / h;
			for (int x = 0; x < w; x++)
			{
				dst[y * w + x] = src[sy * tex.width + x * tex.width / w];
			}
		}
		Texture2D scaled = new Texture2D(w, h, TextureFormat.ARGB32, false);
		scaled.SetPixels(dst);
		scaled.Apply();
		return Sprite.Create(scaled, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
	}

	public static Texture2D LoadTextureByPath(string path)
	{
		Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		tex.LoadImage(File.ReadAllBytes(path));
		return tex;
	}

	/// <summary>
	/// A mip-mapped, trilinear copy of the texture for the 3D scene.
	/// </summary>
	public static Texture2D ApplyTextureByTexture(Texture2D tex)
	{
		int w = tex.width;
		int h = tex.height;
		Texture2D copy = new Texture2D(w, h, TextureFormat.RGB24, true);
		copy.anisoLevel = 16;
		copy.mipMapBias = -1.5f;
		copy.filterMode = FilterMode.Trilinear;
		copy.SetPixels(tex.GetPixels(0, 0, w, h));
		copy.Apply();
		return copy;
	}

	public static Texture2D CreatQRForString(string text)
	{
		return CreatQRForString(text, 256, 256, 1);
	}

	public static Texture2D CreatQRForString(string text, int w, int h, int margin)
	{
		BarcodeWriter writer = new BarcodeWriter
		{
			Format = BarcodeFormat.QR_CODE,
			Options = new QrCodeEncodingOptions { Width = w, Height = h, Margin = margin }
		};
		Color32[] pixels = writer.Write(text);
		Texture2D tex = new Texture2D(w, h);
		tex.SetPixels32(pixels);
		tex.Apply();
		return tex;
	}

	/// <summary>
	/// Texture pixels per size unit of the image set this device downloads.
	/// </summary>
	public static float IrregularScale()
	{
		switch (App_Type)
		{
			case LoginController.AppTypeEnum.Windows:
				return 2f;
			case LoginController.AppTypeEnum.IpadAppStore:
				return Screen.width >= 2048 ? 2f : 1f;
			default:
				return 1f;
		}
	}

	/// <summary>
	/// The UI height in 1024-wide units.
	/// </summary>
	public static float GetScaleSceneHeight()
	{
		return Screen.height * 1024f / Screen.width;
	}
	#endregion
}
