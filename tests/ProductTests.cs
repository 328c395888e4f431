using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Product scene's jobs, reached by signing in and the main menu's Product button.</summary>
public class ProductTests : AppTest
{
	void OpenProduct()
	{
		SignIn();
		OpenFromMenu("Product");
	}

	static float X(string path)
	{
		return Player.Find(path).GetComponent<RectTransform>().anchoredPosition.x;
	}

	[Fact]
	public void SeriesStripPagesOpensLevelsAndListsLeaves()
	{
		SignIn();
		// Eight more top-level series (ten, 245 wide each: 2450 > 980).
		string menu = Application.persistentDataPath + "/Files/1/xml/products_menu.xml";
		string extra = "";
		for (int i = 0; i < 8; i++)
			extra += "<menu tid=\"" + (50 + i) + "\" parentid=\"6\" title=\"Series " + i + "\" />";
		File.WriteAllText(menu, File.ReadAllText(menu).Replace("</note>", extra + "</note>"));
		OpenProduct();
		string shown = Run("show");
		Assert.Contains("XiLie1List/10/Label: Floor tiles  ◀", shown);
		Assert.Contains("List/P1002/Name: Nero Marquina 800", shown);
		Assert.Equal(2450f, Player.Find("XiLie1List").GetComponent<RectTransform>().sizeDelta.x);
		Run("click XiLie1/XiLie1More");
		Assert.Equal(-980f, X("XiLie1List"));
		Run("click XiLie1/XiLie1More");
		Assert.Equal(-1470f, X("XiLie1List"));

		shown = Run("toggle XiLie1List/10 on", "show");
		Assert.Null(Player.FindOrNull("ProductCanvas/XiLie1"));
		Assert.Contains("XiLie2/Parent: Floor tiles  ▶", shown);
		// Five second-level series, 185 wide each: 925 > 740; "Stone" holds one, an empty leaf.
		Assert.Contains("XiLie2List/14/Label: Stone", shown);
		Assert.NotNull(Player.FindOrNull("XiLie2More"));
		Run("toggle XiLie2List/14 on");
		Assert.Null(Player.FindOrNull("XiLie2More"));
		shown = Run("toggle XiLie2List/15 on", "show");
		Assert.Contains("XiLie2/Parent: Stone  ▶", shown);
		Assert.Contains("message: Message | No product", shown);
		Assert.DoesNotContain("ProductPage/List/P", shown);

		shown = Run("click OkButton", "click XiLie2/Back", "show");
		Assert.Contains("XiLie2/Parent: Floor tiles  ▶", shown);
		Assert.NotNull(Player.FindOrNull("XiLie2More"));
		shown = Run("toggle XiLie2List/12 on", "show");
		Assert.Contains("List/P1003/Name: Oak Plank 200", shown);
		Assert.DoesNotContain("List/P1001", shown);
		shown = Run("click XiLie2/Back", "toggle XiLie1List/20 on", "show");
		Assert.Null(Player.FindOrNull("ProductCanvas/XiLie2"));
		Assert.Contains("XiLie1List/20/Label: Wall tiles  ▶", shown);
		Assert.Contains("List/P1005/Name: Sky Mosaic 300", shown);
		Assert.Contains("is not interactable", Run("toggle XiLie1List/20 off"));

		shown = Run("click List/P1005", "show");
		Assert.Contains("ProductText/XilieName: Wall tiles", shown);
		Assert.Contains("ProductText/ProducnName: Sky Mosaic 300", shown);
	}

