/*
 * Shows one product image in a zoomable overlay built from the ShowProductCanves prefab. Either
 * Show fills the caption and the image, from a URL coroutine or a given sprite, and sizes it.
 * While it is open, Update turns pinch or wheel input into Scale, LateUpdate applies it, and a
 * quick double click resets zoom or closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class uguiShowProduct : MonoBehaviour {

	/// <summary>
	/// This is non-null while an overlay is open; both Show overloads return early then, so a
	/// second call is ignored until Close clears it.
	/// </summary>
	public static GameObject ProductShowObject;
	float Scale;
	bool RestoreSize;
	public Text ProductText;
	public Image ProductImage;
	public ScrollRect SR;
	public float MinZoomScale = 1;
	public float MaxZoomScale = 1.5f;

	Vector2 oldPosition1;
	Vector2 oldPosition2;

	float ClickTime;
	// Use this for initialization
	void Start () {
	
		// Zoom starts from the prefab's own x scale, not a fixed 1.
		Scale = ProductImage.GetComponent<RectTransform> ().localScale.x;
	}

	public static void Show(string path,string productext){

		if(ProductShowObject != null){
			return;
		}

		ProductShowObject = Instantiate (Resources.Load ("ShowProductCanves")) as GameObject;
		ProductShowObject.name = "ShowProductCanves";
		if (!string.IsNullOrEmpty (productext)) {
			ProductShowObject.GetComponent<uguiShowProduct> ().ProductText.text = productext;
		}
		ProductShowObject.GetComponent<uguiShowProduct> ().StartLoadImage (path);
	}

	/// <summary>
	/// 大图显示，读取Sprite
	/// </summary>
	/// <param name="image">Image.</param>
	/// <param name="productext">Productext.</param>
	public static void Show(Sprite image,string productext){

		if(ProductShowObject != null || image == null){
			return;
		}
		
		ProductShowObject = Instantiate (Resources.Load ("ShowProductCanves")) as GameObject;
		ProductShowObject.name = "ShowProductCanves";
		if (!string.IsNullOrEmpty (productext)) {
			ProductShowObject.GetComponent<uguiShowProduct> ().ProductText.text = productext;
		}
		ProductShowObject.GetComponent<uguiShowProduct> ().ProductImage.sprite = image;
		float imageWidth = image.rect.width;
		float imegeHeight = image.rect.height;
		ProductShowObject.GetComponent<uguiShowProduct> ().SetProductImageSize (imageWidth, imegeHeight);
	}

	/// <summary>
	/// 设置产品图片的大小
	/// </summary>
	/// <param name="Swidth">产品图片的宽度</param>
	/// <param name="Sheight">产品图片的高度</param>
	private void SetProductImageSize(float Swidth,float Sheight){
		// The image is fitted to a 1024-wide reference. On a 2048x1536 screen widthRatio is 0.5
		// and height is 768, so an 800x600 sprite keeps its own size while a 1200x600 one gets a
		// 1024x768 box.
		float widthRatio = 1024f / Screen.width;
		float height = Screen.height * widthRatio;

		// This tests the sprite rect, which both callers fill with the same size they pass in.
		if (ProductImage.sprite.rect.width < 1024 && ProductImage.sprite.rect.height < height) {

			ProductImage.GetComponent<RectTransform> ().sizeDelta = new Vector2(Swidth, Sheight);

		} else {
			ProductImage.GetComponent<RectTransform> ().sizeDelta = new Vector2(1024, height);
		}

	}

	public void Close(){
		ProductImage.sprite = null;
		ProductText.text = string.Empty;
		Resources.UnloadUnusedAssets ();
		ProductShowObject = null;
		Destroy (gameObject);
	}

	/// <summary>
	/// 开始加载图片
	/// </summary>
	private void StartLoadImage(string path){
		StartCoroutine (LoadImage(path));
	}

	private IEnumerator LoadImage(string path){
		WWW NetworkObject = new WWW (path);
		yield return NetworkObject;
		// On any WWW error the image stays empty and a message box is shown whose button closes
		// the overlay.
		if (string.IsNullOrEmpty (NetworkObject.error)) {
			float imageWidth = NetworkObject.texture.width;
			float imegeHeight = NetworkObject.texture.height;
			ProductImage.sprite = Sprite.Create(NetworkObject.texture,new Rect( new Vector2(0,0),new Vector2(imageWidth,imegeHeight)),new Vector2(0.5f,0.5f));		
			SetProductImageSize (imageWidth, imegeHeight);
		} else {
			UguiMessageBox.Show("Message","Failed to get picture", UguiMessageButtonStyle.Ok, delegate (UguiMessageButton ubtn){
				Close();
			});
		}
		Resources.UnloadUnusedAssets ();
	}
	
	// Update is called once per frame
	void Update () {

		// RestoreSize is set while the double-click reset tween runs; input is ignored until its
		// OnComplete clears it.
		if(RestoreSize){
			return;
		}

		//ios和android平台使用捏合手势缩放
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if(Input.touchCount > 1){
				// The ScrollRect is disabled during a two-finger gesture so it doesn't drag the
				// image, and enabled again once fewer than two touches remain.
				SR.enabled = false;
				// A new pinch starts from the fingers' current positions, not those of an earlier gesture.
				if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began) {
					oldPosition1 = Input.GetTouch(0).position;
					oldPosition2 = Input.GetTouch(1).position;
				} else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) {  
					Vector2 nowPosition1 = Input.GetTouch(0).position;
					Vector2 nowPosition2 = Input.GetTouch(1).position;
					// isEnlarge returns true when the finger distance shrank or stayed the same,
					// which lowers Scale; a growing distance raises it. Each Moved frame steps
					// 0.05 within the zoom limits.
					if(isEnlarge(oldPosition1, oldPosition2, nowPosition1,nowPosition2)){
						if(Scale > MinZoomScale){
							Scale-=0.05f;

							// At or below unit scale the image is tweened back to the center over
							// 0.3 seconds.
							if(Scale <= 1.0f){
								ProductImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0),0.3f,true);
							}
						}

					}else{
						if(Scale < MaxZoomScale){
							Scale+=0.05f;
						}
					}
					
					oldPosition1 = nowPosition1;
					oldPosition2 = nowPosition2;
					return;
				}

			}else{

				SR.enabled = true;
			}
		}else{//使用鼠标滚轮缩放
			// Scrolling down shrinks the image and scrolling up enlarges it, with the same 0.05
			// step and limits as the pinch.
			if(Input.GetAxis("Mouse ScrollWheel") < 0) {

				if(Scale > MinZoomScale){
					Scale-=0.05f;
					if(Scale <= 1.0f){
						ProductImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0),0.3f,true);
					}
				}

			}else if (Input.GetAxis("Mouse ScrollWheel") > 0) { 
				if(Scale < MaxZoomScale){
					Scale+=0.05f;
				}
			}
		}
	}

	void LateUpdate(){

		// Scale is applied here each frame; skipping this during RestoreSize keeps the DOScale
		// tween from being overwritten.
		if (!RestoreSize) {
			ProductImage.GetComponent<RectTransform> ().localScale = new Vector3 (Scale, Scale, 1);
		}		
	}


	bool isEnlarge(Vector2 old1, Vector2 old2, Vector2 new1, Vector2 new2)  
	{  
		//函数传入上一次触摸两点的位置与本次触摸两点的位置计算出用户的手势  
		float leng1 = Mathf.Sqrt((old1.x - old2.x) * (old1.x - old2.x) + (old1.y - old2.y) * (old1.y - old2.y));  
		float leng2 = Mathf.Sqrt((new1.x - new2.x) * (new1.x - new2.x) + (new1.y - new2.y) * (new1.y - new2.y));  
		if (leng1 < leng2)  
		{  
			//放大手势  
			return false;  
		}  
		else  
		{  
			//缩小手势  
			return true;  
		}  
	}

	public void Image_Click(){

		// On iPhone a click that arrives with two or more touches down is ignored, so a pinch
		// doesn't count as a tap.
		if(Application.platform == RuntimePlatform.IPhonePlayer && Input.touchCount> 1){
			return;
		}

		float nowClickTime = Time.time;
		// Two clicks under 0.2 seconds apart count as a double click: clicks at 3.00 and 3.15 are
		// 0.15 apart, so it fires. At or below unit scale the overlay closes; otherwise the image
		// returns to scale 1 at the center.
		if (nowClickTime - ClickTime < 0.2f) {

			if(Scale <= 1){
				Close();
			}else{
				RestoreSize = true;
				SR.inertia = false;
				ProductImage.GetComponent<RectTransform>().DOScale(1,0.3f).OnComplete(delegate {
					RestoreSize = false;
					SR.inertia = true;
					Scale = 1;
				});
				ProductImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0),0.3f,true);
			}
		
		}

		ClickTime = nowClickTime;
	}
}
