/*
 * Scans QR codes with the device camera and acts on the decoded text. StartScanQR loads the
 * product XML if needed, then Launch starts the camera, waits for a fresh frame and starts a
 * worker thread running DecodeQR. Update copies camera pixels into Picturecolor each frame while
 * the worker decodes them. The two threads share ScanQRState, ResultText, W and H. When Update
 * sees a result it runs ScanQRComplete, which stops scanning. If the text holds the app's network
 * URL, it finds a product image by the id parameter, either locally or through the server, and
 * applies it as the selected texture; any other text is opened as a URL.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Threading;
using ZXing;
using System.Xml;

public class ScanQRcode : MonoBehaviour 
{
	WebCamTexture CameraTexture;
	
	Thread qrThread;
	
	public RawImage DisplayPicture;
	
	Color32[] Picturecolor;

	/// <summary>
	/// Frame size is taken when scanning starts and read by the worker thread.
	/// </summary>
	int W, H;

	[System.NonSerialized]
	public Quaternion baseRotation;

	BarcodeReader QR = null;

	[System.NonSerialized]
	public volatile bool ScanQRState;

	/// <summary>
	/// Points to the last instance that ran Awake.
	/// </summary>
	public static ScanQRcode UserQR;

	[System.NonSerialized]
	public volatile string ResultText;

	public RectTransform Line;
	public float LineSpeed;
	/// <summary>
	/// The scan line moves down at LineSpeed and jumps back to 0 once it falls below
	/// LineMoveHeight.
	/// </summary>
	public float LineMoveHeight;

	void Awake()
	{
		UserQR = this;
	}

	void Start ()
	{
		baseRotation = DisplayPicture.GetComponent<RectTransform> ().rotation;

		Line.gameObject.SetActive (false);
	}

	void OnDestroy()
	{
		// Clearing the flag ends the worker's loop.
		ScanQRState = false;
		if (CameraTexture != null)
		{
			CameraTexture.Stop ();
		}
		DisplayPicture.texture = null;
	}

	public void StartScanQR()
	{
		if (DisplayPicture != null) 
		{
			// The XML is parsed only once; the products are the children of the root "note"
			// element.
			if(GlobeClass.ProductNodes == null)
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load (GlobeClass.GetXml_Path () + "/products_content.xml");
			
				GlobeClass.ProductNodes = xmlDoc.SelectSingleNode ("note").ChildNodes;
			}

			StartCoroutine (Launch ());
		}
	}

	IEnumerator Launch()
	{
		if (CameraTexture == null) 
		{
			// 600x600 is only a request, so W and H are read from the texture once frames arrive.
			CameraTexture = new WebCamTexture (600,600);
			CameraTexture.anisoLevel = 16;
			CameraTexture.requestedFPS = 30f;
		}
		
		CameraTexture.Play ();

		// A vertically mirrored feed is flipped back by a y scale of -1.
		float flipVertical = CameraTexture.videoVerticallyMirrored ? -1.0f : 1.0f;
		DisplayPicture.GetComponent<RectTransform> ().localScale = new Vector3 (1.0f,flipVertical,1.0f);
		
		while(true)
		{
			// Waiting for a fresh frame gives a real width and height. The ScanQRState check stops
			// a second Launch from starting another worker while one is running.
			if(CameraTexture.didUpdateThisFrame == true && ScanQRState == false)
			{
				W = CameraTexture.width;
				H = CameraTexture.height;
				
				// A worker left from an earlier scan ends once it sees ScanQRState cleared; a result
				// it wrote after that is dropped.
				if (qrThread != null)
				{
					qrThread.Join ();
				}
				// ResultText is cleared before ScanQRState is set, so Update never acts on an old
				// result.
				ResultText = string.Empty;

				ScanQRState = true;
				
				Line.gameObject.SetActive (true);
				
				qrThread = new Thread(DecodeQR);
				qrThread.Start();
				
				break;
			}
			
			yield return 0;
		}
	}
		
	void DecodeQR()
	{
		while (ScanQRState) 
		{
			if (Picturecolor != null) 
			{
				try
				{
					if (QR == null)
					{
						QR = new BarcodeReader();
						
						QR.AutoRotate = false;
						QR.TryHarder = false;
					}
					
					// Decode returns null when no code is found, so reading Text throws and the
					// empty catch moves on to the next frame.
					ResultText = QR.Decode(Picturecolor, W, H).Text;
					
					if (string.IsNullOrEmpty(ResultText) == false) 
					{
						// The loop exits with ResultText set, and Update picks it up on the main
						// thread.
						break;
					}
				}
				catch{}
			}
		}
	}

	void Update () 
	{
		if (ScanQRState) 
		{
			// This pixel copy is what the worker decodes.
			Picturecolor = CameraTexture.GetPixels32 ();
			DisplayPicture.texture = CameraTexture;
			DisplayPicture.GetComponent <RectTransform> ().rotation = baseRotation * Quaternion.AngleAxis (CameraTexture.videoRotationAngle, Vector3.forward);

			Line.anchoredPosition = new Vector2(0,(Line.anchoredPosition.y - Time.deltaTime * LineSpeed));

			if(Line.anchoredPosition.y < LineMoveHeight)
			{
				Line.anchoredPosition = new Vector2(0,0);
			}

			if(string.IsNullOrEmpty(ResultText) == false)
			{
				// ScanQRComplete calls StopScanQR at once, clearing ScanQRState and ResultText, so
				// later frames do not start it again.
				StartCoroutine(ScanQRComplete(ResultText));
			}
		} 
		else 
		{
			Line.anchoredPosition = new Vector2(0,0);
		}
	}

	public void StopScanQR()
	{
		if (ScanQRState)
		{
			ScanQRState = false;
			ResultText = string.Empty;

			CameraTexture.Stop ();
			// Setting the texture to null makes the next Launch create a new camera texture.
			CameraTexture = null;
			DisplayPicture.texture = null;
			Line.gameObject.SetActive (false);

			Picturecolor = null;

			Resources.UnloadUnusedAssets ();
		}
	}

	IEnumerator ScanQRComplete(string text)
	{
		StopScanQR();
		yield return 0;

		// Only text containing the network URL is treated as a product link.
		if (text.Contains (LoginController.NetWorkUrl)) 
		{
			string product_id = GlobeClass.GetUrlParameter (text, "id");

			if(product_id != string.Empty)
			{
				string ImagePath = string.Empty;

				foreach (XmlNode node in GlobeClass.ProductNodes)
				{
					if(node.Attributes["cid"].Value.Trim()== product_id.Trim())
					{
						// A product found in the XML uses its local puthumb file.
						ImagePath = "file://" + GlobeClass.GetProduct_Path()+ "/" + node.Attributes["puthumb"].Value;
						
						break;
					}
				}

				if(ImagePath == string.Empty)
				{
					UguiWaitingBox.Show("Download...");

					// The server replies with an image URL as plain text. The extra parameter is
					// joined with '&', which assumes the scanned text already has a query.
					using(WWW LoadTexture = new WWW(text + "&type=peizhuanbao"))
					{
						yield return LoadTexture;
						
						if (string.IsNullOrEmpty (LoadTexture.error)) 
						{
							ImagePath = LoadTexture.text;
						}
						else
						{
							UguiMessageBox.Show("Message","Failed to download the file, the file may not exist");
						}
					}
				}
				else
				{
					UguiWaitingBox.Show("Loading...");
				}

				if(ImagePath != string.Empty)
				{
					using(WWW LoadTexture = new WWW(ImagePath))
					{
						yield return LoadTexture;
						
						UguiWaitingBox.Close();

						if (string.IsNullOrEmpty (LoadTexture.error)) 
						{
							int w = LoadTexture.texture.width;
							int h = LoadTexture.texture.height;

							if(ImagePath.Substring(0,7) == "file://")
							{
								TextureController.UserTexture.SelectTextureName = product_id;
								SendMessageToServer.SendProductMessage (product_id);
							}
							else
							{
								TextureController.UserTexture.SelectTextureName = string.Empty;
							}

							TextureController.UserTexture.SetSelectTexture (GlobeClass.ApplyTextureByTexture (LoadTexture.texture), w, h);

							// Irregular paving with the Long method on a public product opens the
							// irregular panel. Any other combination shows a message instead.
							if(TextureController.UserTexture.PavingType == PavingMethod.Irregular && TextureController.UserTexture.PM == Method.Long)
							{
								if(LoadProduct.LoadProductObject.ProductType == "public")
								{
									UIController.UIObject.Irregular_Show ();
								}
							}
							else
							{
								UguiMessageBox.Show("Message","The product is loaded, you can click on the location of the shop posted",UguiMessageButtonStyle.Ok);
							}
						}
						else
						{
							UguiMessageBox.Show("Message","Failed");
						}
					}
				}
				else
				{
					UguiWaitingBox.Close();

					UguiMessageBox.Show("Message","No product");
				}
			}
		} 
		else 
		{
			Application.OpenURL(text);
		}

		// This runs on every path, including an empty id, a failed load and an opened URL.
		UIController.UIObject.QRCanel ();
	}
}