	[Fact]
	public void DetailsSwitchPicturesAndShowThemFullScreen()
	{
		OpenProduct();
		string shown = Run("click List/P1001", "show");
		Assert.Contains("ProductText/ProducnName: Carrara White 600", shown);
		Assert.Contains("ProductText/ProductSize: 600x600", shown);
		Assert.Contains("ProductContent/Image: image 32x32", shown);
		Assert.Contains("ContentBtnList/xiaoguo2/Label: Effect2", shown);
		Assert.Contains("ContentBtnList/peijian1/Label: Parts1", shown);
		Assert.True(Player.Find("ProductContent/ButtonList").GetComponent<ScrollRect>().horizontal);

		Texture2D qr = (Texture2D)Player.Find("QrCodeImage").GetComponent<RawImage>().texture;
		string url = new ZXing.BarcodeReader().Decode(qr.GetPixels32(), qr.width, qr.height).Text;
		Assert.Equal("https://api.example/front/?a=product&id=P1001&brandid=1", url);

		shown = Run("toggle ContentBtnList/xiaoguo1 on", "show");
		Assert.Contains("ProductContent/Image: image 32x24", shown);
		Assert.Contains("ProductText/ProducnName: Carrara White 600", shown);
		shown = Run("toggle ContentBtnList/peijian1 on", "show");
		Assert.Contains("ProductContent/Image: image 60x10", shown);
		Assert.Contains("ProductText/ProducnName: P1001-S", shown);
		Assert.Contains("ProductText/ProductSize: 600x100", shown);

		shown = Run("click ProductContent/Image", "show");
		Assert.Contains("ShowProductCanves/ProductText: NO.：P1001-S        Size：600x100", shown);
		Assert.Contains("ShowProductCanves/ScrollView/ProductImage: image 60x10", shown);
		Transform image = Player.Find("ProductImage").transform;
		// A wheel notch zooms in by 0.05, up to MaxZoomScale 1.5 (one more step when the sum falls just short).
		for (int i = 0; i < 12; i++)
			Run("wheel 0.1");
		float most = image.localScale.x;
		Assert.InRange(most, 1.5f, 1.55f);
		Run("wheel -0.1");
		Assert.Equal(most - 0.05f, image.localScale.x, 3);
		Run("doubleclick ProductImage", "wait 0.3");
		Assert.Equal(1f, image.localScale.x);
		Assert.NotNull(Player.FindOrNull("ShowProductCanves"));
		Run("doubleclick ProductImage");
		Assert.Null(Player.FindOrNull("ShowProductCanves"));

		shown = Run("click ProductContent/BackBtn", "show");
		Assert.Null(Player.FindOrNull("ProductCanvas/ProductContent"));
		Assert.Contains("List/P1001/Name: Carrara White 600", shown);
	}

	[Fact]
	public void SearchMatchesAnyCaseAndKeepsTheGridWhenNothingMatches()
	{
		OpenProduct();
		Assert.Null(Player.FindOrNull("XiLie1More"));
		string shown = Run("type SelectTextBox oAK", "click SelectBtn", "show");
		Assert.Contains("List/P1003/Name: Oak Plank 200", shown);
		Assert.DoesNotContain("List/P1001", shown);
		// Five titles hold an "a": four slots a page.
		shown = Run("type SelectTextBox A", "click SelectBtn", "show");
		Assert.Contains("List/P1004/Name", shown);
		Assert.DoesNotContain("List/P1005", shown);
		shown = Run("click ProductPage/NextBtn", "show");
		Assert.Contains("List/P1005/Name: Sky Mosaic 300", shown);
		Assert.DoesNotContain("List/P1001", shown);
		shown = Run("type SelectTextBox zzz", "click SelectBtn", "show");
		Assert.Contains("message: Message | No search for products", shown);
		Assert.Contains("List/P1005/Name: Sky Mosaic 300", shown);
	}

