using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small components and public calls that have no screen of their own.</summary>
public class ComponentTests : AppTest
{
	static T Make<T>(string name, string text) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Text>().text = text;
		return go.AddComponent<T>();
	}

	static int Count(string rootName)
	{
		int n = 0;
		foreach (GameObject root in StandIn.Roots())
			if (root.name == rootName)
				n++;
		return n;
	}

	[Fact]
	public void TextVerticalPutsOneCharacterALine()
	{
		TextVertical vertical = Make<TextVertical>("Vertical", "abc");
		StandIn.RunFrame();
		Text text = vertical.GetComponent<Text>();
		Assert.Equal("a\nb\nc", text.text);
		vertical.SetVerticalText("xy");
		Assert.Equal("x\ny", text.text);
	}

	[Fact]
	public void TextFormatShowsOnlyWithThePlaceholder()
	{
		Text placeholder = new GameObject("Placeholder").AddComponent<Text>();
		TextFormat format = Make<TextFormat>("Format", "0.00");
		format.Placeholder = placeholder;
		Text shown = format.GetComponent<Text>();
		placeholder.enabled = false;
		StandIn.RunFrame();
		Assert.False(shown.enabled);
		placeholder.enabled = true;
		StandIn.RunFrame();
		Assert.True(shown.enabled);
	}

	[Fact]
	public void LoadTextAnimAddsADotEveryHalfSecond()
	{
		Text text = Make<LoadTextAnim>("Loading", "").GetComponent<Text>();
		string[] ends = { "load", "load.", "load..", "load...", "load" };
		StandIn.RunFor(0.25f);
		foreach (string end in ends)
		{
			Assert.EndsWith(end, text.text);
			StandIn.RunFor(0.5f);
		}
	}

	[Fact]
	public void ImageSliderFillsFromValueAndMax()
	{
		ImageSlider slider = (ImageSlider)Player.FindComponent(typeof(ImageSlider));
		slider.MaxValue = 200;
		slider.SliderValue = 50;
		Assert.Equal(0.25f, slider.Area.fillAmount);
		Assert.Equal("25.0%", slider.SliderText.text);
		// No maximum yet: the value is not taken (meant, see ImageSlider).
		slider.MaxValue = 0;
		slider.SliderValue = 10;
		Assert.Equal(50f, slider.SliderValue);
		Assert.Equal("25.0%", slider.SliderText.text);
	}

	[Fact]
	public void WebViewMessageParsesSchemePathAndArgs()
	{
		UniWebViewMessage message = new UniWebViewMessage("uniwebview://image/show/?id=1&name=a%20b&flag");
		Assert.Equal("uniwebview", message.scheme);
		Assert.Equal("image/show", message.path);
		Assert.Equal(2, message.args.Count);
		Assert.Equal("1", message.args["id"]);
		Assert.Equal("a b", message.args["name"]);
		UniWebViewMessage bad = new UniWebViewMessage("image/show");
		Assert.Null(bad.scheme);
		Assert.Contains("Bad url scheme", string.Join("\n", StandIn.Logs.ToArray()));
	}

	[Fact]
	public void EdgeInsetsEqualSideBySide()
	{
		UniWebViewEdgeInsets a = new UniWebViewEdgeInsets(1, 2, 3, 4);
		Assert.True(a == new UniWebViewEdgeInsets(1, 2, 3, 4));
		Assert.Equal(a.GetHashCode(), new UniWebViewEdgeInsets(1, 2, 3, 4).GetHashCode());
		Assert.True(a != new UniWebViewEdgeInsets(1, 2, 4, 3));
		Assert.False(a.Equals(null));
		UniWebViewEdgeInsets none = null;
		Assert.True(none == null && a != null && !(null == a));
	}

	[Fact]
	public void WebViewHelperReportsTheScreen()
	{
		int width = Screen.width, height = Screen.height;
		Screen.SetResolution(800, 600, false);
		try
		{
			Assert.Equal(800, UniWebViewHelper.screenWidth);
			Assert.Equal(600, UniWebViewHelper.screenHeight);
			Assert.Equal(1, UniWebViewHelper.screenScale);
		}
		finally
		{
			Screen.SetResolution(width, height, false);
		}
	}

	[Fact]
	public void WaitingBoxReusesItsBoxUntilClosed()
	{
		UguiWaitingBox.Show("Loading");
		GameObject box = UguiWaitingBox.WaitingBox;
		UguiWaitingBox.Show("Still loading");
		Assert.Same(box, UguiWaitingBox.WaitingBox);
		Assert.Equal(1, Count("WaitingBoxCanvas"));
		Assert.Contains("waiting: Still loading", Run("show"));
		UguiWaitingBox.Close();
		StandIn.RunFrame();
		Assert.True(box == null);
		Assert.Equal(0, Count("WaitingBoxCanvas"));
	}

	[Fact]
	public void MessageBoxShowsOneAtATimeAndAnswersAfterTheSlide()
	{
		Player.Settle = 0;
		List<UguiMessageButton> pressed = new List<UguiMessageButton>();
		UguiMessageBox.MessageBoxButtonEventArgs note = delegate(UguiMessageButton b) { pressed.Add(b); };
		UguiWaitingBox.Show("Loading");
		UguiMessageBox.Show("Title", "Ask", UguiMessageButtonStyle.OkAndCanel, note);
		UguiMessageBox.Show("Other", "Dropped");
		StandIn.RunFor(0.3f);
		string shown = Run("show");
		Assert.Contains("message: Title | Ask", shown);
		Assert.DoesNotContain("waiting:", shown);
		Assert.Equal(1, Count("MessageBoxCanvas"));
		Assert.Null(Player.FindOrNull("ButtonListOne/OkButton"));

		Run("click ButtonListDouble/CanelButton");
		Assert.Empty(pressed);
		Assert.True(UguiMessageBox.IsShow);
		StandIn.RunFor(0.3f);
		Assert.Equal(new UguiMessageButton[] { UguiMessageButton.Canel }, pressed.ToArray());
		Assert.False(UguiMessageBox.IsShow);
		Assert.Equal(0, Count("MessageBoxCanvas"));

		UguiMessageBox.Show("Title", "Done", UguiMessageButtonStyle.Ok, note);
		StandIn.RunFor(0.3f);
		Assert.Null(Player.FindOrNull("ButtonListDouble/OkButton"));
		Run("click ButtonListOne/OkButton");
		Assert.Equal(1, pressed.Count);
		StandIn.RunFor(0.3f);
		Assert.Equal(new UguiMessageButton[] { UguiMessageButton.Canel, UguiMessageButton.Ok }, pressed.ToArray());
		Assert.False(UguiMessageBox.IsShow);
	}

	[Fact]
	public void FloatingBallMovesByADragAndOpensOnAClick()
	{
		SignIn();
		RectTransform ball = Player.Find("FloatingBall").GetComponent<RectTransform>();
		Vector2 start = ball.anchoredPosition;
		Assert.DoesNotContain("home.html", Run("drag FloatingBall 30 -12", "wait 0.5", "show"));
		Assert.Equal(start + new Vector2(30, -12), ball.anchoredPosition);
		Assert.Contains("/Files/1/home.html?videoPath=", Run("click FloatingBall", "wait 0.5", "show"));
	}
}