	[Fact]
	public void FavouritesListShowDeleteAndNeedOnlineSignIn()
	{
		OpenProduct();
		// A favourite whose product the catalogue lacks is skipped; the ones after it still show.
		Server.Rows("favorite")[0]["proid"] = "P0";
		Assert.Contains("List/2*P1003", Run("click ConllectionBtn", "wait 0.5", "show", "click CollectionCanvas(Clone)/CloseBtn"));
		Server.Rows("favorite")[0]["proid"] = "P1001";
		string shown = Run("click ConllectionBtn", "wait 0.5", "show");
		Assert.Contains("List/1*P1001/MainPanel/ProductName: Carrara White 600", shown);
		Assert.Contains("List/2*P1003/Image: image 16x16", shown);
		shown = Run("click List/1*P1001", "show");
		Assert.Contains("ShowProductCanves/ProductText: No.：Carrara White 600", shown);
		Assert.Contains("ShowProductCanves/ScrollView/ProductImage: image 32x32", shown);

		shown = Run("click ShowProductCanves/CloseBtn", "click 1*P1001/MainPanel/Delete", "show");
		Assert.Contains("message: Message | Are you sure you want to delete this product from your favorites?", shown);
		shown = Run("click CanelButton", "show");
		Assert.Contains("List/1*P1001", shown);
		shown = Run("click 1*P1001/MainPanel/Delete", "click OkButton", "wait 0.5", "show");
		Assert.DoesNotContain("List/1*P1001", shown);
		Assert.False(ProductConllection.ConllectionList.ContainsKey("P1001"));
		Run("click CollectionCanvas(Clone)/CloseBtn");
		Assert.Null(Player.FindOrNull("CollectionCanvas(Clone)"));
		shown = Run("click ConllectionBtn", "wait 0.5", "show");
		Assert.DoesNotContain("List/1*P1001", shown);
		Assert.Contains("List/2*P1003", shown);

		// As an offline sign-in leaves it.
		Run("click CollectionCanvas(Clone)/CloseBtn");
		UserDataHelper.Loginway = "0";
		shown = Run("click ConllectionBtn", "wait 0.5", "show");
		Assert.Contains("message: Message | The current status is offline. Please open the network and log in again", shown);
		Assert.Null(Player.FindOrNull("CollectionCanvas(Clone)"));
	}

	[Fact]
	public void ScenesOfAProductListAndOfferTheirDownload()
	{
		OpenProduct();
		string shown = Run("click List/P1002", "click SceneBtn", "wait 0.3", "show");
		Assert.Null(Player.FindOrNull("ProductCanvas/ProductContent"));
		Assert.Contains("ScenePage/List/1/Number: S001", shown);
		Assert.Contains("ScenePage/List/4/Number: S004", shown);
		Assert.DoesNotContain("Number: S002", shown);
		Assert.Contains("ScenePage/List/1/Down: Not downloaded", shown);
		shown = Run("click ScenePage/List/4", "click OkButton", "show");
		Assert.Contains("DownWindow/Panel/Viewport/DownList/4/Label: S004", shown);
		shown = Run("click DownWindow/CloseBtn", "click ScenePanel/CloseBtn", "show");
		Assert.Null(Player.FindOrNull("ProductCanvas/ScenePanel"));
		Assert.Contains("ProductText/ProducnName: Nero Marquina 800", shown);
	}

	[Fact]
	public void HelpOpensTheProductHelpPage()
	{
		OpenProduct();
		string shown = Run("click HelpBtn", "wait 0.5", "show");
		Assert.Contains("WebView: page " + Application.persistentDataPath + "/Files/help/ProductHelp.html", shown);
		Run("click HelpCanvas/Window/CloseBtn");
		Assert.Null(Player.FindOrNull("HelpCanvas"));
	}

	[Fact]
	public void MainMenuSlidesItsHighlightThenLoadsTheScene()
	{
		OpenProduct();
		RectTransform select = Player.Find("MainMenu/SelectBackGroud").GetComponent<RectTransform>();
		float least = 200, start = Time.time;
		Player.Settle = 0;
		Run("click MainMenu/PeiZhuan");
		Assert.Equal("Product", StandIn.SceneName);
		WaitFor(delegate
		{
			if (select)
				least = Math.Min(least, select.anchoredPosition.x);
			return StandIn.SceneName == "PeiZhuan";
		}, 3f);
		Assert.Equal(-25f, least);
		Assert.True(Time.time - start >= 0.39f);
	}
}
